/*
 * Checks stand-alone components one at a time on bare GameObjects, mostly with World.Start(null)
 * so that no scene is loaded. The components are the hollow-out mask's mesh and raycast filter,
 * ActivateOnEnable, the object pool, the Utils helpers, AppManager's data path and preload counts,
 * frame animations, and a set of debug components. Logged lets a test compare the exact messages a
 * component logs, in order.
 */
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class PartsTests
{
    /// <summary>
    /// The handler collects every message of any log type, in arrival order, and stays attached
    /// once the method returns.
    /// </summary>
    static List<string> Logged()
    {
        var lines = new List<string>();
        Application.logMessageReceived += (message, stack, type) => lines.Add(message);
        return lines;
    }

    [Fact]
    public void MaskHasAHoleOverItsFirstTargetAndLetsTouchesThroughThere()
    {
        World.Start(null);
        // A 200 by 100 mask centred at (100, 100) holds a 40 by 20 target centred at local (20,
        // 10), so the target spans local x 0..40 and y 0..20.
        var mask = new GameObject("mask", typeof(RectTransform)).AddComponent<HollowOutMaskList>();
        mask.rectTransform.sizeDelta = new Vector2(200, 100);
        mask.transform.position = new Vector3(100, 100);
        var target = new GameObject("target", typeof(RectTransform)).GetComponent<RectTransform>();
        target.SetParent(mask.transform, false);
        target.sizeDelta = new Vector2(40, 20);
        target.localPosition = new Vector3(20, 10);
        mask.SetTarget(new List<RectTransform> { target });
        // One target gives 8 vertices, four for the outer rect and four for the hole, and 24
        // indices, or eight triangles. Vertex 0 is the outer top-left corner (-100, 50); vertices
        // 4 and 6 are the hole's top-left (0, 20) and bottom-right (40, 0).
        Assert.Equal(8, mask.mesh.verts.Count);
        Assert.Equal(24, mask.mesh.indices.Count);
        Assert.Equal(new Vector3(-100, 50), mask.mesh.verts[0].position);
        Assert.Equal(new Vector3(0, 20), mask.mesh.verts[4].position);
        Assert.Equal(new Vector3(40, 0), mask.mesh.verts[6].position);
        var filter = (ICanvasRaycastFilter)mask;
        // (120, 110) falls inside the hole's world span of x 100..140 and y 100..120, so the
        // filter reports it invalid and the touch passes through. (10, 10) lies outside the hole
        // and is reported valid.
        Assert.False(filter.IsRaycastLocationValid(new Vector2(120, 110), null));
        Assert.True(filter.IsRaycastLocationValid(new Vector2(10, 10), null));
        var other = new GameObject("other", typeof(RectTransform)).GetComponent<RectTransform>();
        other.SetParent(mask.transform, false);
        // Only the first target cuts the hole: adding a second one leaves vertex 4 unchanged.
        mask.SetTarget(new List<RectTransform> { target, other });
        Assert.Equal(new Vector3(0, 20), mask.mesh.verts[4].position);
        // A null list leaves only the four outer vertices, and the former hole point becomes
        // valid.
        mask.SetTarget(null);
        Assert.Equal(4, mask.mesh.verts.Count);
        Assert.True(filter.IsRaycastLocationValid(new Vector2(120, 110), null));
    }

    [Fact]
    public void ActivateOnEnableOpensItsTweenAtTheEndOfTheFirstFrame()
    {
        World.Start(null);
        var panel = new GameObject("panel", typeof(RectTransform));
        panel.SetActive(false);
        // The tween is given the inactive panel and handed to ActivateOnEnable; the panel is
        // active once a single frame has run.
        var tween = new GameObject("tween").AddComponent<EasyTween>();
        tween.rectTransform = panel.GetComponent<RectTransform>();
        new GameObject("opener").AddComponent<ActivateOnEnable>().EasyTweenStart = tween;
        Assert.False(panel.activeSelf);
        Engine.RunFrame();
        Assert.True(panel.activeSelf);
    }

    [Fact]
    public void PoolRefillsADestroyedSlotAndGivesNullWhenFull()
    {
        World.Start(null);
        var pool = new GameObject("pool").AddComponent<Pool>();
        // With two slots, the first two GetObject calls give distinct active objects and the third
        // gives null. After a slot is destroyed, the next call still gives null, and only the call
        // after that returns a fresh bullet(Clone).
        pool.CreatePool(new GameObject("bullet"), 2);
        var first = pool.GetObject();
        Assert.True(first.activeSelf);
        Assert.NotSame(first, pool.GetObject());
        Assert.Null(pool.GetObject());
        Object.DestroyImmediate(first);
        Assert.Null(pool.GetObject());
        var refilled = pool.GetObject();
        Assert.Equal("bullet(Clone)", refilled.name);
        Assert.True(refilled.activeSelf);
    }

    [Fact]
    public void UtilsParseRowsAndCheckNames()
    {
        World.Start(null);
        // The outer spaces are trimmed and the row is split on '='. Blank rows, rows starting with
        // '#', and rows with no '=' or more than one '=' give null. A '#' after leading spaces
        // stays in the key, so the comment check runs before trimming.
        Assert.Equal(new[] { "a", "b" }, Utils.ParseConfigRow(" a=b "));
        Assert.Null(Utils.ParseConfigRow("   "));
        Assert.Null(Utils.ParseConfigRow("#a=b"));
        Assert.Equal(new[] { "#a", "b" }, Utils.ParseConfigRow("  #a=b"));
        Assert.Null(Utils.ParseConfigRow("a=b=c"));
        Assert.Null(Utils.ParseConfigRow("a"));
        // Digits and non-ASCII letters pass, the empty name passes, and a space fails.
        Assert.True(Utils.IsPlayerNameValid("ab12\u725b\u90ce"));
        Assert.True(Utils.IsPlayerNameValid(""));
        Assert.False(Utils.IsPlayerNameValid("a b"));
        // The digest comes back as uppercase hexadecimal.
        Assert.Equal("900150983CD24FB0D6963F7D28E17F72", Utils.MD5String("abc"));
    }

    [Fact]
    public void AppManagerChecksItsDataPathAndCountsPreloads()
    {
        World.Start();
        var app = AppManager.instance;
        Assert.True(app.IsPersistentDataPathExists());
        // LoadConfigFiles is a coroutine. A single MoveNext runs it to its first yield, at which
        // point the total of 36 preload files is set and one file is counted as loaded.
        var load = app.LoadConfigFiles();
        load.MoveNext();
        Assert.Equal(36, app.TotalPreloadFileNum);
        Assert.Equal(1, app.CurLoadedFileNum);
        AppManager.ClearOnExitApp();
        // The GUID makes the folder name unique, so the second AppManager is sure to find no data
        // folder.
        World.Start(null, Path.Combine(Path.GetTempPath(), "no-such-folder-" + System.Guid.NewGuid()));
        Assert.False(new GameObject("app").AddComponent<AppManager>().IsPersistentDataPathExists());
    }

    [Fact]
    public void AnimationsStepThroughTheirFrames()
    {
        World.Start();
        // After 0.3 seconds the loading image shows frame 3. The first fog has already destroyed
        // itself, so its UnityEngine.Object bool check is false.
        var loading = Object.Instantiate(Resources.Load<GameObject>("UIPrefab/UILoading"), World.Find("Canvas").transform);
        var fog = Object.Instantiate(Resources.Load<GameObject>("HelpPrefab/fog"));
        World.Run("wait 0.3");
        Assert.Equal("3", loading.GetComponent<Image>().sprite.name);
        Assert.False(fog);
        // A fresh fog reaches frame 3 after only 0.14 seconds.
        fog = Object.Instantiate(Resources.Load<GameObject>("HelpPrefab/fog"));
        World.Run("wait 0.14");
        Assert.Equal("3", fog.GetComponent<SpriteRenderer>().sprite.name);

        var one = Object.Instantiate(Resources.Load<GameObject>("UIPrefab/UILoading"), World.Find("Canvas").transform).GetComponent<ImageAnima>();
        // With isRandomFrames on and end set to 1, the image must settle on frame 1.
        one.isRandomFrames = true;
        one.end = 1;
        // The wait runs on a background thread joined with a 5 second limit, so an animation loop
        // that never ends fails the test instead of hanging it.
        var run = new System.Threading.Thread(() => World.Run("wait 0.3")) { IsBackground = true };
        run.Start();
        Assert.True(run.Join(5000));
        Assert.Equal("1", one.GetComponent<Image>().sprite.name);
    }

    [Fact]
    public void DebugComponentsDoTheirWork()
    {
        World.Start(null);
        var lines = Logged();
        // The old file is deleted first, so the read after one frame sees only what ReflectionTest
        // wrote.
        File.Delete("jsonTest2.txt");
        var reflection = new GameObject("reflection").AddComponent<ReflectionTest>();
        Engine.RunFrame();
        Assert.Equal("{\"name\":\"1\"}", File.ReadAllText("jsonTest2.txt"));
        // Stepping ReflectionTest once logs 1, an Action<int> type name, and 1 again. By 0.1
        // seconds it has also logged 2 to 5, at indexes 3 to 6.
        reflection.MoveNext();
        Assert.Equal(new[] { "1", "System.Action`1[System.Int32]", "1" }, lines);
        World.Run("wait 0.1");
        Assert.Equal(new[] { "2", "3", "4", "5" }, lines.GetRange(3, 4));

        var body = new GameObject("body");
        new GameObject("New Sprite").transform.SetParent(body.transform);
        var rb = body.AddComponent<Rigidbody2D>();
        body.AddComponent<HingeJoint2D>();
        var push = body.AddComponent<BlockTest>();
        // BlockTest picks up the child named New Sprite as its point, and push gives the body an x
        // velocity of 10.
        Assert.Equal("New Sprite", push.point.name);
        push.push();
        Assert.Equal(10, rb.velocity.x, 3);

        var state = body.AddComponent<rigibodyState>();
        state.r2d = rb;
        // rigibodyState draws a label each frame: the last one reads False after the first frame
        // and True half a second later.
        Engine.RunFrame();
        Assert.Equal("False", GUILayout.labels[GUILayout.labels.Count - 1]);
        World.Run("wait 0.5");
        Assert.Equal("True", GUILayout.labels[GUILayout.labels.Count - 1]);

        var sprite = body.AddComponent<spriteTest>();
        sprite.animation = body.AddComponent<Animation>();
        sprite.Play();
        Assert.True(sprite.animation.isPlaying);

        // A jsonTest1 round trip keeps lastName and brings name back as jsonTestBase; a jsonTest2
        // round trip gives forName jsonTest2.
        var back = JsonUtility.FromJson<jsonTest1>(JsonUtility.ToJson(new jsonTest1 { lastName = "x" }));
        Assert.Equal("x", back.lastName);
        Assert.Equal("jsonTestBase", back.name);
        Assert.Equal("jsonTest2", JsonUtility.FromJson<jsonTest2>(JsonUtility.ToJson(new jsonTest2())).forName);
    }
}
