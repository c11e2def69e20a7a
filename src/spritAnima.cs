/*
 * Plays sprites itemsPath+begin through itemsPath+end on a SpriteRenderer at framePreSecond. At
 * the end it restarts the timer when loop is set; otherwise it destroys the object.
 */
using UnityEngine;
using System.Collections.Generic;

public class spritAnima : MonoBehaviour
{
    public bool isRandomRot = false;
    public bool loop = false;
    public string itemsPath;
    public int begin;
    public int end;
    public float framePreSecond;
    SpriteRenderer sr;
    List<Sprite> spriteList = new List<Sprite>();

    private float beginTime;
    // Use this for initialization
    void Start()
    {
        sr = GetComponent<SpriteRenderer>();
        for (int i = begin; i <= end; i++)
        {
            spriteList.Add(Resources.Load<Sprite>(itemsPath + i.ToString()));
        }

        beginTime = Time.time;

        if (isRandomRot)
        {
            base.transform.localEulerAngles = new Vector3(0, 0, Random.Range(0, 360));
            // A random upside-down flip goes with the random rotation.
            sr.flipY = Random.Range(-1f, 1f) >= 0 ? true : false;
        }
    }

    // Update is called once per frame
    void Update()
    {
        // Example: begin 0, end 9, 20 frames per second. After 0.5 s the index is 10, past end.
        // With loop the timer restarts, and that frame keeps the previous sprite.
        int index = begin + (int)((Time.time - beginTime) * framePreSecond);
        if (index > end)
        {
            if (loop)
            {
                beginTime = Time.time;
            }
            else
            {
                Destroy(gameObject);
            }
        }
        else
        {
            sr.sprite = spriteList[index - begin];
        }
    }
}
