/*
 * Menu-screen controls for quitting, for a function group that shows and hides with a matching
 * button sprite, and for music. The music choice is kept in the playMusic PlayerPrefs key and
 * applied as the Main Camera AudioSource volume.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIMenu : MonoBehaviour
{
    public GameObject funcGroup;
    public Image funcBtnImage;
    public Image soundBtnImage;

    bool isGroupActive = false;
    AudioSource audioSource;

    void Awake()
    {
        audioSource = GameObject.Find("/Main Camera").GetComponent<AudioSource>();
        // The saved choice is applied at Awake, which also rewrites the key and sets the sound
        // button sprite.
        if (WorkFlow.I.isMusicKeyOpen())
        {
            PlayMusic();
        }
        else
        {
            StopMusic();
        }
    }

    public void QuitGame()
    {
        Application.Quit();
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
        // Decides by the current volume, so any level above zero counts as playing.
        if (audioSource.volume > 0)
        {
            StopMusic();
        }
        else
        {
            PlayMusic();
        }
    }
}
