/*
 * Registers a builder for each scene name and builds those scenes from code. The Start and Creator
 * scenes carry the App object. The level scenes share GameScene, which sets up the camera, a
 * GameManager with its transforms and a canvas; MainGame, Creator_test and GameItemTest differ
 * only in what they add on top. Each builder assigns the script fields directly to the objects it
 * makes.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The scene builders: only the objects and components that the scripts look up or bind, named as
/// the scripts find them. Button listeners stand for the ones a Unity scene would hold.
/// </summary>
public static class Scenes
{
    public static void Register()
    {
        Engine.RegisterScene("Start", BuildStart);
        Engine.RegisterScene("MainGame", () => GameScene().gameObject.AddComponent<MainGameSceneEvent>());
        Engine.RegisterScene("Creator", BuildCreator);
        Engine.RegisterScene("Creator_test", BuildCreatorTest);
        Engine.RegisterScene("GameItemTest", BuildGameItemTest);
    }

    /// <summary>
    /// AppManager and WorkFlow on one object, which WorkFlow keeps across scene loads.
    /// </summary>
    static void App()
    {
        var app = Build.Obj("App");
        app.AddComponent<AppManager>();
        app.AddComponent<WorkFlow>();
    }

    static Transform Canvas()
    {
        // Every canvas gets a GraphicRaycaster. The console's tap looks for the nearest one above
        // its target and ignores the tap while that raycaster is disabled.
        var canvas = Build.UI("Canvas", null);
        canvas.AddComponent<GraphicRaycaster>();
        return canvas.transform;
    }

    static void BuildStart()
    {
        Build.Camera();
        App();
        var clouds = Build.Obj("Clouds");
        clouds.AddComponent<Animator>();
        // The two clouds are handed to UISelect as its hideOnClick list.
        var hideOnClick = new List<GameObject>
        {
            Build.Sprite("Cloud1", clouds.transform, "Texture/Start/cloud1", -5, 4).gameObject,
            Build.Sprite("Cloud2", clouds.transform, "Texture/Start/cloud2", 5, 4).gameObject
        };
        var canvas = Canvas();

        // The level select starts inactive, and UIBegin gets a reference to it through
        // uiSelectObj.
        var select = Build.UI("UISelect", canvas, false);
        select.AddComponent<Animation>();
        var uiSelect = select.AddComponent<UISelect>();
        uiSelect.BgGroup = Build.UI("BgGroup", select.transform).transform;
        uiSelect.BgGroup.gameObject.AddComponent<Animation>();
        uiSelect.setViewImages.Add(Build.Image("Frame", uiSelect.BgGroup, "Texture/LevelSelectNew/frame"));
        uiSelect.imageChapter = Build.Image("ImageChapter", select.transform);
        uiSelect.imageChapterTen = Build.Image("ImageChapterTen", select.transform);
        uiSelect.imageChapterOne = Build.Image("ImageChapterOne", select.transform);
        uiSelect.levelSelectContent = Build.UI("LevelContent", select.transform).transform;
        uiSelect.btnLeft = Build.Button("BtnLeft", select.transform);
        uiSelect.btnRight = Build.Button("BtnRight", select.transform);
        uiSelect.hideOnClickList = hideOnClick;

        var begin = Build.UI("UIBegin", canvas).AddComponent<UIBegin>();
        begin.BGgroup = Build.UI("BGgroup", begin.transform).transform;
        begin.LogoGroup = Build.Image("LogoGroup", begin.transform, "Texture/Start/logo").transform;
        begin.ClickBegin = Build.Button("ClickBegin", begin.transform);
        begin.uiSelectObj = uiSelect;

        var menu = Build.UI("UIMenu", canvas).AddComponent<UIMenu>();
        // The menu's function group starts hidden. FuncBtn is wired to changeGroupState, and the
        // sound and quit buttons sit inside the group.
        menu.funcBtnImage = Build.Button("FuncBtn", menu.transform, menu.changeGroupState).GetComponent<Image>();
        menu.funcGroup = Build.UI("FuncGroup", menu.transform, false);
        menu.soundBtnImage = Build.Button("SoundBtn", menu.funcGroup.transform, menu.ToggleMusic).GetComponent<Image>();
        Build.Button("QuitBtn", menu.funcGroup.transform, menu.QuitGame);
    }

    /// <summary>
    /// The camera, GameManager and the transforms it names, and the canvas; shared by the scenes that
    /// play a level.
    /// </summary>
    static GameManager GameScene()
    {
        Build.Camera();
        var gm = Build.Obj("GameManager").AddComponent<GameManager>();
        gm._hangBlockPlace = Build.Obj("HangBlockPlace").transform;
        // The background holder sits at z 10, behind the sprites at z 0 and the camera at z -10.
        gm.bgContain = Build.Obj("BG", null, 0, 0, 10).transform;
        gm.bgContain.gameObject.AddComponent<SpriteRenderer>();
        // The revert tip and the 2 by 2 revert area box share the point (-14, 6). The tip, both
        // drag flags and the magpie start hidden.
        gm.revertAreaTip = Build.Sprite("RevertAreaTip", null, "Texture/MainGame/revert", -14, 6).gameObject;
        gm.revertAreaTip.SetActive(false);
        gm.revertArea = Build.Box(Build.Obj("RevertArea", null, -14, 6), 2, 2);
        gm.dragFlagRed = Build.Sprite("DragFlagRed", null, "Texture/MainGame/flag_red", 0, -6.5f).transform;
        gm.dragFlagBlue = Build.Sprite("DragFlagBlue", null, "Texture/MainGame/flag_blue", 0, -6.5f).transform;
        gm.magpie = Build.Sprite("Magpie", null, "Texture/MainGame/magpie").transform;
        gm.dragFlagRed.gameObject.SetActive(false);
        gm.dragFlagBlue.gameObject.SetActive(false);
        gm.magpie.gameObject.SetActive(false);
        gm.objectsInGame = Build.Obj("ObjectsInGame").transform;
        gm.Canvas = Canvas().gameObject;
        return gm;
    }

    static void BuildCreator()
    {
        // This camera has no ScreenAdapt and draws lines through DrawLine, which gets a new
        // material.
        Build.Camera(false).AddComponent<DrawLine>().material = new Material();
        App();
        var mgr = Build.Obj("CreaterMgr").AddComponent<CreaterMgr>();
        mgr.objectsInGame = Build.Obj("ObjectsInGame").transform;
        mgr.bgSprite = Build.Obj("BG", null, 0, 0, 10).AddComponent<SpriteRenderer>();
        mgr.currentPreviewItemContent = Build.Obj("PreviewContent", null, -11, 5);
        var canvas = Canvas();
        var ui = canvas.gameObject.AddComponent<UICreater>();
        ui.textLevelID = Build.Input("LevelID", canvas);
        ui.textBgID = Build.Input("BgID", canvas);
        ui.textBgMusicID = Build.Input("BgMusicID", canvas);
        // Save, Load and Test call CreaterMgr directly, while UICreater holds the input fields and
        // the snap toggle.
        ui.btnSave = Build.Button("Save", canvas, mgr.SaveLevel);
        ui.btnLoad = Build.Button("Load", canvas, mgr.LoadLevel);
        ui.btnTest = Build.Button("Test", canvas, mgr.Test);
        ui.toggleIsSnap = Build.UI("Snap", canvas).AddComponent<Toggle>();
        ui.previewListContent = Build.UI("PreviewList", canvas);
        ui.itemInfoPanel = Build.UI("ItemInfoPanel", canvas);
    }

    static void BuildCreatorTest()
    {
        var gm = GameScene();
        // Creator_test adds CreatorTest to the GameManager object and puts its Back, Link and
        // Reset buttons on the shared canvas.
        var test = gm.gameObject.AddComponent<CreatorTest>();
        Build.Button("Back", gm.Canvas.transform, test.backToCreator);
        Build.Button("Link", gm.Canvas.transform, gm.CreatorTestLink);
        Build.Button("Reset", gm.Canvas.transform, gm.Reset_GameItemTestScene);
    }

    static void BuildGameItemTest()
    {
        var gm = GameScene();
        // The item test runs in creator mode and is set to load level 0201.
        gm.isCreator = true;
        gm.gameObject.AddComponent<GameItemTestScene>().readyLoadLevelId = "0201";
    }
}
