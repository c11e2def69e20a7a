using System;
using System.IO;
using UnityEngine;

/// <summary>
/// The start: settings, the scenes and prefabs registered, the first scene loaded (named by the
/// first argument, Start when none), then the console until its input ends or the game quits.
/// </summary>
public static class GameStart
{
    public static void Main(string[] args)
    {
        string dataPath = Environment.GetEnvironmentVariable("GAME_DATA_PATH");
        if (string.IsNullOrEmpty(dataPath))
        {
            dataPath = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".minigame");
        }
        Engine.Reset(dataPath);
        Register();
        Engine.LoadSceneNow(args.Length > 0 ? args[0] : "Start");
        GameConsole.Run(Console.In);
    }

    /// <summary>
    /// Registers every scene builder and prefab builder; the tests call this too.
    /// </summary>
    public static void Register()
    {
        Scenes.Register();
        Prefabs.Register();
    }
}
