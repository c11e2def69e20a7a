using System.Collections.Generic;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A new world for each test: its own data folder, the start's scenes and prefabs, a first scene,
/// and the error lines the game logs.
/// </summary>
public static class World
{
    public static readonly List<string> Errors = new List<string>();

    public static string Start(string scene = "Start", string dataPath = null)
    {
        dataPath = dataPath ?? Directory.CreateTempSubdirectory("game").FullName;
        Engine.Reset(dataPath);
        Errors.Clear();
        Application.logMessageReceived += (message, stack, type) => { if (type == LogType.Error) Errors.Add(message); };
        GameStart.Register();
        if (scene != null) Engine.LoadSceneNow(scene);
        return dataPath;
    }

    public static void Run(params string[] commands)
    {
        foreach (var c in commands) GameConsole.Execute(c);
    }

    public static GameObject Find(string name) { return GameObject.Find(name); }

    public static T Get<T>(string name) { return GameObject.Find(name).GetComponent<T>(); }
}
