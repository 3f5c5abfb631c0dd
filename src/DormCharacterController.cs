/*
 * Drives one dorm character: it loads its gun's AI and spine, then lets the player drag, tap, pet,
 * gift or dress it, posting those actions to the server as LitJson bodies. A drag sets status to
 * Picked, and while it stays Picked, Update eases the character toward a point PICK_HEIGHT above
 * the hovered cell. On drop the AI is told to use a furniture piece under the cursor, or else to
 * go to the nearest board position. Gift giving keeps the gift in currentGift from the request
 * until its response handler clears it. LoadCharacter must run before any interaction, because the
 * handlers rely on gun, spine and the drag collider it creates.
 */
using UnityEngine;
using System.Collections.Generic;
using System.Text;
using LitJson;
using GF.Battle;
using DG.Tweening;
using UnityEngine.UI;
using UnityEngine.Events;

public class DormCharacterController : DormAIController ,IDormDraggable
{
	/// <summary>
	/// Height above the board at which a picked character floats.
	/// </summary>
	private const float PICK_HEIGHT=2.5f;
	public Gun gun;

	Collider dragCollider;
	/// <summary>
	/// Set when a gift request goes out and cleared at the end of its handler.
	/// </summary>
	Gift currentGift;
	public bool mIsTwinkle;
	 /// <summary>
	 /// Both hint strings are built in RequestGiveDressHandle, shown once, and then reset to empty.
	 /// </summary>
	 string mChangeSkinHint = string.Empty;
	 string mChangeSkinGetHint = string.Empty;
	Vector3 posPicked;
	DormBoardHighlightGrid highlight;
	internal ShowGunLoveItem loveItem;
	#region 实现IDormDraggable

	/// <summary>
	/// Suspends the AI, spawns a one-cell highlight under the dorm's highlight holder, and plays a
	/// mood voice.
	/// </summary>
	void IDormDraggable.OnDragBegin(BoardVector pos)
	{
		DoPick ();
		UpdatePickPos (pos);
		highlight = Instantiate (DormController.instance.highlightPrefab);
		highlight.gameObject.SetActive (true);
		highlight.transform.SetParent (DormController.instance.highlightHolder);
		highlight.Init (DormController.instance.boardMain);
		highlight.SetSize (new BoardVector (1, 1));
		highlight.SetPosition (pos);
		CommonAudioController.PlayCharacterVoice(gun.info.code,VoiceType._MOOD2_,true);
	}

	void IDormDraggable.OnDragging(BoardVector pos)
	{
		// Status is set again on every move, so Update keeps easing the character toward the new
		// cell.
		status = DormAIStatusType.Picked;
		UpdatePickPos (pos);
		if (highlight != null) {
			highlight.SetPosition (pos);
		}
		
	}

	/// <summary>
	/// Picks the first furniture on the current floor whose footprint covers the drop cell and that
	/// still has a free interaction point. If the AI refuses it, or nothing was found, the
	/// character goes to the board's nearest position to the drop cell.
	/// </summary>
	void IDormDraggable.OnDragEnd(BoardVector pos)
	{
		if (highlight != null) {
			highlight.Destroy ();
		}

		DormFurnitureController result = null;
		foreach (var fuCtr in DormController.instance.listFurnitureControllerCurrentFloor) {
			// The footprint is the full size from the furniture's position, not its narrower
			// collider rect.
			BoardRect rct = new BoardRect (fuCtr.furniture.pos.x, fuCtr.furniture.pos.y, fuCtr.furniture.info.size.x, fuCtr.furniture.info.size.y);
			if (pos.x >= rct.x && pos.x < rct.x + rct.width && pos.y >= rct.y && pos.y < rct.y + rct.height && fuCtr.HasAvailableInteractPoint ()) {
				result = fuCtr;
				break;
			}
		}
		if (result != null) {
			if (!aiSelf.ForceDoAction (result)) {
				aiSelf.ForceDoAction (DormController.instance.boardMain.GetNearestPos (pos));
			}
		} else {
			aiSelf.ForceDoAction (DormController.instance.boardMain.GetNearestPos (pos));
		}
	}

