/*
 * In-game HUD that other code reaches through the static I. It shows chapter and level progress
 * sprites and toggles a function group. It switches music by setting the Main Camera AudioSource
 * volume and saving the choice under the playMusic PlayerPrefs key. It also opens success and fail
 * popups. Level advance and reset go through WorkFlow.I and GameManager.I, and ShowProgress is
 * refreshed after the level changes.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using DG.Tweening;

public class UIMainGame : MonoBehaviour
{
    public GameObject funcGroup;
    public Image funcBtnImage;
    public Image soundBtnImage;

    bool isGroupActive = false;

    AudioSource audioSource;

    public static UIMainGame I;

    public GameObject successUI;
    public GameObject failUI;
    public GameObject progress;


    public GameObject uiShot;

    void Awake()
    {
        I = this;
        // The first Button inside each popup closes that popup.
        successUI.GetComponentInChildren<Button>().onClick.AddListener(() => { successUI.SetActive(false); });
        failUI.GetComponentInChildren<Button>().onClick.AddListener(() => { failUI.SetActive(false); });
        audioSource = GameObject.Find("/Main Camera").GetComponent<AudioSource>();
        ShowProgress();

        // Applying the saved state through PlayMusic or StopMusic also rewrites the playMusic key
        // and the sound button sprite.
        if (WorkFlow.I.isMusicKeyOpen())
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    public void ShowProgress()
    {
        var chapterSprite = Resources.Load<Sprite>("Texture/progress/chapter" + WorkFlow.I.Chapter);
        // Needs direct children named Chapter and Level under progress; the level sprite file is
        // named by the Level value itself.
        progress.transform.FindChild("Chapter").GetComponent<Image>().sprite = chapterSprite;
        var levelSprite = Resources.Load<Sprite>("Texture/progress/" + WorkFlow.I.Level);
        progress.transform.FindChild("Level").GetComponent<Image>().sprite = levelSprite;
    }

    public void changeGroupState()
    {
        isGroupActive = !isGroupActive;

        string spriteName = isGroupActive ? "Active_Group" : "unActive_Group";
        funcBtnImage.sprite = Resources.Load<Sprite>("Texture/MainGame/" + spriteName);

        funcGroup.SetActive(isGroupActive);
    }

    public void PlayMusic()
    {
        soundBtnImage.sprite = Resources.Load<Sprite>("Texture/MainGame/ActiveSound");
        PlayerPrefs.SetInt("playMusic", 1);
        audioSource.volume = 1f;
    }
    public void StopMusic()
    {
        soundBtnImage.sprite = Resources.Load<Sprite>("Texture/MainGame/unActiveSound");
        PlayerPrefs.SetInt("playMusic", 0);
        audioSource.volume = 0f;
    }
    public void ToggleMusic()
    {
        // Any volume above zero counts as on.
        if (audioSource.volume > 0)
        {
            StopMusic();
        }
        else
        {
            PlayMusic();
        }
    }

    public void Exit()
    {
        WorkFlow.I.UILoading(transform.parent);
        WorkFlow.I.LoadLevel_Start();
    }

    public void Reset()
    {
        CloseSuccessUI();
        GameManager.I.Reset();
    }

    public void CapturePic()
    {
        // Runs only while uiShot is null; once the copy exists, later calls do nothing. The copy
        // is shown 0.2 seconds after it is created.
        if (uiShot == null)
        {
            uiShot = Resources.Load<GameObject>("UIPrefab/UIShot");
            uiShot = Instantiate(uiShot, GameManager.I.Canvas.transform);
            StartCoroutine(ShowShot());
        }
    }

    IEnumerator ShowShot()
    {
        yield return new WaitForSeconds(0.2f);
        uiShot.GetComponentInChildren<UIShot>().Show();
    }

    public void OpenResultWin(bool result)
    {
        if (result)
        {
            ShowSuccessUI();
        }
        else
        {
            // A failed result opens the fail popup only when isLastBlock returns true; otherwise
            // nothing is shown.
            if (GameManager.I.isLastBlock())
            {
                ShowFailUI();
            }
        }
    }

    public void loadNextLevel()
    {
        // At the end level nothing happens. Otherwise the level advances first, so the reset,
        // music and progress sprites use the new level.
        if (WorkFlow.I.isEndLevel())
        {
        }
        else
        {
            WorkFlow.I.changeNextLevel();
            GameManager.I.Reset();
            GameManager.I.LoadBgMusic();
            ShowProgress();
        }
    }

    public void CloseSuccessUI()
    {
        successUI.SetActive(false);
    }

    public void ShowSuccessUI()
    {
        int count = ConfigTableController<ConfigTableLoveWords>.Instance.Count;
        // The random number becomes the string key for the love-words config table.
        int randomID = Random.Range(1, count);
        var resultId = randomID.ToString();
        string resultText = ConfigTableController<ConfigTableLoveWords>.Instance.GetText(resultId);
        var resultUI = successUI.GetComponentInChildren<Text>();
        resultUI.text = resultText;
        var resultUIColor = resultUI.color;
        // The text starts at alpha 0.1, and DOTween fades it to full opacity over 10 seconds after
        // the popup opens.
        resultUIColor.a = 0.1f;
        resultUI.color = resultUIColor;
        successUI.SetActive(true);
        successUI.GetComponentInChildren<Animator>().Play(string.Empty, -1, 0);

        resultUI.DOFade(1f, 10f);

    }

    private string FillLeftZero(string str, int resultLength)
    {
        // For example "7" with length 3 gives "007"; longer input stays as it is.
        int zeroCount = resultLength - str.Length;
        for (int i = 0; i < zeroCount; i++)
        {
            str = "0" + str;
        }
        return str;
    }

    public void CloseFailUI()
    {
        failUI.SetActive(false);
    }

    public void ShowFailUI()
    {
        failUI.SetActive(true);
        failUI.GetComponentInChildren<Animator>().Play(string.Empty, -1, 0);

    }
}
