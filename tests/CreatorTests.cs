/*
 * Drives the Creator scene through World.Run commands (tap, drag, type, pick, key, wait) and
 * checks the level editor end to end. It covers preview buttons that spawn draggable items with
 * optional whole-unit snapping, the field panel that edits the selected item, saving a level as
 * JSON and loading it back, and the Test scene that plays the level and goes back. MakeLevel
 * builds level 0103, which the save and test cases start from. Placed items sit under
 * ObjectsInGame in placement order, and the GetChild indexes below rely on that.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class CreatorTests
{
    static Transform Placed { get { return World.Find("ObjectsInGame").transform; } }

    /// <summary>
    /// Gives one name per row of the item panel, in order; the result is empty when nothing is
    /// selected.
    /// </summary>
    static string[] Rows() { return World.Find("ItemInfoPanel").transform.Cast<Transform>().Select(t => t.name).ToArray(); }

    /// <summary>
    /// Taps a numbered preview button, then drags the clone it makes to x, y. Button 3 makes
    /// block_4, which is third among the labels, so the numbers follow the label order counting
    /// from one.
    /// </summary>
    static void Place(int button, string name, float x, float y)
    {
        World.Run("tap CreateChooseItem(Clone) " + button, "drag " + name + "(Clone) " + x + " " + y);
    }

    /// <summary>Level 0103: the platforms, the floor and one hanging block_4.</summary>
    static void MakeLevel()
    {
        World.Start("Creator");
        World.Run("tap Snap");
        Place(6, "niulangtai", -3, 0);
        Place(10, "zhinvtai", 3, 0);
        Place(4, "floor", 0, -6);
        Place(3, "block_4", 1, 3);
        World.Run("tap isCtrlObj", "type LevelID 0103", "type BgID 01", "type BgMusicID main", "tap Save");
    }

    [Fact]
    public void PreviewButtonsMakePreviewsThatDragOutOnWholeUnits()
    {
        World.Start("Creator");
        var labels = World.Find("PreviewList").GetComponentsInChildren<Text>().Select(t => t.text);
        Assert.Equal(new[] { "block_1", "block_2", "block_4", "floor", "ice", "niulangtai", "obstacle", "seesaw", "spring", "zhinvtai" }, labels);
        // With Snap on, a dragged item lands on whole units: -2.6, 1.4 becomes -3, 1, with z at 4.
        // The preview stays in place for the next drag.
        World.Run("tap Snap", "tap CreateChooseItem(Clone) 3");
        Assert.Equal("block_4(Clone)", World.Find("PreviewContent").transform.GetChild(0).name);
        World.Run("drag block_4(Clone) -2.6 1.4");
        Assert.Equal(new Vector3(-3, 1, 4), Placed.GetChild(0).localPosition);
        Assert.Equal("block_4(Clone)", World.Find("PreviewContent").transform.GetChild(0).name);
        // A second tap turns snapping off, so 2.3 is kept.
        World.Run("tap Snap");
        Place(1, "block_1", 2.3f, 1);
        Assert.Equal(2.3f, Placed.GetChild(1).position.x, 2);
    }

    [Fact]
    public void SelectedItemTurnsRedAndItsPanelEditsAngleTypeAndDeletes()
    {
        World.Start("Creator");
        Place(5, "ice", 2, 2);
        Place(3, "block_4", -2, 2);
        World.Run("tap ice(Clone)");
        var ice = Placed.GetChild(0);
        Assert.Equal(Color.red, ice.GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(Color.white, Placed.GetChild(1).GetComponentInChildren<SpriteRenderer>().color);
        Assert.Equal(new[] { "angle", "mass", "isCtrlObj", "isDynamic", "type" }, Rows());
        // A lone - is not a number and leaves the angle at 30.
        World.Run("type angle 30", "type angle -");
        Assert.Equal(30, ice.eulerAngles.z, 2);
        // Type 1 adds a Null(Clone) row and a BreakForce field after the common rows.
        World.Run("pick type 1");
        Assert.Equal(new[] { "angle", "mass", "isCtrlObj", "isDynamic", "type", "Null(Clone)", "BreakForce" }, Rows());
        World.Run("type BreakForce 20");
        Assert.Equal(20, ice.GetComponent<CreateCustomObj>().itemData.gameItemData_ForceBreak.BreakForce);
        // Delete removes the selected item and empties the panel. The spring placed next becomes
        // child 1, after block_4.
        World.Run("key Delete");
        Assert.Equal(1, Placed.childCount);
        Assert.Empty(Rows());
        Place(9, "spring", 4, 2);
        World.Run("tap spring(Clone)", "pick type 2", "type distance_sp -", "type distance_sp 1.5");
        Assert.Equal(1.5f, Placed.GetChild(1).Find("move").localPosition.y);
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void SaveWritesTheLevelAndLoadReadsItBack()
    {
        MakeLevel();
        var file = Path.Combine(DataUtil.GetLevelDataPathByCreator(), "0103.txt");
        var saved = JsonUtility.FromJson<LevelData>(File.ReadAllText(file));
        Assert.Equal("01", saved.BGImage);
        // Items are saved in placement order, and block_4 keeps the isCtrlObj set by the tap right
        // after it was placed.
        Assert.Equal(new[] { "niulangtai", "zhinvtai", "floor", "block_4" }, saved.levelGameItemData.Select(i => i.itemName));
        Assert.True(saved.levelGameItemData[3].isCtrlObj);
        World.Run("tap Load");
        Assert.Equal(4, Placed.childCount);
        Assert.Equal(new Vector3(-3, 0, 0), Placed.GetChild(0).position);
        Assert.True(Placed.GetChild(3).GetComponent<CreateCustomObj>().itemData.isCtrlObj);
        Assert.Equal("01", World.Find("BG").GetComponent<SpriteRenderer>().sprite.name);
    }

    [Fact]
    public void TestPlaysTheLevelBlinksALinkAndGoesBack()
    {
        MakeLevel();
        // The floor is deleted after Save and is missing from the test scene, so Test plays the
        // layout as it stands at the tap.
        World.Run("tap floor(Clone)", "key Delete", "tap Test");
        Assert.Equal("Creator_test", Engine.activeScene.name);
        Assert.Null(World.Find("floor(Clone)"));
        var block = World.Find("HangBlockPlace").transform.GetChild(0);
        // The controlled block, placed at y 3, waits in the hanging place at y 5.
        Assert.Equal(5, block.position.y, 2);
        World.Run("drag block_4(Clone) 0 3", "wait 2", "tap Link");
        var sprite = block.GetComponentInChildren<SpriteRenderer>();
        // After Link the block and zhinvtai turn grey (0.8), then blink: white after 0.4 s, grey
        // after 0.8 s, and white to stay by 1.8 s.
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), sprite.color);
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), World.Find("zhinvtai").GetComponentInChildren<SpriteRenderer>().color);
        World.Run("wait 0.4");
        Assert.Equal(Color.white, sprite.color);
        World.Run("wait 0.4");
        Assert.Equal(new Color(0.8f, 0.8f, 0.8f, 1), sprite.color);
        World.Run("wait 1");
        Assert.Equal(Color.white, sprite.color);
        World.Run("tap Back");
        Assert.Equal("Creator", Engine.activeScene.name);
        // Back restores the editor with the floor still deleted and the level id kept.
        Assert.Equal(3, Placed.childCount);
        Assert.Equal("0103", World.Get<InputField>("LevelID").text);
    }

    [Fact]
    public void TestTakesBackADropOverAnItemOfAnyType()
    {
        World.Start("Creator");
        World.Run("tap Snap");
        Place(5, "ice", 0, 4);
        World.Run("pick type 1");
        Place(3, "block_4", 1, 3);
        World.Run("tap isCtrlObj", "type LevelID 0109", "type BgID 01", "type BgMusicID main", "tap Save", "tap Test");
        // The ice was switched to type 1, yet a block dropped over it still goes back to y 5.
        World.Run("drag block_4(Clone) 0 4", "wait 1");
        Assert.Equal(5, World.Find("HangBlockPlace").transform.GetChild(0).position.y, 2);
    }

    [Fact]
    public void DebugLinesGoToTheLogAndTheGridIsDrawnEachFrame()
    {
        // The old log is deleted first, so every line read comes from this run.
        File.Delete("log.txt");
        World.Start("Creator");
        World.Run("wait 0.1");
        Debug.LogError("second line");
        var log = File.ReadAllText("log.txt");
        Assert.StartsWith("{Log} " + Application.persistentDataPath + "\n", log);
        Assert.Contains("{Error} second line\nstackTrace =\n", log);
        // The count matches one frame's grid, so lines from earlier frames during the wait are not
        // kept.
        Assert.Equal(2 * (15 + 27), GL.vertices.Count);
        Assert.Equal(0.5f, GL.vertices[14].y, 3);
    }

    [Fact]
    public void PanelRowsFollowEachFieldKindAndTheTypesSettings()
    {
        World.Start("Creator");
        var ui = World.Get<UICreater>("Canvas");
        // Each row's control follows its field: an integer InputField, a text field showing xxxx,
        // a decimal InputField, a Toggle that is on, and a Dropdown listing the enum names with 1
        // picked.
        ui.CreateItemInfoList(new createrTester());
        var panel = World.Find("ItemInfoPanel").transform;
        Assert.Equal(InputField.ContentType.IntegerNumber, panel.GetChild(0).GetComponentInChildren<InputField>().contentType);
        Assert.Equal("xxxx", panel.GetChild(1).GetComponentInChildren<InputField>().text);
        Assert.Equal(InputField.ContentType.DecimalNumber, panel.GetChild(2).GetComponentInChildren<InputField>().contentType);
        Assert.True(panel.GetChild(3).GetComponentInChildren<Toggle>().isOn);
        var dropdown = panel.GetChild(4).GetComponentInChildren<Dropdown>();
        Assert.Equal(new[] { "InputField", "Toggle", "Dropdown" }, dropdown.options.Select(o => o.text));
        Assert.Equal(1, dropdown.value);

        var data = new GameItemData();
        data.SetGameType(GameObjType.SpringItem);
        data.gameItemData_SpringItem.hardness = 4;
        // Switching to Normal and back keeps the existing spring data, so hardness stays 4.
        data.SetGameType(GameObjType.Normal);
        data.SetGameType(GameObjType.SpringItem);
        Assert.Equal(4, data.gameItemData_SpringItem.hardness);
        ui.CreateItemInfoList(data);
        // The rows are read after a short wait. The expected list holds only the spring item's
        // rows and none from the first call.
        World.Run("wait 0.02");
        Assert.Equal(new[] { "angle", "mass", "isCtrlObj", "isDynamic", "type", "Null(Clone)", "distance_sp", "hardness" }, Rows());
        World.Run("type hardness 2.5");
        Assert.Equal(2.5f, data.gameItemData_SpringItem.hardness);
    }
}
