/*
 * Drives one row of a list in two modes. In furniture mode, InitData or UpdateInfo fills the row
 * from a FurnitureUnUse entry and exposes buttons to place the item in the dorm, sell it, or show
 * its details. In prize mode, the Init overloads fill it from a GashaPrize for exchange or for
 * display. RandomFloatValue together with Update adds a looping drift around the row's starting
 * position.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CommonFurnitureListLabelController : CommonListLabel {
	public Image FuPic;
	public Text NameText;
	public Text TypeText;
	public Text NumText;
	public Text CostText;
	public Text BlackCardCostText;
	public Image RankImage;
	public GameObject newTag;
	public Sprite[] RanSprites;

	public FurnitureUnUse fuUnuseInfo;
	public GashaPrize prize;
	public bool blackCardPrize;
	CommonPrizeListLabelHolderController holder;

	public float maxLerpPositionXValue;
	public float minLerpPositionXValue;
	public float maxLerpPositionYValue;
	public float minLerpPositionYValue;
	public float maxLerpTime;
	public float minLerpTime;

	private float lerpXValue;
	private float lerpYValue;
	private float lerpTime;
	private bool startMove;
	private float currentPositionX;
	private float currentPositionY;
	private float currentTime;

    public override void InitData<T>(T data) {
        UpdateInfo(data as FurnitureUnUse);
    }

	public void UpdateInfo(FurnitureUnUse fuUnuseInfo){
		this.fuUnuseInfo = fuUnuseInfo;
		NameText.text = fuUnuseInfo.info.name;
		// The category text id is the big type plus 31400, and the type name id is the type code
		// plus 31000.
		TypeText.text = Data.GetLang(fuUnuseInfo.bigType + 31400) + "/" +
		Data.GetLang(fuUnuseInfo.info.type + 31000);

		NumText.text = "x"+fuUnuseInfo.num;
		// Rank maps to a sprite index clamped to 0 to 3: rank 2 gives 0, rank 5 gives 3, rank 1
		// gives 0 and rank 7 gives 3. RanSprites therefore needs at least four sprites.
		RankImage.sprite = RanSprites[Mathf.Clamp(fuUnuseInfo.info.collection.rank-2, 0, 3)];
		CommonController.LoadImageIcon (FuPic, "Pics/Icons/Furniture/"+fuUnuseInfo.info.code+"_icon", false);
		newTag.SetActive (fuUnuseInfo.newGet);
	}

	public void UpdateInfoCallbackHandler()
	{
		UpdateInfo(fuUnuseInfo);
	}

	/// <summary>
	/// Furniture data takes priority over a prize. With neither set, nothing opens.
	/// </summary>
	public void ShowInfo(){
		if (fuUnuseInfo != null) {
			ShowFurnitureInfo.Instance.Show(fuUnuseInfo);
		} else if (prize != null) {
			OnShowInfo();
		}

	}
	
	// 将家具拿回宿舍
	public void  PutInHouse(){
		DormUIController.Instance.ReturnEdit ();
		DormController.instance.currentMode = DormMode.Edit;
		//只要找到是否有存储的家具还在使用
		Furniture nextUseFu = DormUIController.Instance.fuToBoxPrepare
			.Find (solt => solt.info.id == fuUnuseInfo.info.id);
		if(nextUseFu != null){

			NDebug.Log("优先取宿舍到背包里的"+nextUseFu.id);
			//今天就不发送请求了, 只是在宿舍UI管理里
			DormUIController.Instance.fuToBoxPrepare.Remove(nextUseFu);
		}
		else if(nextUseFu == null){
			//找出仓库里存储的家具实例
			List<Furniture> listFurnitures = GameData.listFurniture.FindAll(solt => solt.info.id == fuUnuseInfo.info.id && solt.level == 0);
			foreach(Furniture fu in listFurnitures){
				if(!DormUIController.Instance.BoxToFuPrepare.Contains(fu)){
					nextUseFu = fu;
					break;
				}
			}
		}
		
		if (nextUseFu == null) {
			NDebug.LogError("未找到可用的家具实例", "ScriptErrorTip");
		} else {
			DormController.instance.PutInCurrentFloor(nextUseFu);
		}
		// The sound plays even when no instance was found.
		CommonAudioController.PlayUI (AudioUI.UI_DormPutFurniture);
	}
	
	// 将家具廉价卖掉
	public void SellFu(){
		// The sell dialog opens only in edit mode, but the click sound always plays.
		if (DormController.instance.currentMode == DormMode.Edit) {
			ShowSellFuInfo.Instance.Show(fuUnuseInfo);
		}
		CommonAudioController.PlayUI (AudioUI.UI_default);
	}

	/// <summary>
	/// Exchange mode: the row is reparented under the holder with its transform reset. The
	/// furniture controls are then hidden, and one of the two exchange buttons is shown according
	/// to blackCardPrize.
	/// </summary>
	public void Init(CommonPrizeListLabelHolderController holder, bool blackCardPrize){
		this.prize = holder.prize;
		this.holder = holder;
		this.blackCardPrize = blackCardPrize;
		transform.SetParent(holder.transform);
		transform.localPosition = Vector3.zero;
		transform.localScale = Vector3.one;
		transform.localRotation = Quaternion.identity;
		UpdateInfo(false);
	}

	/// <summary>
	/// Display mode skips hiding children and setting costs, and leaves the exchange buttons as
	/// they are.
	/// </summary>
	public virtual void Init(GashaPrize prize){
		this.prize = prize;
		this.blackCardPrize = false;
		UpdateInfo(true);
	}

	private void UpdateInfo(bool isPerformance = false){
		if (isPerformance == false) {
			transform.FindChild ("Putin").gameObject.SetActive (false);
			transform.FindChild ("Sell").gameObject.SetActive (false);
			transform.FindChild ("Num").gameObject.SetActive (false);
			transform.FindChild ("New").gameObject.SetActive (false);
			transform.FindChild("Exchange").gameObject.SetActive(blackCardPrize == false);
			transform.FindChild("BlackCardExchange").gameObject.SetActive(blackCardPrize == true);
			CostText.text = prize.exchangeCost.ToString();
			BlackCardCostText.text = prize.blackCardExchangeCost.ToString();
		}

		switch ((EPrizeItemType)prize.itemType) {
		case EPrizeItemType.Furniture:
			// Gift entries fall back to a generic name when the id is not found. Any other item
			// type leaves the name and type texts as they were.
			FurnitureInfo info = GameData.listFurnitureInfo.Find(i => i.id == prize.itemId);
			NameText.text = info.name;
			TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.家具_10);
			break;
		case EPrizeItemType.Gift:
			GiftInfo gift = GameData.listGiftInfo.Find (i => i.id == prize.itemId);
			if (gift != null) {
				NameText.text = gift.name;
				TypeText.text = gift.type == GiftType.dress ? Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.装扮_1) : Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.礼物_0);
			} else {
				NameText.text = Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.礼物_0);
			}
			break;
		default:
			break;
		}

		// Uses the same clamp as the furniture rank sprite, then resizes the image to fit the
		// sprite.
		RankImage.sprite = RanSprites[Mathf.Clamp(prize.Rank-2, 0, 3)];
		RankImage.SetNativeSize();
		CommonController.LoadImageIcon (FuPic, prize.CodePath, false);
		FuPic.SetNativeSize();

	}

	private void OnShowInfo (){
		CommonAudioController.PlayUI (AudioUI.UI_selete);
		CommonWindowController<GashaponRewardInfo>.Open ("GashaponRewardInfo");
		CommonWindowController<GashaponRewardInfo>.Instance.Show (prize, blackCardPrize);
	}

	public void OnShowExchange(){
		if (blackCardPrize) {
			GashaponController.Instance.RequestBlackCardExchange (prize);
		} else {
			GashaponController.Instance.RequestExchange (prize);
		}
	}

	/// <summary>
	/// Picks random amplitudes and speed within the configured ranges and records the current local
	/// position as the center of the drift.
	/// </summary>
	public void RandomFloatValue(){

		lerpXValue = Random.Range(minLerpPositionXValue, maxLerpPositionXValue);
		lerpYValue = Random.Range(minLerpPositionYValue, maxLerpPositionYValue);
		lerpTime = Random.Range(minLerpTime, maxLerpTime);
		startMove = true;

		currentPositionX = transform.localPosition.x;
		currentPositionY = transform.localPosition.y;
	}

	void Update()
	{
		if(startMove)
		{
			// Both axes use the same sine value, so the row swings back and forth along a straight
			// line through the recorded center. For example, with lerpTime 2 at currentTime 0.785,
			// the sine is about 1 and gives full offset. currentTime is never reset, so calling
			// RandomFloatValue again keeps the phase going.
			transform.localPosition = new Vector3(Mathf.Sin(currentTime*lerpTime) * lerpXValue + currentPositionX, Mathf.Sin(currentTime*lerpTime) * lerpYValue+ currentPositionY, 0.0f);

			currentTime += Time.deltaTime;
		}
	}

}
