/*
 * Animates a UI Image by loading the sprites itemsPath+begin through itemsPath+end. In normal mode
 * the frame comes from elapsed time and wraps around. In random mode a different sprite is drawn
 * each time the time-based frame number advances.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class ImageAnima : MonoBehaviour
{
	public bool isRandomRot = false;
	public bool isRandomFrames;
	public string itemsPath;
	public int begin;
	public int end;
	public float framePreSecond;
	UnityEngine.UI.Image image;
	int index = 0;
	List<Sprite> spriteList = new List<Sprite>();

	private float beginTime;
	// Use this for initialization
	void Start ()
	{
		image = GetComponent<UnityEngine.UI.Image> ();
		for (int i = begin; i <= end; i++) {
			spriteList.Add (Resources.Load<Sprite> (itemsPath + i.ToString()));
		}
		
		beginTime = Time.time;

	    if (isRandomRot)
	    {
            base.transform.localEulerAngles = new Vector3(0,0,Random.Range(0, 360));

            bool isUpsideDown = Random.Range(-1f, 1f) >= 0 ? true : false;
        }

	}
	
	// Update is called once per frame
	void Update ()
	{
		if (!isRandomFrames) {
			// Example: begin 1, end 4, 10 frames per second, 0.5 s elapsed. index is 6, and
			// (6-1)%4 = 1 picks the second sprite.
			index = begin + (int)((Time.time - beginTime) * framePreSecond);
			image.sprite = spriteList [(index - begin) % spriteList.Count];
		} else {
			// The sprite changes only on the frame in which the time-based index moves on.
			if (index != begin + (int)((Time.time - beginTime) * framePreSecond)) {
				index = begin + (int)((Time.time - beginTime) * framePreSecond);
				var newSprite = image.sprite;
				// Keeps drawing until the name differs from the current one, while another name
				// is there to draw.
				while(newSprite.name==image.sprite.name && spriteList.Exists(s => s.name != image.sprite.name))
					newSprite = spriteList [Random.Range (0, spriteList.Count)];//防止重复
				image.sprite = newSprite;
			}
		}
	}
}
