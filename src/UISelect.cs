/*
 * Drives the chapter and level select screen. Level ids encode chapter and position as chapter *
 * 100 + n, so 102 is level 2 of chapter 1. SetBegin is the entry point: it plays the background
 * animation, builds the chapter-to-levels map from the level data assets, and picks the chapter
 * from WorkFlow.I.lastLevel. After a one-second transition it fills twelve level buttons. The
 * arrow buttons page through chapters by reusing those twelve buttons, and several coroutines fade
 * images in or out by changing their alpha every frame.
 */
using DG.Tweening;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;


public class UISelect : MonoBehaviour
{
    /// <summary>
    /// 章节 从1开始
    /// </summary>
    int curChapter = 1;

    /// <summary>
    /// 关卡
    /// </summary>
    int curLevel = 102;

    /// <summary>
    /// 关卡内容的展示
    /// </summary>
    public Transform levelSelectContent;


    //章节 key为章节 value为本章节关卡 字典存储
    Dictionary<int, List<int>> levelLibrary = new Dictionary<int, List<int>>();

    /// <summary>
    /// Holds the number of chapters found and is used as the last chapter, so chapter keys are
    /// expected to run 1, 2, 3 without gaps.
    /// </summary>
    int maxChapter;

    public Image imageChapter;
    public Image imageChapterTen;
    public Image imageChapterOne;

    public Button btnLeft;
    public Button btnRight;


    Animation uiselectAnimation;

    public Transform BgGroup;

    /// <summary>
    /// 需要展示的
    /// </summary>
    public List<Image> setViewImages = new List<Image>();


    /// <summary>
    /// 需要解开的
    /// </summary>
    public List<GameObject> hideOnClickList = new List<GameObject>();

    /// <summary>
    /// Stops the Animator on the first entry's parent, then fades every listed SpriteRenderer out
    /// at the same time; the list must hold at least one entry.
    /// </summary>
    void HideOnClick()
    {
        var animator = hideOnClickList[0].transform.parent.GetComponent<Animator>();
        animator.enabled = false;
        foreach (var item in hideOnClickList)
        {
            SpriteRenderer image = item.GetComponent<SpriteRenderer>();
            StartCoroutine(SetImageToView(image, false));
        }

    }

    /// <summary>
    /// Changes alpha by Time.deltaTime each frame, so a full fade takes about one second. The loop
    /// stops once alpha passes the bound, which can leave it slightly below 0 or above 1.
    /// </summary>
    IEnumerator SetImageToView(SpriteRenderer image, bool isView)
    {
        while (isView ? image.color.a < 1 : image.color.a > 0)
        {
            var c = image.color;
            image.color = new Color(c.r, c.g, c.b, isView ? c.a + Time.deltaTime : c.a - Time.deltaTime);
            yield return new WaitForEndOfFrame();
        }
    }


    void Awake()
    {
    }

    // Use this for initialization
    void Start()
    {

    }

    /// <summary>
    /// The order matters: InitLevelLibrary has to run before maxChapter is read by
    /// CheckChapterAndLevel and by the arrow buttons.
    /// </summary>
    public void SetBegin()
    {
        gameObject.SetActive(true);

        BgGroup.GetComponent<Animation>().enabled = true;

        BgGroup.GetComponent<Animation>().Play();

        //开始转场动画 然后再初始化 章节UI信息 内容
        InitLevelLibrary();

        btnLeft.onClick.AddListener(() => { ChangeChapterPage(true); });

        btnRight.onClick.AddListener(() => { ChangeChapterPage(false); });

        uiselectAnimation = GetComponent<Animation>();

        curLevel = WorkFlow.I.lastLevel;

        // For example, a saved progress of 305 gives chapter 3.
        curChapter = curLevel / 100;

        CheckChapterAndLevel();

        SetImageChapter(curChapter);

        btnLeft.gameObject.SetActive(curChapter != 1);
        // The right arrow is shown only when a later chapter exists. It starts disabled because
        // the opening chapter is the one saved progress has reached.
        btnRight.gameObject.SetActive(curChapter < maxChapter);

        btnRight.interactable = false;

        StartCoroutine(waitAnimation());

        //点击后执行 动画
        HideOnClick();
    }

    /// <summary>
    /// Progress that points past the last chapter is pulled back and saved; for example, 512 with
    /// four chapters becomes chapter 4 and level 410.
    /// </summary>
    void CheckChapterAndLevel()
    {
        //当最后进度超过最大章节.重置为最大章节.
        if (curChapter > maxChapter)
        {
            curChapter = maxChapter;

            curLevel = maxChapter * 100 + 10;

            WorkFlow.I.lastLevel = curLevel;
        }
    }


    //执行转场动画
    IEnumerator waitAnimation()
    {
        uiselectAnimation.Play();

        // Blocks UI clicks through the scene's GraphicRaycaster for one second while the
        // transition plays and the images start fading. It then builds the first page, which
        // creates the buttons.
        WorkFlow.I.graphicRaycaster.enabled = false;

        ImageSetViewByAnimation();

        yield return new WaitForSeconds(1f);

        WorkFlow.I.graphicRaycaster.enabled = true;

        //设置当前章节的关卡内容
        StartCoroutine(SetSelectContent(curChapter, true));
    }

    /// <summary>
    /// Starts one fade-in per image, all at once.
    /// </summary>
    public void ImageSetViewByAnimation()
    {
        for (int i = 0; i < setViewImages.Count; i++)
        {
            var image = setViewImages[i];
            StartCoroutine(SetImageToView(image, true));
        }
    }

