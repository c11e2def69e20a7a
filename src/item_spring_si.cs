/*
 * Stretches the spring child between the base and move children each frame. height = move y - base
 * y + 0.5; the y scale is half of that, and the y position is 0.5 + height/2. Example: move 2,
 * base 0 gives height 2.5, scale 1.25, y 1.75.
 */
using UnityEngine;

public class item_spring_si : MonoBehaviour
{
	Transform spring;
	Transform baseimg;
	Transform move;
	// Use this for initialization
	void Start ()
    {
		baseimg=transform.Find ("base");
		move=transform.Find ("move");
		spring=transform.Find ("spring");
	}
	
	// Update is called once per frame
	void Update ()
    {
		float height = move.localPosition.y - baseimg.localPosition.y + 0.5f;
		var s1 = spring.localScale;
		spring.localScale = new Vector3(s1.x, 0.5f * height, s1.z);
		var p=spring.localPosition;
		spring.localPosition = new Vector3 (p.x,
		                                    0.5f + height / 2.0f,
		                                    p.z);
	}
}
