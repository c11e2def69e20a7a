/*
 * Checks game items in the GameItemTest and MainGame scenes: ice that breaks under smoothed load,
 * springs and seesaws that take their settings from level data, and the camera letterbox.
 * TestScene loads a level by id. AddItem places one prefab under objectsInGame through
 * GameManager.InitGameItem, so tests can add weight to a loaded level.
 */
using UnityEngine;
using Xunit;

public class ItemTests
{
    static void TestScene(string level)
    {
        World.Start("GameItemTest");
        GameItemTestScene.I.readyLoadLevelId = level;
        World.Run("wait 0.1");
    }

    static GameObject AddItem(string prefab, float x, float y, GameObjType type = GameObjType.Normal, bool dynamic = false, int mass = 1)
    {
        var gm = GameManager.I;
        var go = Object.Instantiate(Resources.Load<GameObject>("BackGroupObjPrfab/" + prefab), gm.objectsInGame);
        var data = new GameItemData { itemName = prefab, pos = new Vector2(x, y), isDynamic = dynamic, mass = mass };
        data.SetGameType(type);
        gm.InitGameItem(go, data);
        return go;
    }

    [Fact]
    public void ItemTestSceneLoadsItsLevelAtStart()
    {
        World.Start("GameItemTest");
        // Right after start the level is not loaded yet; by the time look runs, the ice is there
        // with its joint.
        Assert.Null(World.Find("ice"));
        World.Run("look");
        Assert.Contains("ice (0.0, 0.0, 0.0) [BoxCollider2D, Rigidbody2D, ColliderStore, Ice_ForceBreak, HingeJoint2D]", GameConsole.Look());
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void IceBreaksUnderWeightLeavingShardsAndWhatRestedOnItFalls()
    {
        TestScene("0201");
        var ice = World.Find("ice");
        World.Run("wait 1");
        Assert.True(ice.activeSelf);
        var box = AddItem("obstacle", 0, 3, dynamic: true);
        for (int i = 0; i < 200 && ice.activeSelf; i++) Engine.RunFrame();
        Assert.False(ice.activeSelf);
        Assert.Equal(new Vector3(0, 0, 1), World.Find("fangkuaisuipian(Clone)").transform.position);
        World.Run("wait 2");
        // With the ice gone the box falls to y -5, and the shards are gone within the 2 s.
        Assert.Equal(-5, box.transform.position.y, 2);
        Assert.Null(World.Find("fangkuaisuipian(Clone)"));

        var hung = AddItem("obstacle", 8, 3, dynamic: true);
        // A low break force on a plain obstacle's own hinge also switches the obstacle off within
        // 0.1 s.
        hung.AddComponent<HingeJoint2D>().breakForce = 5;
        World.Run("wait 0.1");
        Assert.False(hung.activeSelf);
    }

    [Fact]
    public void IceForceIsSmoothedSoAShortSpikeDoesNotBreakIt()
    {
        TestScene("0201");
        var ice = AddItem("ice", 8, 0, GameObjType.ForceBreak);
        ice.GetComponent<Ice_ForceBreak>().breakForce = 50;
        World.Run("wait 1");
        // One frame at 300 against a break force of 50 leaves the ice whole, and so do five frames
        // with a mass 10 block on it; one second of that load breaks it.
        ice.GetComponent<Joint2D>().reactionForce = new Vector2(0, 300);
        Engine.RunFrame();
        Assert.True(ice.activeSelf);
        AddItem("obstacle", 8, 1.5f, dynamic: true, mass: 10);
        for (int i = 0; i < 5; i++) Engine.RunFrame();
        Assert.True(ice.activeSelf);
        World.Run("wait 1");
        Assert.False(ice.activeSelf);
    }

    [Fact]
    public void SpringTakesItsHeightAndHardnessAndStretchesItsSprite()
    {
        TestScene("0202");
        var spring = World.Find("spring");
        Assert.Equal(1.5f, spring.transform.Find("move").localPosition.y, 3);
        var joint = spring.GetComponent<SpringJoint2D>();
        Assert.Equal(2, joint.frequency);
        Assert.Same(spring.transform.Find("move").GetComponent<Rigidbody2D>(), joint.connectedBody);
        var sprite = spring.transform.Find("spring");
        Assert.Equal(1, sprite.localScale.y, 3);
        Assert.Equal(1.5f, sprite.localPosition.y, 3);
        World.Run("drag block_1(Clone) -9 4", "wait 2");
        Assert.Equal(-2.35f, World.Find("block_1(Clone)").transform.position.y, 2);
    }

    [Fact]
    public void SeesawTakesItsLimits()
    {
        TestScene("0301");
        var hinge = World.Find("seesaw").GetComponent<HingeJoint2D>();
        Assert.True(hinge.useLimits);
        Assert.Equal(-20, hinge.limits.min);
        Assert.Equal(20, hinge.limits.max);
    }

    [Theory]
    [InlineData(2400, 1080, 0.1f, 0, 0.8f, 1)]
    [InlineData(1024, 768, 0, 0.125f, 1, 0.75f)]
    [InlineData(1920, 1080, 0, 0, 1, 1)]
    public void CameraLetterboxesToSixteenByNine(int width, int height, float x, float y, float w, float h)
    {
        try
        {
            // Screen size is shared engine state, so it is set back to 1920 by 1080 even when an
            // assert fails.
            Engine.SetScreenSize(width, height);
            World.Start("MainGame");
            World.Run("wait 0.02");
            // 2400 by 1080 is wider than 16:9, whose width at 1080 is 1920, so the view uses 1920
            // / 2400 = 0.8 of the width and starts at 0.1. For 1024 by 768, 1024 × 9 / 16 = 576
            // and 576 / 768 = 0.75 of the height, starting at 0.125.
            var rect = Camera.main.rect;
            Assert.Equal(x, rect.x, 2);
            Assert.Equal(y, rect.y, 2);
            Assert.Equal(w, rect.width, 2);
            Assert.Equal(h, rect.height, 2);
        }
        finally { Engine.SetScreenSize(1920, 1080); }
    }
}
