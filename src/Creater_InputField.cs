using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Holds references to a labelled text field in the editor UI; it sets no values itself.
/// </summary>
public class Creater_InputField : MonoBehaviour
{
    public Text title;
    public InputField inputField;

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }
}
