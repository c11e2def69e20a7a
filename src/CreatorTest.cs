/*
 * Flashes the sprites of the colliders that GameManager passes in when a link test succeeds. It
 * also offers an action that loads the creator level.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class CreatorTest : MonoBehaviour
{
    private int counter = 0;

    // Use this for initialization
    void Awake()
    {

    }

    private void Start()
    {
        GameManager.I.linkTestSuccessAction = (overLapC2ds) =>
        {
            SetOverLapColor(overLapC2ds, new Color(0.8f, 0.8f, 0.8f, 1f));
        };
    }

    // Update is called once per frame
    void Update()
    {

    }

    private void SetOverLapColor(List<Collider2D> overLapC2ds, Color color, bool isStartNewCorout = true)
    {
        Debug.Log("SetOverLapColor:" + color);

        foreach (var col2d in overLapC2ds)
        {
            foreach (var sr in col2d.GetComponentsInChildren<SpriteRenderer>())
            {
                sr.color = color;
            }
        }

        // Each new coroutine handle replaces the one stored in GameManager's coroutineByLink.
        if (isStartNewCorout)
            GameManager.I.coroutineByLink = StartCoroutine(ResetSpriteRender(overLapC2ds));
    }

    /// <summary>
    /// Each step waits 0.4 s. While counter is below 3, it recolours the sprites and starts the
    /// next step: grey, then white (counter 0 to 1), grey (1 to 2), white (2 to 3). The fourth step
    /// only resets counter to 0, which leaves the sprites white.
    /// </summary>
    IEnumerator ResetSpriteRender(List<Collider2D> overLapC2ds)
    {
        yield return new WaitForSeconds(0.4f);

        if (counter < 3)
        {
            SetOverLapColor(overLapC2ds, counter % 2 == 0 ? Color.white : new Color(0.8f, 0.8f, 0.8f, 1f));
            counter++;
        }
        else
        {
            counter = 0;
        }
    }

    public void backToCreator()
    {
        WorkFlow.I.LoadLevel_Creator();
    }
}
