using UnityEngine;


public class GameItemTestScene : MonoBehaviour
{

    public static GameItemTestScene I;
    public string readyLoadLevelId = "100101";
    private void Awake()
    {
        I = this;
    }
    // Use this for initialization
    void Start()
    {
        // Loads the level through the creator path, the same one Reset_GameItemTestScene uses.
        GameManager.I.LoadLevel(readyLoadLevelId,false);
    }

    // Update is called once per frame
    void Update()
    {

    }
}
