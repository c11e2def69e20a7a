/// <summary>
/// Each name but Normal is the class name of its settings, which GameItemData.SetGameType and
/// GameItemDataForJson look up by name.
/// </summary>
public enum GameObjType
{
    Normal = 0,
    ForceBreak,
    SpringItem,
    SeesawData
}
