/*
 * Singleton panel host for tutorials, created on demand from the UITutorial prefab under /Canvas.
 * Init takes a tutorial id and fills that panel's texts from the tutorial config table. It then
 * shows the panel unless PlayerPrefs records it as already shown. Close records that key and hides
 * the whole host. Each tutorial panel is a child of the root named by its id.
 */
using UnityEngine;
using QUALERIO;
using UnityEngine.UI;

public class UITutorial : MonoBehaviour
{
    Transform _transform;
    private string _id;

    private string TutorialKey
    {
        get { return "Tutorial" + _id; }
    }
    
    /// <summary>
    /// Matches the name Unity gives a prefab copy, so Instance can tell whether one already exists.
    /// </summary>
    private static string _tutorialRootPath = "/Canvas/UITutorial(Clone)";
    
    private static UITutorial _instance;
    
    public static UITutorial Instance
    {
        get
        {
            if (GameObject.Find(_tutorialRootPath)==null)
            {
                var canvas = GameObject.Find("/Canvas");
                var tutorialGo = Resources.Load<GameObject>(GlobalConfig.PrefabPath + "UITutorial");
                Instantiate(tutorialGo,canvas.transform);
            }
            // Returns the field that the new copy's Awake assigns.
            return _instance;
        }
    }
    

    void Awake()
    {
        _instance = this;
        _transform = transform;

        HideAll();
        InitComponent();
    }

    void InitComponent()
    {
        for(var i=0;i<_transform.childCount;i++)
        {
            var child = _transform.GetChild(i);
            
        }
    }

    public void Init(string id)
    {
        _id = id;
        switch (id)
        {
            case "0101":Init0101();break;
            default :InitDefault();break;
        }

        if (!HasShowed())
        {
            FindCurrentTutorialGO().SetActive(true);
        }
    }
    
    Text FindTextComponent(string goName)
    {
        // The path is root/id/goName, so each tutorial panel must be a direct child named by its
        // id. Transform.Find also sees the panels that HideAll made inactive.
        return _transform.Find(_id+"/"+goName).GetComponentInChildren<Text>(true);
    }
    
    GameObject FindCurrentTutorialGO()
    {
        return _transform.Find(_id).gameObject;
    }
    
    void HideAll()
    {
        // Hides every child of the root, so only the panel that Init activates is visible.
        var rootGo = GameObject.Find(_tutorialRootPath);
        var rootTf = rootGo.transform;
        for(var i=0;i<rootTf.childCount;i++)
        {
            rootTf.GetChild(i).gameObject.SetActive(false);
        }
        
    }

    void Init0101()
    {
        FindTextComponent("Content1").text = ConfigTableController<ConfigTableTutorial>.Instance.GetConfigByID("L01011").content;
        FindTextComponent("Content2").text = ConfigTableController<ConfigTableTutorial>.Instance.GetConfigByID("L01012").content ;
    }

    void InitDefault()
    {
        // Builds the key from the id, so 0202 reads L02021; 0101 instead fills two texts from
        // L01011 and L01012.
        FindTextComponent("Content1").text = ConfigTableController<ConfigTableTutorial>.Instance.GetConfigByID("L"+_id+"1").content;
    }
    
    
    public void EnableGrayMask(bool isEnable,bool isTransparent = false)
    {
		//教学半透明层改成，隐藏
    }

    public void Close()
    {
        Debug.LogWarning("Tutorial:Close");
        PlayerPrefs.SetInt(TutorialKey,1);
        _transform.gameObject.SetActive(false);
    }

    bool HasShowed()
    {
        // A missing key, or any value other than 1, counts as not shown.
        if (!PlayerPrefs.HasKey(TutorialKey)) return false;
        var val = PlayerPrefs.GetInt(TutorialKey);
        return val==1?true:false;
    }
}
