/*
 * Holds game-wide state in one instance that survives scene loads: the chosen level, the ordered
 * level list and saved progress. Level ids are chapter * 100 + number. The scene-loading methods
 * store the level id in LevelCache first. LoadedLevel, subscribed in Start, reads it once the new
 * scene is ready and tells GameManager, CreaterMgr or TutorialMgr what to load. Progress is kept
 * in PlayerPrefs as a string in which each digit is replaced by a letter.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class WorkFlow : MonoBehaviour
{
    public static WorkFlow I;

    private GraphicRaycaster _graphicRaycaster;

    //做缓存.上一个关卡的数据.
    public string LevelCache = string.Empty;

    public List<int> LevelList = new List<int>();

    /// <summary>
    /// For example, LevelCache "305" gives Chapter 3 and Level 5. int.Parse throws on the empty
    /// starting value, so a level must be set first.
    /// </summary>
    public int Chapter { get { return int.Parse(LevelCache) / 100; } }
    public int Level { get { Debug.LogWarning("LevelCache:" + LevelCache); return int.Parse(LevelCache) % 100; } }

    internal bool showBeginUI = true; //进入主游戏界面是否也加载了begin界面

    /// <summary>
    /// Music counts as on unless a playMusic value has been saved that is not 1.
    /// </summary>
    public bool isMusicKeyOpen()
    {
        if (!PlayerPrefs.HasKey("playMusic"))
            return true;
        return PlayerPrefs.GetInt("playMusic") == 1;

    }



    /// <summary>
    /// Finds the scene's GraphicRaycaster on first use, and again after the cached one is
    /// destroyed, because a destroyed UnityEngine.Object tests as false.
    /// </summary>
    public GraphicRaycaster graphicRaycaster
    {
        get
        {
            if (!_graphicRaycaster)
            {
                _graphicRaycaster = FindObjectOfType<GraphicRaycaster>();
            }
            return _graphicRaycaster;
        }
    }

    //保存
    private string lastKey = "unityLast";
    //最关卡
    public int lastLevel
    {
        // The first read seeds 101. An empty saved string falls back to reading the key as an int
        // with a default of 101, and any result below 101 is raised to 101.
        get
        {
            if (!PlayerPrefs.HasKey(lastKey))
            {

                PlayerPrefs.SetString(lastKey, EncryptData(101));
            }

            int ret;
            string data = PlayerPrefs.GetString(lastKey);
            //判断是否是加密后的数据
            if (string.IsNullOrEmpty(data))
            {
                ret = PlayerPrefs.GetInt(lastKey, 101);
            }
            else
            {
                ret = DecryptData(data);
            }
            return Mathf.Max(ret, 101);
        }
        set
        {
            // When nothing has been saved yet, the given value is replaced by 101.
            if (!PlayerPrefs.HasKey(lastKey))
            {
                value = 101;

            }
             
            string data = EncryptData(value);

            PlayerPrefs.SetString(lastKey, data);

        }
    }
    //0,1,2,3,4,5,6,7,8,9
    //p,q,w,e,r,t,y,u,i,o
    string _numCharMap = "pqwertyuio";
    //加密0
    private string EncryptData(int val)
    {
        // Each decimal digit d is replaced by the character at index d of _numCharMap.
        char[] arr = val.ToString().ToCharArray();
        System.Text.StringBuilder sb = new System.Text.StringBuilder();
        foreach (char c in arr)
        {
            sb.Append(_numCharMap.Substring(int.Parse(c.ToString()), 1));
        }
        return sb.ToString();
    }

    //解密 qwr
    private int DecryptData(string val)
    {
        //防止解析乱序列
        try
        {
            // A plain digit string parses directly. Otherwise each character is mapped back to its
            // index in _numCharMap, and the resulting digits are parsed.
            return int.Parse(val);
        }
        catch
        {
            char[] arr = val.ToCharArray();
            System.Text.StringBuilder sb = new System.Text.StringBuilder();
            foreach (char c in arr)
            {
                sb.Append(_numCharMap.IndexOf(c));
            }
            return int.Parse(sb.ToString());
        }
    }
    void Awake()
    {
        if (I)
        {
            Destroy(gameObject);
        }
        else
        {
            I = this;

            DontDestroyOnLoad(this);
        }

    }

    public void LoadLevel_Creator()
    {
        SceneManager.LoadScene("Creator");
    }

    public void LoadLevel_Start()
    {
        SceneManager.LoadSceneAsync("Start");

    }
    /// <summary>
    /// LevelCache has to be set before loading, because LoadedLevel reads it after the scene
    /// arrives.
    /// </summary>
    public void LoadLevel_MainGame(string level)
    {
        LevelCache = level;

        SceneManager.LoadSceneAsync("MainGame");

    }
    public void LoadLevel_GameTest(string level)
    {
        LevelCache = level;

        SceneManager.LoadScene("Creator_test");
    }

    // Use this for initialization
    void Start()
    {


        SceneManager.sceneLoaded += LoadedLevel;
    }

    /// <summary>
    /// Chooses what to do by scene name. Creator_test and MainGame load LevelCache through
    /// GameManager with isCreator set to true or false, and MainGame also adds music, the UI prefab
    /// and the tutorial hook. Creator hands the level to CreaterMgr. Other scenes are ignored.
    /// </summary>
    public void LoadedLevel(Scene scene, LoadSceneMode loadmode)
    {
        switch (scene.name)
        {
            case "Creator_test":

                GameManager.I.isCreator = true;

                GameManager.I.LoadLevel(LevelCache, true);

                break;

            case "MainGame":


                GameManager.I.isCreator = false;

                GameManager.I.LoadLevel(LevelCache, false);

                GameManager.I.LoadBgMusic();

                GameObject loadPrefab = Resources.Load<GameObject>("UIPrefab/UIMainGame");

                Instantiate(loadPrefab, GameManager.I.Canvas.transform);

                MonoSingleton<TutorialMgr>.Instance.OnLoadLevel(LevelCache);
                break;

            case "Creator":

                CreaterMgr.I.LoadLevel(LevelCache);

                break;

        }
    }
    /// <summary>
    /// 判断是否最后一关.
    /// </summary>
    public bool isEndLevel()
    {
        // True when LevelCache equals the last id in LevelList, so LevelList must already be
        // filled.
        return LevelList[LevelList.Count - 1] == int.Parse(LevelCache);
    }

    public void changeNextLevel()
    {
        // Moves to the next id in LevelList order; for example, [101, 102, 201] with "102" gives
        // "201".
        var curIndex = LevelList.IndexOf(int.Parse(LevelCache));
        curIndex++;
        LevelCache = LevelList[curIndex].ToString();
        MonoSingleton<TutorialMgr>.Instance.OnLoadLevel(LevelCache);
    }

    /// <summary>
    /// 加载开始界面
    /// </summary>
    public void LoadBeginScene(Transform parent)
    {

        //这个界面是新的
        var backgroundChildList = Resources.LoadAll<GameObject>("BG/");



        // A fixed index, so at least five prefabs must load from BG/.
        int backgroundIndex = 4;

        var backgroundLevelObject = Instantiate(backgroundChildList[backgroundIndex], parent);

        backgroundLevelObject.transform.localPosition = Vector3.zero;


    }

    public void UILoading(Transform parent)
    {
        var uiLoading = Resources.Load<GameObject>("UIPrefab/UILoading");
        Instantiate(uiLoading, parent, false);
    }





    public void SetStoreNextLevel()
    {
        //存储一个新的最高级别关卡
        var curIndex = LevelList.IndexOf(int.Parse(LevelCache));

        // Takes the level after the current one, or the current one if it is last, and saves it
        // only when it is higher than the stored progress. For example, with [101, 102, 103] and
        // "102", 103 is stored if progress is below it.
        var level = curIndex == LevelList.Count - 1 ? LevelList[curIndex] : LevelList[curIndex + 1];
        if (level > lastLevel)
        {
            lastLevel = level;
        }
    }





}
