/*
 * Builds and shows the list of furniture the player has in storage, counted per furniture
 * definition. A lazily built static table keyed by definition id holds one FurnitureUnUse entry
 * per definition, and ConvertFuData refills its counts from the player's furniture while taking
 * the dorm's pending placements and returns into account. CreateList filters those entries by
 * count and selected type, sorts them by the chosen key and direction, and passes them to the
 * CommonListController on ItemPanel. LoadPlayerData runs the steps in order: ConvertFuData, then
 * UpdateFuItem, which ends in CreateList, then ComputeMaxNumber. The count table and
 * allUnUseFurnitues are static, so they outlive any one instance of this panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System;

public class CommonFurnitureListController : MonoBehaviour {
	public Transform FloorPanel;
	public Transform StandPanel;
	public Transform WallPanel;
	public Transform ItemPanel;
	
	public GameObject ItemPrefab;
	public GameObject ItemTypeObject;
	public GameObject ItemSortObject;

	private List<FurnitureType> floorType = new List<FurnitureType>();
	private List<FurnitureType> standType = new List<FurnitureType>();
	private List<FurnitureType> wallType = new List<FurnitureType>();

	public List<CommonFurnitureItem> fuItems = new List<CommonFurnitureItem>();
	/// <summary>
	/// Static backing store for id_fuinfo; it stays null until the property is first read.
	/// </summary>
	private static Dictionary<int, FurnitureUnUse> id_fu;
	/// <summary>
	/// Built once from GameData.listFurnitureInfo on first access, with each entry starting at
	/// count 0 and not new. If two definitions share an id, only the first is kept.
	/// </summary>
	public static Dictionary<int, FurnitureUnUse> id_fuinfo{
		get {
			if(id_fu == null){
				id_fu = new Dictionary<int, FurnitureUnUse>();
				foreach (FurnitureInfo info in GameData.listFurnitureInfo) {
                    if (!id_fu.ContainsKey(info.id)) {
                        id_fu.Add(info.id, new FurnitureUnUse());
                        id_fu[info.id].info = info;
						id_fu[info.id].bigType = GetBigType(info.type);
						id_fu[info.id].num = 0;
						id_fu[info.id].newGet = false;
                    }
                }
			}
			return id_fu;
		}
	}

	/// <summary>
	/// Maps a type code to its band: below 200 gives 地面, 200 to 299 gives 家具, and 300 or more gives
	/// 墙面. For example, type 250 gives 家具. InitFuTypeItem uses the same thresholds.
	/// </summary>
	public static BigType GetBigType(FurnitureType type)
	{
		BigType retType = BigType.地面;
		if ((int)type < 200) {
			retType = BigType.地面;
		} else if ((int)type < 300) {
			retType = BigType.家具;
		} else {
			retType = BigType.墙面;
		}

		return retType;
	}

	/// <summary>
	/// Entries ever shown in the list. They are the same objects as the values in id_fuinfo, so
	/// later changes to num show up here without rebuilding the list.
	/// </summary>
	private static List<FurnitureUnUse> allUnUseFurnitues = new List<FurnitureUnUse>();
	public List<FurnitureUnUse> currentUnUseFurnitues = new List<FurnitureUnUse>();
	/// <summary>
	/// Zero means all types. Any other value is a single FurnitureType code, which CreateList
	/// matches exactly.
	/// </summary>
	public int CurrentFuType =0;
	public Text TypeText;
	public Text SortText;
	public Text MaxNumDescript;
	public Text MaxNum;

	private FuSortType currentSortType = FuSortType.rank;
	private bool sortforward = true;
	private ExToggleChoose sortForwardChoose;
	public Image[] sortImage;
	/// <summary>
	/// Set by Awake and cleared by OnDestroy, so Instance only creates the prefab when no panel is
	/// alive.
	/// </summary>
	private static CommonFurnitureListController inst;
	public static CommonFurnitureListController Instance {
		get {
			if (inst == null) {
				inst = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath ("UGUIPrefabs/Common/FurnitureList", ".prefab")).GetComponent<CommonFurnitureListController> ();
				// The prefab is parented under Canvas/BoxPanel. Its Awake has already set inst by
				// this point, and this line then overwrites it with the same component.
				inst.transform.SetParent (GameObject.Find ("Canvas/BoxPanel").transform, false);
			}
			return inst;
		}
	}
	private void Awake () {
		inst = this;
		ItemTypeObject.SetActive (false);
		ItemSortObject.SetActive (false);
		InitFuTypeItem ();
		ShowSortText ();
		sortForwardChoose = transform.FindChild ("Right/Background/ButtonSortDirection").GetComponent<ExToggleChoose> ();
		// The toggle shows the reverse of sortforward, so it starts off while the sort runs
		// forward. OnClickForward reads it back the same way.
		sortForwardChoose.isOn = !sortforward;
	}
	
	/// <summary>
	/// Clears every new flag when the panel closes, so the get sort only puts items first until
	/// then.
	/// </summary>
	private void OnDestroy () {
		inst = null;
		foreach (int i in id_fuinfo.Keys) {
			id_fuinfo[i].newGet = false;
		}
	}

	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {

	}

	void Test(){
	}

	/// <summary>
	/// Precondition: every furniture id must be a key in id_fuinfo, otherwise the indexer throws.
	/// Counts are reset to zero first, so calling this again recounts from scratch instead of
	/// adding to the old counts.
	/// </summary>
	public static void ConvertFuData(List<Furniture> funiturees){
		foreach (int i in id_fuinfo.Keys) {
			id_fuinfo[i].num = 0;
		}

		foreach(Furniture furniture in funiturees){
			if(furniture.info == null){
				NDebug.LogError("家具ID里的INFO无"+furniture.id, "ScriptErrorTip");
			}
			else{
				// 0 更换到仓库里的家具
				if(furniture.level == 0){
                    if (!DormUIController.Instance.BoxToFuPrepare.Contains(furniture)) {
						id_fuinfo[furniture.info.id].num += 1;
                    }
                }
				// 有等级的家具
				else{
					// 使用中的家具
					if(DormUIController.Instance.fuToBoxPrepare.Contains(furniture)){
						id_fuinfo[furniture.info.id].num += 1;
					}
				}
			}
		}
		// Adds entries that are not yet listed, so repeated calls do not add duplicates. Entries
		// with count 0 stay in the list and are filtered out later.
		foreach (int i in id_fuinfo.Keys) {
			if (!allUnUseFurnitues.Contains (id_fuinfo [i])) {
				allUnUseFurnitues.Add (id_fuinfo [i]); 
			}
		}
	}

	/// <summary>
	/// typeNum is declared once and carries on from loop to loop, so the three loops scan 100 to
	/// 399 in turn. Each defined enum value falls into exactly one band.
	/// </summary>
	public void InitFuTypeItem(){
		// Get floorType
		int typeNum = 100;
		for (; typeNum < 200; typeNum++) {
			if (Enum.IsDefined((typeof(FurnitureType)), typeNum)){
				FurnitureType type = (FurnitureType) typeNum;
				floorType.Add(type);
			}
		}

		// Get standType
		for (; typeNum < 300; typeNum++) {
			if (Enum.IsDefined((typeof(FurnitureType)), typeNum)){
				FurnitureType type = (FurnitureType) typeNum;
				standType.Add(type);
			}
		}

		// Get WallType
		for (; typeNum < 400; typeNum++) {
			if (Enum.IsDefined((typeof(FurnitureType)), typeNum)){
				FurnitureType type = (FurnitureType) typeNum;
				wallType.Add(type);
			}
		}

		foreach(FurnitureType type in floorType){
			GameObject go = GameObject.Instantiate(ItemPrefab);
			go.transform.SetParent(FloorPanel);
			go.SetActive(true);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			CommonFurnitureItem cfi = go.GetComponent<CommonFurnitureItem>();
			cfi.currentType = type;
			// The display name id is the type code plus 31000; for example, type 105 reads text
			// 31105.
			cfi.itemName.text = Data.GetLang((int)cfi.currentType + 31000);
			cfi.itemEnName.text = ((EnDescribeType)cfi.currentType).ToString ();
			fuItems.Add(cfi);
		}
		foreach(FurnitureType type in standType){
			GameObject go = GameObject.Instantiate(ItemPrefab);
			go.transform.SetParent(StandPanel);
			go.SetActive(true);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			CommonFurnitureItem cfi = go.GetComponent<CommonFurnitureItem>();
			cfi.currentType = type;
			cfi.itemName.text = Data.GetLang((int)cfi.currentType + 31000);
			cfi.itemEnName.text = ((EnDescribeType)cfi.currentType).ToString ();
			fuItems.Add(cfi);
		}

		foreach(FurnitureType type in wallType){
			GameObject go = GameObject.Instantiate(ItemPrefab);
			go.transform.SetParent(WallPanel);
			go.SetActive(true);
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			CommonFurnitureItem cfi = go.GetComponent<CommonFurnitureItem>();
			cfi.currentType = type;
			cfi.itemName.text = Data.GetLang((int)cfi.currentType + 31000);
			cfi.itemEnName.text = ((EnDescribeType)cfi.currentType).ToString ();
			fuItems.Add(cfi);
		}
	}

	/// <summary>
	/// Loads the player data. 
	/// </summary>
	public void  LoadPlayerData(){
		ConvertFuData (GameData.listFurniture);

		UpdateFuItem ();
		ComputeMaxNumber ();
	}

	/// <summary>
	/// Shows the total number of owned furniture against the storage limit, for example "37/200".
	/// </summary>
	public void ComputeMaxNumber(){
		MaxNumDescript.text = Data.GetLang(31407);
		MaxNum.text = GameData.listFurniture.Count +"/"+ Data.GetInt ("storage_limit");
	}

	public void UpdateFuItem(){
		foreach (CommonFurnitureItem cfi in fuItems) {
			cfi.Init ();
		}

		// The label follows the same bands as GetBigType. A code of 400 or more leaves the label
		// unchanged.
		if (CurrentFuType == 0) {
			TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.所有_61);
		} else if (CurrentFuType < 200) {
			TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.地板_8);
		} else if (CurrentFuType < 300){
			TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.家具_10);
		} else if (CurrentFuType < 400){
			TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.墙面_62);
		}

		CreateList ();
	}

	/// <summary>
	/// Opening the type menu closes the sort menu, so at most one of the two is open at a time.
	/// </summary>
	public void OnChickType(){
		if (ItemTypeObject.activeSelf) {
			ItemTypeObject.SetActive (false);
		} else {
			ItemTypeObject.SetActive (true);
			ItemSortObject.SetActive (false);
		}
	}

	public void OnClickSort(){
		if (ItemSortObject.activeSelf) {
			ItemSortObject.SetActive (false);
		} else {
			ItemSortObject.SetActive (true);
			ItemTypeObject.SetActive (false);
		}

		// Highlights the current sort key. Slots 0 to 3 are rank, get, type and comfort, so
		// sortImage needs at least four images.
		sortImage [0].color = currentSortType == FuSortType.rank ? ColorData.mission : Color.white;
		sortImage [1].color = currentSortType == FuSortType.get ? ColorData.mission : Color.white;
		sortImage [2].color = currentSortType == FuSortType.type ? ColorData.mission : Color.white;
		sortImage [3].color = currentSortType == FuSortType.comfort ? ColorData.mission : Color.white;
	}

	/// <summary>
	/// The argument is ignored. The direction is read from the toggle, inverted as set up in Awake.
	/// </summary>
	public void OnClickForward(bool set){
		sortforward = !sortForwardChoose.isOn;
		CreateList ();
	}

	/// <summary>
	/// order is cast straight to FuSortType, so the button values must match the enum values.
	/// </summary>
	public void ClickSort(int order){
		sortImage [0].color = order == (int)FuSortType.rank ? ColorData.mission : Color.white;
		sortImage [1].color = order == (int)FuSortType.get ? ColorData.mission : Color.white;
		sortImage [2].color = order == (int)FuSortType.type ? ColorData.mission : Color.white;
		sortImage [3].color = order == (int)FuSortType.comfort ? ColorData.mission : Color.white;

		currentSortType = (FuSortType)order;
		ShowSortText ();
		CreateList ();
		ItemSortObject.SetActive (false);
	}

	private void ShowSortText(){
		switch (currentSortType){
		case FuSortType.rank:
			SortText.text = Data.GetLang (LanguageConfig.ELANS_TYPE_DORM.按稀有度_63);
			break;
		case FuSortType.get:
			SortText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.按获得顺序_64);
			break;
		case FuSortType.type:
			SortText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.按套装_65);
			break;
		case FuSortType.comfort:
			SortText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.按舒适度_66);
			break;
		default:
			break;
		}
		

	}

	/// <summary>
	/// Only entries with a count above zero are kept. A nonzero CurrentFuType must equal the
	/// entry's type code exactly.
	/// </summary>
	public void CreateList(){
		if (CurrentFuType == 0) {
			currentUnUseFurnitues = allUnUseFurnitues.FindAll (slot => slot.num > 0);
		} else {
			currentUnUseFurnitues = allUnUseFurnitues.FindAll (slot => slot.num > 0 && (int)slot.info.type == CurrentFuType);
		}
		NDebug.Log ("当前符合条件数目" + currentUnUseFurnitues.Count);

		// Every comparison result is multiplied by sort, so the backward direction simply reverses
		// the forward order.
		int sort = sortforward == true ? 1 : -1;
		switch(currentSortType){
		case FuSortType.comfort:
			// Forward order puts higher score first, then higher collection rank, then smaller
			// count. For example, scores 5 and 3 compare as -1, so 5 comes before 3.
			currentUnUseFurnitues.Sort ((FurnitureUnUse left, FurnitureUnUse right) => {
				if (left.info.score < right.info.score) {
					return 1 * sort;
				} else if (left.info.score > right.info.score) {
					return -1 * sort;
				} else {
					if (left.info.score == right.info.score){
						if(left.info.collection.rank < right.info.collection.rank){
							return 1 * sort;
						}else if(left.info.collection.rank > right.info.collection.rank){
							return -1 * sort;
						}else{
							return (left.num - right.num) * sort;
						}
					}
					else{
						return 0;
					}
				}
			});
			break;
		case FuSortType.rank:
			// Forward order puts higher rank first, then higher collection id, then lower score.
			currentUnUseFurnitues.Sort ((FurnitureUnUse left, FurnitureUnUse right) => {
				if (left.info.collection.rank < right.info.collection.rank) {
					return 1 * sort;
				} else if (left.info.collection.rank > right.info.collection.rank) {
					return -1 * sort;
				} else {
					if (left.info.collection.rank == right.info.collection.rank){
						if(left.info.collection.id < right.info.collection.id){
							return 1 * sort;
						}else if(left.info.collection.id > right.info.collection.id){
							return -1 * sort;
						}else{
							return (left.info.score - right.info.score) * sort;
						}
					}
					else{
						return 0;
					}
				}
			});
			break;
		case FuSortType.type:
			// Forward order groups by collection id from high to low, then by higher rank, then by
			// smaller count.
			currentUnUseFurnitues.Sort ((FurnitureUnUse left, FurnitureUnUse right) => {
				if (left.info.collection.id < right.info.collection.id) {
					return 1 * sort;
				} else if (left.info.collection.id > right.info.collection.id) {
					return -1 * sort;
				} else {
					if (left.info.collection.id == right.info.collection.id){
						if(left.info.collection.rank < right.info.collection.rank){
							return 1 * sort;
						}else if(left.info.collection.rank > right.info.collection.rank){
							return -1 * sort;
						}else{
							return (left.num - right.num) * sort;
						}
					}
					else{
						return 0;
					}
				}
			});
			break;
		case FuSortType.get:
			// Newly received entries come first when sorting forward. The rest are ordered by
			// collection id and rank from high to low, then by smaller count.
			currentUnUseFurnitues.Sort ((FurnitureUnUse left, FurnitureUnUse right) => {
				if (left.newGet && !right.newGet) {
					return -1 * sort;
				} else if (!left.newGet && right.newGet) {
					return 1 * sort;
				} else {
					if (left.info.collection.id < right.info.collection.id) {
						return 1 * sort;
					} else if (left.info.collection.id > right.info.collection.id) {
						return -1 * sort;
					} else {
						if (left.info.collection.rank < right.info.collection.rank) {
							return 1 * sort;
						} else if (left.info.collection.rank > right.info.collection.rank) {
							return -1 * sort;
						} else {
							return (left.num - right.num) * sort;
						}
					}
				}
			});
			break;
		}
		// Hands the filtered list to the shared list component, which uses the given label prefab
		// path.
		ItemPanel.GetComponent<CommonListController>().InitData<FurnitureUnUse>(currentUnUseFurnitues,"UGUIPrefabs/Common/FurnitureListLabel");
	}

	/// <summary>
	/// Looks up the first owned furniture with this definition's id and only logs an error when
	/// there is none.
	/// </summary>
	public void PutInFu(FurnitureInfo info){
		Furniture fuInstance = GameData.listFurniture.Find (solt => solt.info.id == info.id);
		if (fuInstance == null) {
			NDebug.LogError("未找到家具Info"+info.id+"数据", "ScriptErrorTip");
		}
	}
}
