/*
 * Registers, under each Resources path the scripts load, a function that builds that prefab from
 * code: scene items, blocks, effects, figure animations, UI panels and editor rows. Most builders
 * start from Build helpers and then fill in the script fields the game reads, such as a block's
 * collider store or a panel's buttons, so each object comes out already wired. The loops register
 * one prefab per BG number, block width and animation name, and each lambda keeps its own copy of
 * that loop's value.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The prefab builders, registered by the Resources path the scripts load. Art is a blank
/// placeholder named after its path.
/// </summary>
public static class Prefabs
{
    public static void Register()
    {
        // This builds the paths BG/01 to BG/05. name is declared inside the loop, so each lambda
        // captures that pass's value and not the last one.
        for (int i = 1; i <= 5; i++)
        {
            string name = "0" + i;
            Engine.RegisterPrefab("BG/" + name, () => Build.Sprite("bg", null, "Texture/BG/" + name).gameObject);
        }
        foreach (var width in new[] { 1, 2, 4 })
        {
            // A fresh w on each pass keeps the widths apart: block_1, block_2 and block_4 get
            // boxes 1, 2 and 4 units wide.
            int w = width;
            Engine.RegisterPrefab("BlockPrefab/block_" + w, () => Block(w));
        }
        // Both platforms share one builder, and the figure name picks the item: zn gives zhinvtai
        // and any other name gives niulangtai.
        Engine.RegisterPrefab("BackGroupObjPrfab/niulangtai", () => Platform("niulang"));
        Engine.RegisterPrefab("BackGroupObjPrfab/zhinvtai", () => Platform("zn"));
        Engine.RegisterPrefab("BackGroupObjPrfab/obstacle", () => Item("obstacle", 1, 1));
        Engine.RegisterPrefab("BackGroupObjPrfab/floor", () => Item("floor", 30, 1));
        Engine.RegisterPrefab("BackGroupObjPrfab/ice", Ice);
        Engine.RegisterPrefab("BackGroupObjPrfab/spring", Spring);
        Engine.RegisterPrefab("BackGroupObjPrfab/seesaw", Seesaw);
        Engine.RegisterPrefab("HelpPrefab/line", Line);
        Engine.RegisterPrefab("HelpPrefab/fog", () => Anima("fog"));
        Engine.RegisterPrefab("HelpPrefab/fangkuaisuipian", () => Anima("fangkuaisuipian"));
        foreach (var anim in new[] { "NiuLangFly", "NiuLangHug", "ZhiNvFly", "ZhiNvHug" })
        {
            string name = anim;
            Engine.RegisterPrefab("anim/" + name, () => Figure(name));
        }
        Engine.RegisterPrefab("UIPrefab/UIMainGame", UIMainGame);
        Engine.RegisterPrefab("UIPrefab/UIShot", UIShot);
        Engine.RegisterPrefab("UIPrefab/UILoading", UILoading);
        Engine.RegisterPrefab("UIPrefab/UITutorial", UITutorial);
        Engine.RegisterPrefab("UIPrefab/LevelBtn", LevelBtn);
        // Each editor row binds a Text title and its control to the row script's own fields. Null
        // is an empty UI object with nothing beyond its RectTransform.
        Engine.RegisterPrefab("CreateAbout/Creater_Dropdown", () => Row<Creater_Dropdown, Dropdown>((r, c) => { r.title = Build.Text("Title", r.transform); r.dropDown = c; }));
        Engine.RegisterPrefab("CreateAbout/Creater_InputField", () => Row<Creater_InputField, InputField>((r, c) => { r.title = Build.Text("Title", r.transform); r.inputField = c; }));
        Engine.RegisterPrefab("CreateAbout/Creater_Toggle", () => Row<Creater_Toggle, Toggle>((r, c) => { r.title = Build.Text("Title", r.transform); r.toggle = c; }));
        Engine.RegisterPrefab("CreateAbout/Null", () => Build.UI("Null", null));
        Engine.RegisterPrefab("CreateAbout/CreateChooseItem", CreateChooseItem);
    }

    /// <summary>
    /// A scene item: the box, a body that stays put unless the level makes it dynamic, a collider
    /// store and its sprite.
    /// </summary>
    static GameObject Item(string name, float width, float height, RigidbodyType2D type = RigidbodyType2D.Kinematic)
    {
        // The body defaults to Kinematic, so the item ignores gravity and forces unless a caller
        // passes another type, as the seesaw does with Dynamic.
        var go = Build.Obj(name);
        Build.Box(go, width, height);
        Build.Body(go, type);
        go.AddComponent<ColliderStore>();
        Build.Sprite("sprite", go.transform, "Texture/Items/" + name);
        return go;
    }

    static GameObject Block(int width)
    {
        var go = Build.Obj("block_" + width);
        // The block's own box is the only entry in its dynamic collider list. The touch area is a
        // trigger half a unit wider and 1.5 tall, so a width 2 block gets a 2.5 by 1.5 area that
        // takes touches without colliding.
        var box = Build.Box(go, width, 1);
        Build.Body(go, RigidbodyType2D.Kinematic);
        Build.Sprite("sprite", go.transform, "Texture/Blocks/block_" + width);
        var store = go.AddComponent<ColliderStore>();
        store.dynamicColliderList = new List<BoxCollider2D> { box };
        store.touchArea = Build.Box(Build.Obj("touchArea", go.transform), width + 0.5f, 1.5f, true);
        // point sits 0.5 above the centre, which for a box of height 1 is its top edge.
        store.point = Build.Obj("point", go.transform, 0, 0.5f).transform;
        return go;
    }

    static GameObject Platform(string figure)
    {
        // The item is a 4 by 1 platform, and the figure's sprite is placed 1.5 above its centre.
        var go = Item(figure == "zn" ? "zhinvtai" : "niulangtai", 4, 1);
        Build.Sprite(figure, go.transform, "Texture/Items/" + figure, 0, 1.5f);
        return go;
    }

    static GameObject Ice()
    {
        var go = Item("ice", 1, 1);
        Build.Sprite("image", go.transform, "Texture/Items/ice_image");
        return go;
    }

    static GameObject Spring()
    {
        // The item box is 1 by 0.5. The move part sits one unit up with its own 1.2 by 0.3 box and
        // kinematic body, so it collides separately from the base.
        var go = Item("spring", 1, 0.5f);
        go.AddComponent<item_spring_si>();
        Build.Sprite("base", go.transform, "Texture/Items/spring_base");
        var move = Build.Sprite("move", go.transform, "Texture/Items/spring_move", 0, 1).gameObject;
        Build.Box(move, 1.2f, 0.3f);
        Build.Body(move, RigidbodyType2D.Kinematic);
        Build.Sprite("spring", go.transform, "Texture/Items/spring");
        return go;
    }

    static GameObject Seesaw()
    {
        // Unlike the other items, the seesaw's body is dynamic, and the HingeJoint2D lets it turn
        // about a pivot.
        var go = Item("seesaw", 4, 0.3f, RigidbodyType2D.Dynamic);
        go.AddComponent<HingeJoint2D>();
        return go;
    }

    static GameObject Line()
    {
        var go = Build.Obj("line");
        go.AddComponent<LineForHang>();
        Build.Body(go, RigidbodyType2D.Kinematic);
        var line = Build.Sprite("line", go.transform, "Texture/MainGame/line");
        Build.Obj("point", line.transform, 0, -1.5f);
        return go;
    }

    static GameObject Anima(string name)
    {
        // The renderer starts on frame 1. spritAnima plays frames 1 to 5 at 20 a second from
        // Texture/NAME/, so fog shows Texture/fog/1 first.
        var sr = Build.Sprite(name, null, "Texture/" + name + "/1");
        var anima = sr.gameObject.AddComponent<spritAnima>();
        anima.itemsPath = "Texture/" + name + "/";
        anima.begin = 1;
        anima.end = 5;
        anima.framePreSecond = 20;
        return sr.gameObject;
    }

    static GameObject Figure(string name)
    {
        var go = Build.Obj(name);
        Build.Sprite("wing_left", go.transform, "Texture/anim/" + name + "_wing_left");
        Build.Sprite("wing_right", go.transform, "Texture/anim/" + name + "_wing_right");
        Build.Sprite("body", go.transform, "Texture/anim/" + name);
        return go;
    }

    static GameObject UIMainGame()
    {
        // Each button's listener is a method of the UIMainGame script on the root. The function
        // group, the success panel and the fail panel start hidden. SoundBtn is inside the
        // function group and RetryBtn inside the fail panel.
        var ui = Build.UI("UIMainGame", null).AddComponent<UIMainGame>();
        var root = ui.transform;
        ui.funcBtnImage = Build.Button("FuncBtn", root, ui.changeGroupState).GetComponent<Image>();
        ui.funcGroup = Build.UI("FuncGroup", root, false);
        ui.soundBtnImage = Build.Button("SoundBtn", ui.funcGroup.transform, ui.ToggleMusic).GetComponent<Image>();
        Build.Button("ResetBtn", ui.funcGroup.transform, ui.Reset);
        Build.Button("ExitBtn", ui.funcGroup.transform, ui.Exit);
        Build.Button("ShotBtn", ui.funcGroup.transform, ui.CapturePic);
        ui.progress = Build.UI("Progress", root);
        Build.Image("Chapter", ui.progress.transform);
        Build.Image("Level", ui.progress.transform);
        ui.successUI = Build.UI("SuccessUI", root, false);
        ui.successUI.AddComponent<Animator>();
        Build.Text("Words", ui.successUI.transform);
        Build.Button("NextBtn", ui.successUI.transform, ui.loadNextLevel);
        ui.failUI = Build.UI("FailUI", root, false);
        ui.failUI.AddComponent<Animator>();
        Build.Button("RetryBtn", ui.failUI.transform, ui.Reset);
        return ui.gameObject;
    }

    static GameObject UIShot()
    {
        var go = Build.UI("UIShot", null);
        go.AddComponent<UIShot>();
        var wrapper = Build.UI("Wrapper", go.transform);
        Build.Image("BGImage", wrapper.transform);
        Build.Button("Close", wrapper.transform);
        return go;
    }

    static GameObject UILoading()
    {
        // Works like Anima but on a UI Image: frames 1 to 4 of Texture/Loading/ at 8 a second.
        var image = Build.Image("UILoading", null, "Texture/Loading/1");
        var anima = image.gameObject.AddComponent<ImageAnima>();
        anima.itemsPath = "Texture/Loading/";
        anima.begin = 1;
        anima.end = 4;
        anima.framePreSecond = 8;
        return image.gameObject;
    }

    static GameObject UITutorial()
    {
        var ui = Build.UI("UITutorial", null).AddComponent<UITutorial>();
        // Each tutorial id gets one panel with a close button wired to UITutorial.Close; only 0101
        // gets a second text.
        foreach (var id in new[] { "0101", "0202", "0301", "0401", "0501" })
        {
            var panel = Build.UI(id, ui.transform);
            Build.Text("Content1", panel.transform);
            if (id == "0101") Build.Text("Content2", panel.transform);
            Build.Button("Close", panel.transform, ui.Close);
        }
        return ui.gameObject;
    }

    static GameObject LevelBtn()
    {
        var go = Build.UI("LevelBtn", null);
        go.AddComponent<Image>();
        var btn = go.AddComponent<LevelBtn>();
        btn.btn = go.AddComponent<Button>();
        btn.bg = Build.Image("bg", go.transform);
        btn.num = Build.Image("num", go.transform);
        return go;
    }

    /// <summary>
    /// An editor panel row: the row script on the root, a title and the control it holds.
    /// </summary>
    static GameObject Row<TRow, TControl>(System.Action<TRow, TControl> bind) where TRow : Component where TControl : Component
    {
        // The row script goes on a root named Row and the control on a child named Control. bind
        // receives both, so each registration sets its own field names.
        var row = Build.UI("Row", null).AddComponent<TRow>();
        bind(row, Build.UI("Control", row.transform).AddComponent<TControl>());
        return row.gameObject;
    }

    static GameObject CreateChooseItem()
    {
        var button = Build.Button("CreateChooseItem", null);
        Build.Image("Icon", button.transform);
        Build.Text("Label", button.transform);
        return button.gameObject;
    }
}
