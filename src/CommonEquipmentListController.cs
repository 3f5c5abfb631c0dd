/*
 * Shared equipment picker screen used by formation, gun status, storeroom, retire, strengthen and
 * calibration callers. `CreateList` records the calling mode, gun and slot. It then filters
 * `GameData.listEquip` through a mode-specific predicate and gives each result a sort status
 * relative to the selected gun and slot. After sorting, it reconciles one holder object per shown
 * equipment under `transformItems`, ordered by sibling index. Clicks then go back to a component
 * on `goInvoker` chosen by `listType`. Lock mode edits holder lock flags locally and sends the
 * changed ids to the server, copying them onto the equipment only on success.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using System;
using GF.Battle;
using LitJson;

public class CommonEquipmentListController : _tBaseUIInstance<CommonEquipmentListController>
{
	/// <summary>
	/// Toggled by `OnClickItem` in Retire and StrengthenFeed modes, passed to the caller by
	/// `OnClickConfirm`, and emptied by `OnClickReturn`.
	/// </summary>
	public List<Equip> listCheckedEquip = new List<Equip>();			//多选时用
	/// <summary>
	/// Excluded by the filter in Retire, StrengthenMain and StrengthenFeed modes; `CreateList` adds
	/// the equipment being levelled up here so it cannot be chosen as its own feed.
	/// </summary>
	public List<Equip> listCustomIgnoreEquip = new List<Equip>();		//忽略的装备，客户端用
	public GunInfo combineGun;
	public Queue<CommonEquipmentListLabelController> queueIdleItem = new Queue<CommonEquipmentListLabelController>();			//空闲的Label
	/// <summary>
	/// `CreateList` keeps this in step with `listFilteredEquip`: it adds a holder for each newly
	/// shown equipment and destroys holders whose equipment is null or filtered out.
	/// </summary>
	public List<CommonEquipmentListLabelHolderController> listHolder = new List<CommonEquipmentListLabelHolderController>();//每个Equip都对应一个Holder，负责创建/管理Label
	public EquipSortType sortType = EquipSortType.Rank;					//排序方式
	public Transform transformItems;
	public List<CommonEquipmentListTypeController> listTypeController = new List<CommonEquipmentListTypeController>();
	public Dictionary<int,CommonPicController> dictionaryPic = new Dictionary<int,CommonPicController>();		//缓存界面上创建的头像
	public GameObject goInvoker;		//调用者
	public EquipListType listType;							//界面显示模式
	public EquipCategory category;							//类型
	public EquipType type;									//项目
	public Sprite[] arrSpriteOrderIcon;						//排序方式图标
	public Sprite[] arrSpriteFilterIcon;					//筛选方式图标
	public Image imageCurrentOrder;							//当前排序方式
	public Image imageCurrentFilter;						//当前筛选方式
	
	public List<Equip> listFilteredEquip;							//筛选后的Equip列表
	public Predicate<Equip> fliterEquip;							//筛选条件
	public GameObject goLeft;										//左菜单
	public GameObject[] arrGoCategory;								//种类类型按钮
	/// <summary>
	/// True between the first and second press of the lock button; while it is true, holders' lock
	/// flags are only pending and are not yet stored on the equipment.
	/// </summary>
	public bool lockingInterface = false;
	/// <summary>
	/// When set, the formation modes also list equipment worn by other guns, except guns whose
	/// status is operation or havenotestate.
	/// </summary>
	public bool showEquipWithGun = false;							//是否显示套装备部队里的装备
	/// <summary>
	/// When true, a finished lock request re-shows the formation on `goInvoker` and hides this
	/// screen.
	/// </summary>
	private bool returnAfterLock = false;
	public Image imageYes;								//显示套装备按钮
	public Button buttonShowEquipWithGun;								//显示套装备按钮
	public Button buttonOk;								//确认按钮
	public Image imageLockButton;
	
	public Sprite spriteLockButton;	
	public Sprite spriteYesOrNo;

	public Text textEquipAmount;
	public Text currentCategory;

	/// <summary>
	/// Rebuilt by every `RequestLock` call from the difference between holder flags and equipment
	/// flags.
	/// </summary>
	public List<long> listEquipToLock;
	public List<long> listEquipToUnlock;
	public bool checkInterface;
	/// <summary>
	/// Label with a null equipment, created only for modes outside Retire, Store, StrengthenMain,
	/// StrengthenFeed and Calibration, and kept as the first child of `transformItems`.
	/// </summary>
	public CommonEquipmentListLabelController emptyLabelController;
	private bool isShowLeft = false;
	private static CommonEquipmentListController inst;
	//换装备使用参数
	public Gun currentSelectGun;
	public int currentSelectSlot;
	
	public CommonEquipmentListChangePanelController panelController;		//装备替换params界面
	/// <summary>
	/// While true, every click handler that checks it returns at once, so the list cannot be
	/// rebuilt or closed under the open replace panel.
	/// </summary>
	public bool isChangePanelActiveTrue = false;							//替换界面是否已经显示
	
	/// <summary>
	/// Looks for an existing screen first: under the simulator formation UI when that exists,
	/// otherwise at `Canvas/EquipmentList`. Only if neither is found does it instantiate the prefab
	/// under `Canvas`, keeping its local layout.
	/// </summary>
	public static CommonEquipmentListController instance
	{
		get
		{
			if( inst == null )
			{
				GameObject goTemp;
				if(UISimulatorFormation.isExist){
					goTemp = UISimulatorFormation.Instance.transform.FindChild("EquipmentList").gameObject;
				}else{
					goTemp = GameObject.Find("Canvas/EquipmentList");
				}
				if( goTemp != null )
				{
					inst = goTemp.GetComponent<CommonEquipmentListController>();
				}
				else
				{
					inst = ((GameObject)Instantiate( (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Common/EquipmentList",".prefab") )).GetComponent<CommonEquipmentListController>();
					inst.transform.SetParent( GameObject.Find("Canvas").transform , false );
				}
			}
			return inst;
		}
	}
	/// <summary>
	/// Registers this component as the singleton so later `instance` calls skip the scene search.
	/// </summary>
	protected override void InitUIElements()
	{
		inst = this;
	}
	
	//切换排序方式
	public void OnClickSortButton( EquipCategory category , EquipType type )
	{
		if( isChangePanelActiveTrue ){
			return ;
		}
		
		this.category = category;
		this.type = type;
		
		if( listTypeController.Count != 0  )
		{
			UpdateSortButtonInfo();
		}
		
		NDebug.Log("刷新界面"+category+"-"+type);
		
		CreateList( listType , goInvoker , category , type, currentSelectGun, currentSelectSlot);
	}
	
	/// <summary>
	/// Opening the left menu destroys the type controllers and refreshes the category buttons;
	/// closing only hides it.
	/// </summary>
	public void OnClickShowEquipmentCategory()
	{
		if( isChangePanelActiveTrue ){
			return ;
		}
		
		isShowLeft = !isShowLeft;
		goLeft.SetActive(isShowLeft);
		
		if(isShowLeft == false)
			return;
		foreach( CommonEquipmentListTypeController equipController  in listTypeController )
		{
			Utility.Destroy( equipController.gameObject );
		}
		listTypeController.Clear();
		UpdateSortButtonInfo();
	}
	/// <summary>
	/// Button i is bound to category i+1, so the first button gets category 1. In Retire,
	/// StrengthenFeed, StrengthenMain and Calibration modes, each button's own category is also
	/// passed as the second argument. Other modes pass the current category there.
	/// </summary>
	public void UpdateSortButtonInfo()
	{
		if( listType == EquipListType.Retire || listType == EquipListType.StrengthenFeed ||
			listType == EquipListType.StrengthenMain || listType == EquipListType.Calibration)
		{
			for (int i = 0; i < arrGoCategory.Length; i++) {
				CommonEquipmentListCategoryController categoryController = arrGoCategory[i].GetComponent<CommonEquipmentListCategoryController>();
				categoryController.Init((EquipCategory)(i+1), (EquipCategory)(i+1), type);
			}
		}
		else
		{
			for (int i = 0; i < arrGoCategory.Length; i++) {
				CommonEquipmentListCategoryController categoryController = arrGoCategory[i].GetComponent<CommonEquipmentListCategoryController>();
				categoryController.Init((EquipCategory)(i+1),category, type);
			}
		}
	}
	
	

	/// <summary>
	/// `spriteLockButton` always holds the sprite not currently shown, so each swap toggles the
	/// icon and two presses restore it. The second press sends the pending changes before leaving
	/// lock mode.
	/// </summary>
	public void OnClickLock()
	{
		if( isChangePanelActiveTrue ){
			return ;
		}
		
		if( !lockingInterface )
		{
			Sprite spriteTemp = imageLockButton.sprite;
			imageLockButton.sprite = spriteLockButton;
			spriteLockButton = spriteTemp;
			lockingInterface = true;
		}
		else
		{
			RequestLock();
			Sprite spriteTemp = imageLockButton.sprite;
			imageLockButton.sprite = spriteLockButton;
			spriteLockButton = spriteTemp;
			lockingInterface = false;
		}
	}

	/// <summary>
	/// Counts pending refresh passes: successive `OnListMove` calls go 0, 1, 2, 3, and a call at 3
	/// drops it back to 2.
	/// </summary>
	int checkTimes = 0;
	float lastCheckTime = 0;
	public void OnListMove(){
		checkTimes = checkTimes>2 ? 2 : checkTimes + 1;
	}
	
	/// <summary>
	/// Runs at most one refresh pass every 0.2 seconds and consumes one count per pass. For
	/// example, three list moves give three passes spread over at least 0.4 seconds.
	/// </summary>
	void Update(){
		if( checkTimes == 0 || Time.time - lastCheckTime < 0.2f) return;
		lastCheckTime = Time.time;
		for( int i = 0,length = listHolder.Count; i < length ; ++ i ){
			listHolder[i].UpdateInfo();
		}
		checkTimes--;
	}
	
	#region  ShowEquipmentList
	/// <summary>
	/// A holder's `isLocked` is the pending state and `equip.isLocked` the stored one. An id goes
	/// to the lock list when only the holder is locked, and to the unlock list in the reverse case.
	/// The body sent is an object with `lock` and `unlock` arrays of ids.
	/// </summary>
	void RequestLock()
	{
		listEquipToLock = new List<long>();
		listEquipToUnlock = new List<long>();
		foreach( CommonEquipmentListLabelHolderController holder in listHolder )
		{
			if( holder.equip != null )
			{
				if( holder.isLocked && !holder.equip.isLocked )
				{
					listEquipToLock.Add( holder.equip.id );
				}
				if( !holder.isLocked && holder.equip.isLocked )
				{
					listEquipToUnlock.Add( holder.equip.id );
				}
			}
		}
		
		// With nothing changed, no request is sent; only the pending return to the formation is
		// carried out.
		if( listEquipToUnlock.Count == 0 && listEquipToLock.Count == 0 )
		{
			if(returnAfterLock)
			{
				goInvoker.GetComponent<FormationController>().goFormation.SetActive( true ) ;
				gameObject.SetActive(false);
				returnAfterLock = false;
				lockingInterface = false;
			}
			return;
		}
		StringBuilder temp = new StringBuilder();
		JsonWriter jsonWriter = new JsonWriter(temp);
		jsonWriter.WriteObjectStart();
		{
			jsonWriter.WritePropertyName( "lock" );
			jsonWriter.WriteArrayStart();
			{
				foreach( long id in listEquipToLock )
				{
					jsonWriter.Write( id );
				}
			}
			jsonWriter.WriteArrayEnd();
			jsonWriter.WritePropertyName( "unlock" );
			jsonWriter.WriteArrayStart();
			{
				foreach( long id in listEquipToUnlock )
				{
					jsonWriter.Write( id );
				}
			}
			jsonWriter.WriteArrayEnd();
		}
		jsonWriter.WriteObjectEnd();
		ConnectionController.CreateConnection( RequestUrls.EquipChangeLockStatus , Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求锁定_1) , temp , RequestLockHandle );
	}
	/// <summary>
	/// Only when the server reply passes `CheckONE` are holder flags copied onto the equipment.
	/// After a failure the equipment keeps its old flags while holders still show the pending ones.
	/// </summary>
	void RequestLockHandle( WWW www )
	{
		if( ConnectionController.CheckONE( www.text ) )
		{
			foreach( CommonEquipmentListLabelHolderController holder in listHolder )
			{
				if( holder.equip != null )
				{
					holder.equip.isLocked = holder.isLocked;
				}
			}
			//如果是装备图标里的lock，保存的时候清除之前的效果
			if(returnAfterLock)
			{
				goInvoker.GetComponent<FormationController>().goFormation.SetActive( true ) ;
				gameObject.SetActive(false);
				returnAfterLock = false;
				lockingInterface = false;
			}
		}
	}
	//向CommonEquipmentListController发送参数来控制显示的列表
	//参数1：装备列表显示模式，在哪里被调用的，大概是这个意思
	//参数2：调用者，用于OnClickReturn
	public void CreateList( EquipListType listType , GameObject goInvoker = null, EquipCategory category = EquipCategory.none, EquipType type = EquipType.none,Gun gun = null, int currentSelectSlot = 0,
	                       Equip equip2Levelup = null)
	{
		// Caller and selection are stored first because the click handlers, the filter and the
		// sort status rules below all read these fields.
		currentSelectGun = gun;
		this.goInvoker = goInvoker;
		this.currentSelectSlot = currentSelectSlot;
		FactoryController.TriggerSwitchLeftMenuEvent(false);
		ResearchController.TriggerSwitchLeftMenuEvent(false);

		// Shows the owned count against the limit, such as "120/300".
		textEquipAmount.text = GameData.listEquip.Count.ToString() + '/' + GameData.userInfo.maxEquip.ToString();
		this.listType = listType;
		this.category = category;
		this.type = type;
		// Activating here runs `OnEnable`, which already sees the new `listType` assigned just
		// above.
		gameObject.SetActive(true);
		if( listType == EquipListType.Retire )
		{
			buttonShowEquipWithGun.gameObject.SetActive(false);
			imageLockButton.gameObject.SetActive(false);
			buttonOk.gameObject.SetActive(true);
			// Multi-select modes hide the lock and show-with-gun controls, show the OK button, and
			// sort by inverted rank.
			sortType = EquipSortType.InvertedRank;
			if( type == EquipType.None )
			{
				currentCategory.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.全部_141);
			}
			else
			{
				Text temp = currentCategory;
				string aaa = Ratio.arrEquipCategoryName[(int)category];
				currentCategory.text =aaa;
				temp.text = aaa;
			}
		}
		else if( listType == EquipListType.StrengthenFeed )
		{
			buttonShowEquipWithGun.gameObject.SetActive(false);
			imageLockButton.gameObject.SetActive(false);
			buttonOk.gameObject.SetActive(true);
			sortType = EquipSortType.InvertedRank;
			if( type == EquipType.None )
			{
				currentCategory.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.全部_141);
			}
			else
			{
				Text temp = currentCategory;
				string aaa = Ratio.arrEquipCategoryName[(int)category];
				currentCategory.text =aaa;
				temp.text = aaa;
			}
			// Keeps the equipment being strengthened out of its own feed list.
			if( equip2Levelup != null )
			{
				listCustomIgnoreEquip.Add(equip2Levelup);
			}
		}
		else if( listType == EquipListType.StrengthenMain)
		{
			buttonShowEquipWithGun.gameObject.SetActive(true);
			imageLockButton.gameObject.SetActive(true);
			sortType = EquipSortType.Rank;
			if( type == EquipType.None )
			{
				currentCategory.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.全部_141);
			}
			else
			{
				Text temp = currentCategory;
				string aaa = Ratio.arrEquipCategoryName[(int)category];
				currentCategory.text =aaa;
				temp.text = aaa;
			}
			
			// Brings the checkbox sprite in line with `showEquipWithGun` when the flag is on but
			// the yes sprite is not shown.
			if(showEquipWithGun && imageYes.sprite.name.Equals("选项_是") == false)
			{
				Sprite spriteTemp = imageYes.sprite;
				imageYes.sprite = spriteYesOrNo;
				spriteYesOrNo = spriteTemp;
			}
		}
		else if(listType == EquipListType.Calibration)
		{
			sortType = EquipSortType.Rank;
			if(showEquipWithGun && imageYes.sprite.name.Equals("选项_是") == false)
			{
				Sprite spriteTemp = imageYes.sprite;
				imageYes.sprite = spriteYesOrNo;
				spriteYesOrNo = spriteTemp;
			}
		}
		else
		{
			// Remaining modes keep the previous `sortType`; only Store hides the show-with-gun
			// button.
			buttonShowEquipWithGun.gameObject.SetActive(!(listType == EquipListType.Store));
			imageLockButton.gameObject.SetActive(true);
			buttonOk.gameObject.SetActive(false);
			currentCategory.text = Ratio.arrEquipCategoryName[(int)category];
		}
		
		//筛选器，可以筛掉不显示的装备
		fliterEquip = (equip) =>
		{
			switch( this.listType )
			{
			case EquipListType.Retire:
				if( equip.gun != null )
				{
					return false;
				}
				if( equip.isLocked )
				{
					return false;
				}
				if( listCustomIgnoreEquip.Contains(equip) )
				{
					return false;
				}
				// In Retire mode the category is only checked when a type filter is also set.
				if( type != 0  && category != EquipCategory.None && equip.info.category != category )
				{
					return false;
				}
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				break;
			case EquipListType.Formation:
			case EquipListType.GunState:
			case EquipListType.SimFormation:
				// Equipment already worn by the selected gun is never offered again; this case
				// needs `currentSelectGun` to be non-null.
				foreach (Equip eq1 in currentSelectGun.equipList) {
					if(eq1 == equip)
					{ return false;}
				}
				if( category != EquipCategory.None && equip.info.category != category )
				{
					return false;
				}
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				if( equip.gun!=null )
				{
					if(this.showEquipWithGun)
					{
						if( equip.gun.status == GunStatus.operation || equip.gun.status == GunStatus.havenotestate )
						{
							return false;
						}
					}else{
						return false;
					}
				}
				break;
			case EquipListType.Store:
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				break;
			case EquipListType.StrengthenMain:
				if( category != EquipCategory.None && equip.info.category != category )
				{
					return false;
				}
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				if( equip.equip_level >= Data.GetInt("equip_lv_limit"))
				{
					return false;
				}
				// Equipment with no bonus type entries cannot be strengthened and is left out.
				string[] tempStr = string.IsNullOrEmpty(equip.info.strBounsType) ? new string[0] : equip.info.strBounsType.Split(',');
				if( string.IsNullOrEmpty(equip.info.strBounsType) || tempStr.Length == 0 )
				{
					return false;
				}
				if( listCustomIgnoreEquip.Contains(equip) )
				{
					return false;
				}
				break;
			case EquipListType.StrengthenFeed:
				if( equip.gun != null )
				{
					return false;
				}
				if( equip.isLocked )
				{
					return false;
				}
				if( listCustomIgnoreEquip.Contains(equip) )
				{
					return false;
				}
				if( type != EquipType.None && category != EquipCategory.None && equip.info.category != category )
				{
					return false;
				}
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				break;
			case EquipListType.Calibration:
				if( category != EquipCategory.None && equip.info.category != category )
				{
					return false;
				}
				if( type != EquipType.None && type != equip.info.type )
				{
					return false;
				}
				// Equipment whose properties are all at maximum has nothing left to calibrate.
				if( equip.CheckPropertyAllMax())
				{
					return false;
				}
				break;
			}
			return true;
		};
		//筛选列表，可以显示那些属于类型特定的装备
		listFilteredEquip = GameData.listEquip.FindAll(fliterEquip);
		NDebug.Log ( "筛选数量"+listFilteredEquip.Count );
		NDebug.Log( "筛选方式"+sortType);
		//筛选列表为0
		if(this.listType == EquipListType.Calibration && listFilteredEquip.Count <= 0 && category == EquipCategory.None)
		{
			CommonMessageBoxController.Instance.Show("当前没有可校准的装备。",100,null);
			OnClickReturn();
			goInvoker.SetActive(true);
			return;
		}
		//筛选出的装备都有啥信息
		foreach( Equip sortEquip in listFilteredEquip )
		{
			if( currentSelectGun!=null
			   && sortEquip.info.listFitGunInfoId != null && sortEquip.info.listFitGunInfoId.Count > 0
			   && !sortEquip.info.listFitGunInfoId.Exists(id=>id==currentSelectGun.info.id) )
			{
				sortEquip.currentSortStatus = EquipSortStatus.CanNotEquip;
			}else if( currentSelectGun != null && currentSelectGun.info.listEquipSlot.Find(slot=>
			                                                                         slot.slotIdWithGun == currentSelectSlot) != null &&
				currentSelectGun.info.listEquipSlot.Find(slot=>
				                                         slot.slotIdWithGun == currentSelectSlot).listEquipType.Count > 0 &&
				!currentSelectGun.info.listEquipSlot.Find(slot=> 
				                                          slot.slotIdWithGun == currentSelectSlot).listEquipType.Exists(t=> t == sortEquip.info.type) )
			{
				
				sortEquip.currentSortStatus = EquipSortStatus.CanNotEquip;
			}else if(currentSelectGun!=null && listType!=EquipListType.Retire &&
			         this.gameObject.activeInHierarchy && currentSelectGun.level < Ratio.arrEquipLevelRankLimit[(int)sortEquip.info.rank])
			{
				//等级限制
				sortEquip.currentSortStatus = EquipSortStatus.LevelLimit;
			}
			else if( currentSelectGun != null && currentSelectGun.equipList.Exists( e => e.slotWithGun != currentSelectSlot && e.info.type == sortEquip.info.type ) )
			{
				sortEquip.currentSortStatus = EquipSortStatus.SameType;
			}
			else if( this.listType == EquipListType.Store && sortEquip.gun != null)
			{
				if( sortEquip.gun.status == GunStatus.havenotestate || sortEquip.gun.status == GunStatus.operation )
				{
					sortEquip.currentSortStatus = EquipSortStatus.EquipInMissionGun;
				}
				else
				{
					sortEquip.currentSortStatus = EquipSortStatus.EquipInGun;
				}
			}else{
				// Equipped status is only shown in the listed scenes when the show-with-gun option
				// is on; `continue` skips the Normal assignment.
				if(showEquipWithGun &&
						(Application.loadedLevelName == "Formation" || UISimulatorFormation.isExist
			   		|| Application.loadedLevelName == "StoreRoom" || Application.loadedLevelName == "Research"))
				{
					if(sortEquip.gun != null)
					{
						if( sortEquip.gun.status == GunStatus.havenotestate || sortEquip.gun.status == GunStatus.operation )
						{
							sortEquip.currentSortStatus = EquipSortStatus.EquipInMissionGun;
						}
						else
						{
							sortEquip.currentSortStatus = EquipSortStatus.EquipInGun;
						}
						continue;
					}
				}
				sortEquip.currentSortStatus = EquipSortStatus.Normal;
			}
			
		}
		
		// Store, StrengthenMain and Calibration always use store rank order, whatever `sortType`
		// holds.
		if( listType == EquipListType.Store || listType == EquipListType.StrengthenMain || listType == EquipListType.Calibration)
		{
			GameData.Sort( listFilteredEquip , EquipSortType.StoreRank );	
		}
		else
		{
			GameData.Sort( listFilteredEquip , sortType );	
		}
		
		transformItems.localPosition = new Vector3( -155 , -15000 );
		if( this.listType != EquipListType.Retire && this.listType != EquipListType.Store && 
		   this.listType != EquipListType.StrengthenMain && this.listType != EquipListType.StrengthenFeed &&
		   this.listType != EquipListType.Calibration)
		
		{
			if( emptyLabelController == null )
			{
				emptyLabelController = ((GameObject)Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Common/EquipmentListLabelEmpty",".prefab"))).GetComponent<CommonEquipmentListLabelController>();
				emptyLabelController.transform.SetParent( transformItems , false );
				emptyLabelController.parentController = this;
				emptyLabelController.equip = null;
			}
		}
		else
		{
			if( emptyLabelController != null )
			{
				DestroyImmediate( emptyLabelController.gameObject );
			}
		}
		// Holders are reused across rebuilds; a new one is made only for equipment without a
		// holder.
		foreach( Equip equip in listFilteredEquip )
		{
			if( listHolder.Exists(i=>i.equip == equip) == false )
			{
				CommonEquipmentListLabelHolderController holder = ((GameObject)Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Common/EquipmentListLabelHolder",".prefab"))).GetComponent<CommonEquipmentListLabelHolderController>();
				holder.Init( equip , this );
				listHolder.Add( holder );
				
			}
		}
		// `i--` re-checks the index after `Remove` shifts the list. Holders with a null equipment,
		// left by `OnClickReturn`, are all destroyed here, so reopening builds a fresh set.
		for( int i = 0 ; i < listHolder.Count ; ++ i )
		{
			//在listFilteredEquip数组中没有找到listHolder数组的装备，即没有当前显示装备，则
			if( listHolder[i].equip == null || listFilteredEquip.Contains( listHolder[i].equip ) == false )
			{
				listHolder[i].currentLabel = null;
				Utility.Destroy(listHolder[i].gameObject);
				listHolder.Remove( listHolder[i] );
				i--;
			}
			else
			{
				listHolder[i].Hide();
				if( listFilteredEquip.Contains(listHolder[i].equip) )
				{
					listHolder[i].gameObject.SetActive(true);
				}
				else
				{
					listHolder[i].gameObject.SetActive(false);
				}
			}
		}
		if( emptyLabelController != null )
		{
			emptyLabelController.transform.SetAsFirstSibling();
		}
		// Holders take sibling indexes in sorted order, after the empty label at index 0. Outside
		// Retire they start at 2, so three equipment in Formation mode get indexes 2, 3 and 4.
		int siblingIndex = 1;
		if( listType != EquipListType.Retire )
		{
			siblingIndex ++ ;
		}
		foreach( Equip equip in listFilteredEquip )
		{
			// The earlier loop created a holder for every filtered equipment, so this search finds
			// one for each.
			CommonEquipmentListLabelHolderController holder = listHolder.Find( item => item.equip == equip );
			holder.transform.SetSiblingIndex(siblingIndex);
			siblingIndex ++;
		}
	}
	
	/// <summary>
	/// Toggles the option and its checkbox sprite, then rebuilds the list with the same caller, gun
	/// and slot.
	/// </summary>
	public void OnClickShowEquipWithGun()
	{
		if( isChangePanelActiveTrue ){
			return ;
		}
		
		showEquipWithGun = !showEquipWithGun;
		
		Sprite spriteTemp = imageYes.sprite;
		imageYes.sprite = spriteYesOrNo;
		spriteYesOrNo = spriteTemp;
		CreateList(listType,goInvoker,category,type,currentSelectGun, currentSelectSlot);
	}
	/// <summary>
	/// Retire and StrengthenFeed toggle membership in the checked list and keep the screen open.
	/// Formation and gun status modes hand the choice to the caller's component. StrengthenMain and
	/// Calibration reopen the caller, pass the choice and close this screen.
	/// </summary>
	public void OnClickItem( Equip equip )
	{
		switch( listType )
		{
		case EquipListType.Retire:
			if( listCheckedEquip.Contains( equip ) )
			{
				listCheckedEquip.Remove( equip );
			}
			else
			{
				listCheckedEquip.Add( equip );
			}
			break;
		case EquipListType.StrengthenFeed:
			if( listCheckedEquip.Contains( equip ) )
			{
				listCheckedEquip.Remove( equip );
			}
			else
			{
				listCheckedEquip.Add( equip );
			}
			break;
		case EquipListType.Formation:
		case EquipListType.SimFormation:
			goInvoker.GetComponent<FormationEquipSlotButtonController>().ChangeEquip( equip );
			break;
		case EquipListType.GunState:
			goInvoker.GetComponent<FormationCharacterStatusController>().ChangeEquip(equip);
			break;
		case EquipListType.StrengthenMain:
			goInvoker.SetActive(true);
			goInvoker.GetComponent<ResearchEquipmentStrengthenController>().OnSelectedStrengthenEquipment(equip);
			gameObject.SetActive(false);
			break;
		case EquipListType.Calibration:
			goInvoker.SetActive(true);
			goInvoker.GetComponent<ResearchEquipmentCalibrationController>().OnSelectedCalibrationEquipment(equip);
			gameObject.SetActive(false);
			break;
		}
		if( listType != EquipListType.StrengthenFeed){
			ResearchController.TriggerSwitchLeftMenuEvent(true);	
		}
	}
	/// <summary>
	/// Clears the selection and reopens the screen that fits the mode. It also nulls every holder's
	/// equipment, so the next `CreateList` destroys and recreates them all.
	/// </summary>
	public void OnClickReturn()
	{
		if( isChangePanelActiveTrue ){
			return ;
		}
		CommonAudioController.PlayUI( AudioUI.UI_cancel );
		listCheckedEquip.Clear();
		isShowLeft = false;
		switch( listType )
		{
		case EquipListType.Formation:
			FormationController.Instance.goFormation.SetActive( true );
			break;
		case EquipListType.SimFormation:
			UISimulatorFormation.Instance.goFormation.SetActive( true );
			break;
		case EquipListType.GunState:
			if(FormationCharacterStatusController.Instance && WeddingParticleController.inst)
			   if( WeddingParticleController.inst.gameObject.activeInHierarchy == false ){
					WeddingParticleController.inst.gameObject.SetActive(true);
				}
			goInvoker.SetActive(true);
			break;
		default:
			goInvoker.SetActive( true );
			break;
		}
		for( int i = 0 ;i < listHolder.Count ; ++ i )
		{
			listHolder[i].equip = null;
		}
		FactoryController.TriggerSwitchLeftMenuEvent(true);
		ResearchController.TriggerSwitchLeftMenuEvent(true);
		gameObject.SetActive( false );
	}
	/// <summary>
	/// Only StrengthenFeed and Retire pass the checked list on; StrengthenFeed returns early and so
	/// skips the factory menu event.
	/// </summary>
	public void OnClickConfirm()
	{
		if(listType == EquipListType.StrengthenFeed)
		{
			goInvoker.GetComponent<ResearchEquipmentStrengthenController>().AddEquip( listCheckedEquip );
			goInvoker.SetActive( true );
			gameObject.SetActive( false );
			ResearchController.TriggerSwitchLeftMenuEvent(true);
			return ;
		}
		else if( listType == EquipListType.Retire )
		{
			goInvoker.GetComponent<FactoryEquipmentRetireController>().AddEquip( listCheckedEquip );
		}
		goInvoker.SetActive( true );
		gameObject.SetActive( false );
		FactoryController.TriggerSwitchLeftMenuEvent(true);
		ResearchController.TriggerSwitchLeftMenuEvent(true);
	}
	/// <summary>
	/// Store mode leaves the top bar alone. Other modes restore the Return button and strip the
	/// cancel button's listeners.
	/// </summary>
	public void OnDisable()
	{
		if( listType == EquipListType.Store )
		{
			return;
		}
		Transform tranParent;
		if(UISimulatorFormation.isExist){
			tranParent = UISimulatorFormation.Instance.transform;
		}else{
			tranParent = CommonController.MainCanvas.transform;
		}
		tranParent.Find("Top/Return").gameObject.SetActive(true);
		tranParent.Find("Top/ButtonCancel").gameObject.SetActive(false);
		tranParent.Find("Top/ButtonCancel").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
		goLeft.SetActive(false);
	}
	
	/// <summary>
	/// Listeners are cleared before `OnClickReturn` is attached, so repeated enabling never stacks
	/// handlers on the cancel button.
	/// </summary>
	public void OnEnable()
	{
		if( listType == EquipListType.Store )
		{
			return;
		}
		Transform tranParent;
		if(UISimulatorFormation.isExist){
			tranParent = UISimulatorFormation.Instance.transform;
		}else{
			tranParent = CommonController.MainCanvas.transform;
		}
		
		tranParent.Find("Top/ButtonCancel").gameObject.SetActive(true);
		tranParent.Find("Top/Return").gameObject.SetActive(false);
		ExButton buttonCancel = tranParent.Find("Top/ButtonCancel").gameObject.GetComponent<ExButton>();
		buttonCancel.onClick.RemoveAllListeners();
		buttonCancel.AddOnClickBack( OnClickReturn , AudioUI.UI_cancel );
	}
	#endregion
}
