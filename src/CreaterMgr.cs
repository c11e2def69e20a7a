/*
 * Runs the level editor scene, reachable through I, which each Awake sets. It loads block and
 * background prefabs from Resources and spawns preview copies that refill themselves when dragged
 * out. It tracks the selected object, tinted red, and its GameItemData; changing that data
 * rebuilds the right-hand property panel. Panel fields are wired through SetAttrOnChange to
 * rotate, retype or move the selected block. SaveLevel writes every child of objectsInGame, with
 * the level, background and music ids, as JSON. LoadLevel rebuilds the objects by prefab name, and
 * Test saves unsaved changes before starting a play test.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections.Generic;
using System;

	public class CreaterMgr : MonoBehaviour
{
	public UICreater uiCreate;
	//UI左侧的预制体列表
	public List<GameObject> prefabList = new List<GameObject>();
	//是否启用吸附
	public bool isSnap = false;
	//存放游戏内物体的父组件（在Unity编辑器里方便自己找）
	public Transform objectsInGame;
	//背景组件
	public SpriteRenderer bgSprite;
	//场景内物体存在变动的标记
	public bool isChangeAnyThing = false;

	public static CreaterMgr I {
		get;
		private set;
	}

	/// <summary>
	/// This field is public, and writing it directly skips the recolouring and z reset done by the
	/// property.
	/// </summary>
	public CreateCustomObj _selectionObj;
	public CreateCustomObj selectionObj {
		get {
			return _selectionObj;
		}
		set {
			if (_selectionObj == value) {
				return;
			}
			if (_selectionObj != null) {
				var tempLocalPos = _selectionObj.transform.localPosition;
				// The old selection goes back to z 5 and a white tint, undoing OnTouch and the red
				// tint below.
				_selectionObj.transform.localPosition = new Vector3 (tempLocalPos.x, tempLocalPos.y, 5);
				foreach (var sp in _selectionObj.GetComponentsInChildren<SpriteRenderer> ()) {
					sp.color = Color.white;
				}
			}
			_selectionObj = value;
			if (_selectionObj != null) {
				foreach (var sp in _selectionObj.GetComponentsInChildren<SpriteRenderer> ()) {
					// Every child SpriteRenderer of the new selection is tinted red.
					sp.color = Color.red;
				}
			}
		}
	}

	GameItemData _selectionGameItemData;
	/// <summary>
	/// Any change rebuilds the right panel. Setting null still calls RefreshItemData, which passes
	/// null to CreateItemInfoList.
	/// </summary>
	public GameItemData selectionGameItemData {
		get {
			return _selectionGameItemData;
		}
		set {
			if (_selectionGameItemData == value) {
				return;
			}

			_selectionGameItemData = value;
			RefreshItemData ();
		}
	}

	public GameObject currentPreviewItemContent;
	public GameObject currentPreviewItem;

	void Awake ()
	{
		// Removing before adding keeps the static log handler registered only once, even if Awake
		// runs again.
		Application.logMessageReceived -= FileUtil.HandleLog;
		Application.logMessageReceived += FileUtil.HandleLog;
		I = this;

		InitPrefabList ();
	}

	// Update is called once per frame
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Delete)) {
			DeleteSelectionItem ();
		}
	}

	void InitPrefabList ()
	{
		// Block prefabs come first and background prefabs follow, and indexes count across both.
		// With 3 blocks, index 3 is the first background prefab.
		prefabList.AddRange (new List<GameObject> (Resources.LoadAll<GameObject> ("BlockPrefab/")));
		prefabList.AddRange (new List<GameObject> (Resources.LoadAll<GameObject> ("BackGroupObjPrfab/")));
	}


	public CreateCustomObj CreatePreviewItem (int index, bool isClean = true)
	{
		if (isClean) {
			// With isClean false the previous preview stays, because it has just been dragged out
			// as a placed object.
			Destroy (currentPreviewItem);
		}
		currentPreviewItem = Instantiate (prefabList [index], currentPreviewItemContent.transform, false);
		currentPreviewItem.transform.localPosition = Vector3.zero;

		var customObjInstance = currentPreviewItem.AddComponent<CreateCustomObj> ();
		// The prefab name is stored so that LoadLevel can match it back to a prefab.
		customObjInstance.itemData.itemName = prefabList [index].name;

		// The delegate captures index, so the refill uses the same prefab.
		customObjInstance.DragStartHandle = delegate {
			//拖拽出预览物体后，重新生成一个克隆物体用于下次克隆
			CreaterMgr.I.CreatePreviewItem (index, false);
		};

		return customObjInstance;
	}

	#region 右侧面板显示操作

	public void RefreshItemData ()
	{
		//可能会存在一定的性能影响
		uiCreate.CreateItemInfoList (selectionGameItemData);
		uiCreate.SetItemInfoListOnChange ();
	}

	public void DeleteSelectionItem ()
	{
		if (selectionObj == null) {
			return;
		}
		Destroy (selectionObj.gameObject);
		// Marks unsaved work so that Test saves before playing.
		isChangeAnyThing = true;
		selectionGameItemData = null;
	}

	public void SaveLevel ()
	{
		// The flag is cleared first, so Test does not save again until something changes.
		isChangeAnyThing = false;

		List<GameItemDataForJson> list = new List<GameItemDataForJson> ();
		// Only direct children of objectsInGame are saved, and each must carry a CreateCustomObj.
		foreach (Transform item in objectsInGame) {
			//存储当前物体在游戏内的位置
			GameItemData temp = item.GetComponent<CreateCustomObj> ().itemData;

			// The world position is copied into the item data just before serialising, so each
			// save refreshes the stored pos.
			temp.pos = item.position;
			GameItemDataForJson itemForJson = new GameItemDataForJson (temp);
			list.Add (itemForJson);
		}

		LevelData leveldata = new LevelData ();
		leveldata.levelGameItemData = list;
		// The ids are read from the text fields, so the level is saved under whatever id is typed
		// there.
		leveldata.levelId  = uiCreate.textLevelID.text;
		leveldata.BGImage = uiCreate.textBgID.text;
		leveldata.BGMusic = uiCreate.textBgMusicID.text;
		string js = JsonUtility.ToJson (leveldata);
		DataUtil.SaveLevelData (leveldata.levelId, js);
	}

	//重新加载关卡
	public void LoadLevel ()
	{
		//1.删除现有所有物体

		foreach (Transform item in objectsInGame) {
			// Destroy is deferred to the end of the frame, which lets this loop remove children
			// while iterating.
			Destroy (item.gameObject);
		}
		// Both selections are cleared so that the panel and the tint stop referring to destroyed
		// objects.
		selectionGameItemData = null;
		selectionObj = null;
		LoadLevel(uiCreate.textLevelID.text);
	}

	public void LoadLevel (string level)
	{
		// The id text must parse as an int, or int.Parse throws.
		LevelData levelData = DataUtil.LoadLevelDataOnCreator (int.Parse (level));
		uiCreate.textLevelID.text = levelData.levelId;
		uiCreate.textBgID.text = levelData.BGImage;
		uiCreate.textBgMusicID.text = levelData.BGMusic;
		// Music and background load from the text fields that were just filled from the file.
		LoadBgMusic ();
		LoadBg ();
		//2.根据配置文件添加物体和数据
		foreach (var item in levelData.levelGameItemData) {

			GameItemData gameItemData = GameItemDataForJson.toGameItemData (item);
			GameObject itemPrefab = null;
			// The first prefab whose name equals the saved itemName is used.
			foreach (var prefab in prefabList) {
				if (prefab.name == gameItemData.itemName) {
					itemPrefab = prefab;
					break;
				}
			}
			GameObject newItem = Instantiate (itemPrefab, objectsInGame.transform);
			// The component's Awake creates fresh GameItemData, which the loaded data replaces
			// below.
			newItem.AddComponent<CreateCustomObj> ();

			//位置和角度
			newItem.transform.position = gameItemData.pos;
 			newItem.transform.eulerAngles = new Vector3 (0, 0, gameItemData.angle);

			newItem.GetComponent<CreateCustomObj> ().itemData = gameItemData;

			// This runs after itemData is assigned, because it reads the type from it.
			InitAttrOnLoadedLevel (newItem.GetComponent<CreateCustomObj> ());
		}

	}

	//载入背景音乐
	public void LoadBgMusic ()
	{
		var audiosource= Camera.FindObjectOfType<Camera> ().GetComponent<AudioSource> ();
		audiosource.clip = Resources.Load<AudioClip> (string.Format("Music/{0}", uiCreate.textBgMusicID.text));
		audiosource.Play ();
	}

	public void LoadBg ()
	{ 
		bgSprite.sprite = Resources.Load<Sprite> (string.Format("Texture/BGImage/{0}", uiCreate.textBgID.text));
	}

	#endregion

	public void InitAttrOnLoadedLevel (CreateCustomObj newItemObj)
	{

		switch (newItemObj.itemData.type) {
		case GameObjType.Normal:
			break;
		case GameObjType.ForceBreak:
			break;
		case GameObjType.SpringItem:
			// For spring items, the child named move is placed at the saved distance_sp as its
			// local y.
			var child = newItemObj.transform.Find ("move");
			child.localPosition = new Vector3 (child.localPosition.x, newItemObj.itemData.gameItemData_SpringItem.distance_sp, child.localPosition.z);
			break;
		default:
			break;
		}
	}

	#region 右侧面板响应方法
	//在生成列表时初始化额外变化
	public void SetAttrOnChange (GameObject AttrObject)
	{

		// Dispatch is on the field object's name; names not listed here get no listener.
		switch (AttrObject.name) {
		case "angle":
			AttrObject.GetComponent<Creater_InputField>().inputField.onValueChanged.AddListener(
				delegate(string text) {
					// Runs on every edit; text that is not yet a whole number is skipped, and a block
					// must be selected.
					if (!int.TryParse(text, out int angle)) return;
					selectionObj.transform.eulerAngles =new Vector3(0,0,angle);
				});
			break;
		case "type":
			var dropdown = AttrObject.GetComponent<Creater_Dropdown>().dropDown;
			dropdown.onValueChanged.AddListener(delegate(int index) {
				
				// The option text must be a GameObjType member name, or Enum.Parse throws.
				var enumItem = (GameObjType) System.Enum.Parse(typeof(GameObjType),dropdown.options[index].text);
				selectionGameItemData.SetGameType(enumItem);
				// The panel is rebuilt so that it reflects the data for the new type.
				RefreshItemData();
			});
			break;
		case "distance_sp":
			var distance = AttrObject.GetComponent<Creater_InputField>().inputField;
			distance.onValueChanged.AddListener(
				delegate(string s) {
					// Text that is not yet a number is skipped. The selected block must have a child
					// named "move".
					if (!float.TryParse(s, out float y)) return;
					var child = selectionObj.transform.Find("move");
					// Only the child's local y changes; x and z are kept.
					child.localPosition = new Vector3(child.localPosition.x,y , child.localPosition.z);
					
				});
			break;
	
		default:
			break;
		}
	}

	#endregion



	public void IsSnap (bool result)
	{
		// OnDrag reads this flag on every drag to decide whether to round positions.
		isSnap = result;
	}

	//载入当前关卡进行游戏测试
	public void Test ()
	{
		if (isChangeAnyThing) {
			// Saving happens only when the flag is set, so an unchanged level is not rewritten.
			SaveLevel ();
		}
		WorkFlow.I.LoadLevel_GameTest (uiCreate.textLevelID.text);

	}

}
