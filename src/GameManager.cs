/*
 * Loads a level, spawns its items, and decides whether the level is won. LoadLevel reads level
 * data through DataUtil, sends controllable items to _hangBlockPlace as Blocks laid out by
 * ListHangBlocks, and sends all other items to objectsInGame through InitGameItem. During play,
 * Update waits until every body in sleepingTestGroup sleeps, then TestLink searches overlapping
 * colliders for a chain between the two stage items. A win starts three sets of coroutines that
 * share the _isFlyingFromLeft, _isFlyingFromRight and _hasHugged flags: fly, then hug, then the
 * result window. Reset and Reset_GameItemTestScene clear the spawned objects and reload
 * WorkFlow.I.LevelCache.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Events;
using DG.Tweening;

public class GameManager : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the GameManager that wakes last wins. c2d_GameObj reaches c2dInGame through
    /// it.
    /// </summary>
    public static GameManager I { get; private set; }

    /// <summary>
    /// Points first at the "niulang" child found by InitGameItem, then at each fly or hug instance
    /// that replaces it.
    /// </summary>
    Transform _niuLang;

    Transform _zhiNv;

    public Transform _hangBlockPlace;

    public Transform bgContain;

    public GameObject revertAreaTip;

    public BoxCollider2D revertArea;

    public RectTransform rectTransformDragFlag;

    public Transform dragFlagRed;

    public Transform dragFlagBlue;

    public Transform magpie;

    public Transform objectsInGame;

    /// <summary>
    /// Holds the controllable blocks made by CreateBlock; isLastBlock compares its count with
    /// sleepingTestGroup.
    /// </summary>
    public List<GameObject> allBlocks = new List<GameObject>();

    /// <summary>
    /// Filled by c2d_GameObj.SetToC2dInGame and trimmed by its OnDestroy; TestLink resizes every
    /// entry. LoadLevel replaces it with a new list.
    /// </summary>
    public List<Collider2D> c2dInGame = new List<Collider2D>();

    public LevelData _currentLevelData;

    public GameObject Canvas;

    /// <summary>
    /// While true, and only when the isCreator field is false, Update polls sleepingTestGroup every
    /// frame. Update clears it before running the link test, so the test runs once per arming.
    /// </summary>
    public bool isCheckSleep;

    public bool isCreator;

    /// <summary>
    /// An empty list counts as all asleep in Update.
    /// </summary>
    public List<Rigidbody2D> sleepingTestGroup = new List<Rigidbody2D>();

    /// <summary>
    /// TestLink uses the first two entries as the ends of the chain, in the order the level data
    /// listed the stage items.
    /// </summary>
    List<Collider2D> niulangzhinvList = new List<Collider2D>();


    /// <summary>
    /// TryPlaySuccessWin waits for _hasHugged; TryPlayHug waits for both flying flags to be false.
    /// </summary>
    bool _hasHugged = false;
    bool _isFlyingFromLeft;
    bool _isFlyingFromRight;

    //for test link
    public Coroutine coroutineByLink;
    public UnityAction<List<Collider2D>> linkTestSuccessAction;
    public UnityAction<List<Collider2D>> linkTestFailAction;

    public delegate void OnStateBegin();

    protected virtual void Awake()
    {
        I = this;
    }
    void Start()
    {
    }

    /// <summary>
    /// The mass goes into Block.massCache, not into a Rigidbody2D, and the position is left for
    /// ListHangBlocks to set.
    /// </summary>
    public void CreateBlock(GameObject prefab, GameItemData data)
    {
        GameObject go = Instantiate(prefab, _hangBlockPlace.transform);
        go.transform.eulerAngles = new Vector3(0, 0, data.angle);
        Block block = go.gameObject.AddComponent<Block>();
        block.massCache = data.mass;
        allBlocks.Add(go);
    }

    /// <summary>
    /// Both flags are hidden first, so inside the revert area neither shows. The flag's x scale is
    /// a third of the bounds width; a block 3 units wide gives scale 1. Needs Block.beDragBlock to
    /// be set, because the magpie is placed 2 units left of it, 1 unit above it, at z -2.
    /// </summary>
    public void SetDragFlag(Bounds bounds, bool isContactOther, bool isInRevertArea)
    {
        dragFlagRed.gameObject.SetActive(false);
        dragFlagBlue.gameObject.SetActive(false);

        if (isInRevertArea)
        {//回收状态
        }
        else if (isContactOther)
        {//接触
            dragFlagRed.position = new Vector3(bounds.center.x, dragFlagRed.position.y, dragFlagRed.position.z);
            dragFlagRed.localScale = new Vector3(bounds.size.x / 3, dragFlagRed.localScale.y, dragFlagRed.localScale.z);
            dragFlagRed.gameObject.SetActive(true);
        }
        else
        {//非接触
            dragFlagBlue.position = new Vector3(bounds.center.x, dragFlagBlue.position.y, dragFlagBlue.position.z);
            dragFlagBlue.localScale = new Vector3(bounds.size.x / 3, dragFlagBlue.localScale.y, dragFlagBlue.localScale.z);
            dragFlagBlue.gameObject.SetActive(true);
        }

        //喜鹊
        var pos = Block.beDragBlock.transform.position;
        pos.x -= 2f;
        pos.y += 1;
        pos.z = -2f;
        magpie.position = pos;
        magpie.gameObject.SetActive(true);
    }



    public void Reset()
    {
        // i stays 0 because DestroyImmediate removes the child at once and childCount shrinks.
        // Destroy is deferred to the end of the frame, so with it this loop would not end.
        for (int i = 0; i < objectsInGame.childCount;)
        {
            var go = objectsInGame.GetChild(i).gameObject;
            DestroyImmediate(go);
        }
        for (int i = 0; i < _hangBlockPlace.childCount;)
        {
            var go = _hangBlockPlace.GetChild(i).gameObject;
            DestroyImmediate(go);
        }
        dragFlagRed.gameObject.SetActive(false);
        dragFlagBlue.gameObject.SetActive(false);
        magpie.gameObject.SetActive(false);
        sleepingTestGroup = new List<Rigidbody2D>();
        // Reloads through the main-game data path; isCheckSleep is cleared only after the new
        // level is in place.
        LoadLevel(WorkFlow.I.LevelCache, false);
        isCheckSleep = false;
    }

    /// <summary>
    /// Does the same as Reset but leaves the drag flags and magpie as they are and loads through
    /// the creator data path.
    /// </summary>
    public void Reset_GameItemTestScene()
    {
        for (int i = 0; i < objectsInGame.childCount;)
        {
            var go = objectsInGame.GetChild(i).gameObject;
            DestroyImmediate(go);
        }
        for (int i = 0; i < _hangBlockPlace.childCount;)
        {
            var go = _hangBlockPlace.GetChild(i).gameObject;
            DestroyImmediate(go);
        }
      
        sleepingTestGroup = new List<Rigidbody2D>();
        LoadLevel(WorkFlow.I.LevelCache, true);
        isCheckSleep = false;
    }

    public void CreatorTestLink()
    {
        TestLink();
    }
    /// <summary>
    /// Needs both stage colliders. Every registered collider is grown by 0.05 so that colliders
    /// which only touch count as overlapping, and all are restored afterwards whatever the result.
    /// </summary>
    public bool TestLink()
    {
        if (niulangzhinvList.Count < 2)
        {
            return false;
        }
        foreach (var c2d in c2dInGame)
        {
            c2d.GetComponent<c2d_GameObj>().SetColliderBig();
        }

        bool b = isLinkAtoB(niulangzhinvList[0], niulangzhinvList[1]);
        foreach (var c2d in c2dInGame)
        {
            c2d.GetComponent<c2d_GameObj>().SetColliderNormal();
        }
        return b;
    }

    /// <summary>
    /// Runs a breadth-first search in which collider2DLink is both the queue and the visited set.
    /// The for loop re-reads Count, so appended colliders get visited. Example: a overlaps x and x
    /// overlaps b. At i=0, a adds x; at i=1, x sees b, giving [a, x, b], and the method returns
    /// true. On failure the list holds everything reachable from a.
    /// </summary>
    public bool isLinkAtoB(Collider2D a, Collider2D b)
    {
        Debug.Log("isLinkAtoB");

        List<Collider2D> collider2DLink = new List<Collider2D>();
        collider2DLink.Add(a);
        var contactFilter2D = new ContactFilter2D();
        // Trigger colliders count as links too.
        contactFilter2D.useTriggers = true;

        for (int i = 0; i < collider2DLink.Count; i++)
        {
            var c2d = collider2DLink[i];
            // Only up to 10 overlaps per collider are seen; unused slots stay null, which is why
            // the loop checks item before adding it.
            var overLapC2dResults = new Collider2D[10];
            c2d.OverlapCollider(contactFilter2D, overLapC2dResults);

            var overLapC2ds = new List<Collider2D>(overLapC2dResults);

            if (overLapC2ds.Contains(b))
            { //找到
                collider2DLink.Add(b);
                if (linkTestSuccessAction != null)
                {
                    Debug.Log("linkTestSuccessAction");
                    linkTestSuccessAction(collider2DLink);
                }
                return true;
            }
            else
            {
                //未找到
                foreach (var item in overLapC2ds)
                {
                    if (item && !collider2DLink.Contains(item))
                    {
                        collider2DLink.Add(item);
                    }
                }
            }
        }
        //没有测试到
        if (coroutineByLink != null) StopCoroutine(coroutineByLink);
        if (linkTestFailAction != null) linkTestFailAction(collider2DLink);
        return false;
    }
    #region 载入关卡
    /// <summary>
    /// The level id is parsed with int.Parse, so it must be numeric. The isCreator parameter only
    /// picks the data source; it does not set the isCreator field that Update reads.
    /// </summary>
    public void LoadLevel(string level,bool isCreator)
    {
        niulangzhinvList = new List<Collider2D>();
        allBlocks = new List<GameObject>();

        c2dInGame = new List<Collider2D>();
        if (isCreator)//如果是creator读取
        {
            _currentLevelData = DataUtil.LoadLevelDataOnCreator(int.Parse(level));
        }
        else
        {
            _currentLevelData = DataUtil.LoadLevelDataOnMainGame(int.Parse(level));
        }

        //载入背景
        LoadBg(_currentLevelData.BGImage);

        // BlockPrefab comes before BackGroupObjPrfab and the search breaks on the first name
        // match, so a block prefab wins over a same-named background prefab.
        List<GameObject> prefabs = new List<GameObject>(Resources.LoadAll<GameObject>("BlockPrefab/"));
        prefabs.AddRange(new List<GameObject>(Resources.LoadAll<GameObject>("BackGroupObjPrfab/")));

        foreach (var itemForJson in _currentLevelData.levelGameItemData)
        {
            var item = GameItemDataForJson.toGameItemData(itemForJson);
            GameObject prefab = null;
            foreach (var go in prefabs)
            {
                if (go.name == item.itemName)
                {
                    prefab = go;
                    break;
                }
            }
            if (item.isCtrlObj)
            {
                CreateBlock(prefab, item);
            }
            else
            {
                var go = Instantiate(prefab, objectsInGame.transform);
                InitGameItem(go, item);
            }
        }
       
        // Runs after every hang block exists, because the layout depends on the final child count.
        ListHangBlocks();
    }
    #endregion


    #region 载入完成后的动画
    void PlayFly()
    {
        PlayFlyNiuLang();
        PlayFlyZhiNv();
    }

    void PlayHugAfterFly()
    {
        StartCoroutine(TryPlayHug());
    }

    void PlaySuccessWinAfterHug()
    {
        StartCoroutine(TryPlaySuccessWin());
    }

    /// <summary>
    /// Polls every 0.2 s. Resetting _hasHugged means a later win waits for a new hug.
    /// </summary>
    IEnumerator TryPlaySuccessWin()
    {
        while (!_hasHugged)
        {
            yield return new WaitForSeconds(0.2f);
        }

        DestroyObject(_niuLang.gameObject);
        DestroyObject(_zhiNv.gameObject);
        _hasHugged = false;
        UIMainGame.I.OpenResultWin(true);
    }

    /// <summary>
    /// PlayFly runs in the same frame as this coroutine. Each fly coroutine sets its flag on its
    /// first step if it still has distance to cover; one that starts within 1.5 of centre never
    /// sets it, and the hug then goes ahead.
    /// </summary>
    IEnumerator TryPlayHug()
    {
        while (_isFlyingFromLeft || _isFlyingFromRight)
        {
            yield return new WaitForSeconds(0.2f);
        }
        PlayHugNiuLang();
        PlayHugZhiNv();
        yield return new WaitForSeconds(1.5f);

        _hasHugged = true;
    }

    /// <summary>
    /// Swaps the current figure for the hug prefab at the same parent, local position and scale. It
    /// is then snapped to x 0.6 on the right or -0.6 on the left, and child 2 of the prefab is
    /// moved 1 unit down in z. The prefab needs at least three children.
    /// </summary>
    void PlayHugNiuLang()
    {
        Transform hug = Resources.Load<GameObject>("anim/NiuLangHug").transform;
        hug = Instantiate(hug.gameObject, _niuLang.parent).transform;
        hug.localPosition = _niuLang.localPosition;
        hug.localScale = _niuLang.localScale;
        DestroyObject(_niuLang.gameObject);
        _niuLang = hug;

        if (hug.position.x > 0)
        {
            Vector3 pos = hug.position;
            pos.x = 0.6f;
            hug.position = pos;
            Quaternion qt = hug.rotation;
            qt.y -= 180;
            hug.rotation = qt;
            Transform niuLang = hug.GetChild(2);
            pos = niuLang.position;
            pos.z -= 1;
            niuLang.position = pos;
        }
        else
        {
            Vector3 pos = hug.position;
            pos.x = -0.6f;
            hug.position = pos;
            Transform niuLang = hug.GetChild(2);
            pos = niuLang.position;
            pos.z -= 1;
            niuLang.position = pos;
        }
    }

    /// <summary>
    /// Mirrors PlayHugNiuLang: the rotation is changed on the left side (x -0.6), not on the right
    /// (x 0.6).
    /// </summary>
    void PlayHugZhiNv()
    {
        Transform hug = Resources.Load<GameObject>("anim/ZhiNvHug").transform;
        hug = Instantiate(hug.gameObject, _zhiNv.parent).transform;
        hug.localPosition = _zhiNv.localPosition;
        hug.localScale = _zhiNv.localScale;
        DestroyObject(_zhiNv.gameObject);
        _zhiNv = hug;
        if (hug.position.x < 0)
        {
            Vector3 pos = hug.position;
            pos.x = -0.6f;
            hug.position = pos;
            Quaternion qt = hug.rotation;
            qt.y -= 180;
            hug.rotation = qt;
        }
        else
        {
            Vector3 pos = hug.position;
            pos.x = 0.6f;
            hug.position = pos;
        }
    }

    /// <summary>
    /// The side of the world x chooses the coroutine. Only the right side changes the rotation and
    /// shifts child 2 by -1 in z.
    /// </summary>
    void PlayFlyNiuLang()
    {
        Transform fly = Resources.Load<GameObject>("anim/NiuLangFly").transform;
        fly = Instantiate(fly.gameObject, _niuLang.parent).transform;
        fly.localPosition = _niuLang.localPosition;
        fly.localScale = _niuLang.localScale;
        DestroyObject(_niuLang.gameObject);
        _niuLang = fly;

        if (fly.position.x > 0)
        {
            Quaternion qt = fly.rotation;
            qt.y -= 180;
            fly.rotation = qt;
            Transform niuLang = fly.GetChild(2);
            Vector3 pos = niuLang.position;
            pos.z -= 1;
            niuLang.position = pos;
            StartCoroutine(FlyingFromRight(fly));
        }
        else
        {
            StartCoroutine(FlyingFromLeft(fly));
        }
    }

    void PlayFlyZhiNv()
    {
        Transform fly = Resources.Load<GameObject>("anim/ZhiNvFly").transform;
        fly = Instantiate(fly.gameObject, _zhiNv.parent).transform;
        fly.localPosition = _zhiNv.localPosition;
        fly.localScale = _zhiNv.localScale;
        DestroyObject(_zhiNv.gameObject);
        _zhiNv = fly;
        if (fly.position.x < 0)
        {
            Quaternion qt = fly.rotation;
            qt.y -= 180;
            fly.rotation = qt;
            StartCoroutine(FlyingFromLeft(fly));
        }
        else
        {
            StartCoroutine(FlyingFromRight(fly));
        }
    }

    /// <summary>
    /// Moves along the straight line to (-1.5, 0); proportion is its slope. Each frame x moves
    /// toward zero by x·deltaTime, so steps shrink as the figure nears. Example: start at (-4.5,
    /// 3), slope -1, deltaTime 0.02: deltaX is -0.09, so x becomes -4.41 and y becomes 2.91, still
    /// on that line. pos is a local copy, so other changes to the transform are overwritten.
    /// </summary>
    IEnumerator FlyingFromLeft(Transform trans)
    {
        Vector3 pos = trans.position;
        float proportion = pos.y / (pos.x + 1.5f);
        while (pos.x < -1.5)
        {
            _isFlyingFromLeft = true;
            float deltaX = pos.x * Time.deltaTime;
            pos.x -= deltaX;
            pos.y -= deltaX * proportion;
            trans.position = pos;
            yield return null;
        }
        _isFlyingFromLeft = false;
    }

    /// <summary>
    /// Mirrors FlyingFromLeft toward (1.5, 0); x is positive here, so each step lowers it.
    /// </summary>
    IEnumerator FlyingFromRight(Transform trans)
    {
        Vector3 pos = trans.position;
        float proportion = pos.y / (pos.x - 1.5f);
        while (pos.x > 1.5)
        {
            _isFlyingFromRight = true;
            float deltaX = pos.x * Time.deltaTime;
            pos.x -= deltaX;
            pos.y -= deltaX * proportion;
            trans.position = pos;
            yield return null;
        }
        _isFlyingFromRight = false;
    }
    #endregion

    /// <summary>
    /// Alternates blocks left and right of centre 2.4 apart. Odd count 3 gives 0, 2.4, -2.4. Even
    /// count 4 gives -1.2, 1.2, -3.6, 3.6. Each block is placed at y 5 before SetResetPos records
    /// that spot.
    /// </summary>
    void ListHangBlocks()
    {
        float beginX = _hangBlockPlace.childCount % 2 == 0 ? -1.2f : 0;
        int index = 0;
        foreach (Transform trans in _hangBlockPlace)
        {
            float xPos = index % 2 == 0 ? (beginX - 1.2f * index) : (beginX + 1.2f * (index + 1));
            trans.localPosition = new Vector3(xPos, 5, 0);
            Block block = trans.gameObject.GetComponent<Block>();
            block.SetState(BlockState.DRAG);
            block.SetResetPos();
            block.GenerateLineForHang();
            index++;
        }
    }

    /// <summary>
    /// Needs a Rigidbody2D and a ColliderStore. The body becomes Dynamic only when isDynamic is
    /// set; otherwise the prefab's body type stays. Types without a case get no extra behaviour.
    /// </summary>
    public void InitGameItem(GameObject item, GameItemData data)
    {
        item.name = data.itemName;
        item.transform.position = data.pos;
        item.transform.eulerAngles = new Vector3(0, 0, data.angle);
        var rb2d = item.GetComponent<Rigidbody2D>();
        var cs1 = item.GetComponent<ColliderStore>();
        if (cs1.touchArea)
        {
            cs1.touchArea.enabled = false;
        }
        rb2d.mass = data.mass;
        if (data.isDynamic)
        {
            rb2d.bodyType = RigidbodyType2D.Dynamic;
        }
        switch (data.type)
        {
            case GameObjType.Normal:
                {
                    item.AddComponent<Zhangaiwu>();
                }
                break;
            case GameObjType.ForceBreak:
                {
                    var bingkuai = item.AddComponent<Ice_ForceBreak>();
                    bingkuai.breakForce = data.gameItemData_ForceBreak.BreakForce;
                }
                break;
            case GameObjType.SpringItem:
                {
                    var spring = item.AddComponent<Item_spring>();
                    spring.Set(data.gameItemData_SpringItem);
                }
                break;
            case GameObjType.SeesawData:
                {
                    var seesaw = item.AddComponent<Seesaw>();
                    seesaw.Set(data.gameItemData_SeesawData);
                }
                break;
            default:
                break;
        }

        // The stage items are brought forward to z -1 and become the link endpoints in the order
        // the data lists them.
        if (item.name == "niulangtai" || item.name == "zhinvtai")//保存牛郎织女
        {
            var p1 = item.transform.position;
            p1.z = -1f;
            item.transform.position = p1;

            niulangzhinvList.Add(item.GetComponent<Collider2D>());
        }
        if (item.name == "niulangtai")
        {
            _niuLang = item.transform.FindChild("niulang");
        }
        if (item.name == "zhinvtai")
        {
            _zhiNv = item.transform.FindChild("zn");
        }
    }

    void LoadBg(string name)
    {
        Debug.LogWarning("LoadBg:"+name);
        // Destroy is deferred, so the old background children stay until the end of the frame,
        // alongside the new one.
        bgContain.GetComponent<SpriteRenderer>().sprite = null;
        foreach (Transform bgTrans in bgContain)
        {
            Destroy(bgTrans.gameObject);
        }
        GameObject go = Resources.Load<GameObject>(string.Format("BG/{0}", name));
        GameObject newGo = Instantiate(go, bgContain);
        newGo.transform.localPosition = Vector3.zero;

    }


    public void LoadBgMusic()
    {
        string name = _currentLevelData.BGMusic;
        AudioSource music = GameObject.Find("/Main Camera").GetComponent<AudioSource>();
        // Falls back to the "main" clip when the level gives no music name.
        music.clip = Resources.Load<AudioClip>(string.Format("Music/{0}",string.IsNullOrEmpty(name) ? "main" : name));
        music.Play();
    }

    void Update()
    {
        if (isCheckSleep && !isCreator)
        {
            bool isSleeping = true;

            foreach (Rigidbody2D sleepRb in sleepingTestGroup)
            {
                if (!sleepRb.IsSleeping())
                {
                    isSleeping = false;
                    break;
                }
            }

            if (isSleeping)
            {
                isCheckSleep = false;
                // linkTestSuccessAction and linkTestFailAction are also invoked inside isLinkAtoB,
                // before either branch below runs.
                if (TestLink())
                {
                    WorkFlow.I.SetStoreNextLevel();
                    PlayFly();
                    PlayHugAfterFly();
                    PlaySuccessWinAfterHug();
                }
                else
                {
                    UIMainGame.I.OpenResultWin(false);
                }
            }
        }
    }

    /// <summary>
    /// True when sleepingTestGroup has as many entries as allBlocks, for example 3 and 3.
    /// </summary>
    public bool isLastBlock()
    {
        return sleepingTestGroup.Count == allBlocks.Count;
    }
}
