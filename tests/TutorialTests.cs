/*
 * Covers the tutorial windows and the timers that drive them. One test loads several levels in
 * turn on one save and checks which page shows, its text, and the flag Close stores. Another reads
 * TutorialMgr's private _curTutorial field by reflection to watch a new tutorial complete the
 * previous one. The timer tests step OneTimeTimerManager and WaitForNextUpdate update by update.
 */
using System.Collections.Generic;
using System.Reflection;
using QUALERIO;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class TutorialTests
{
    static string Text(string path) { return World.Find("/Canvas/UITutorial(Clone)/" + path).GetComponent<Text>().text; }

    [Fact]
    public void FirstLevelsOfChaptersShowTheirTutorialUntilClosed()
    {
        MainGameTests.Play("101", "wpq");
        var root = World.Find("/Canvas/UITutorial(Clone)");
        Assert.True(World.Find("/Canvas/UITutorial(Clone)/0101").activeSelf);
        Assert.False(World.Find("/Canvas/UITutorial(Clone)/0202").activeSelf);
        Assert.Equal("Drag a hanging block and let it go to drop it.", Text("0101/Content1"));
        Assert.Equal("Join the two platforms with blocks to bring the couple together.", Text("0101/Content2"));
        World.Run("tap Close");
        Assert.False(root.activeSelf);
        // Closing stores Tutorial0101 as 1, which keeps that page hidden when 101 is loaded again.
        Assert.Equal(1, PlayerPrefs.GetInt("Tutorial0101"));

        WorkFlow.I.LoadLevel_MainGame("101");
        World.Run("wait 0.1");
        Assert.False(World.Find("/Canvas/UITutorial(Clone)/0101").activeSelf);

        WorkFlow.I.LoadLevel_MainGame("202");
        World.Run("wait 0.1");
        Assert.True(World.Find("/Canvas/UITutorial(Clone)/0202").activeSelf);
        Assert.Equal("A spring pushes back on what lands on it.", Text("0202/Content1"));
        var timers = GameTimerManager.Instance.Mgr;
        Assert.True(timers.updateSignal_.IsEmpty);
        // Level 202's page leaves updateSignal_ empty at first and non-empty by 0.7 seconds.
        World.Run("wait 0.7");
        Assert.False(timers.updateSignal_.IsEmpty);

        WorkFlow.I.LoadLevel_MainGame("102");
        World.Run("wait 0.1");
        // Level 102 has no tutorial, so no UITutorial object exists.
        Assert.Null(World.Find("/Canvas/UITutorial(Clone)"));
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void StartingATutorialExitsThePreviousOne()
    {
        MainGameTests.Play("102");
        var mgr = MonoSingleton<TutorialMgr>.Instance;
        var current = typeof(TutorialMgr).GetField("_curTutorial", BindingFlags.NonPublic | BindingFlags.Instance);
        mgr.OnLoadLevel("102");
        Assert.Null(current.GetValue(mgr));
        mgr.OnLoadLevel("301");
        var first = (TutorialBase)current.GetValue(mgr);
        Assert.IsType<Tutorial0301>(first);
        Assert.True(World.Find("/Canvas/UITutorial(Clone)/0301").activeSelf);
        // Loading 401 marks the 0301 tutorial completed; calling Exit on it again keeps it
        // completed.
        mgr.OnLoadLevel("401");
        Assert.True(first.IsCompleted);
        Assert.IsType<Tutorial0401>(current.GetValue(mgr));
        first.Exit();
        Assert.True(first.IsCompleted);
    }

    [Fact]
    public void TimersFireOldestFirstAtTheirScale()
    {
        World.Start(null);
        var mgr = new OneTimeTimerManager();
        var fired = new List<string>();
        mgr.Start(0.04f, () => fired.Add("a"));
        mgr.Start(0.04f, () => { fired.Add("b"); mgr.Start(0, () => fired.Add("late")); });
        mgr.Start(0.02f, () => fired.Add("c"));
        // Each Update advances 0.02 seconds here, so c fires first, then a and b together in the
        // order they were started. The timer started inside b's callback, even with zero delay,
        // waits for the next Update.
        mgr.Update();
        Assert.Equal(new[] { "c" }, fired);
        mgr.Update();
        Assert.Equal(new[] { "c", "a", "b" }, fired);
        mgr.Update();
        Assert.Equal("late", fired[3]);

        fired.Clear();
        // At scale 0.5 each Update counts 0.01, so a 0.03 timer has not fired after two Updates
        // but has after four.
        mgr.Scale = 0.5f;
        mgr.Start(0.03f, () => fired.Add("half"));
        for (int i = 0; i < 2; i++) mgr.Update();
        Assert.Empty(fired);
        for (int i = 0; i < 2; i++) mgr.Update();
        Assert.Single(fired);

        var paused = mgr.Start(0.02f, () => fired.Add("paused"));
        paused.Pause = true;
        // An Update while paused does not count, so the 0.02 timer still needs two more Updates
        // after being unpaused.
        mgr.Update();
        paused.Pause = false;
        for (int i = 0; i < 2; i++) mgr.Update();
        Assert.Equal("paused", fired[1]);
    }

    [Fact]
    public void WaitForNextUpdateEndsOnTheNthUpdate()
    {
        World.Start();
        // WaitForNextUpdate(3) is still running after 0.04 seconds and has finished by 0.06, on
        // the third update.
        var wait = Continuation.Start(GameTimerManager.Instance.WaitForNextUpdate(3));
        World.Run("wait 0.04");
        Assert.False(wait.IsFinished);
        World.Run("wait 0.02");
        Assert.True(wait.IsFinished);
    }
}
