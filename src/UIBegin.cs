/*
 * Title screen. On Awake it loads the begin scene into BGgroup, then either waits for the begin
 * button or, when showBeginUI is already false, hides the logo and opens level select directly.
 */
using UnityEngine;
using UnityEngine.UI;

public class UIBegin : MonoBehaviour
{
    public Button ClickBegin;
    public UISelect uiSelectObj;
    public Transform BGgroup;
    public Transform LogoGroup;

    void Awake()
    {
        WorkFlow.I.LoadBeginScene(BGgroup);
        if (WorkFlow.I.showBeginUI)
        {
            Debug.LogWarning("showBeginUI");
            ClickBegin.onClick.AddListener(OpenLevelSelect);
            // Cleared so that later visits skip the title.
            WorkFlow.I.showBeginUI = false;
        }
        else
        {
            Debug.LogWarning("level select");
            LogoGroup.gameObject.SetActive(false);
            OpenLevelSelect();
        }
    }



    public void OpenLevelSelect()
    {
        uiSelectObj.SetBegin();
        gameObject.SetActive(false);
    }
}
