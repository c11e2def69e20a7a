/*
 * Defines the serialized level format: a level holds an id, background names and a list of items
 * in their JSON form. GameItemData keeps each item's type-specific settings in one of three typed
 * fields. GameItemDataForJson flattens the matching field into a typeData JSON string for saving,
 * and toGameItemData rebuilds the typed field on load. Both directions match the item's
 * GameObjType by name, so the enum names must equal the class names ForceBreak, SpringItem and
 * SeesawData.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class LevelData
{
    public string levelId;
    public string BGImage;
    public string BGMusic;
    public List<GameItemDataForJson> levelGameItemData;
}

[System.Serializable]
public class GameItemData
{
    public string itemName = string.Empty;
    public Vector2 pos = Vector2.zero;
    public int angle;
    public int mass = 1;


    public bool isCtrlObj;
    public bool isDynamic;

    public GameObjType type;
    public ForceBreak gameItemData_ForceBreak;
    public SpringItem gameItemData_SpringItem;
    public SeesawData gameItemData_SeesawData;

    /// <summary>
    /// Sets the type and, if the public field whose type name equals the enum name is still null,
    /// fills it with a new instance; an existing instance is kept. Normal matches no field and
    /// creates nothing. CreateInstance gets the bare class name, which is the full name here
    /// because these classes have no namespace.
    /// </summary>
    public void SetGameType( GameObjType inputType)
    {
        type = inputType;
        var bf = System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance;
        var fs = GetType().GetFields(bf);
        foreach (var fi in fs)
        {
            if (fi.FieldType.Name == type.ToString() && fi.GetValue(this) == null)
            {
                System.Reflection.Assembly ass = System.Reflection.Assembly.GetExecutingAssembly();
                var o = ass.CreateInstance(fi.FieldType.Name);
                fi.SetValue(this, o);
                break;
            }
        }
    }

}

[System.Serializable]
public class GameItemDataForJson
{
    public string itemName = string.Empty;
    public Vector2 pos = Vector2.zero;
    public int angle;
    public int mass = 1;

    public bool isCtrlObj;
    public bool isDynamic;

    public GameObjType type;
    public string typeData;

    public GameItemDataForJson(GameItemData data)
    {
        itemName = data.itemName;
        pos = data.pos;
        angle = data.angle;
        mass = data.mass;

        isCtrlObj = data.isCtrlObj;
        isDynamic = data.isDynamic;
        type = data.type;
        // Only the field that matches the type is serialized. For Normal no field matches, so
        // typeData stays null.
        var fs = data.GetType().GetFields(System.Reflection.BindingFlags.Public | System.Reflection.BindingFlags.Instance);
        foreach (var fi in fs)
        {
            if (fi.FieldType.Name == type.ToString())
            {
                typeData = JsonUtility.ToJson(fi.GetValue(data));
                break;
            }
        }
    }

    public static GameItemData toGameItemData(GameItemDataForJson input)
    {
        GameItemData res = new GameItemData();

        res.itemName = input.itemName;
        res.pos = input.pos;
        res.angle = input.angle;
        res.mass = input.mass;

        res.isCtrlObj = input.isCtrlObj;
        res.isDynamic = input.isDynamic;
        res.type = input.type;
        // Each typed class needs its own case here; a type with no case leaves all typed fields
        // null.
        switch (res.type)
        {
            case GameObjType.Normal:
                break;
            case GameObjType.ForceBreak:
                res.gameItemData_ForceBreak = JsonUtility.FromJson<ForceBreak>(input.typeData);
                break;
            case GameObjType.SpringItem:
                res.gameItemData_SpringItem = JsonUtility.FromJson<SpringItem>(input.typeData);
                break;
            case GameObjType.SeesawData:
                res.gameItemData_SeesawData = JsonUtility.FromJson<SeesawData>(input.typeData);
                break;
            default:
                break;
        }

        return res;
    }
}


public class ForceBreak
{
    public int BreakForce = 11;
}

public class SpringItem
{
    public float distance_sp = 1;
    public float hardness = 1;
}

public class SeesawData
{
    public bool useLimit;

    public float lowAngle;

    public float upperAngle = 359;
}
