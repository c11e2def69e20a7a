/*
 * A level-select button that shows one chapter slot and changes state with a quarter-turn flip
 * around its Y axis. Init compares the new Index with lastIndex to choose a transition: appear,
 * flip out and hide, or flip out, swap content and flip back in. BtnAnimation drives every flip.
 * handleAnimationEnd holds the one-shot step to run once a flip ends. Pointer down and up swap the
 * locked-looking slot to a numbered look while it is held.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using UnityEngine.Events;

public class LevelBtn : MonoBehaviour ,IPointerDownHandler ,IPointerUpHandler
{
    public Image bg;
    public Image num;
    public Button btn;

    [HideInInspector]
    public int btnNum;

    /// <summary>
    /// Set just before a flip starts; BtnAnimation invokes it once at the end and then clears it.
    /// </summary>
    public UnityAction handleAnimationEnd;
    /// <summary>
    /// Index from the previous Init call; -1 means the button was hidden, which is also its
    /// starting state.
    /// </summary>
    public int lastIndex = -1;

    public void Init(int Index,int levelname)
    {
        // Keeps the last two digits, so a levelname of 203 gives btnNum 3, the number shown while
        // the button is held.
        btnNum = levelname % 100;
        if(lastIndex == -1 && Index == -1)
        {
            gameObject.SetActive(false);
            return;
        }
        if(lastIndex == -1)
        {
            // Activated before Set and PlayToView because a coroutine cannot start on an inactive
            // object.
            gameObject.SetActive(true);
            Set(Index,levelname);
            PlayToView();
        }
        else if(Index == -1)
        {
            PlayToDisable();
        }
        else
        {
            PlayToNextChapter(Index,levelname);
        }
        lastIndex = Index;
    }

    void Set(int Index,int levelname)
    {
        // Cleared first so that Set running again on a chapter change does not stack click
        // handlers.
        btn.onClick.RemoveAllListeners();
        // Index 0 shows the Unlock look with no click handler; any other Index shows that number
        // and loads levelname on click.
        if (Index == 0)
        {
            bg.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Unlock");
            num.gameObject.SetActive(false);
        }
        else
        {
            bg.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/010004");
            num.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Level" + Index);
            num.gameObject.SetActive(true);
            btn.onClick.AddListener(() =>
            {
                WorkFlow.I.UILoading(transform.parent.parent);
                StartCoroutine(waitForLoadLevel(levelname.ToString()));
            });
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        Debug.Log(gameObject.name + " Was Down.");
        PlayToNum();
    }
    public void OnPointerUp(PointerEventData eventData)
    {
        Debug.Log(gameObject.name + " Was Up.");
        PlayToLock();
    }

    IEnumerator waitForLoadLevel(string level)
    {
        // Waits 0.5 seconds after the loading UI is shown before loading the level.
        yield return new WaitForSeconds(0.5f);
        WorkFlow.I.LoadLevel_MainGame(level);
    }

    /// <summary>
    /// 需要显示
    /// </summary>
    public void PlayToView()
    {
        StartCoroutine(BtnAnimation(true));
    }
    /// <summary>
    /// 需要隐藏
    /// </summary>
    public void PlayToDisable()
    {
        handleAnimationEnd = () =>
        {
            gameObject.SetActive(false);
        };
        StartCoroutine(BtnAnimation(false));
    }

    public void PlayToNextChapter(int Index,int levelname)
    {
        handleAnimationEnd = () =>
        {
            Set(Index,levelname);
            StartCoroutine(BtnAnimation(true));
        };
        StartCoroutine(BtnAnimation(false));
    }

    public void PlayToNum()
    {
        if (bg.sprite.name == "Unlock")
        {
            bg.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/010005");
            num.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Level" + btnNum);
            num.gameObject.SetActive(true);
            StartCoroutine(BtnAnimation(true));
        }
    }

    public void PlayToLock()
    {
        if (bg.sprite.name == "010005")
        {
            num.gameObject.SetActive(false);
            bg.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Unlock");
            StartCoroutine(BtnAnimation(true));
        }
    }

    public IEnumerator BtnAnimation(bool endIsView)
    {
        // Starts at -90 to turn into view or at 0 to turn away, then adds 90 degrees per second,
        // so a flip takes about one second before snapping to exactly 0 or 90.
        transform.localEulerAngles = new Vector3(0, endIsView ? -90 : 0, 0);
        float sourceAngle = transform.localEulerAngles.y;
        float deltaAngle = 0;
        while (deltaAngle < 90)
        {
            yield return new WaitForEndOfFrame();
            deltaAngle += Time.deltaTime * 90;
            transform.localEulerAngles = new Vector3(0, sourceAngle + deltaAngle, 0);
        }
        Vector3 angle = transform.localEulerAngles;
        angle.Set(0, endIsView ? 0 : 90, 0);
        transform.localEulerAngles = angle;

        if (handleAnimationEnd != null)
        {
            handleAnimationEnd.Invoke();
            handleAnimationEnd = null;
        }
    }
}
