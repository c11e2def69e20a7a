/*
 * Drives the main game scene end to end through console commands, then checks scene objects,
 * physics bodies and saved values. Each test opens the level select with optional saved progress
 * and loads a level by its code. It then taps, drags and waits through World.Run. Play is shared
 * with the screenshot and tutorial tests, so its order matters to them: the select scene must be
 * up before LoadLevel_MainGame runs. Blocks are looked up by their instantiated names, which carry
 * the "(Clone)" suffix.
 */
using System.Collections.Generic;
using HedgehogTeam.EasyTouch;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class MainGameTests
{
    /// <summary>
    /// A null progress keeps the fresh save. The 0.1 second wait lets the level build its
    /// background, blocks and lines before any test looks them up.
    /// </summary>
    public static void Play(string level, string progress = null)
    {
        StartSceneTests.OpenSelect(progress);
        WorkFlow.I.LoadLevel_MainGame(level);
        World.Run("wait 0.1");
    }

    /// <summary>
    /// GameObject.Find returns null when no block with that name exists, so a missing block fails
    /// at the first member access.
    /// </summary>
    static GameObject Block(string name) { return World.Find(name + "(Clone)"); }

    [Fact]
    public void LevelLoadsItsBackgroundMusicItemsAndHangingBlocks()
    {
        Play("101");
        // The level's background is the first child under BG; level 101 is expected to use
        // background 01.
        Assert.Equal("01(Clone)", World.Find("BG").transform.GetChild(0).name);
        var music = World.Get<AudioSource>("Main Camera");
        Assert.Equal("main", music.clip.name);
        Assert.True(music.isPlaying);
        var niulangtai = World.Find("niulangtai");
        Assert.Equal(new Vector3(-3, 0, -1), niulangtai.transform.position);
        Assert.NotNull(niulangtai.GetComponent<Zhangaiwu>());
        var hang = World.Find("HangBlockPlace").transform;
        Assert.Equal(2, hang.childCount);
        var lines = new List<LineForHang>(Object.FindObjectOfType<GameManager>().GetComponentsInChildren<LineForHang>());
        foreach (Transform block in hang)
        {
            // Every hanging block waits at height 5, shrunk to 0.6 scale, before it is picked; the
            // trailing 2 and 3 are decimal places of precision.
            Assert.Equal(5, block.position.y, 2);
            Assert.Equal(0.6f, block.localScale.x, 3);
        }
        var line = World.Find("line(Clone)").transform;
        // eulerAngles.z is reported in 0..360, so angles above 180 are folded to negative: 354
        // becomes -6, which lets a small tilt either way pass the range check.
        float tilt = line.eulerAngles.z > 180 ? line.eulerAngles.z - 360 : line.eulerAngles.z;
        Assert.InRange(tilt, -6, 6);
        // The line's hang point is expected directly over the first hanging block.
        Assert.Equal(line.GetComponent<LineForHang>().point.position.x, hang.GetChild(0).position.x, 3);
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void TapPicksUpAndPutsBackAndDragKeepsToTheGridWithFlagsAndMagpie()
    {
        Play("101");
        var block = Block("block_1");
        // A bare tap with no drag leaves the block hanging: still at height 5, small, kinematic,
        // and with the magpie hidden.
        World.Run("tap block_1(Clone)");
        Assert.Equal(5, block.transform.position.y, 2);
        Assert.Equal(0.6f, block.transform.localScale.x, 3);
        Assert.Equal(RigidbodyType2D.Kinematic, block.GetComponent<Rigidbody2D>().bodyType);
        Assert.False(World.Find("Magpie").activeSelf);

        var drag = block.GetComponent<QuickDrag>();
        // Touch and drag start are fired by hand so the drag can be driven with exact positions
        // rather than console commands.
        block.GetComponent<QuickTouch>().onTouch.Invoke(new Gesture());
        drag.onDragStart.Invoke(new Gesture());
        // Neither coordinate is kept as given: (-20.6, 2.4) must end at (-15, 3) after one frame,
        // and later (2.5, 9) must end at (3, 6).
        block.transform.position = new Vector3(-20.6f, 2.4f, 0);
        drag.onDrag.Invoke(new Gesture());
        Engine.RunFrame();
        Assert.Equal(new Vector3(-15, 3, 0), block.transform.position);
        var blue = World.Find("DragFlagBlue").transform;
        Assert.True(blue.gameObject.activeSelf);
        Assert.Equal(-15, blue.position.x, 3);
        // With the block at (-15, 3), the magpie is expected at an offset of (-2, +1), with z -2.
        Assert.Equal(new Vector3(-17, 4, -2), World.Find("Magpie").transform.position);
        block.transform.position = new Vector3(2.5f, 9, 0);
        drag.onDrag.Invoke(new Gesture());
        Engine.RunFrame();
        Assert.Equal(new Vector3(3, 6, 0), block.transform.position);
    }

    [Fact]
    public void DropOverAPlacedObjectGoesBackAndInTheClearFallsWithFogThenMass()
    {
        Play("101");
        var gm = GameManager.I;
        var obstacle = Object.Instantiate(Resources.Load<GameObject>("BackGroupObjPrfab/obstacle"), gm.objectsInGame);
        // Registering the obstacle at (5, 4) through InitGameItem is what makes that cell count as
        // taken.
        gm.InitGameItem(obstacle, new GameItemData { itemName = "obstacle", pos = new Vector2(5, 4) });
        var block = Block("block_1");
        // A drop onto the taken cell sends the block back up to height 5 and adds nothing to the
        // sleeping test group.
        World.Run("drag block_1(Clone) 5 4");
        Assert.Equal(5, block.transform.position.y, 2);
        Assert.Empty(gm.sleepingTestGroup);
        // A drop at (-14, 6) also returns the block, even after a second of settling.
        World.Run("drag block_1(Clone) -14 6", "wait 1");
        Assert.Equal(5, block.transform.position.y, 2);

        // A drop in the clear at (-9, 4) turns the body dynamic so it falls.
        World.Run("drag block_1(Clone) -9 4");
        var rb = block.GetComponent<Rigidbody2D>();
        Assert.Equal(RigidbodyType2D.Dynamic, rb.bodyType);
        // Frames are stepped one at a time, at most 200, until the landing fog appears, so the
        // mass can be checked on the exact landing frame.
        for (int i = 0; i < 200 && World.Find("fog(Clone)") == null; i++) Engine.RunFrame();
        Assert.NotNull(World.Find("fog(Clone)"));
        Assert.Equal(-5, block.transform.position.y, 1);
        // Mass reads 0 on the landing frame and 1 on the frame after it.
        Assert.Equal(0, rb.mass);
        Engine.RunFrame();
        Assert.Equal(1, rb.mass);
        World.Run("wait 0.5");
        // The fog removes itself within half a second.
        Assert.Null(World.Find("fog(Clone)"));
    }

    [Fact]
    public void JoiningThePlatformsWinsSavesProgressAndFadesInLoveWords()
    {
        // On a save with progress wpq, two drags of block_4 join the platforms; the second drag
        // command takes an extra argument.
        Play("102", "wpq");
        World.Run("drag block_4(Clone) -2 4", "drag block_4(Clone) 2 2 4", "wait 2");
        // Winning stores the next level, 201, as the last level.
        Assert.Equal(201, WorkFlow.I.lastLevel);
        // Either NiuLangFly or NiuLangHug may exist at this moment, so either name is accepted.
        Assert.NotNull(World.Find("NiuLangFly(Clone)") ?? World.Find("NiuLangHug(Clone)"));
        var success = World.Find("SuccessUI");
        Assert.True(success.activeSelf);
        World.Run("wait 3");
        Assert.Null(World.Find("NiuLangHug(Clone)"));
        var words = success.GetComponentInChildren<Text>();
        Assert.NotEqual(string.Empty, words.text);
        // Three seconds later the love words are partway through fading in, with alpha between 0.1
        // and 0.9; ten seconds after that they are fully opaque.
        Assert.InRange(words.color.a, 0.1f, 0.9f);
        World.Run("wait 10");
        Assert.Equal(1, words.color.a, 3);

        // Next caches level 201 and hides the success window. The fourth child of ObjectsInGame is
        // expected to be named ice.
        World.Run("tap NextBtn");
        Assert.Equal("201", WorkFlow.I.LevelCache);
        Assert.Equal("ice", World.Find("ObjectsInGame").transform.GetChild(3).name);
        Assert.False(success.activeSelf);
    }

    [Fact]
    public void FailWindowWaitsForTheLastBlock()
    {
        Play("101");
        // After the first drop, the fail window stays closed while isLastBlock is false. It opens
        // only once block_4 has also been dropped and three seconds have passed.
        World.Run("drag block_1(Clone) -9 4", "wait 2");
        Assert.False(World.Find("FailUI").activeSelf);
        Assert.False(GameManager.I.isLastBlock());
        World.Run("drag block_4(Clone) 9 4", "wait 3");
        Assert.True(World.Find("FailUI").activeSelf);
        // A loss leaves the stored last level at 101.
        Assert.Equal(101, WorkFlow.I.lastLevel);
        World.Run("tap RetryBtn");
        // Retry rebuilds the level with both blocks hanging at height 5 again.
        Assert.Equal(2, World.Find("HangBlockPlace").transform.childCount);
        Assert.Equal(5, Block("block_4").transform.position.y, 2);
    }

    [Fact]
    public void MenuShowsItsGroupTogglesMusicResetsAndExits()
    {
        Play("101");
        World.Run("tap FuncBtn");
        Assert.True(World.Find("FuncGroup").activeSelf);
        // SoundBtn mutes the camera's music and stores 0 under playMusic; a second tap restores
        // volume 1.
        World.Run("tap SoundBtn");
        Assert.Equal(0, World.Get<AudioSource>("Main Camera").volume);
        Assert.Equal(0, PlayerPrefs.GetInt("playMusic"));
        World.Run("tap SoundBtn");
        Assert.Equal(1, World.Get<AudioSource>("Main Camera").volume);
        // Reset puts a dropped block back on its hanger and empties the sleeping test group.
        World.Run("drag block_1(Clone) -9 4", "tap ResetBtn");
        Assert.Equal(5, Block("block_1").transform.position.y, 2);
        Assert.Empty(GameManager.I.sleepingTestGroup);
        // Exit returns to the Start scene. After 1.1 seconds, that scene's FuncBtn toggles
        // FuncGroup on and then off.
        World.Run("tap ExitBtn");
        Assert.Equal("Start", Engine.activeScene.name);
        World.Run("wait 1.1", "tap FuncBtn");
        Assert.True(World.Find("FuncGroup").activeSelf);
        World.Run("tap FuncBtn");
        Assert.False(World.Find("FuncGroup").activeSelf);
    }

    [Fact]
    public void LinkNeedsTwoPlatformsAndTheLastLevelStaysLast()
    {
        // With MainGame loaded directly and no level set up, TestLink reports no link.
        World.Start("MainGame");
        Assert.False(GameManager.I.TestLink());

        // With progress tpq, level 501 is the end level. Storing the next level keeps 501, loading
        // the next level reloads 501, and a failed result there does not open FailUI.
        Play("501", "tpq");
        Assert.True(WorkFlow.I.isEndLevel());
        WorkFlow.I.SetStoreNextLevel();
        Assert.Equal(501, WorkFlow.I.lastLevel);
        UIMainGame.I.loadNextLevel();
        Assert.Equal("501", WorkFlow.I.LevelCache);
        UIMainGame.I.OpenResultWin(false);
        Assert.False(World.Find("FailUI").activeSelf);
    }
}
