/*
 * Drives the Start scene: the title, the chapter-based level select, the menu, and the return from
 * a level. OpenSelect is the shared entry point used by the main game and tutorial tests. It
 * builds a fresh data folder with no scene and optionally seeds the unityLast progress string. It
 * then starts the Start scene on that same folder and taps past the title, waiting until the slots
 * have finished appearing. Slot reads the LevelBtn at an index under LevelContent.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class StartSceneTests
{
    static LevelBtn Slot(int i) { return World.Find("LevelContent").transform.GetChild(i).GetComponent<LevelBtn>(); }

    public static void OpenSelect(string progress = null)
    {
        // The world starts with no scene first so the progress is saved before Start reads it, and
        // the same folder is passed on so the value survives the restart.
        var data = World.Start(null);
        if (progress != null) PlayerPrefs.SetString("unityLast", progress);
        World.Start("Start", data);
        // 3.5 seconds covers the slots appearing one by one, which the title test shows finishing
        // between 1.1 and 3.5 seconds.
        World.Run("tap ClickBegin", "wait 3.5");
    }

    [Fact]
    public void TitleOpensChapterOneWithSlotsFlippingIn()
    {
        World.Start();
        // The title uses background 05.
        Assert.Equal("05(Clone)", World.Find("BGgroup").transform.GetChild(0).name);
        World.Run("tap ClickBegin");
        Assert.False(World.Find("UIBegin").activeSelf);
        Assert.Equal("Chapter1", World.Get<Image>("ImageChapter").sprite.name);
        // On chapter one the left arrow is hidden, and the right arrow shows but cannot be used.
        Assert.False(World.Find("BtnLeft").activeSelf);
        Assert.True(World.Find("BtnRight").activeSelf);
        Assert.False(World.Get<Button>("BtnRight").interactable);
        // A menu tap during the opening leaves FuncGroup shut; the canvas raycaster is on again by
        // 1.1 seconds.
        World.Run("tap FuncBtn");
        Assert.False(World.Find("FuncGroup").activeSelf);
        World.Run("wait 1.1");
        Assert.True(World.Get<GraphicRaycaster>("Canvas").enabled);
        // Slots are added over time, so at 1.1 seconds some but not all 12 exist.
        Assert.InRange(World.Find("LevelContent").transform.childCount, 1, 11);
        World.Run("wait 2.4");
        Assert.Equal(12, World.Find("LevelContent").transform.childCount);
        // Slot 0 shows level 1, slot 1 bears the Unlock background, and slot 2 is hidden.
        Assert.Equal("Level1", Slot(0).num.sprite.name);
        Assert.Equal("Unlock", Slot(1).bg.sprite.name);
        Assert.False(Slot(2).gameObject.activeSelf);
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void LockedSlotShowsItsNumberWhileHeldAndAnOpenOneLoadsTheLevel()
    {
        OpenSelect();
        var locked = Slot(1);
        // Holding slot 1 swaps in the numbered 010005 background and the Level2 number, and
        // releasing restores Unlock. Tapping that slot does not leave the Start scene.
        locked.OnPointerDown(null);
        Assert.Equal("010005", locked.bg.sprite.name);
        Assert.Equal("Level2", locked.num.sprite.name);
        locked.OnPointerUp(null);
        Assert.Equal("Unlock", locked.bg.sprite.name);
        World.Run("tap LevelBtn(Clone) 2", "wait 1");
        Assert.Equal("Start", Engine.activeScene.name);

        // Tapping an open slot shows UILoading and switches to MainGame between 0.4 and 0.6
        // seconds later, with level code 101 cached.
        World.Run("tap LevelBtn(Clone)");
        Assert.NotNull(World.Find("UILoading(Clone)"));
        World.Run("wait 0.4");
        Assert.Equal("Start", Engine.activeScene.name);
        World.Run("wait 0.2");
        Assert.Equal("MainGame", Engine.activeScene.name);
        Assert.Equal("101", WorkFlow.I.LevelCache);
    }

    [Fact]
    public void SavedProgressOpensItsChapterAndTheButtonsPage()
    {
        // Progress wpq reopens on chapter 2. Going left shows chapter 1 with the left arrow hidden
        // and the right arrow usable; going right again brings back chapter 2, whose second slot
        // bears Unlock.
        OpenSelect("wpq");
        Assert.Equal("Chapter2", World.Get<Image>("ImageChapter").sprite.name);
        World.Run("tap BtnLeft", "wait 3.5");
        Assert.Equal("Chapter1", World.Get<Image>("ImageChapter").sprite.name);
        Assert.Equal("Level2", Slot(1).num.sprite.name);
        Assert.False(World.Find("BtnLeft").activeSelf);
        Assert.True(World.Get<Button>("BtnRight").interactable);
        World.Run("tap BtnRight", "wait 3.5");
        Assert.Equal("Chapter2", World.Get<Image>("ImageChapter").sprite.name);
        Assert.Equal("Unlock", Slot(1).bg.sprite.name);
    }

    [Fact]
    public void MenuTogglesMusicKeptAcrossARestartAndQuits()
    {
        // Muting is saved, so restarting Start on the same folder keeps volume 0 and the
        // unActiveSound icon. Unmuting stores 1 under playMusic.
        var data = World.Start();
        World.Run("tap FuncBtn");
        Assert.True(World.Find("FuncGroup").activeSelf);
        World.Run("tap SoundBtn");
        Assert.Equal(0, World.Get<AudioSource>("Main Camera").volume);
        World.Start("Start", data);
        Assert.Equal(0, World.Get<AudioSource>("Main Camera").volume);
        Assert.Equal("unActiveSound", World.Get<UIMenu>("UIMenu").soundBtnImage.sprite.name);
        World.Run("tap FuncBtn", "tap SoundBtn");
        Assert.Equal(1, World.Get<AudioSource>("Main Camera").volume);
        Assert.Equal(1, PlayerPrefs.GetInt("playMusic"));
        // Quit sets Engine.quit, and a later FuncBtn tap leaves FuncGroup shut.
        World.Run("tap QuitBtn");
        Assert.True(Engine.quit);
        World.Run("tap FuncBtn");
        Assert.False(World.Find("FuncGroup").activeSelf);
    }

    [Fact]
    public void ComingBackFromALevelSkipsTheTitle()
    {
        OpenSelect();
        World.Run("tap LevelBtn(Clone)", "wait 1");
        // Returning from a level goes straight to UISelect with UIBegin and LogoGroup hidden, and
        // the WorkFlow object still holds a single WorkFlow component.
        WorkFlow.I.LoadLevel_Start();
        World.Run("wait 0.1");
        Assert.False(World.Find("UIBegin").activeSelf);
        Assert.False(World.Find("LogoGroup").activeSelf);
        Assert.True(World.Find("UISelect").activeSelf);
        Assert.Single(Object.FindObjectOfType<WorkFlow>().gameObject.GetComponents<WorkFlow>());
    }

    [Fact]
    public void ChapterImagesAndTheCapAtTheLastChapter()
    {
        // Progress oqp stores 510 as the last level, shown as chapter 5. SetImageChapter(23) hides
        // the single image and splits the number across two images, Chapter20 for the tens and
        // Chapter3 for the ones.
        OpenSelect("oqp");
        Assert.Equal(510, WorkFlow.I.lastLevel);
        var select = World.Get<UISelect>("UISelect");
        Assert.Equal("Chapter5", select.imageChapter.sprite.name);
        select.SetImageChapter(23);
        Assert.False(select.imageChapter.gameObject.activeSelf);
        Assert.Equal("Chapter20", select.imageChapterTen.sprite.name);
        Assert.Equal("Chapter3", select.imageChapterOne.sprite.name);
    }

    [Fact]
    public void LevelButtonInitHidesShowsOrFlipsToTheNextChapter()
    {
        World.Start();
        var prefab = Resources.Load<GameObject>("UIPrefab/LevelBtn");
        var btn = Object.Instantiate(prefab, World.Find("Canvas").transform).GetComponent<LevelBtn>();
        // Init(-1, 0) hides a slot, and Init(3, 203) shows it as level 3. Init(0, 304) keeps the
        // old number and shows Unlock only after 1.1 seconds; a later Init(-1, 0) likewise hides
        // the slot only after that delay.
        btn.Init(-1, 0);
        Assert.False(btn.gameObject.activeSelf);
        btn.Init(3, 203);
        Assert.True(btn.gameObject.activeSelf);
        Assert.Equal("Level3", btn.num.sprite.name);
        btn.Init(0, 304);
        Assert.Equal("Level3", btn.num.sprite.name);
        World.Run("wait 1.1");
        Assert.Equal("Unlock", btn.bg.sprite.name);
        btn.Init(-1, 0);
        Assert.True(btn.gameObject.activeSelf);
        World.Run("wait 1.1");
        Assert.False(btn.gameObject.activeSelf);
    }
}
