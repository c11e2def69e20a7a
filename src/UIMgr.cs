using UnityEngine;

/// <summary>
/// Unity still calls this empty Update every frame while the component exists.
/// </summary>
public class UIMgr : MonoBehaviour
{

    // Use this for initialization
    void Start()
    {




    }

    // Update is called once per frame
    void Update()
    {

    }
}
