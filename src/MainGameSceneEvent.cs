/*
 * Sets the link-test callbacks so either outcome opens the result window; the collider list is
 * ignored.
 */
using UnityEngine;
using UnityEngine.Events;

public class MainGameSceneEvent : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {
        GameManager.I.linkTestSuccessAction = (c2ds) => {
            UIMainGame.I.OpenResultWin(true);
        };
        GameManager.I.linkTestFailAction = (c2ds) => {
            UIMainGame.I.OpenResultWin(false);
        };
    }

}
