/// <summary>
/// Holds the folder prefixes for config, music and UI prefab assets.
/// </summary>
public sealed class GlobalConfig
{
    public static readonly string ConfigPath = "Configs/";

    public static readonly string MusicPath = "Music/";

    public static readonly string PrefabPath = "UIPrefab/";
}