    /// <summary>
    /// Forces the image to white at its starting alpha and waits one second. It then changes alpha
    /// by a quarter of Time.deltaTime per frame, so the fade lasts about four seconds.
    /// </summary>
    IEnumerator SetImageToView(Image image, bool isView)
    {
        image.color = new Color(1, 1, 1, isView ? 0 : 1);

        yield return new WaitForSeconds(1f);

        while (isView ? image.color.a < 1 : image.color.a > 0)
        {
            var c = image.color;
            image.color = new Color(c.r, c.g, c.b, isView ? c.a + Time.deltaTime / 4 : c.a - Time.deltaTime / 4);
            yield return new WaitForEndOfFrame();
        }
    }


    /// <summary>
    /// 从resorce 的 levelData中获取所有列表.然后存储到内存中.
    /// 作为后续的数据基础.
    /// 章节 key为章节 value为本章节关卡 字典存储
    /// </summary>
    void InitLevelLibrary()
    {
        // Each TextAsset under Configs/LevelData must be named by its numeric level id, because
        // the name is parsed as an int; for example, 203 goes to chapter 2.
        var levels = Resources.LoadAll<TextAsset>("Configs/LevelData");

        // LevelList is rebuilt in the order Resources returns the assets, and WorkFlow relies on
        // that order to find the next level.
        WorkFlow.I.LevelList = new List<int>();

        for (int i = 0; i < levels.Length; i++)
        {
            int level = int.Parse(levels[i].name);

            int key = level / 100;

            if (!levelLibrary.ContainsKey(key))
            {
                levelLibrary.Add(key, new List<int>());
            }

            levelLibrary[key].Add(level);

            WorkFlow.I.LevelList.Add(level);
        }

        maxChapter = levelLibrary.Count;
    }

    /// <summary>
    /// 传入章节.设置内容.isFirst表示是否初始化 一开始设置
    /// </summary>
    IEnumerator SetSelectContent(int chapter, bool isFirst = false)
    {
        var levelBtnPrefab = Resources.Load<GameObject>("UIPrefab/LevelBtn");

        var levelIndexs = levelLibrary[chapter];

        // Always handles twelve slots. The first call creates the buttons, and later calls reuse
        // the first twelve children of levelSelectContent, so the first call must have finished.
        for (int i = 0; i < 12; i++)
        {
            LevelBtn levelBtn = null;
            if (isFirst)
            {
                levelBtn = Instantiate(levelBtnPrefab, levelSelectContent).GetComponent<LevelBtn>();
            }
            else
            {
                levelBtn = levelSelectContent.GetChild(i).GetComponent<LevelBtn>();
            }



            if (i < levelIndexs.Count)
            {
                //这个关卡  
                int indexOrder = levelIndexs[i];

                // A level counts as reached when saved progress is at or past it. With curLevel
                // 205 in chapter 2, level 203 gets Init(3, 203) and level 207 gets Init(0, 207);
                // slots past the chapter's level count get Init(-1, 0).
                levelBtn.Init(curLevel >= indexOrder ? indexOrder - chapter * 100 : 0, indexOrder);
            }
            else
            {
                levelBtn.Init(-1, 0);
            }

            // Buttons are filled 0.2 seconds apart, so a full page takes about 2.4 seconds.
            yield return new WaitForSeconds(0.2f);
        }
    }


    /// <summary>
    /// 改变章节界面.传入true表示向左
    /// 传入false表示向右
    /// </summary>
    public void ChangeChapterPage(bool isLeft)
    {
        // Paging stays within 1..maxChapter only because the left arrow is hidden at chapter 1 and
        // the right arrow is hidden at the last chapter.
        curChapter += isLeft ? -1 : 1;

        btnLeft.gameObject.SetActive(curChapter != 1);

        // The chapter reached by saved progress, while maxChapter is the last existing chapter.
        int progressChapter = curLevel / 100;

        // For example, with curLevel 305 and five chapters, chapter 2 shows an active right arrow,
        // while chapter 3 shows it disabled.
        btnRight.interactable = curChapter < progressChapter;
        btnRight.gameObject.SetActive(curChapter < this.maxChapter);

        StartCoroutine(SetSelectContent(curChapter));

        SetImageChapter(curChapter);
    }

    public void SetImageChapter(int chapter)
    {


        // All three images are hidden first, so only the set used by the current case ends up
        // visible.
        imageChapter.gameObject.SetActive(false);
        imageChapterTen.gameObject.SetActive(false);
        imageChapterOne.gameObject.SetActive(false);


        // Chapters up to 10 use a single sprite named Chapter plus the number. Higher chapters
        // combine a tens sprite and a ones sprite; for example, 23 uses Chapter20 and Chapter3.
        if (chapter <= 10)
        {
            imageChapter.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Chapter" + chapter);
            imageChapter.gameObject.SetActive(true);
        }
        else
        {
            imageChapterTen.sprite = Resources.Load<Sprite>(string.Format("Texture/LevelSelectNew/Chapter{0}0", chapter / 10));
            imageChapterOne.sprite = Resources.Load<Sprite>("Texture/LevelSelectNew/Chapter" + chapter % 10);

            imageChapterTen.gameObject.SetActive(true);
            imageChapterOne.gameObject.SetActive(true);
        }




    }
}
