/*
 * Locates, loads and saves level JSON files, from a LevelData folder for the creator or from
 * Resources for the main game.
 */
using UnityEngine;
public class DataUtil
{
    public static string GetLevelDataPathByCreator()
    {
        string levelDataPath = Application.dataPath;
        // Replace swaps every occurrence in the path. In the editor the Assets folder becomes a
        // sibling LevelData folder; in a build, the minigame_Data folder does.
        levelDataPath = levelDataPath.Replace("Assets", "LevelData");
        levelDataPath = levelDataPath.Replace("minigame_Data", "LevelData");
        if (!System.IO.Directory.Exists(levelDataPath))
            System.IO.Directory.CreateDirectory(levelDataPath);
        return levelDataPath;
    }

    public static LevelData LoadLevelDataOnCreator(int levelId)
    {
        // Ids are zero-padded to four digits, so level 7 reads 0007.txt.
        string filePath = string.Format("{0}/{1:D4}.txt", GetLevelDataPathByCreator(), levelId);
        string json = FileUtil.Load(filePath);
        LevelData data = JsonUtility.FromJson<LevelData>(json);
        return data;
    }

    public static LevelData LoadLevelDataOnMainGame(int levelId)
    {
        var json = Resources.Load<TextAsset>(string.Format("Configs/LevelData/{0:D4}", levelId));
        LevelData data = JsonUtility.FromJson<LevelData>(json.text);
        return data;
    }

    public static void SaveLevelData(string levelId, string levelJson)
    {
        // levelId is used exactly as given, so it must already be padded to four digits for the
        // loaders to find the file.
        FileUtil.Write(levelJson, GetLevelDataPathByCreator() + "/" + levelId + ".txt");
    }
}
