/*
 * Drives the factory resource-input panel shown before a gun, equipment or special gun build. Open
 * picks which sub-panel and digit texts to show for the DevelopType, stores the commit and cancel
 * callbacks, and recolors the UI. The four resource costs live in static fields per type, so
 * chosen amounts persist between openings. The plus and minus handlers clamp those costs to each
 * type's range, split them into one Text per decimal digit, and mark the digits red when the
 * player holds less than the cost. OnCommitClicked checks contracts and cores, offering a
 * one-click purchase on a shortfall before running Commit, and the static level index picks a
 * devSpInputLevel row.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using LitJson;

public class FactoryResourceController : _tBaseUIElement<FactoryResourceController> {
	public Image imageBackground;
	public Image imageCommit;
	public Image imageDevelopTypeLogo;
	/// <summary>
	/// Picked by index: arrBackground[0] for a normal open and [1] when is16; arrDevelopTypeLogo by
	/// the DevelopType value.
	/// </summary>
	public Sprite[] arrBackground;
	public Sprite[] arrCommit;
	public Sprite[] arrDevelopTypeLogo;

	public Text textContract;

	/// <summary>
	/// Set by Open; every plus and minus handler and the commit check branch on it.
	/// </summary>
	DevelopType type;

	public delegate void VoidHandler();
	/// <summary>
	/// Callbacks given to Open. OnCommitClicked calls Commit once requirements are met, and
	/// OnCancelClicked calls Cancel after hiding the panel.
	/// </summary>
	public UnityEngine.Events.UnityAction Commit;
	public UnityEngine.Events.UnityAction Cancel;

	#region 用于设置资源部分的变量
	/// <summary>
	/// Digit texts indexed from the ones place: [0] ones, [1] tens, [2] hundreds. The sP arrays
	/// below add [3] for thousands.
	/// </summary>
	public Text[] manNums;
	public Text[] ammoNums;
	public Text[] mreNums;
	public Text[] partsNums;

	public Text[] sPMPNums;
	public Text[] sPAmmoNums;
	public Text[] sPMreNums;
	public Text[] sPPartsNums;

	public Sprite[] arrSpriteAddButton;
	public Sprite[] arrSpriteBackground;
	public Sprite[] arrSpriteFrame;
	public Sprite[] arrSpritePanelBackground;

	public Button buttonAddSpLevel;
	public Button buttonReduceSpLevel;


	public List<Image> listAddImage = new List<Image>();
	public List<Image> listReduceImage = new List<Image>();
	public List<Image> listBackground= new List<Image>();
	public List<Image> listSelectFrame= new List<Image>();

	/// <summary>
	/// Static, so the last chosen amounts survive closing the panel. The clamps in the plus and
	/// minus handlers keep gun costs in 30..999, equipment costs in 10..300 and special costs in
	/// 1000..9999.
	/// </summary>
	public static int costHumanMp = 30;
	public static int costHumanAmmo = 30;
	public static int costHumanMre = 30;
	public static int costHumanPart = 30;
	public static int costEquipMp = 10;
	public static int costEquipAmmo = 10;
	public static int costEquipMre = 10;
	public static int costEquipPart = 10;
	public static int costSpDevMp = 1000;
	public static int costSpDevAmmo = 1000;
	public static int costSpDevMre = 1000;
	public static int costSpDevPart = 1000;

    /// <summary>
    /// 根据难度的不同,修改不同的embed颜色
    /// </summary>
    public GameObject goNormal;
	public GameObject goSpecial;

	/// <summary>
	/// Stored by Open. When true, the special level buttons are refreshed and arrBackground[1] is
	/// used.
	/// </summary>
	private bool is16;
	#endregion
	#region 用于设置自定义开发消耗的变量
	/// <summary>
	/// Filled in InitUIElements; indexed by currentLevel, so currentLevel must stay within
	/// 0..Length-1.
	/// </summary>
	public devSpInputLevel[] arrDevSpInputLevel;
	public Text textCoreNum;
	public Text textContractNum;
	public static int currentLevel; // 当前等级
	/// <summary>
	/// Reads the row for the static currentLevel and throws IndexOutOfRangeException if the index
	/// falls outside arrDevSpInputLevel.
	/// </summary>
	public int currentLevelCore {	// 当前等级开始制造需要的核心
		get{ return arrDevSpInputLevel[currentLevel].core;}
	}
	public int currentLevelContract {		// 当前等级开始制造需要的契约
		get{ return arrDevSpInputLevel[currentLevel].gunContract;}
	}

	public enum ResourceType
	{
		Mp,
		Ammo,
		Mre,
		Part,
		Core,
		Contract
	}
	#endregion

	private static FactoryResourceController _instance;
    /// <summary>
    /// Looked up on first use as the "SetResource" child of the main canvas and cached. OnDestroy
    /// clears the cache, so the next access finds the current object.
    /// </summary>
    public static FactoryResourceController Instance
	{
		get{
			if(_instance == null)
			{
				_instance = CommonController.MainCanvas.transform.FindChild("SetResource").GetComponent<FactoryResourceController>();
			}
			return _instance;
		}
	}
	public override void OnDestroy ()
	{
		base.OnDestroy ();
		_instance = null;
	}


	protected override void InitUIElements()
	{
		// Loaded at init; the special level buttons and the core and contract texts read their
		// values from these rows.
		arrDevSpInputLevel = Data.GetSpecialDevInputValue ();   // 获得自定义制造配置
	}

    /// <param name="Commit"></param>
    /// <param name="Cancel"></param>
    /// <param name="is16"> 是否是16连 </param>
    /// <param name="type"></param>
    public void Open(
		UnityEngine.Events.UnityAction Commit, 
		UnityEngine.Events.UnityAction Cancel, 
		bool is16, 
		DevelopType type )
	{
		// Both sub-panels are hidden and the contract text and logo shown first, then the switch
		// turns on what fits the type. A type not listed leaves both sub-panels hidden.
		goNormal.gameObject.SetActive (false);
		goSpecial.gameObject.SetActive (false);

		textContract.gameObject.SetActive (true);
		imageDevelopTypeLogo.gameObject.SetActive (true);
		switch (type) {
		case DevelopType.Gun:
			ShowTextOnHumanOpen ();
			goNormal.gameObject.SetActive (true);
			break;
		case DevelopType.Equipment:
			ShowTextOnEquipOpen ();
			goNormal.gameObject.SetActive (true);
			break;
		case DevelopType.SpecialGun:
			ShowTextOnSpcialOpen ();
			goSpecial.gameObject.SetActive (true);
				
			textContract.gameObject.SetActive (false);
			imageDevelopTypeLogo.gameObject.SetActive (false);
			break;
		default:
			break;
		}

		this.is16 = is16;
		this.type = type;
		this.Commit = Commit;
		this.Cancel = Cancel;

		// 显示标识图片
        gameObject.SetActive(true);

		// Indexes arrDevelopTypeLogo by the enum value, so the array needs an entry for each
		// DevelopType passed in.
		imageDevelopTypeLogo.sprite = arrDevelopTypeLogo [(int)type];
        // With is16, the level buttons and the core and contract texts are refreshed. Otherwise
        // the contract line below is rewritten for Gun and Equipment only.
        if (is16)
        {
            imageBackground.sprite = arrBackground[1];
            imageCommit.sprite = arrCommit[0];

            UpdateSPLevelButtonStatus();
        }
        else
        {
			imageBackground.sprite = arrBackground[0];
			imageCommit.sprite = arrCommit[0];			
			// 改变消耗资源的UI类型
			switch (type) {
			case DevelopType.Gun:
				// 改变消耗显示
				if (GameData.userInfo.contract > 0)
				{
					// Previews the count after one build, so 5 contracts show "5 > 4"; at 0 a
					// not-enough message is shown instead.
					textContract.text = GameData.userInfo.contract.ToString () + " > " + (GameData.userInfo.contract-1);
				}
				else
				{
					textContract.text = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.契约不足_61);
				}				
				break;
			case DevelopType.Equipment:
				// 改变消耗显示
				if(GameData.userInfo.equipContract > 0)
				{
					textContract.text = GameData.userInfo.equipContract.ToString () + " > " + (GameData.userInfo.equipContract-1);
				}
				else
				{
					textContract.text = Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.装备制造契约不足_62);
				}
				break;
			default:
				break;
			}
		}

		//设置颜色
		ChangeType(type);
	}


	/// <summary>
	/// Splits each cost into hundreds, tens and ones: 345 gives 3, 4 and 5 in indexes 2, 1 and 0.
	/// The clamps keep the value at three digits, so [2] holds a single digit.
	/// </summary>
	public void ShowTextOnHumanOpen()
	{
		//（百，十位）
		manNums[2].text = (costHumanMp/100).ToString();
		manNums[1].text = (costHumanMp%100/10).ToString();
		manNums[0].text = (costHumanMp%10).ToString();

		ammoNums[2].text = (costHumanAmmo/100).ToString();
		ammoNums[1].text = (costHumanAmmo%100/10).ToString();
		ammoNums[0].text = (costHumanAmmo%10).ToString();

		mreNums[2].text = (costHumanMre/100).ToString();
		mreNums[1].text = (costHumanMre%100/10).ToString();
		mreNums[0].text = (costHumanMre%10).ToString();

		partsNums[2].text = (costHumanPart/100).ToString();
		partsNums[1].text = (costHumanPart%100/10).ToString();
		partsNums[0].text = (costHumanPart%10).ToString();
		// 用于将点击开始研究时，资源不足的项的Text的Color设为Old Lace；
		//将里面的Text都设为白色；
		ChangeTextColorToRed(manNums,costHumanMp,ResourceType.Mp);
		ChangeTextColorToRed(ammoNums,costHumanAmmo,ResourceType.Ammo);
		ChangeTextColorToRed(mreNums,costHumanMre,ResourceType.Mre);
		ChangeTextColorToRed(partsNums,costHumanPart,ResourceType.Part);

	}
	/// <summary>
	/// Same three-digit split as ShowTextOnHumanOpen, using the equipment costs.
	/// </summary>
	public void ShowTextOnEquipOpen()
	{
		manNums[2].text = (costEquipMp/100).ToString();
		manNums[1].text = (costEquipMp%100/10).ToString();
		manNums[0].text = (costEquipMp%10).ToString();

		ammoNums[2].text = (costEquipAmmo/100).ToString();
		ammoNums[1].text = (costEquipAmmo%100/10).ToString();
		ammoNums[0].text = (costEquipAmmo%10).ToString();
		
		mreNums[2].text = (costEquipMre/100).ToString();
		mreNums[1].text = (costEquipMre%100/10).ToString();
		mreNums[0].text = (costEquipMre%10).ToString();
		
		partsNums[2].text = (costEquipPart/100).ToString();
		partsNums[1].text = (costEquipPart%100/10).ToString();
		partsNums[0].text = (costEquipPart%10).ToString();

		// 用于将点击开始研究时，资源不足的项的Text的Color设为Old Lace；
		//将里面的Text都设为白色；
		ChangeTextColorToRed(manNums,costEquipMp,ResourceType.Mp);
		ChangeTextColorToRed(ammoNums,costEquipAmmo,ResourceType.Ammo);
		ChangeTextColorToRed(mreNums,costEquipMre,ResourceType.Mre);
		ChangeTextColorToRed(partsNums,costEquipPart,ResourceType.Part);
	}
	/// <summary>
	/// Same split with four digits: 2750 gives 2, 7, 5 and 0 for indexes 3 down to 0.
	/// </summary>
	public void ShowTextOnSpcialOpen()
	{
		// 显示开发所需的资源
		//（千，百，十位）
		sPMPNums[3].text = (costSpDevMp/1000).ToString();
		sPMPNums[2].text = (costSpDevMp%1000/100).ToString();
		sPMPNums[1].text = (costSpDevMp%100/10).ToString();
		sPMPNums[0].text = (costSpDevMp%10).ToString();

		sPAmmoNums[3].text = (costSpDevAmmo/1000).ToString();
		sPAmmoNums[2].text = (costSpDevAmmo%1000/100).ToString();
		sPAmmoNums[1].text = (costSpDevAmmo%100/10).ToString();
		sPAmmoNums[0].text = (costSpDevAmmo%10).ToString();

		sPMreNums[3].text = (costSpDevMre/1000).ToString();
		sPMreNums[2].text = (costSpDevMre%1000/100).ToString();
		sPMreNums[1].text = (costSpDevMre%100/10).ToString();
		sPMreNums[0].text = (costSpDevMre%10).ToString();

		sPPartsNums[3].text = (costSpDevPart/1000).ToString();
		sPPartsNums[2].text = (costSpDevPart%1000/100).ToString();
		sPPartsNums[1].text = (costSpDevPart%100/10).ToString();
		sPPartsNums[0].text = (costSpDevPart%10).ToString();
		// 用于将点击开始研究时，资源不足的项的Text的Color设为Old Lace；
		//将里面的Text都设为白色；
		ChangeTextColorToRed(sPMPNums,costSpDevMp,ResourceType.Mp);
		ChangeTextColorToRed(sPAmmoNums,costSpDevAmmo,ResourceType.Ammo);
		ChangeTextColorToRed(sPMreNums,costSpDevMre,ResourceType.Mre);
		ChangeTextColorToRed(sPPartsNums,costSpDevPart,ResourceType.Part);
	}
	

	/// <summary>
	/// Adds value (negative to lower) to the MP cost of the current type, clamps it, then redraws
	/// its digits and color. The upper bound is applied first, then the lower, so for a gun 990 +
	/// 100 gives 999 and 30 - 100 gives 30.
	/// </summary>
	public void OnChangeManClicked(int value)
	{
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		switch (type) {
		case DevelopType.Gun:
			costHumanMp += value;
			costHumanMp = (costHumanMp > 999) ? 999 : costHumanMp;
			costHumanMp = (costHumanMp < 30) ? 30 : costHumanMp;
			manNums[2].text = (costHumanMp/100).ToString();
			manNums[1].text = (costHumanMp%100/10).ToString();
			manNums[0].text = (costHumanMp%10).ToString();

			ChangeTextColorToRed(manNums, costHumanMp, ResourceType.Mp);
			break;
		case DevelopType.Equipment:
			costEquipMp += value;
			costEquipMp = (costEquipMp > 300) ? 300 : costEquipMp;
			costEquipMp = (costEquipMp < 10) ? 10 : costEquipMp;
			manNums[2].text = (costEquipMp/100).ToString();
			manNums[1].text = (costEquipMp%100/10).ToString();
			manNums[0].text = (costEquipMp%10).ToString();
			
			ChangeTextColorToRed(manNums,costEquipMp,ResourceType.Mp);
			break;
		case DevelopType.SpecialGun:
			costSpDevMp += value;
			costSpDevMp = (costSpDevMp > 9999) ? 9999 : costSpDevMp;
			costSpDevMp = (costSpDevMp < 1000) ? 1000 : costSpDevMp;
			sPMPNums[3].text = (costSpDevMp/1000).ToString();
			sPMPNums[2].text = (costSpDevMp%1000/100).ToString();
			sPMPNums[1].text = (costSpDevMp%100/10).ToString();
			sPMPNums[0].text = (costSpDevMp%10).ToString();
			
			ChangeTextColorToRed(sPMPNums,costSpDevMp,ResourceType.Mp);
			break;
		default:
			break;
		}
	}

	/// <summary>
	/// Same add, clamp and redraw as OnChangeManClicked, for ammo.
	/// </summary>
	public void OnChangeAmmoClicked(int value)
	{
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		switch (type) {
		case DevelopType.Gun:
			costHumanAmmo += value;
			costHumanAmmo = (costHumanAmmo>999)?999:costHumanAmmo;
			costHumanAmmo = (costHumanAmmo<30)?30:costHumanAmmo;
			ammoNums[2].text = (costHumanAmmo/100).ToString();
			ammoNums[1].text = (costHumanAmmo%100/10).ToString();
			ammoNums[0].text = (costHumanAmmo%10).ToString();
			ChangeTextColorToRed(ammoNums,costHumanAmmo,ResourceType.Ammo);
			break;
		case DevelopType.Equipment:
			costEquipAmmo += value;
			costEquipAmmo = (costEquipAmmo>300)?300:costEquipAmmo;
			costEquipAmmo = (costEquipAmmo<10)?10:costEquipAmmo;
			ammoNums[2].text = (costEquipAmmo/100).ToString();
			ammoNums[1].text = (costEquipAmmo%100/10).ToString();
			ammoNums[0].text = (costEquipAmmo%10).ToString();
			ChangeTextColorToRed(ammoNums,costEquipAmmo,ResourceType.Ammo);
			break;
		case DevelopType.SpecialGun:
			costSpDevAmmo += value;
			costSpDevAmmo = (costSpDevAmmo>9999)?9999:costSpDevAmmo;
			costSpDevAmmo = (costSpDevAmmo<1000)?1000:costSpDevAmmo;
			sPAmmoNums[3].text = (costSpDevAmmo/1000).ToString();
			sPAmmoNums[2].text = (costSpDevAmmo%1000/100).ToString();
			sPAmmoNums[1].text = (costSpDevAmmo%100/10).ToString();
			sPAmmoNums[0].text = (costSpDevAmmo%10).ToString();
			ChangeTextColorToRed(sPAmmoNums,costSpDevAmmo,ResourceType.Ammo);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Same add, clamp and redraw as OnChangeManClicked, for rations.
	/// </summary>
	public void OnChangeMreClicked(int value)
	{
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		switch(type)
		{
		case DevelopType.Gun:
			costHumanMre += value;
			costHumanMre = (costHumanMre>999)?999:costHumanMre;
			costHumanMre = (costHumanMre<30)?30:costHumanMre;
			mreNums[2].text = (costHumanMre/100).ToString();
			mreNums[1].text = (costHumanMre%100/10).ToString();
			mreNums[0].text = (costHumanMre%10).ToString();
			ChangeTextColorToRed(mreNums,costHumanMre,ResourceType.Mre);
			break;
		case DevelopType.Equipment:
			costEquipMre += value;
			costEquipMre = (costEquipMre>300)?300:costEquipMre;
			costEquipMre = (costEquipMre<10)?10:costEquipMre;
			mreNums[2].text = (costEquipMre/100).ToString();
			mreNums[1].text = (costEquipMre%100/10).ToString();
			mreNums[0].text = (costEquipMre%10).ToString();
			ChangeTextColorToRed(mreNums,costEquipMre,ResourceType.Mre);
			break;
		case DevelopType.SpecialGun:
			costSpDevMre += value;
			costSpDevMre = (costSpDevMre>9999)?9999:costSpDevMre;
			costSpDevMre = (costSpDevMre<1000)?1000:costSpDevMre;
			sPMreNums[3].text = (costSpDevMre/1000).ToString();
			sPMreNums[2].text = (costSpDevMre%1000/100).ToString();
			sPMreNums[1].text = (costSpDevMre%100/10).ToString();
			sPMreNums[0].text = (costSpDevMre%10).ToString();
			ChangeTextColorToRed(sPMreNums,costSpDevMre,ResourceType.Mre);
			break;
		default:
			break;
		}
	}
	/// <summary>
	/// Same add, clamp and redraw as OnChangeManClicked, for parts.
	/// </summary>
	public void OnChangePartsClicked(int value)
	{
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		switch(type)
		{
		case DevelopType.Gun:
			costHumanPart += value;
			costHumanPart = (costHumanPart>999)?999:costHumanPart;
			costHumanPart = (costHumanPart<30)?30:costHumanPart;
			partsNums[2].text = (costHumanPart/100).ToString();
			partsNums[1].text = (costHumanPart%100/10).ToString();
			partsNums[0].text = (costHumanPart%10).ToString();
			ChangeTextColorToRed(partsNums,costHumanPart,ResourceType.Part);
			break;
		case DevelopType.Equipment:
			costEquipPart += value;
			costEquipPart = (costEquipPart>300)?300:costEquipPart;
			costEquipPart = (costEquipPart<10)?10:costEquipPart;
			partsNums[2].text = (costEquipPart/100).ToString();
			partsNums[1].text = (costEquipPart%100/10).ToString();
			partsNums[0].text = (costEquipPart%10).ToString();
			ChangeTextColorToRed(partsNums,costEquipPart,ResourceType.Part);
			break;
		case DevelopType.SpecialGun:
			costSpDevPart += value;
			costSpDevPart = (costSpDevPart>9999)?9999:costSpDevPart;
			costSpDevPart = (costSpDevPart<1000)?1000:costSpDevPart;
			sPPartsNums[3].text = (costSpDevPart/1000).ToString();
			sPPartsNums[2].text = (costSpDevPart%1000/100).ToString();
			sPPartsNums[1].text = (costSpDevPart%100/10).ToString();
			sPPartsNums[0].text = (costSpDevPart%10).ToString();
			ChangeTextColorToRed(sPPartsNums,costSpDevPart,ResourceType.Part);
			break;
		default:
			break;
		
		}
	}

    /// <summary>
    /// 改变UI的颜色对应 
    /// </summary>
    /// <param name="type"></param>
    public void ChangeType(DevelopType type)
	{	// 如果不是特殊开发
		// For Gun and Equipment, the enum value picks the sprite from each array, so those arrays
		// need an entry per such type. The loops expect at least 12 button and frame images and 4
		// panel backgrounds. Add and reduce images both take arrSpriteAddButton. SpecialGun only
		// turns goSpecial on.
		if (type != DevelopType.SpecialGun) {
			
			// 改变 加减 按钮颜色
			for(int i = 0;i<12;i++)
			{
				listAddImage[i].sprite = arrSpriteAddButton[(int)type];
				listReduceImage[i].sprite = arrSpriteAddButton[(int)type];	
				listSelectFrame[i].sprite = arrSpriteFrame[(int)type];			
			}
			// 改变 原料的 颜色
			for(int i = 0;i<4;i++)
			{
				listBackground[i].sprite = arrSpritePanelBackground[(int)type];
			}
			// ChangeType runs last in Open, so for Gun and Equipment this sprite replaces the
			// arrBackground one Open set earlier.
			imageBackground.sprite = arrSpriteBackground [(int)type];
		}else{
			goSpecial.SetActive(true);
		}

	}
	/// <summary>
	/// Pending one-click purchase offer. It is created only when a build check fails, and is set
	/// back to null on cancel or after buying.
	/// </summary>
	OneClickBuyPackage package;
	/// <summary>
	/// Raises the Commit button click event.
	/// </summary>
	public void OnCommitClicked()
	{
		// SpecialGun needs the current level's cores and contracts, and missing cores stop the
		// commit with a message. Gun and Equipment each need at least one of their own contract. A
		// contract shortfall builds a purchase offer instead of committing.
		switch (type) {
		case DevelopType.SpecialGun:
			if (GameData.userInfo.core < currentLevelCore)
			{
				CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前替代核心不足_63));
				return;
			}
			if (GameData.userInfo.contract < currentLevelContract)
			{
				package = new OneClickBuyPackage (GoodType.gemToItem, 1,1,1,10);
			}
			break;
		case DevelopType.Gun:
			if (GameData.userInfo.contract < 1)
			{
				package = new OneClickBuyPackage(GoodType.gemToItem,1,1,1,10);
			}else
			{
			
			}
			break;
		case DevelopType.Equipment:
			if (GameData.userInfo.equipContract < 1)
			{
				package = new OneClickBuyPackage(GoodType.gemToItem,2,1,1,10);
			}
			break;
		default:
			break;
		}

		// With an offer pending, the confirm box gets OneClickBuy and the package, and its cancel
		// action drops the package so a later click starts fresh. Otherwise Commit runs.
		if (package != null)
		{
			CommonController.ConfirmBox (Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.制造契约不足无法开始制_64), OneClickBuy, package, ()=>{
				package = null;
				return;
			});
		}else{
			Commit ();
		}
	}
	

	/// <summary>
	/// Runs after the purchase. It clears the offer, refreshes the top bar and calls
	/// OnCommitClicked again, so every check repeats against the new counts and Commit runs only if
	/// they pass.
	/// </summary>
	public void OneClickBuy()
	{
		package = null;
		CommonTopController.TriggerRefershResourceEvent ();
		// Blanks the contract preview once a gun contract is available; the equipment contract is
		// not checked here.
		if (GameData.userInfo.contract >= 1) {
			textContract.text = string.Empty;
		}
		OnCommitClicked();
	}
	

	/// <summary>
	/// Hides the panel before calling Cancel, which must have been set by Open.
	/// </summary>
	public void OnCancelClicked()
	{		
		this.gameObject.SetActive (false);
		Cancel ();
	}

    /// <summary>
    /// 打开 开发记录
    /// </summary>
    public void OnClickDevLog()
    {
        _tBaseUIInstance<FactoryDevelopLogController>.Instance.Init(type);
    }



    /// <summary>
    /// 正常难度等级的设置;
    /// </summary>
    public void OnClickChangeLevel(bool leftTrueRightFalse)
	{
		// No clamp here. The range 0..Length-1 is kept because UpdateSPLevelButtonStatus hides the
		// add button at the last level and the reduce button at level 0.
		currentLevel =  leftTrueRightFalse ? currentLevel -1 : currentLevel+1;
		UpdateSPLevelButtonStatus ();
	}
	/// <summary>
	/// 更新按钮状态
	/// </summary>
	public void UpdateSPLevelButtonStatus()
    {
        // Both buttons are shown first and then hidden at an end, so with a single level both are
        // hidden. The core and contract texts show the current row's needs, in red when the player
        // has less.
        buttonAddSpLevel.gameObject.SetActive(true);
        buttonReduceSpLevel.gameObject.SetActive(true);

        if (currentLevel == arrDevSpInputLevel.Length - 1)
        {
            buttonAddSpLevel.gameObject.SetActive(false);
        }
        if (currentLevel == 0)
        {
            buttonReduceSpLevel.gameObject.SetActive(false);
        }
		ChangeTextColorToRed (textCoreNum, currentLevelCore, ResourceType.Core);
		ChangeTextColorToRed (textContractNum, currentLevelContract, ResourceType.Contract);
		textCoreNum.text = currentLevelCore.ToString ();
		textContractNum.text = currentLevelContract.ToString ();
	}

    #region 用于token不足时设置相对应的数字颜色为红色

	/// <summary>
	/// Marks all digits red when value exceeds the player's stock of that resource, and white
	/// otherwise, so a cost equal to the stock stays white. Only Mp, Mre, Ammo and Part are
	/// handled; Core and Contract go through the single-Text overload.
	/// </summary>
	private void ChangeTextColorToRed(Text[] arrText,int value,ResourceType type)
    {
		switch (type) {
		case ResourceType.Mp:
			ChangeColor(arrText, value>GameData.userInfo.mp);
            break;
		case ResourceType.Mre:
			ChangeColor(arrText, value>GameData.userInfo.mre);
            break;
		case ResourceType.Ammo:
			ChangeColor(arrText, value>GameData.userInfo.ammo);
            break;
		case ResourceType.Part:
			ChangeColor(arrText, value>GameData.userInfo.part);
            break;
        default:
            break;
        }
    }
		
	/// <summary>
	/// Changes the color of the text.
	/// </summary>
	/// <param name="text">Text.</param>
	/// <param name="value">Value.</param>
	/// <param name="type">Type.</param>
	private void ChangeTextColorToRed(Text text,int value,ResourceType type)
	{
		// Handles only Core and Contract, comparing with the player's core and gun contract
		// counts; any other type leaves the color unchanged.
		switch (type) {
		case ResourceType.Core:
			ChangeColor(text, value>GameData.userInfo.core);
			break;
		case ResourceType.Contract:
			ChangeColor(text, value>GameData.userInfo.contract);
			break;
		default:
			break;
		}
	}
	// 设置的颜色
	private void ChangeColor(Text[] arrText,bool ToRedOrWhite)
	{
		for(int i = 0;i<arrText.Length;i++)
		{
			arrText[i].color = ToRedOrWhite?ColorData.warningRed:ColorData.white;
		}
	}
	private void ChangeColor(Text text,bool ToRedOrWhite)
	{
		text.color = ToRedOrWhite?ColorData.warningRed:ColorData.white;
	}
	#endregion
}
/// <summary>
/// One row of special build settings, giving the cores and gun contracts needed at that level.
/// </summary>
public class devSpInputLevel
{
	public int level;
	public int gunContract;
	public int core;
}
