/*
 * Singleton component that sets up the app when its GameObject awakes. The first AppManager keeps
 * itself as the instance, and any later one destroys its own GameObject. Awake caps the frame rate
 * on mobile and churns a block of memory. It then adds a TutorialMgr to its own GameObject, which
 * sets IsGameInited. IsGameInited gates pause handling, and LoadConfigFiles is a coroutine that
 * exposes load progress counters.
 */
using UnityEngine;
using System.Collections;
using System.IO;

public class AppManager : MonoBehaviour
{
    static AppManager _instance = null;
    public static AppManager instance
    {
        get { return _instance; }
    }
	GameObject _gameObject;

	void Awake()
	{
        // A duplicate returns before assigning _instance, so the first AppManager stays the
        // singleton.
        if (null != instance)
        {
            Debug.LogWarning("duplicate AppManager!!!");
			GameObject.Destroy(gameObject);
            return;
        }

        // Stays false until InitGameLogicMgr runs, and OnApplicationPause returns early while it
        // is false.
        IsGameInited = false;
		_instance = this;
		_gameObject = gameObject;

		if (Application.isMobilePlatform)
		{
            Application.targetFrameRate = 45;
		}

        InitMemory(); //申请内存，让系统对内存分页过，防止频繁的遍历链表预先申请的多余内存泄露
        InitGameLogicMgr(); //对游戏中需要的模块进行初始化设定
	}
   
	void Start()
	{
        Debug.Log(Application.persistentDataPath);
	}

	//预先申请开销内存
	void InitMemory()
	{
		// 1024 arrays of 1024 bytes, about 1 MB, lose their only reference when the method ends,
		// so the garbage collector can reclaim them.
		object[] _buf = new object[1024];
		for(int i = 0; i < 1024; i++)
		{
			_buf[i] = new byte[1024];
		}
		_buf = null;
	}

    [HideInInspector]
    public bool IsGMEnabled;
    [HideInInspector]
    public bool IsCDKeyEnabled = true;    
    [HideInInspector]
    public System.UInt32 systemOpenFlag;
    public bool IsGameInited { get; private set; }

	void InitUIRoot()
	{
    }

	#region 其他模块的初始化
    public void InitGameLogicMgr()
    {
		// Uses _gameObject, so this must run after Awake assigns it.
		_gameObject.AddComponent<TutorialMgr>();
        IsGameInited = true;
    }

	public static void ClearOnExitApp()
	{
		VersionConfig.Clear();
	}
    #endregion

    #region 游戏状态检查
    void OnEnable()
    {       
       // Each time the component is enabled, the screen is set never to sleep.
       Screen.sleepTimeout = SleepTimeout.NeverSleep;
    }
   
    void OnApplicationPause(bool pause)
    {     
        if (!IsGameInited)return;
        if (pause)
        { }
    }

	void OnDestroy()
	{
	}
	public bool IsPersistentDataPathExists()
    {
		var path = Application.persistentDataPath;
        // A null or empty path returns false without calling Directory.Exists.
        return !string.IsNullOrEmpty(path)&&Directory.Exists(path);
    }
    #endregion

	#region 预下载公共资源
    //总共要加载的数目
    public int TotalPreloadFileNum { get; private set; }
    //当前已经加载了的数目
    public int CurLoadedFileNum { get; private set; }

    //加载配置文件
    public IEnumerator LoadConfigFiles()
    {
        // After the first step, progress reads 1 of 36.
        TotalPreloadFileNum = 36;
        CurLoadedFileNum = 0;
		CurLoadedFileNum++;
		yield return null;
    }
	#endregion
    

}
