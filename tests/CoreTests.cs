/*
 * Checks the core pieces of the app: the App object in the start scene, tab-separated config
 * tables read from a temporary resource folder, continuations driven by a timer manager and a
 * signal, the last level kept in PlayerPrefs, and level data through JsonUtility. Time in the
 * continuation test moves only through explicit Update calls, so the expected log follows from
 * call order alone.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using QUALERIO;
using UnityEngine;
using Xunit;

public class CoreTests
{
    /// <summary>
    /// Calls Init, then sets the cache choice, then LoadFile, so the file is read with that choice
    /// in force. Both tables in the test are built after Resources.Folder is switched, so they read
    /// the temporary files.
    /// </summary>
    class Tutorials : ConfigTableTutorial
    {
        public Tutorials(bool cache) { Init(); _isCacheEnabled = cache; LoadFile(); }
    }

    class LoveWords : ConfigTableLoveWords
    {
        public LoveWords() { Init(); LoadFile(); }
    }

    [Fact]
    public void StartSceneHoldsTheAppObjectWithItsManagers()
    {
        World.Start();
        Assert.Contains("App (0.0, 0.0, 0.0) [AppManager, WorkFlow, TutorialMgr]", GameConsole.Look());
        Assert.Empty(World.Errors);
    }

    [Fact]
    public void TablesSkipCommentsIndexRowsAndCache()
    {
        World.Start(null);
        string folder = Resources.Folder;
        try
        {
            var dir = Directory.CreateTempSubdirectory("res").FullName;
            Directory.CreateDirectory(Path.Combine(dir, "Configs"));
            // The tutorial file has a # header, a blank line, a CRLF row and a row hidden by #.
            // The asserts show that blank and # rows are skipped, that the trailing \r is stripped
            // from first, and that B3 cannot be found.
            File.WriteAllText(Path.Combine(dir, "Configs/tutorial.txt"), "# id\tcontent\n\nA1\tfirst\r\nB2\tsecond\n#B3\thidden\n");
            // Id 1 appears twice, the middle column holds a |, and row 2 pads x with spaces. The
            // asserts show that the first row for an id wins (Count 2, no "again?"), that |
            // becomes a line break, that the last column is appended and that text is trimmed; an
            // unknown id gives an empty string, not null.
            File.WriteAllText(Path.Combine(dir, "Configs/love_words.txt"), "1\tone|two\t!\n1\tagain\t?\n2\t x \t.\n");
            Resources.Folder = dir;

            var uncached = new Tutorials(false);
            Assert.Equal("second", uncached.GetConfigByID("B2").content);
            Assert.Equal("first", uncached.GetConfigByID("A1").content);
            // Without the cache every lookup builds a new row object, so two lookups of A1 are
            // different objects.
            Assert.NotSame(uncached.GetConfigByID("A1"), uncached.GetConfigByID("A1"));
            Assert.Null(uncached.GetConfigByID("B3"));
            Assert.Null(uncached.GetConfigByID("missing"));
            var cached = new Tutorials(true);
            Assert.Same(cached.GetConfigByID("A1"), cached.GetConfigByID("A1"));

            var words = new LoveWords();
            Assert.Equal(2, words.Count);
            Assert.Equal("one\ntwo!", words.GetText("1"));
            Assert.Equal("x.", words.GetText("2"));
            Assert.Equal(string.Empty, words.GetText("3"));
        }
        finally { Resources.Folder = folder; }
    }

    IEnumerator Child(OneTimeTimerManager mgr, List<string> log)
    {
        log.Add("child");
        yield return Continuation.WaitForSeconds(0.1f, mgr);
        log.Add("timer");
    }

    IEnumerator Main(OneTimeTimerManager mgr, OneTimeSignal signal, List<string> log)
    {
        log.Add("start");
        yield return Continuation.WaitForNextContinuation(Child(mgr, log));
        log.Add("child ended");
        yield return Continuation.WaitForSignal(signal);
        log.Add("signal");
    }

    [Fact]
    public void ContinuationResumesAfterEachWaitAndStopsOnExit()
    {
        var mgr = new OneTimeTimerManager();
        var signal = new OneTimeSignal();
        var log = new List<string>();
        var c = Continuation.Start(Main(mgr, signal, log));
        // Start runs the continuation at once up to its first real wait: Main logs start and
        // enters Child, which logs before its timer.
        Assert.Equal(new[] { "start", "child" }, log);
        // After four Update calls the 0.1 s timer has not fired, and after six it has. Main
        // resumes in the same call that ends Child, so no extra update is needed for child ended.
        for (int i = 0; i < 4; i++) mgr.Update();
        Assert.Equal(2, log.Count);
        mgr.Update(); mgr.Update();
        Assert.Equal(new[] { "start", "child", "timer", "child ended" }, log);
        signal.Call();
        Assert.Equal("signal", log[4]);
        Assert.True(c.IsFinished);

        log.Clear();
        var stopped = Continuation.Start(Main(mgr, signal, log));
        // Exiting right after start stops Main and also the Child it waits on: later updates and a
        // signal add nothing, so timer never appears. Exiting null raises no exception.
        Continuation.ExitContinuation(stopped);
        Continuation.ExitContinuation(null);
        for (int i = 0; i < 10; i++) mgr.Update();
        signal.Call();
        Assert.Equal(new[] { "start", "child" }, log);
    }

    [Fact]
    public void LastLevelIsKeptInLettersWithAFloorOf101()
    {
        World.Start(null);
        var flow = new GameObject("flow").AddComponent<WorkFlow>();
        flow.lastLevel = 305;
        // The level is stored under unityLast in letters, not digits, and it reads back unchanged.
        Assert.Equal("qpq", PlayerPrefs.GetString("unityLast"));
        flow.lastLevel = 201;
        Assert.Equal("wpq", PlayerPrefs.GetString("unityLast"));
        Assert.Equal(201, flow.lastLevel);
        // A stored value not in the letter form, here 99, reads back as 101.
        PlayerPrefs.SetString("unityLast", "99");
        Assert.Equal(101, flow.lastLevel);
    }

    [Fact]
    public void LevelDataGoesToJsonAndBackWithEachItemType()
    {
        var items = new List<GameItemDataForJson>();
        // There is one item per GameObjType, in the order Enum.GetValues gives (by value), so
        // loaded[1] to loaded[3] are the second to fourth types.
        foreach (GameObjType type in System.Enum.GetValues(typeof(GameObjType)))
        {
            var data = new GameItemData { itemName = type.ToString(), pos = new Vector2(1.5f, -2), angle = 30, mass = 3, isCtrlObj = true };
            data.SetGameType(type);
            items.Add(new GameItemDataForJson(data));
        }
        var json = JsonUtility.ToJson(new LevelData { levelId = "0103", BGImage = "01", levelGameItemData = items });
        var back = JsonUtility.FromJson<LevelData>(json);
        Assert.Equal("0103", back.levelId);
        var loaded = back.levelGameItemData.ConvertAll(GameItemDataForJson.toGameItemData);
        Assert.Equal(new Vector2(1.5f, -2), loaded[0].pos);
        Assert.Equal(30, loaded[0].angle);
        // The test never sets 11, 1 or 359, so they come with each type's data and must survive
        // the round trip. The first type carries no ForceBreak data.
        Assert.Equal(11, loaded[1].gameItemData_ForceBreak.BreakForce);
        Assert.Equal(1, loaded[2].gameItemData_SpringItem.hardness);
        Assert.Equal(359, loaded[3].gameItemData_SeesawData.upperAngle);
        Assert.Null(loaded[0].gameItemData_ForceBreak);
    }
}
