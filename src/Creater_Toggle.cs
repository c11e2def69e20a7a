/*
 * Holds references to a Text label and a Toggle and has no behaviour of its own.
 */
using UnityEngine;
using UnityEngine.UI;

public class Creater_Toggle : MonoBehaviour
{
    public Text title;
    public Toggle toggle;
}
