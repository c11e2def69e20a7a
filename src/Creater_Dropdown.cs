/*
 * Holds the title label and dropdown of one panel row.
 */
using UnityEngine;
using UnityEngine.UI;

public class Creater_Dropdown : MonoBehaviour {
	public Text title;
	public Dropdown dropDown;
}
