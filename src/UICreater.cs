/*
 * Builds the editor's side panels: one button per prefab in CreaterMgr for placing items, and a
 * property panel generated by reflection from any object's public instance fields. Each field
 * becomes an input field, a toggle or a dropdown according to its type, shows the current value,
 * and writes edits straight back into the object while setting CreaterMgr.I.isChangeAnyThing.
 * Nested objects are appended to the same panel by a recursive call. Awake must run before any
 * panel is built, because it loads the row prefabs and fills the skip set.
 */
using System.Collections.Generic;
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Reflection;


public class UICreater : MonoBehaviour
{
    #region ui 引用
    //顶部按钮：响应.
    public InputField textLevelID;
    public InputField textBgID;
    public InputField textBgMusicID;
    public Button btnSave;
    public Button btnLoad;
    public Button btnTest;
    public Toggle toggleIsSnap;//是否吸附
    //左侧 创建块
    public GameObject previewListContent;//左侧 待添加的预览素材列表
    //右侧 块的属性
    public GameObject itemInfoPanel;//右侧 block 的平铺内容
    public Transform ItemInfoContent;
    #endregion 

    GameObject dropDownPrefab;
    GameObject inputFieldPrefab;
    GameObject togglePrefab;

    GameObject nullPrefab;


    /// <summary>
    /// Field names listed here are never shown in the property panel; Awake copies them into
    /// BlackFieldDict.
    /// </summary>
    string[] blackFieldList =
    {           
        "itemName",
        "pos"
    };

    /// <summary>
    /// Serves only as a set of names to skip, so its values are always 0; a repeated name in
    /// blackFieldList would make Add throw.
    /// </summary>
    public Dictionary<string, int> BlackFieldDict = new Dictionary<string, int>();

    /// <summary>
    /// Needs CreaterMgr.I to exist already, because it registers itself there, reads its prefab
    /// list and hooks the snap toggle to it.
    /// </summary>
    private void Awake()
    {
        CreaterMgr.I.uiCreate = this;

        dropDownPrefab = Resources.Load<GameObject>("CreateAbout/Creater_Dropdown");
        inputFieldPrefab = Resources.Load<GameObject>("CreateAbout/Creater_InputField");
        togglePrefab = Resources.Load<GameObject>("CreateAbout/Creater_Toggle");

        nullPrefab = Resources.Load<GameObject>("CreateAbout/Null");
        foreach (var item in blackFieldList)
        {
            BlackFieldDict.Add(item, 0);
        }

        ResetPreviewItems();

        // Each change of the snap toggle passes the new bool straight to CreaterMgr.I.IsSnap.
        toggleIsSnap.onValueChanged.AddListener(CreaterMgr.I.IsSnap);

    }


    // Use this for initialization
    void Start()
    {




    }

    //重置预设物体
    public void ResetPreviewItems()
    {
        // Adds one button per entry of CreaterMgr.I.prefabList under previewListContent, labelled
        // with the prefab's name and showing its sprite. A click asks CreaterMgr to create that
        // prefab by its index.
        var prefabList = CreaterMgr.I.prefabList;

        GameObject createChooseItem = Resources.Load<GameObject>("CreateAbout/CreateChooseItem");

        for (int i = 0; i < prefabList.Count; i++)
        {

            var _go = Instantiate(createChooseItem, previewListContent.transform, false);
            // The loop variable is copied so that each click handler keeps its own index.
            // Capturing i directly would give every button the value i holds after the loop ends.
            var index = i;


            var _btnCreateItem = _go.GetComponent<Button>();
            _btnCreateItem.onClick.AddListener(
                delegate ()
                {
                    CreaterMgr.I.CreatePreviewItem(index, true);
                }
            );
            _btnCreateItem.GetComponentInChildren<Text>().text = prefabList[index].name;
            // The preview sprite comes from the first SpriteRenderer found on the prefab or its
            // children. The button's first child must hold the Image that displays it.
            var previewImg = prefabList[index].GetComponentInChildren<SpriteRenderer>();
            Image img = _btnCreateItem.transform.GetChild(0).GetComponent<Image>();

            img.sprite = previewImg.sprite;
        }
    }

