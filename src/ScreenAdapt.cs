/*
 * Fits the attached camera's viewport to a centered 16:9 area, with bars on the wider or taller
 * side. It runs at Start and whenever the app pauses or resumes.
 */
using UnityEngine;

[RequireComponent (typeof(Camera))]
public class ScreenAdapt : MonoBehaviour
{ 
    private float screenHeight;
    private float screenWidth;

    private float standardProportion = 16 / 9f;
    private float standardBias = 0.02f;
    // Use this for initialization
    void Start ()
    { 
        UpdateCamera ();
    }

    void OnApplicationPause (bool pause)
    { 
        Debug.LogWarning ("OnApplicationPause:" + pause);
        UpdateCamera ();
    }
    // Update is called once per frame
    void LateUpdate ()
    { 
    }


    void UpdateCamera ()
    { 
        screenHeight = Screen.height;
        screenWidth = Screen.width;
        //16:9
        Rect tRect = new Rect ();
        // Ratios within 0.02 of 16:9 keep the full screen. For 2560x1080, 1080*16/9 = 1920, so
        // width is 0.75 and x is 0.125; for 1024x768, height is 576/768 = 0.75 and y is 0.125.
        if (screenWidth / screenHeight > standardProportion + standardBias) {
            //宽做拉伸
            tRect.width = (screenHeight * standardProportion) / screenWidth;
            tRect.height = 1;
            tRect.x = (1 - tRect.width) / 2;
            tRect.y = 0;
        } else if (screenWidth / screenHeight < standardProportion - standardBias) {
            //高做拉伸
            tRect.width = 1;
            tRect.height = (screenWidth / standardProportion) / screenHeight;
            tRect.x = 0;
            tRect.y = (1 - tRect.height) / 2;
        } else {
            //默认
            tRect.width = 1;
            tRect.height = 1;
            tRect.x = 0;
            tRect.y = 0;
        }
        gameObject.GetComponent<Camera> ().rect = tRect;
    }
}