	void IDormDraggable.OnClick()
	{
		// A tap depends on mode. Home plays one of three voices at random, the gift modes give the
		// UI's current gift, and Dress opens the gun status panel with FormationChangeDone as its
		// callback. Any other mode pets the character.
		switch (DormController.instance.currentMode) {
		case DormMode.Home:
			List<VoiceType> voiceList=new List<VoiceType>();
			voiceList.Add (VoiceType._MOOD1_);
			voiceList.Add(VoiceType._APPRECIATE_);
			voiceList.Add (VoiceType._AGREE_);
			CommonAudioController.PlayCharacterVoice(gun.info.code,voiceList[UnityEngine.Random.Range(0,voiceList.Count)],true);
			
			break;
		case DormMode.Gift:
		case DormMode.GiftDress:
			GiveGift (_tBaseUIInstance<DormUIController>.Instance.currentGift);
			break;
		case DormMode.Dress:
			_tBaseUIInstanceDynamic<FormationCharacterStatusController>.Open ("GunState", null);
			_tBaseUIInstance<FormationCharacterStatusController>.Instance.Initdata (gun,null, new UnityAction(FormationChangeDone));
			break;

		default:
			RequestPet ();
			break;
		}
	}

	DormFurnitureBoardController IDormDraggable.GetBoard()
	{
		return DormController.instance.boardMain;
	}

	Collider IDormDraggable.GetCollider(){
		return dragCollider;
	}

	bool IDormDraggable.CanDragOnRaycast(RaycastHit hit)
	{
		return true;
	}
	#endregion
	void Start ()
	{

	}

	void Update ()
	{
		if (status == DormAIStatusType.Picked) {
			// A factor of 0.4 closes 40% of the remaining gap each frame, so the easing speed
			// follows the frame rate.
			transform.position = Vector3.Lerp (transform.position,posPicked,0.4f);
		}

	}

	#region 装载
	/// <summary>
	/// 加载宿舍的人物
	/// </summary>
	/// <param name="gun">Gun.</param>
	public void LoadCharacter(Gun gun)
	{
		this.gun=gun;
		// A new DormAI is built from the gun's info on every load, replacing any earlier gun.ai;
		// the spine name is "R_" plus the gun code.
		gun.ai = new DormAI (gun.info.aiInfo);
		LoadAI (gun.ai, "R_" + gun.info.code,gun.currentSkinId);
		Init ();
		CreateCollider ();
	}

	#endregion
	#region 各种交互
	/// <summary>
	/// 被拿起
	/// </summary>
	public void DoPick(){
		// Tweens and the AI state are stopped before the looping pick animation starts, so nothing
		// moves the character while it is held.
		StopTweenAndInvoke ();
		aiSelf.SuspendCurrentState ();
		status = DormAIStatusType.Picked;
		SetAnimation ("pick",true);
	}

	public override void DoEmoji (string name)
	{
		// loveItem must be assigned before emoji calls, because there is no null check here.
		loveItem.StartEmoji (name);
	}

	public override void EndEmoji ()
	{
		loveItem.EndEmoji ();
	}

	/// <summary>
	/// 为小人创建碰撞体
	/// </summary>
	protected void CreateCollider(){
		// A trigger box with zero depth, centred 0.7 above the pivot; GetCollider returns it for
		// drag raycasts.
		var col = gameObject.AddComponent<BoxCollider> ();
		col.isTrigger = true;
		col.center = new Vector3 (0f, 0.7f, 0f);
		col.size = new Vector3 (1f, 1.5f, 0f);
		dragCollider = col;
	}

