/*
 * Store-room screen with three tab toggles that switch between character, equipment and prop
 * lists. Each list is created from a prefab the first time its property is read, parented under
 * the scene object named "Canvas", and cached in a field. Toggle changes call the matching
 * Open*Box method with the toggle's new state, which shows or hides that list and swaps the
 * toggle's sprite. Start builds the character list and opens it by hand, because the listeners
 * only fire on a change.
 */
using UnityEngine;
using UnityEngine.UI;

public class StoreRoomController : _tBaseUIInstance<StoreRoomController>
{
	public enum BoxType
	{
		Character,
		Equipment,
		Prop,
	}

	private CommonEquipmentListController equipController;

	public CommonEquipmentListController EquipController
	{
		get
		{
			// The first read instantiates the prefab, and later reads return the cached instance;
			// passing false to SetParent keeps the prefab's local layout instead of its world
			// position.
			if(equipController == null){
				equipController = GameObject.Instantiate(ResManager.GetObjectByPath ("UGUIPrefabs/Common/EquipmentList") as GameObject).GetComponent<CommonEquipmentListController>();
				equipController.transform.SetParent (GameObject.Find ("Canvas").transform,false);
				// The list type is set right after creation, so it is already Store before any
				// CreateList call.
				equipController.listType = EquipListType.Store;
			}
			return equipController;
		}
	}

	private CommonCharacterListController characterController;

	public CommonCharacterListController CharacterController
	{
		get
		{
			if(characterController == null){
				characterController = GameObject.Instantiate(ResManager.GetObjectByPath ("UGUIPrefabs/Common/CharacterList") as GameObject).GetComponent<CommonCharacterListController>();
				characterController.transform.SetParent (GameObject.Find ("Canvas").transform,false);
			}
			return characterController;
		}
	}

	private ItemListController itemController;

	public ItemListController ItemController
	{
		get{
			if(itemController == null){
				itemController = GameObject.Instantiate(ResManager.GetObjectByPath ("UGUIPrefabs/Common/PropItemList") as GameObject).GetComponent<ItemListController>();
				itemController.transform.SetParent (GameObject.Find ("Canvas").transform,false);
			}
			return itemController;
		}
	}

	/// <summary>
	/// These lookups go through uiHolder by path on every read; nothing is cached.
	/// </summary>
	private ExButton returnHomeButton{ get { return uiHolder.GetUIElement<ExButton>("Top/Return");} }
	private Toggle characterButton{ get { return uiHolder.GetUIElement<Toggle>("Top/CharacterButton");} }
	private Toggle equipButton{ get { return uiHolder.GetUIElement<Toggle>("Top/EquipButton");} }
	private Toggle propButton{ get { return uiHolder.GetUIElement<Toggle>("Top/PropButton");} }

	protected override void InitUIElements()
	{
		// Inside a toggle group, one tab switch calls one handler with false and another with
		// true.
		characterButton.onValueChanged.AddListener (OpenCharaterBox);
		equipButton.onValueChanged.AddListener (OpenEquipmentBox);
		propButton.onValueChanged.AddListener (OpenPropBox);
	}


	public BoxType currentType;
	public Sprite[] CharacterSprites;
	public Sprite[] EquipSprites;
	public Sprite[] PropSprites;

	public override void Awake()
	{
		base.Awake ();
	}

	// Use this for initialization
	void Start ()
	{
		// Only the character list is built here; the equipment list is rebuilt each time its tab
		// is selected, and the prop list is never told to build.
		CharacterController.CreateList (ListType.store);
		OpenCharaterBox (true);
		returnHomeButton.AddOnClickBack(null,AudioUI.UI_cancel);
	}
	
	// Update is called once per frame
	void Update ()
	{
	
	}

	public void OpenCharaterBox(bool choose)
	{
		CharacterController.gameObject.SetActive (choose);
		// Index 1 is the selected look and index 0 the unselected one, so each sprite array needs
		// at least two entries.
		characterButton.image.sprite = choose?CharacterSprites [1]: CharacterSprites [0];
		if(choose){
			CommonAudioController.PlayUI (AudioUI.UI_selete);
		}
	}

	public void OpenEquipmentBox(bool choose)
	{
		if(choose){
			EquipController.gameObject.SetActive(true);
			EquipController.CreateList(EquipListType.Store);
			CommonAudioController.PlayUI (AudioUI.UI_selete);
		}else{
			EquipController.gameObject.SetActive(false);
		}
		equipButton.image.sprite = choose?EquipSprites [1]: EquipSprites[0];
		// Runs on both selection and deselection of the equipment tab.
		transform.Find ("Top/ButtonCancel").gameObject.SetActive (false);
		transform.Find ("Top/Return").gameObject.SetActive(true);

	}

	public void OpenPropBox(bool choose)
	{
		ItemController.gameObject.SetActive (choose);
		propButton.image.sprite = choose?PropSprites [1]: PropSprites[0];
		if(choose){
			CommonAudioController.PlayUI (AudioUI.UI_selete);
		}
	}

	/// <summary>
	/// Touches only the top buttons and the character list; an open equipment or prop list keeps
	/// its state, and reading CharacterController creates that list if it does not exist yet.
	/// </summary>
	public void SetActive(bool show)
	{
		characterButton.gameObject.SetActive (show);
		equipButton.gameObject.SetActive (show);
		propButton.gameObject.SetActive (show);
		returnHomeButton.gameObject.SetActive (show);
		CharacterController.gameObject.SetActive (show);
	}
}