    /// <summary>
    /// Passes each row currently in itemInfoPanel to CreaterMgr.I.SetAttrOnChange, one GameObject
    /// at a time.
    /// </summary>
    public void SetItemInfoListOnChange()
    {
        //初始化粗话值被吃.然后修改值也触发 Creater_Text 的callback , 把值写成默认值了. 之前创建的块的属性
        foreach (Transform item in itemInfoPanel.transform)
        {
            CreaterMgr.I.SetAttrOnChange(item.gameObject);
        }
    }
    /// <summary>
    /// 创建属性列表 itemInfoPanel
    /// </summary>
    /// <param name="info"></param>
    public void CreateItemInfoList(object info, bool isClean = true)
    {
        // Existing rows are removed unless isClean is false; nested objects pass false so their
        // rows are appended below their parent's. Destroy only takes effect at the end of the
        // frame, so the old rows are still children while the new ones are added.
        if (isClean)
        {
            foreach (Transform item in itemInfoPanel.transform)
            {
                Destroy(item.gameObject);
            }
        }


        // With null info the panel stays cleared, or stays untouched when appending.
        if (info == null)
        {
            return;
        }

        //获取类型.
        Type type = info.GetType();
        //获取所有字段: 分页sbField
        var sbFields = type.GetFields(BindingFlags.Instance | BindingFlags.Public);


        // Public instance fields include inherited ones, so a derived class also shows its base
        // fields, in the order reflection returns them.
        foreach (var item in sbFields)
        {
            if (BlackFieldDict.ContainsKey(item.Name))
            {
                continue;
            }

            // The row kind is chosen by the CLR type name: int, float and string get an input
            // field, bool gets a toggle, enums get a dropdown, and any other type can only be
            // expanded as a nested object.
            switch (item.FieldType.Name)
            {
                case "Int32":
                case "Single":
                case "String":
                    //实例化上一个物体
                    var input = Instantiate(inputFieldPrefab, itemInfoPanel.transform, false).GetComponent<Creater_InputField>();
                    input.name = item.Name;
                    input.title.text = item.Name;

                    switch (item.FieldType.Name)
                    {
                        case "Int32":
                            // The integer and decimal content types limit what can be typed into
                            // int and float fields; string fields keep the prefab's content type.
                            input.inputField.contentType = InputField.ContentType.IntegerNumber;
                            break;

                        case "Single":
                            input.inputField.contentType = InputField.ContentType.DecimalNumber;
                            break;

                        case "String":
                            break;
                    }

                    //1.监听：创建块造成的改变.存储到bluePrintInfo 
                    //2.监听：块属性 造成的数值的变化 输入了键盘
                    //1.显示原始值
                    input.inputField.text = item.GetValue(info).ToString();

                    //2.注入监听事件
                    input.inputField.onValueChanged.AddListener((string value) =>
                    {
                        // The starting text is set before these listeners are attached, so only
                        // later edits write back and raise the change flag. Each edit is parsed by
                        // the field's type; for example, typing 42 into an Int32 field stores 42.
                        try
                        {
                            switch (item.FieldType.Name)
                            {
                                case "Int32":
                                    item.SetValue(info, int.Parse(value));
                                    break;

                                case "Single":
                                    item.SetValue(info, float.Parse(value));
                                    break;

                                case "String":
                                    item.SetValue(info, value);
                                    break;
                            }
                        }
                        catch (System.FormatException)
                        {
                            // Text that is not yet a number, such as a lone minus, is not stored.
                        }
                    });

                    //3.标识数值改变
                    input.inputField.onValueChanged.AddListener((string value) =>
                    {
                        

                        // UnityEvent listeners run in the order they were added, so this runs
                        // after the write-back on every edit, including text that failed to parse.
                        CreaterMgr.I.isChangeAnyThing = true;

                    });

                    break;

                // A bool field gets a toggle that shows the current value and writes each change
                // back without parsing.
                case "Boolean":
                    //实例化上一个物体
                    var toggle = Instantiate(togglePrefab, itemInfoPanel.transform, false).GetComponent<Creater_Toggle>();
                    toggle.name = item.Name;
                    toggle.title.text = item.Name;

                    //显示原始值
                    toggle.toggle.isOn = (bool)item.GetValue(info);

                    //注入监听事件
                    toggle.toggle.onValueChanged.AddListener((bool value) =>
                    {
                        item.SetValue(info, value);
                    });


                    toggle.toggle.onValueChanged.AddListener((bool value) =>
                    {
                        CreaterMgr.I.isChangeAnyThing = true;

                    });
                    break;

                default:

                    //如果是枚举
                    if (item.FieldType.IsEnum)
                    {
                        // The current value is unboxed to int and used as the option index, so the
                        // shown option matches only when the enum's values run 0, 1, 2 in
                        // declaration order. The value is set before the listeners are attached,
                        // so the initial selection writes nothing back.
                        var _dropdown = Instantiate(dropDownPrefab, itemInfoPanel.transform, false).GetComponent<Creater_Dropdown>();
                        _dropdown.name = item.Name;

                        //显示原始值
                        _dropdown.title.text = item.Name;

                        //取消所有的
                        _dropdown.dropDown.ClearOptions();

                        //添加所有的枚举选项
                        _dropdown.dropDown.AddOptions(new List<string>(Enum.GetNames(item.FieldType)));

                        //显示原始值
                        _dropdown.dropDown.value = (int)item.GetValue(info);


                        //注入监听事件
                        _dropdown.dropDown.onValueChanged.AddListener((int value) =>
                        {
                            // The chosen option's text is parsed back into the enum, so the stored
                            // value comes from the member's name rather than the index.
                            item.SetValue(info, Enum.Parse(item.FieldType, _dropdown.dropDown.options[value].text));
                        });

                        //标识数值改变
                        _dropdown.dropDown.onValueChanged.AddListener((int value) =>
                        {

                            CreaterMgr.I.isChangeAnyThing = true;

                        });
                    }
                    else
                    {
                        //方块上的value 
                        var value = item.GetValue(info);
                        //分页上的的fieldinfo
                        var fieldInfo = info.GetType().GetField("type");
                        // Any other field is expanded only when its value is non-null and the
                        // object's public field named type holds text equal to the field's type
                        // name; for example, a field of class Foo is expanded when type reads Foo.
                        // A separator row is added, and the nested object's rows are appended with
                        // isClean set to false.
                        if (value != null && //分页类型值不为空
                        fieldInfo.GetValue(info).ToString() == item.FieldType.Name) //且为方块类型相同.
                        {
                            //实例化上一个物体

                            Instantiate(nullPrefab, itemInfoPanel.transform, false);
                            //再次传入数据.
                            CreateItemInfoList(item.GetValue(info), false);

                        }



                    }



                    break;
            }

        }

    }



    /// <summary>
    /// 清楚错误测试
    /// </summary>
    public void jsonTest()
    {
    }
}


/// <summary>
/// A sample with one field of each kind the panel handles: int, string, float, bool and enum.
/// </summary>
public class createrTester
{
    public int vint = 100;

    public string vstring = "xxxx";

    public float vfloat = 3.14159250f;

    public bool vbool = true;

    public UICreaterItem vUICreaterItem = UICreaterItem.Toggle;
}

/// <summary>
/// Adds one int to the inherited fields, which GetFields also returns, so the panel lists six rows.
/// </summary>
public class createrTesterDerived : createrTester
{
    public int x = 100;

}
