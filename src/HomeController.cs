/*
 * Runs the home screen: it wires the navigation buttons, shows the player's resources and
 * adjutant, and drives a chain of server calls whenever the screen starts or regains focus.
 * UpdateServerData refreshes daily data and then either opens the event windows or checks for new
 * mail. The mail branch queues automatic mails and claims them one at a time, then recovers
 * resources, then starts a repeating CheckFixAndOperation timer. Each timer tick finishes at most
 * one elapsed repair, skill training, operation or auto mission and cancels the timer while that
 * request is out. The fix, research and auto-mission handlers restart the timer. The fields
 * refreshFinished, currentRequestId and the queue carry state between these asynchronous
 * callbacks.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using LitJson;
using System;
using GF;
using GF.Battle;

public class HomeController : _tBaseUIInstance<HomeController>
{
	public delegate void RequestNewMailHandler ();

	/// <summary>
	/// Static, so subscribers outlive any one HomeController; it is raised after the mail list has
	/// been fetched and its automatic mails queued.
	/// </summary>
	public static RequestNewMailHandler RequestMailListHandleEvent;

	public static void TriggerRequestMailListHandleEvent ()
	{
		if (RequestMailListHandleEvent != null) {
			RequestMailListHandleEvent ();
		}
	}

	//是否登录
	public static bool isLogin = true;
	/// <summary>
	/// Holds either a repair slot id or an operation id, set by CheckFixAndOperation just before
	/// the matching RequestFinish method looks it up.
	/// </summary>
	private long currentRequestId;

	/// <summary>
	/// Stays true while the quit confirmation is open so repeated escape presses do not stack
	/// boxes.
	/// </summary>
	private bool confirmQuit;

	private Mail currentAchievementMail;

	private Gun currentFinishActionGun;

	/// <summary>
	/// Set true only when the server chain ends without a resource recovery. UpdateServerData
	/// clears it so a focus event mid-chain cannot start a second chain.
	/// </summary>
	private bool refreshFinished;

	private OperationAction currentRequestOperation;

	private FixAction fixAction;

	/// <summary>
	/// Filled in ascending id order by RequestMailListCallback and drained one mail per server
	/// round trip by CheckAchievementMails.
	/// </summary>
	private Queue<Mail> queueAchievementMail = new Queue<Mail> ();

	#region button

	/// <summary>
	/// Each element property looks its element up through uiHolder by path on every access instead
	/// of caching it.
	/// </summary>
	ExButton btnReinforce {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Left/btnReinforce");
		}
	}

	ExButton btnResearch {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Left/btnResearch");
		}
	}

	ExButton btnCombat {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Left/btnCombat");
		}
	}

	ExButton btnFactory {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Right/btnFactory");
		}
	}

	ExButton btnFormation {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Right/btnFormation");
		}
	}

	ExButton btnDorm {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/Right/btnDorm");
		}
	}
	// p1
	ExButton btnQuest {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnQuest");
		}
	}

	ExButton btnMail {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnMail");
		}
	}

	ExButton btnMall {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnMall");
		}
	}

	ExButton btnSetting {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P2/btnSetting");
		}
	}

	ExButton btnIllust {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnIllust");
		}
	}

	ExButton btnRanking {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnRanking");
		}
	}

	ExButton btnEvent {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P1/btnEvent");
		}
	}

	ExButton btnStore {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/P2/btnStore");
		}
	}

	ExButton btnSwitch {
		get {
			return uiHolder.GetUIElement<ExButton> ("Bottom/BottomButton/btnSwitch");
		}
	}

	ExButton btnCarnival {
		get {
			return uiHolder.GetUIElement<ExButton> ("Static/EventsBar/btnCarnival");
		}
	}

	GameObject goP1 {
		get {
			return uiHolder.GetUIElement<GameObject> ("Bottom/BottomButton/P1");
		}
	}

	GameObject goP2 {
		get {
			return uiHolder.GetUIElement<GameObject> ("Bottom/BottomButton/P2");
		}
	}

	ExButton btnHide {
		get {
			return uiHolder.GetUIElement<ExButton> ("Main/btnHide");
		}
	}

	ExButton btnShowUI {
		get {
			return uiHolder.GetUIElement<ExButton> ("btnShowUI");
		}
	}

	ExButton btnArrow {
		get {
			return uiHolder.GetUIElement<ExButton> ("Static/goArrow/btnArrow");
		}
	}

	ExButton btnPicHolder {
		get {
			return uiHolder.GetUIElement<ExButton> ("btnPicHolder");
		}
	}

	ExButton btnGem {
		get {
			return uiHolder.GetUIElement<ExButton>("Top/btnGem");
		}
	}

	ExButton btnUserInfo {
		get {
			return uiHolder.GetUIElement<ExButton>("Top/btnUserInfo");
		}
	}

	ExButton btnResource {
		get {
			return uiHolder.GetUIElement<ExButton>("Top/btnResource");
		}
	}
	#endregion

	#region text

	Text txMP {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/Resources/txMP");
		}
	}

	Text txAMMO {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/Resources/txAMMO");
		}
	}

	Text txMRE {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/Resources/txMRE");
		}
	}

	Text txPART {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/Resources/txPART");
		}
	}

	Text txLevel {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/UserInfo/txLevel");
		}
	}

	Text txGem {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/UserInfo/txGem");
		}
	}

	Text txUserName {
		get {
			return uiHolder.GetUIElement<Text> ("Top/Text/UserInfo/txUserName");
		}
	}

	Text txDialogue {
		get { 
			return uiHolder.GetUIElement<Text> ("Static/DialogHolder/Dialog/txDialogue");
		}
	}
	#endregion

	#region image

	Image barMp {
		get {
			return uiHolder.GetUIElement<Image> ("Top/Resources/barMp");
		}
	}

	Image barAmmo {
		get {
			return uiHolder.GetUIElement<Image> ("Top/Resources/barAmmo");
		}
	}

	Image barMre {
		get {
			return uiHolder.GetUIElement<Image> ("Top/Resources/barMre");
		}
	}

	Image barPart {
		get {
			return uiHolder.GetUIElement<Image> ("Top/Resources/barPart");
		}
	}

	Image barExp {
		get {
			return uiHolder.GetUIElement<Image> ("Top/UserInfo/barExp");
		}
	}
	#endregion

	//game object
	GameObject goMain {
		get {
			return uiHolder.GetUIElement<GameObject> ("Main");
		}
	}

	GameObject goTop {
		get {
			return uiHolder.GetUIElement<GameObject> ("Top");
		}
	}

	GameObject goBottom {
		get {
			return uiHolder.GetUIElement<GameObject> ("Bottom");
		}
	}

	GameObject goStatic {
		get {
			return uiHolder.GetUIElement<GameObject> ("Static");
		}
	}

	public GameObject goArrow {
		get {
			return uiHolder.GetUIElement<GameObject> ("Static/goArrow");
		}
	}

	#region ui text

	ExText textG1 {
		get {
			return uiHolder.GetUIElement<ExText> ("UI_Text1");
		}
	}

	ExText textG2 {
		get {
			return uiHolder.GetUIElement<ExText> ("UI_Text2");
		}
	}

	ExText textG3 {
		get {
			return uiHolder.GetUIElement<ExText> ("UI_Text3");
		}
	}

	ExText textG4 {
		get {
			return uiHolder.GetUIElement<ExText> ("UI_Text4");
		}
	}

	ExText textG5 {
		get {
			return uiHolder.GetUIElement<ExText> ("UI_Text5");
		}
	}

	#endregion

	/// <summary>
	/// Registers every click handler. Buttons for disabled features are deactivated instead, and
	/// RequestMailListCallback later relies on btnCarnival's active state to decide whether to
	/// badge it.
	/// </summary>
	protected override void InitUIElements ()
	{
		btnFactory.SetBadge (Badge.BadgeType.ExistsHomeToFactory);
		btnReinforce.SetBadge (Badge.BadgeType.ExistsGunFix);
		btnDorm.AddOnClick ( CommonController.GotoScene,"Dorm");
		if (GameFunctionSwitch.GetGameFuctionOpen (GameFunctionSwitch.GameFunction.Ranking)) {
			btnRanking.AddOnClick (CommonController.GotoScene,"RankingList");
		} else {
			btnRanking.gameObject.SetActive (false);
		}
		btnFactory.AddOnClick ( CommonController.GotoScene,"Factory");
		btnCombat.AddOnClick (CommonController.GotoScene, "MissionSelection", AudioUI.UI_battle);
		btnFormation.AddOnClick (CommonController.GotoScene,"Formation");
		btnResearch.AddOnClick (CommonController.GotoScene,"Research");
		btnReinforce.AddOnClick (CommonController.GotoScene,"Reinforcement");
		btnStore.AddOnClick ( CommonController.GotoScene,"StoreRoom");
		btnMail.AddOnClick (CommonController.GotoScene,"Mail");
		btnQuest.AddOnClick (CommonController.GotoScene,"Quests");
		btnSwitch.AddOnClick (OnClickSwitchPage);
		btnMall.AddOnClick (MallController.JumpToMall, 4, AudioUI.UI_default);
		btnIllust.AddOnClick (CommonController.GotoScene, "IllustratedBook");
		btnEvent.AddOnClick (OnClickEvent);

		if (Data.GetCurrentCarnival () != null) {
			btnCarnival.AddOnClick (CommonController.GotoScene, "Carnival");
		} else {
			btnCarnival.gameObject.SetActive (false);
		}

		btnSetting.AddOnClick (CommonController.GotoScene, "Setting");
		btnGem.AddOnClick (MallController.JumpToMall, 3);
		btnResource.AddOnClick (MallController.JumpToMall, 0);
		btnUserInfo.AddOnClick (OnClickUserInfo);
		btnHide.AddOnClick (OnClickHideUI, true);
		btnShowUI.AddOnClick (OnClickHideUI, false);
		btnArrow.AddOnClick (OnClickArrowOut);
		btnPicHolder.AddOnClick (OnClickPlayDialogue, AudioUI.NONE);//开始语音键

		// Below level 3 the factory button gets a lock click that shows the unlock message instead
		// of navigating; research follows the same pattern below level 12.
		if (Data.GetUserInfo ().level < 3) {
			btnFactory.AddLockOnClick (CommonController.MessageBox, Data.GetLang (LanguageConfig.ELANS_TYPE_HOME.将在指挥官级后解锁_35), AudioUI.UI_default);
			btnFactory.SetLock ();
		}

		if (Data.GetUserInfo ().level < 12) {
			btnResearch.AddLockOnClick (CommonController.MessageBox, Data.GetLang (LanguageConfig.ELANS_TYPE_HOME.将在指挥官级后解锁_36), AudioUI.UI_default);
			btnResearch.SetLock();
		}
	}
		
	bool CheckCarnivalBadge ()
	{
		return Data.ExistsNewCarnivalPrizeRewards () || Data.ExistsNewCarnivalTaskRewards ();
	}


	/// <summary>
	/// Toggles between the two bottom button pages. If P1 was showing, P2 is shown, P1 is hidden
	/// and the switch arrow is rotated 180 degrees; otherwise both are reversed and the rotation
	/// reset.
	/// </summary>
	void OnClickSwitchPage ()
	{
		bool hasShow = goP1.activeSelf;
		goP2.SetActive (hasShow);
		goP1.SetActive (!hasShow);
		btnSwitch.transform.localRotation = Quaternion.Euler (hasShow ? new Vector3 (0, 0, 180) : new Vector3 (0, 0, 0));
	}

	/// <summary>
	/// Subscribes to the shared resource refresh event and copies the background sprite from the
	/// prefab only if the prefab loads.
	/// </summary>
	public override void  Awake ()
	{
		base.Awake ();
		CommonTopController.RefershResourceEvent += RefreshResource;

		//添加背景图片 
		GameObject go = (GameObject)ResManager.GetObjectByPath ("BackgroundPrefabs/HomeBackground", ".prefab", null);
		if (go != null) {
			GameObject.Find ("Canvas/Background").GetComponent<Image> ().sprite = go.GetComponent<Image> ().sprite;
		}
	}

	public override void OnDestroy ()
	{
		// Assigning null clears every subscriber of the static event, not only this controller's.
		CommonTopController.RefershResourceEvent = null;
		CommonController.CancelInvoke (this, null);
		base.OnDestroy ();
	}


	public void OnClickEvent ()
	{
		OnClickEvent (0);
	}

	public void OnClickEvent (int jumptype)
	{
		HomeEventController.Instance.gameObject.SetActive (true);
		HomeEventController.Instance.goEvent.SetActive (true);
		HomeEventController.Instance.OnInit ();
		HomeEventController.Instance.Init (jumptype);
	}

	/// <summary>
	/// The resource recovery path starts the polling timer from its callback. It does not set
	/// refreshFinished, so focus refreshes are only enabled on the no-recovery path.
	/// </summary>
	void RecoverResourceAndCheckTimer ()
	{
		if (Data.NeedsRecoverResource ()) {
			RecoverResource ();
		} else {
			refreshFinished = true;
			CommonController.InvokeRepeating (CheckFixAndOperation, 1, 5, this);
		}
	}

	void OnApplicationFocus (bool isFocus)
	{
		if (isFocus && refreshFinished) {
			UpdateServerData ();
		}
	}

	/// <summary>
	/// Values are cast to float before dividing so the bars fill fractionally; for example mp 15000
	/// with a limit of 30000 gives 0.5. Image.fillAmount clamps results above 1.
	/// </summary>
	void RefreshResource ()
	{
		txMP.text = Data.GetUserInfo ().mp.ToString ();
		txAMMO.text = Data.GetUserInfo ().ammo.ToString ();
		txMRE.text = Data.GetUserInfo ().mre.ToString ();
		txPART.text = Data.GetUserInfo ().part.ToString ();
		txGem.text = Data.GetUserInfo ().gem.ToString ();
		txUserName.text = Data.GetUserInfo ().name;
		txLevel.text = Data.GetUserInfo ().level.ToString();
		barExp.fillAmount = Data.GetUserExpFillAmount ();
		int limit = Data.GetRecoverResourceLimit ();
		barMp.fillAmount = (float)Data.GetUserInfo ().mp / limit;
		barAmmo.fillAmount = (float)Data.GetUserInfo ().ammo / limit;
		barMre.fillAmount = (float)Data.GetUserInfo ().mre / limit;
		barPart.fillAmount = (float)Data.GetUserInfo ().part / limit;
	}

	/// <summary>
	/// Removes the previous portrait, if any, before loading the current adjutant's big picture
	/// with its skin and damaged state. Destroy is deferred to the end of the frame.
	/// </summary>
	public void UpdateAdjutant ()
	{
		if (btnPicHolder.gameObject.transform.childCount > 0) {
				Destroy (btnPicHolder.gameObject.transform.GetChild (0).gameObject);
		}

		CommonPicController ctrl = CommonController.LoadBigPic (Data.GetAdjutantInfo ().GetCode (), btnPicHolder.transform, Data.GetAdjutantInfo ().skinid);
		ctrl.SwitchDamaged (Data.GetAdjutantInfo ().isDamage);
	}

	void Start ()
	{
		RefreshResource ();
		// Returns -1 when every team has a leader, otherwise the index of a team without one. In
		// that case the screen only shows a message that leads to Formation and skips the adjutant
		// and server refresh.
		int teamIndex = Data.EveryTeamHasLeader ();
		if (teamIndex != -1) {
			CommonController.MessageBox (string.Format (Data.GetLang (LanguageConfig.ELANS_TYPE_HOME.第梯队没有分配队长请先_37), TextData.number [ConfigData.language] [teamIndex]), delegate {
				CommonController.GotoScene ("Formation");
			});
			return;
		}
		UpdateAdjutant ();
		btnPicHolder.GetComponent<TweenFade> ().Play ();

		// isLogin is still true here on the first entry, because GetNewMailCallback only clears it
		// after the server replies.
		if (isLogin) {
			CommonAudioController.PlayCharacterVoice(Data.GetAdjutantInfo ().GetCode(), VoiceType._HELLO_, true);
			if (Data.GetEngageSpotAction () != null) {
				CommonController.MessageBox (Data.GetLang (LanguageConfig.ELANS_TYPE_HOME.指挥官系统检测到您意外_38));
			}
		}

		UpdateServerData ();
	}



	/// <summary>
	/// Two independent branches follow. The attendance or mail branch decides whether the polling
	/// timer ever starts, while the shop badge is refreshed either immediately or after the mall
	/// goods reload.
	/// </summary>
	void UpdateServerData ()
	{
		refreshFinished = false;

		Data.UpdateDailyData();

		if (Data.NeedsAttendance ()) {
			OnClickEvent ();
			CheckPopupEvent ();
		} else {
			GetMails ();
		}

		if (Data.NeedsRefreshGoodList ()) {
			MallGoodResController.Instance.RefreshMallGood(CheckNewShop);
		} else {
			CheckNewShop ();
		}
	}

	void CheckNewShop ()
	{
		btnMall.SetBadge (Badge.BadgeType.ExistsNewGood, new Vector2(20, 20));
	}

	/// <summary>
	/// The update log window, when needed, opens first and opens the system notice when it closes;
	/// otherwise the notice opens directly.
	/// </summary>
	void CheckPopupEvent ()
	{
		if (Data.NeedsPopupEvent ()) {
			HomeEventController.Instance.OpenUpdataLogWindows (delegate {
				HomeEventController.Instance.OpenSystemNoticeWindows ();
			});
		} else {
			HomeEventController.Instance.OpenSystemNoticeWindows ();
		}
	}

	/// <summary>
	/// Wired with true on btnHide and false on btnShowUI, so exactly one way back is visible: the
	/// four groups or the show button.
	/// </summary>
	public void OnClickHideUI (bool hide)
	{
		goMain.SetActive (!hide);
		goBottom.SetActive (!hide);
		goTop.SetActive (!hide);
		goStatic.SetActive (!hide);
		btnShowUI.gameObject.SetActive (hide);
	}

	public void GetMails ()
	{
		ConnectionController.CreateConnection<RequestNewMail> (new RequestNewMail (), GetNewMailCallback);
	}

	void GetNewMailCallback (RequestNewMail requestResult)
	{

		// On the first home visit after login, the full mail list is fetched even when the server
		// reports no new mail; clearing isLogin limits this to once.
		if (requestResult.existsNewMail || HomeController.isLogin) {
			ConnectionController.CreateConnection<RequestMailList> (new RequestMailList (), RequestMailListCallback);
			HomeController.isLogin = false;
		} else {
			RecoverResourceAndCheckTimer ();
		}
	}

	void RequestMailListCallback (RequestMailList requestResult)
	{

		btnMail.SetBadge (Badge.BadgeType.ExistsNewMail, new Vector2 (20, 20));
		btnQuest.SetBadge (Badge.BadgeType.ExistsNewQuest, new Vector2 (20, 20));
		if (btnCarnival.gameObject.activeSelf) { //有活动才检查
			btnCarnival.SetBadge (CheckCarnivalBadge, new Vector2 (30, 30));
		}

		// Automatic mails are sorted by ascending id so they are claimed oldest first; for example
		// ids 7, 3 and 5 queue as 3, 5, 7.
		List<Mail> mails = GameData.listMail.FindAll (Mail.predicateAutoMail);
		mails.Sort (delegate (Mail left, Mail right) {
			if (left.id > right.id) {
				return 1;
			} else if (left.id < right.id) {
				return -1;
			} else {
				return 0;
			}
		});
		foreach (Mail mail in mails) {
			queueAchievementMail.Enqueue (mail);
		}
		CheckAchievementMails ();
		TriggerRequestMailListHandleEvent ();
	}

	/// <summary>
	/// Advances the mail queue through callbacks rather than a loop. It requests one mail,
	/// GetAchievementResource claims its resource, and that callback re-enters here; an empty queue
	/// hands off to RecoverResourceAndCheckTimer.
	/// </summary>
	void CheckAchievementMails ()
	{
		if (queueAchievementMail.Count == 0) {
			RecoverResourceAndCheckTimer ();
			return;
		}
		currentAchievementMail = queueAchievementMail.Dequeue ();
		currentAchievementMail.RequestOneMail (GetAchievementResource);
	}

	void GetAchievementResource ()
	{
		currentAchievementMail.RequestMailResource (CheckAchievementMails, false);
	}


	void RecoverResource ()
	{
		ConnectionController.CreateConnection<RequestRecoverResource> (new RequestRecoverResource (), RequestRecoverResourceCallback);
	}

	void RequestRecoverResourceCallback (RequestRecoverResource requestResult)
	{
		RefreshResource ();
		CommonController.InvokeRepeating (CheckFixAndOperation, 1, 5, this);
	}

	/// <summary>
	/// With clear set, the new line replaces the text. Otherwise only the last three split lines
	/// are kept before appending; for example "a\nb\nc\nd" becomes "b\nc\nd\n" plus the new line.
	/// </summary>
	void UpdateDialogText (string newLine, bool clear = false)
	{
		txDialogue.transform.parent.gameObject.SetActive (true);
		if (clear) {
			txDialogue.text = newLine;
		} else {
			string tempAll = txDialogue.text;
			txDialogue.text = string.Empty;
			string[] lines = tempAll.Split ('\n');
			for (int i = (lines.Length - 3) < 0 ? 0 : (lines.Length - 3); i < lines.Length; i++) {
				txDialogue.text += lines [i] + '\n';
			}
			txDialogue.text += newLine;
		}
	}

	void Update ()
	{
		// Quit is offered only when no UI action is queued, the UI manager state is negative, no
		// confirmation is already pending and no ConfirmBox clone exists; cancelling clears
		// confirmQuit.
		if (Input.GetKeyDown ("escape")
		    && UIManager.Instance.listAction.Count == 0 
		    && UIManager.Instance.state < 0
		    && !confirmQuit
		    && GameObject.Find ("ConfirmBox(Clone)") == null) {
			confirmQuit = true;
			CommonController.ConfirmBox (Data.GetLang (100012), delegate {
				Application.Quit ();
			}, delegate {
				confirmQuit = false;
			}, false);
		}
	}

	/// <summary>
	/// Skips the tick while a settlement screen is shown or any connection is queued or in flight.
	/// Otherwise it checks repairs, research, operations and the auto mission in that order and
	/// handles only the first elapsed one.
	/// </summary>
	void CheckFixAndOperation ()
	{
		if (CommonOperationSettlementController.instance 
		    || CommonCombatSettlementController.Instance 
		    || ConnectionController.queueRequest.Count > 0 
		    || ConnectionController.existsRequest) {
			return;
		}
		int timestamp = GameData.GetCurrentTimeStamp ();
		foreach (FixAction fa in GameData.listFixAction) {

			int time = fa.Gun.GetFixDuration ();

			// With start 1000 and a duration of 600, a repair counts as done at 1600, while the
			// operation check below needs a strict excess and fires at 1601.
			if (timestamp >= fa.startTime + time) {
				currentRequestId = fa.slotId;
				// The timer is cancelled before each finish request so the same action cannot be
				// requested twice while the reply is pending.
				CommonController.CancelInvoke (this);
				RequestFinishFix ();
				ConnectionController.print (" ");
				return;
			}
		}
		foreach (ResearchAction ra in GameData.listResearchAction) {
			if (GameData.GetCurrentTimeStamp () > ra.endTime) {
				CommonController.CancelInvoke (this);
				currentFinishActionGun = ra.Gun;
				ra.RequestSkillTrainingFinish (SkillNormalFinishHandle);
				ConnectionController.print (" ");
				return;
			}
		}
		foreach (OperationAction oa in GameData.listOperationAction) {
			if (oa.startTime + oa.operationInfo.duration < timestamp) {
				currentRequestId = oa.operationInfo.id;
				CommonController.CancelInvoke (this);
				RequestFinishOperation ();
				ConnectionController.print (" ");
				return;
			}
		}
		if (GameData.autoMissionAction != null && GameData.autoMissionAction.endTime <= timestamp) {
			CommonController.CancelInvoke (this);
			GameData.autoMissionAction.RequestFinishAutoMission (RequestFinishAutoMissionHanle);
			ConnectionController.print (" ");
			return;
		}

	}

	/// <summary>
	/// Reports the returned auto mission, refreshes resources, collapses the team list and restarts
	/// polling.
	/// </summary>
	void RequestFinishAutoMissionHanle ()
	{
		UpdateDialogText (Data.GetLang (LanguageConfig.ELANS_TYPE_MISSIONSELECTION.自律作战行动归来_143));
		RefreshResource ();
		ArrowIn ();
		CommonController.InvokeRepeating (CheckFixAndOperation, 1, 5, this);
	}

	/// <summary>
	/// Looks the research action up again to choose the skill. Skill 2 is raised only when the
	/// action is found with skillNum 2; otherwise skill 1 is incremented, including when no action
	/// matches.
	/// </summary>
	public void SkillNormalFinishHandle (Gun gun)
	{
		CommonController.InvokeRepeating (CheckFixAndOperation, 1, 5, this);
		UpdateDialogText ("<color=#FFBB00>" + gun.info.name + Data.GetLang (20035));
		ResearchAction action = GameData.listResearchAction.Find (ra => ra.Gun == gun);
		gun.GetSkill (action != null && action.skillNum == 2 ? enumSkill.eSkill2 : enumSkill.eSkill1).level++;
		gun.status = GunStatus.normal;
		ArrowIn ();
	}

	/// <summary>
	/// Stores the found action in a field because the completion handler needs its teamId, which is
	/// cast to ChineseNumber for display.
	/// </summary>
	void RequestFinishOperation ()
	{
		currentRequestOperation = GameData.listOperationAction.Find (oa => oa.operationInfo.id == currentRequestId);
		currentRequestOperation.RequestFinishOperation (RequestFinishOperationHandle);

	}

	void RequestFinishOperationHandle ()
	{
		UpdateDialogText ("<color=#FFBB00>" + Data.GetLang (1003) + ((ChineseNumber)currentRequestOperation.teamId).ToString () + Data.GetLang (20037));

		RefreshResource ();
		ArrowIn ();
	}

	/// <summary>
	/// Keeps the matched repair in fixAction so RequestFinishFixHandle can name its gun after the
	/// server replies.
	/// </summary>
	public void RequestFinishFix ()
	{
		fixAction = GameData.listFixAction.Find (fa => fa.slotId == currentRequestId);
		fixAction.RequestFinishFix (RequestFinishFixHandle);
	}

	void RequestFinishFixHandle ()
	{

		Gun gun = fixAction.Gun;
		CommonController.InvokeRepeating (CheckFixAndOperation, 0, 5, this);
		UpdateDialogText ("<color=#FFBB00>" + gun.info.name + Data.GetLang (20038));

		ArrowIn ();
	}

	/// <summary>
	/// CheckTime holds the time of the last adjutant tap and count the run of taps less than 2
	/// seconds apart.
	/// </summary>
	private float CheckTime = 0;
	private int count = 0;

	/// <summary>
	/// Non-NPC adjutants play a random line, except that the seventh rapid tap in a row plays
	/// _HUAQI_ and resets the count. The dialogue key is the enum name without underscores, so
	/// _DIALOGUE1_ becomes DIALOGUE1. An NPC with id -1 uses its own random voice and text instead.
	/// </summary>
	public void OnClickPlayDialogue ()
	{
		if (!Data.GetAdjutantInfo ().IsNpc ()) {
			NDebug.Log ("时差" + (Time.time - CheckTime), string.Empty);
			if ((Time.time - CheckTime) < 2) {
				count++;
			} else {
				count = 0;
			}
			VoiceType randomType = count == 7 ? VoiceType._HUAQI_ : GetRandomVoiceType (Data.GetAdjutantInfo ());
			CommonAudioController.PlayCharacterVoice(Data.GetAdjutantInfo().GetCode(), randomType, true);
			string audioname = randomType.ToString ().Replace ("_", string.Empty);
			NDebug.Log ("播放当前语音" + randomType, string.Empty);
			string dialog = CommonAudioController.Instance.GetCharacterDialog(Data.GetAdjutantInfo().GetCode(), audioname);
			if (dialog != null && dialog != string.Empty) {
				UpdateDialogText ("<color=#FFBB00>" + dialog + "</color>", true);
			}
			NDebug.Log ("计次数" + count, string.Empty);
			if (count >= 7) {
				count = 0;
			}
			CheckTime = Time.time;
		} else if (Data.GetAdjutantInfo().GetID() == -1) { //克丽娜
			KalinaVoiceContent kalinaContent = Data.GetRandomKalinaVoiceAndText (KalinaContentType.adjutant);
			CommonAudioController.PlayNPCVoice(kalinaContent.audioName, Data.GetAdjutantInfo().GetCode());
			UpdateDialogText ("<color=#FFBB00>" + kalinaContent.content + "</color>", true);
		}
	}

	/// <summary>
	/// Always offers the two standard dialogues, adds the skin's voice when a skin is set and the
	/// wedding line when the matching gun is soul-bonded. Random.Range with int bounds excludes the
	/// upper bound, so each entry is equally likely.
	/// </summary>
	VoiceType GetRandomVoiceType (AdjutantInfo adjutant)
	{
		List<VoiceType> list = new List<VoiceType> () {
			VoiceType._DIALOGUE1_,
			VoiceType._DIALOGUE2_
		};
		if (adjutant.skinid != 0) {
			list.Add ((VoiceType)GameData.listSkin.Find (s => s.info.id == adjutant.skinid).info.voice);
		}
		if (GameData.listGun.Find (gun => gun.info.id == adjutant.GetID () && gun.soulBond) != null) {
			list.Add (VoiceType._DIALOGUEWEDDING_);
		}

		int randNum = UnityEngine.Random.Range (0, list.Count);
		return list [randNum];
	}

	/// <summary>
	/// Opens the user info panel under this transform and passes this controller to it.
	/// </summary>
	public void OnClickUserInfo ()
	{
		HomeUserInfoController.Open ("UGUIPrefabs/Home/UserInfo", transform);
		HomeUserInfoController.Instance.Init (this);
	}

	/// <summary>
	/// Hides the arrow, then shows and initialises the team list and plays its position tween with
	/// ToFrom cleared.
	/// </summary>
	public void OnClickArrowOut ()
	{
		goArrow.SetActive (false);
		HomeTeamListController.Instance.gameObject.SetActive (true);
		HomeTeamListController.Instance.Init ();
		TweenPosition teamListTween = HomeTeamListController.Instance.GetComponent<TweenPosition> ();
		teamListTween.ToFrom = false;
		teamListTween.Play ();
	}

	/// <summary>
	/// Called after each finished action to collapse the team list through HomeTeamListController.
	/// </summary>
	public void ArrowIn ()
	{
		HomeTeamListController.Instance.OnClickArrowIn ();
	}

	/// <summary>
	/// Hides the whole dialogue holder, which UpdateDialogText reactivates on the next line.
	/// </summary>
	public void HideDialogue ()
	{
		if (txDialogue != null) {
			txDialogue.transform.parent.gameObject.SetActive (false);
		}
	}



}