	void UpdatePickPos(BoardVector pos)
	{
		// Takes the cell's world centre but replaces its height with the board height plus
		// PICK_HEIGHT.
		posPicked = DormController.instance.boardMain.GetWorldPositionGridCenter (pos);
		posPicked.y = DormController.instance.boardMain.transform.position.y + PICK_HEIGHT;
	}
	/// <summary>
	/// 摸摸头
	/// </summary>
	public void RequestPet()
	{
		// Does nothing when gun.CanClick is false; otherwise it posts the current floor and the
		// gun id.
		if (!gun.CanClick) {
			return;
		}
		StringBuilder sb = new StringBuilder();
		JsonWriter write = new JsonWriter (sb);
		write.WriteObjectStart ();
		write.WritePropertyName ("dorm_id");
		write.Write (DormController.currentFloor);
		write.WritePropertyName ("gun_with_user_id");
		write.Write (gun.id);
		write.WriteObjectEnd ();
		ConnectionController.CreateConnection (RequestUrls.DormPet, Data.GetLang (LanguageConfig.ELANS_TYPE_CONNECTION.摸摸头_76), sb, new ConnectionController.WWWResultHandler (RequestPetHandle));
	}
	private void RequestPetHandle(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson (www.text);
		// Grows and fades the heart UI over half a second, disables it, sets gun.canClick to 2 and
		// adds favor_click to the gun's favor.
		loveItem.loveObject.transform.DOScale (1.5f, 0.5f).Play ();
		foreach (Image img in loveItem.loveObject.GetComponentsInChildren<Image>()) {
			img.DOColor (new Color (1f, 1f, 1f, 0f), 0.5f).Play();
		}
		loveItem.SetInteractable (false);
		gun.canClick = 2;
		gun.favor+= jsonData ["favor_click"].Int;
		PlayFavorUpAnim ();
		loveItem.ShowEmoji ();
	}
	public void PlayFavorUpAnim(){
		loveItem.PlayFavorUpAnim ();
	}
	public void Twinkle()
	{
		// Edits the shared material, so every renderer using it flashes as well. _AddControl
		// ping-pongs between 0 and 1 forever until CancalTwinkle kills its tweens.
		Material childMt = spine.GetComponent<MeshRenderer> ().sharedMaterial;
		childMt.SetColor ("_ControlColor", new Color32 (255, 198, 0, 255));
		childMt.SetFloat ("_AddControl", 0);
		childMt.DOKill ();
		childMt.DOFloat (1f, "_AddControl", 0.5f).SetLoops (-1, LoopType.Yoyo).Play ();
		mIsTwinkle=true;
	}
	public void CancalTwinkle()
	{
		Material childMt = spine.GetComponent<MeshRenderer> ().sharedMaterial;
		childMt.DOKill ();
		childMt.SetFloat ("_AddControl", 0);
		mIsTwinkle = false;
	}
	 public bool IsTwinkle()
	{
		return	mIsTwinkle;
	}
	#endregion
	#region 赠送礼物
	/// <summary>
	/// Request body shared by the gift and dress endpoints: item_id and gun_with_user_id.
	/// </summary>
	private StringBuilder _GetGiveGiftSB(long gunid,int giftid){
		StringBuilder sb = new StringBuilder ();
		JsonWriter writer = new JsonWriter (sb);
		writer.WriteObjectStart ();
		writer.WritePropertyName ("item_id");
		writer.Write (giftid);
		writer.WritePropertyName ("gun_with_user_id");
		writer.Write (gunid);
		writer.WriteObjectEnd ();
		return sb;
	}
	/// <summary>
	/// 赠送礼物
	/// </summary>
	/// <param name="gift">Gift.</param>
	public void GiveGift(Gift gift){
		// Refused when one more furniture item would pass storage_limit, when the gift count is
		// zero or below, or when a dress item belongs to another gun. Dress items also need
		// confirmation before the request goes out.
		if (GameData.listFurniture.Count + 1 > Data.GetInt ("storage_limit")) {
			CommonController.MessageBox (Data.GetLang (31059));
			return;
		}
		if (gift.num <=0) {
			CommonController.MessageBox(Data.GetLang(31060));
			return;
		}
		string msg=string.Empty;
		if (gift.info.type == GiftType.dress) {
			if (gift.info.gunid != gun.info.id) {
				CommonController.MessageBox(Data.GetLang(31058));
				return;
			}
			string hint=Data.GetLang(31040)+gift.info.name+Data.GetLang(31041)+gun.info.name+"?";
			CommonController.ConfirmBox (hint, ()=>{
				// currentGift is set only once the player confirms, so cancelling leaves it
				// untouched.
				currentGift=gift;
				ConnectionController.CreateConnection (RequestUrls.DressToGun, Data.GetLang(31042),_GetGiveGiftSB(gun.id,currentGift.info.id),new ConnectionController.WWWResultHandler (RequestGiveDressHandle));
			},()=>{
				return;
			},false);

		} else {
			currentGift=gift;
			ConnectionController.CreateConnection (RequestUrls.GiftToGun, "赠送礼物……", _GetGiveGiftSB(gun.id,currentGift.info.id),new ConnectionController.WWWResultHandler (RequestGiveNormalGiftHandle));
		}
	}
	/// <summary>
	/// Applies the dorm favor settlement, then adds skin_add_favor to this gun.
	/// </summary>
	void UpdateFavor(JsonData jsonData){
		DormController.SettleDormFavor (jsonData);

		gun.favor+= jsonData ["skin_add_favor"].Int;
	}
	public void RequestGiveNormalGiftHandle(WWW www)
	{
		// Favor is applied before the currentGift check. The gift's stock is then adjusted with
		// -1, and the UI count is refreshed from currentGift.num. When that count reaches zero,
		// the dorm returns to Home mode.
		UpdateFavor(ConnectionController.DecodeAndMapJson(www.text));
		if (currentGift == null) {
			Debug.LogError("赠送礼物数据异常！");
			return;
		}
		Gift.GetGift(currentGift.info,-1);
		CommonAudioController.PlayCharacterVoice(gun.info.code,VoiceType._MOOD1_,true);
		_tBaseUIInstance<DormUIController>.Instance.SetCurrentGiftNum (currentGift.num);
		if (loveItem != null) {
			loveItem.UpdateData ();
		}
		PlayFavorUpAnim ();
		if(currentGift.num<=0){
			DormController.instance.currentMode=DormMode.Home;
			_tBaseUIInstance<DormUIController>.Instance.ReturnHome ();
		}
		currentGift = null;

	}
	public void RequestGiveDressHandle(WWW www)
	{
		// Adds the furniture returned by the server to the player's list and collection, and marks
		// it new in the furniture list UI. It then records the skin if it is not yet owned, and
		// otherwise increments blackCardExchange.
		JsonData ret=ConnectionController.DecodeAndMapJson(www.text);
		UpdateFavor (ret);
		CancalTwinkle ();
		Furniture newFu = new Furniture ();
		newFu.id = ret ["dorm_with_user_id"].Int;
		newFu.info = GameData.listFurnitureInfo.Find ((FurnitureInfo i) => {
			return i.id == ret ["furniture_id"].Int;
		});
		if(newFu.info==null){
			NDebug.LogError("家具ID:"+ret ["furniture_id"].Int+"不存在");
		}
		GameData.listFurniture.Add (newFu);
		if (!Data.GetUserInfo ().listFuCollect.Contains (newFu.info.id))
			Data.GetUserInfo ().listFuCollect.Add (newFu.info.id);
		CommonFurnitureListController.id_fuinfo[newFu.info.id].newGet = true;
		CommonFurnitureListController.Instance.LoadPlayerData ();
		mChangeSkinGetHint=Data.GetLang (31043) + gun.info.name + Data.GetLang (31044) + currentGift.info.name + "</color>】";
		if (!GameData.listSkin.Exists((GunSkin skin)=>{
			return skin.info.fitGun==currentGift.info.gunid&&skin.info.id==currentGift.info.skinid;
		})) {
			//新增时装，而非重复得到
			GameData.listSkin.Add(new GunSkin(GameData.listSkinInfo.Find((GunSkinInfo sk)=>{
				return sk.id==currentGift.info.skinid;					
			})));
			mChangeSkinHint = Data.GetLang(31045) + currentGift.info.name + Data.GetLang(31046);
		} else {
			GameData.userInfo.blackCardExchange++;
		}
		if (currentGift == null) {
			Debug.LogError("赠送礼物数据异常！");
			return;
		}
		Gift.GetGift (currentGift.info, -1);
		NDebug.Log ("播放语音");
		CommonAudioController.PlayCharacterVoice(gun.info.code,VoiceType._MOOD1_,true);
		_tBaseUIInstance<DormUIController>.Instance.SetCurrentGiftNum (currentGift.num);
		if (loveItem != null) {
			loveItem.UpdateData ();
		}
		// Asks the server to switch skin only when the gun isn't already wearing it. The local
		// skin id is set right away, so _ChangeCloth in the response handler loads the new skin.
		if (gun.currentSkinId != currentGift.info.skinid) {
			ConnectionController.CreateConnection<RequestChangeSkin>(new RequestChangeSkin (gun.id, currentGift.info.skinid),
				new System.Action<RequestChangeSkin> (RequestChangeClothHandle)
			);
			gun.currentSkinId =currentGift.info.skinid;
		}
		PlayFavorUpAnim ();

		// The new-skin hint chains to the get hint through _GiveSkinHintCB. When the skin was
		// already owned, the get hint chains to the exchange message instead.
		if (mChangeSkinHint.Length>0) {
			CommonController.MessageBox (mChangeSkinHint, _GiveSkinHintCB);
			mChangeSkinHint = string.Empty;
		} else if (mChangeSkinGetHint.Length>0) {
			CommonController.MessageBox (mChangeSkinGetHint,_GiveSkinExchangeHintCB);
			mChangeSkinGetHint = string.Empty;
		}

		if(currentGift.num<=0){
			DormController.instance.currentMode=DormMode.Home;
			_tBaseUIInstance<DormUIController>.Instance.ReturnHome ();
		}
		currentGift = null;
	}
	private void _GiveSkinHintCB(){
		if (mChangeSkinGetHint.Length>0) {
			CommonController.MessageBox (mChangeSkinGetHint);
			mChangeSkinGetHint = string.Empty;
		}
	}
	private void _GiveSkinExchangeHintCB()
	{
		CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.获得了黑卡x_67));
	}
	/// <summary>
	/// Rebuilds the spine for gun.currentSkinId and keeps the track-0 animation, the facing and the
	/// twinkle. Twinkle is cancelled on the old material and applied again to the new one.
	/// </summary>
	private void _ChangeCloth()
	{
		string animName=string.Empty;
		if(spine.state.GetCurrent(0)!=null){
			animName=spine.state.GetCurrent(0).Animation.Name;
		}
		bool facingRight=true;
		if(spine!=null){
			facingRight=spine.transform.localScale.x>0;
			Destroy(spine);
		}
		bool isTwinkle=mIsTwinkle;
		if(isTwinkle){
			CancalTwinkle ();
		}
		LoadSpine("R_"+gun.info.code,gun.currentSkinId,facingRight);		
		if(isTwinkle){
			Twinkle ();
		}
		SetAnimation(animName,true);
	}
	private void RequestChangeClothHandle(RequestChangeSkin www)
	{
		_ChangeCloth ();

	}
	private void FormationChangeDone()
	{
		_ChangeCloth ();
	}
	#endregion
}
