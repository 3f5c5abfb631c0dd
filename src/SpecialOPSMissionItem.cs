/*
 * Draws one mission marker on the campaign map. Init places the marker from config, loads its
 * enemy icon, finds the player's mission record and switches the marker's child objects into one
 * of four states: locked, in combat, unlocked but not started, or medal earned. SetLevelDescInfo
 * fills the text block for the visible states, and SetBossBloodGrid rebuilds the row of boss
 * health bars. For the mission under the current action, a repeating timer and a per-frame
 * coroutine keep a countdown text current. Clicking the marker opens the controller's detail panel
 * for the mission record.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;

public class SpecialOPSMissionItem : _tBaseUIElement<SpecialOPSMissionItem> {

	public MissionInfo missioninfo;

	/// <summary>
	/// This is null when the player has no record for the mission, and ShowMission then does
	/// nothing.
	/// </summary>
	public Mission mission;

	public MissionEventPrize missionEventPrize; 

	GameObject mBloodBar
	{
		get { return uiHolder.GetUIElement<GameObject>("BloodBar"); }
	}
	
	Button btnEvent
	{
		get { return uiHolder.GetUIElement<Button>("BtnEvent"); }
	}

	Image enemyIcon
	{
		get { return uiHolder.GetUIElement<Image>("Enemy"); }
	}

	/// <summary>
	/// 解锁关卡提示描述
	/// </summary>
	/// <value>The clock tip text.</value>
	Text clockTipText
	{
		get{return uiHolder.GetUIElement<Text>("Lock/Cause");}
	}

	Text nameText
	{
		get{return uiHolder.GetUIElement<Text>("Name");}
	}

	GameObject objFighting
	{
		get{return uiHolder.GetUIElement<GameObject>("Text/Fighting");}
	}

	GameObject objExecute
	{
		get{return uiHolder.GetUIElement<GameObject>("Text/Execute");}
	}

	GameObject objRound 
	{
		get{return uiHolder.GetUIElement<GameObject>("Text/Round");}
	}

	GameObject objHighScore 
	{
		get{return uiHolder.GetUIElement<GameObject>("Text/HighScore");}
	}

	protected override void InitUIElements(){
		btnEvent.onClick.AddListener (ShowMission);
	}

	public void Init(MissionInfo missioninfo)
	{
		this.missioninfo = missioninfo;
		// The config key is campaign and sub joined by an underscore: campaign 3, sub 2 gives
		// "3_2", and the object is named "3_2_" plus the mission id.
		string id = missioninfo.campaign + "_" + missioninfo.sub;
		gameObject.name = id + "_" + missioninfo.id;
		transform.localPosition = OPSConfig.Instance.camsub_DetailConfig[id].coord;

		Transform MissionElement = transform;
		
		nameText.text = missioninfo.name;
		
		Texture2D enemyPic= ResManager.GetObjectByPath("Pics/Icons/OPS/" + OPSConfig.Instance.camsub_DetailConfig[id].prefaburl, ".png") as Texture2D;
		if(enemyPic!=null)
		{
			enemyIcon.sprite = Sprite.Create(enemyPic, new Rect(0, 0, enemyPic.width, enemyPic.height), new Vector2(enemyPic.width/2, enemyPic.height/2));
		}
		
		mission = GameData.listMission.Find (i=>i.missionInfo.id == missioninfo.id );

		if (mission == null) {
			MissionElement.FindChild ("Text").gameObject.SetActive(false);
			MissionElement.FindChild ("Lock").gameObject.SetActive(true);
			MissionElement.FindChild ("Combat").gameObject.SetActive(false);
			MissionElement.FindChild ("Clear").gameObject.SetActive(false);
			MissionElement.FindChild ("NotClear").gameObject.SetActive(missioninfo.missionWinType != MissionWinType.endlessmode);
			MissionElement.FindChild ("BtnEvent").gameObject.SetActive(false);
			// The lock tip names the mission that must be cleared first, as returned by
			// FindLockMission.
			clockTipText.text=Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.通关_126)+FindLockMission()+Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.后解锁_66);

			SetBossBloodGrid (MissionElement, 0,0,mBloodBar,false);
		} else {
			missionEventPrize = GameData.listMissionEventPrize.Find(m=>m.missionInfo.id == mission.missionInfo.id);
			// The current action takes precedence, so a mission under way shows the combat state
			// even if a medal is set.
			if(GameData.missionAction !=null && GameData.missionAction.missionInfo.id == mission.missionInfo.id){

				MissionElement.FindChild ("Text").gameObject.SetActive(true);
				MissionElement.FindChild ("Lock").gameObject.SetActive(false);
				MissionElement.FindChild ("Combat").gameObject.SetActive(true);

				// Example: bossHpBars 3 with winCount 2 is not clear and leaves 1 bar lit. With
				// winCount 3 the mission is clear, though Clear stays hidden in endless mode.
				var isMissionClear = mission.winCount >= missionEventPrize.bossHpBars;
				MissionElement.FindChild ("Clear").gameObject.SetActive(isMissionClear && missioninfo.missionWinType != MissionWinType.endlessmode);
				MissionElement.FindChild ("NotClear").gameObject.SetActive(false);
				MissionElement.FindChild ("BtnEvent").gameObject.SetActive(true);

				SetLevelDescInfo(true, false);
				SetBossBloodGrid (MissionElement, missionEventPrize.bossHpBars - mission.winCount, missionEventPrize.bossHpBars,mBloodBar,true);
				NDebug.Log(gameObject.name + "有正在作战中的关卡", "");
			}//有正在作战中的关卡

			else if (mission.medal1 == false && mission.counter >= 0) {
				// This branch is reached with medal1 false and counter at least zero; a negative
				// counter falls through to the locked branch below.
				MissionElement.FindChild ("Text").gameObject.SetActive(true);
				MissionElement.FindChild ("Lock").gameObject.SetActive(false);
				MissionElement.FindChild ("Combat").gameObject.SetActive(false);
				MissionElement.FindChild ("Clear").gameObject.SetActive(false);
				MissionElement.FindChild ("NotClear").gameObject.SetActive(true);
				MissionElement.FindChild ("BtnEvent").gameObject.SetActive(true);

				SetLevelDescInfo(false, false);
				SetBossBloodGrid (MissionElement, missionEventPrize.bossHpBars,missionEventPrize.bossHpBars,mBloodBar,true);
				NDebug.Log(gameObject.name + "有正在解锁未开始作战的关卡", "");
			}//有已经解锁但是未开始作战的关卡

			else if (mission.medal1 == true)  {
				var isMissionClear = mission.winCount >= missionEventPrize.bossHpBars;
				MissionElement.FindChild ("Clear").gameObject.SetActive(isMissionClear && missioninfo.missionWinType != MissionWinType.endlessmode);

				MissionElement.FindChild ("NotClear").gameObject.SetActive(!isMissionClear);
				MissionElement.FindChild ("Text").gameObject.SetActive(true);
				MissionElement.FindChild ("Lock").gameObject.SetActive(false);
				MissionElement.FindChild ("Combat").gameObject.SetActive(false);
				MissionElement.FindChild ("BtnEvent").gameObject.SetActive(true);

				SetLevelDescInfo(false, isMissionClear);
				SetBossBloodGrid (MissionElement, missionEventPrize.bossHpBars - mission.winCount, missionEventPrize.bossHpBars,mBloodBar,true);
			} else {//未解锁关卡
				MissionElement.FindChild ("Text").gameObject.SetActive(false);
				MissionElement.FindChild ("Lock").gameObject.SetActive(true);
				MissionElement.FindChild ("Combat").gameObject.SetActive(false);
				MissionElement.FindChild ("Clear").gameObject.SetActive(false);
				MissionElement.FindChild ("NotClear").gameObject.SetActive(true);
				MissionElement.FindChild ("BtnEvent").gameObject.SetActive(false);

				SetBossBloodGrid (MissionElement, 0,0,mBloodBar,false);
			}
		}
	}

	void Start () {
		
	}
	
	void Update () {
		
	}

	void ShowMission()
	{
		NDebug.Log ("1111111111111111", "");
		if (mission != null) {
			_tBaseUIInstance<SpecialOPSController> .Instance.OpenDetailPanel (mission);
		}
	}

	/// <summary>
	/// Shows difficulty and counter when not in combat, the round countdown in combat, and the high
	/// score in endless mode. Each value is written only if its object ended up active after the
	/// toggles above.
	/// </summary>
	void SetLevelDescInfo(bool isFighting, bool isClear) {
		if (isClear) {
			nameText.color = new Color(1f, 0.7f, 0f, 1f);
		} else {
			nameText.color = Color.white;
		}

		bool isEndLessMode = missioninfo.missionWinType == MissionWinType.endlessmode;

		//章节无尽模式复杂度改为最高分
		objFighting.SetActive(!isFighting && !isEndLessMode);
		objExecute.SetActive(!isFighting && !isEndLessMode);
		objRound.SetActive(isFighting);
		objHighScore.SetActive(isEndLessMode);

		if (objFighting.activeSelf) {
			objFighting.transform.FindChild("FNumber").GetComponent<Text>().text = mission.missionInfo.difficulty.ToString();
		}

		if (objExecute.activeSelf) {
			objExecute.transform.FindChild("ENumber").GetComponent<Text>().text = mission.counter.ToString();
		}
		if (objHighScore.activeSelf) {
			objHighScore.transform.FindChild("Score").GetComponent<Text>().text = mission.type5_score.ToString();
		}

		if (objRound.activeSelf && GameData.missionAction != null && GameData.missionAction.missionInfo.id == mission.missionInfo.id) {
			Text roundDescInfoText = objRound.transform.FindChild("RoundTime").GetComponent<Text>();
			string tmpRestTime = GameData.GetRestTime(GameData.missionAction.turnEndTime).Substring(3);

			// UpdateMissionTimer refreshes restTime once per second, starting after a one-second
			// delay, while the coroutine redraws the text every frame from the latest value.
			CommonController.InvokeRepeating(UpdateMissionTimer, 1f, 1f, this);
			StartCoroutine(RefreshLeftTime(roundDescInfoText));
		}
	}
	string restTime;
	void UpdateMissionTimer() {
		if (GameData.missionAction != null) {
						restTime = GameData.GetRestTime (GameData.missionAction.turnEndTime).Substring (3);
				} else {
						CancelInvoke ();
				}
	}

	IEnumerator RefreshLeftTime(Text timeText) {
		// The end time is read once here, so the coroutine keeps counting toward the turn end that
		// was current when it started. Unity stops the coroutine when this GameObject is
		// deactivated or destroyed.
		int endTime = GameData.missionAction.turnEndTime;
		
		while (true) {
			timeText.text = GameData.GetCountDownString(endTime, restTime);
			yield return null;
			
		}
	}

	void SetBossBloodGrid (Transform EventMatrix, int barCount,int maxCount,GameObject prefab,bool isFlash)
	{
		// A single bar or endless mode hides the whole groove and skips the rebuild.
		if (maxCount <=1 ||missioninfo.missionWinType == MissionWinType.endlessmode ) {
			EventMatrix.FindChild ("Groove").gameObject.SetActive (false);
			return;
		} else {
			EventMatrix.FindChild ("Groove").gameObject.SetActive (true);
		}


		Transform RootTran=EventMatrix.FindChild("Groove/ListRoot");
		// DestroyImmediate removes the child at once, so childCount falls and the loop ends. A
		// deferred Destroy would leave the count unchanged within this frame.
		while (RootTran.childCount>0)
		{
			DestroyImmediate(RootTran.GetChild(0).gameObject);
		}
		// Example: barCount 1 and maxCount 3 build three bars; bar 0 stays visible and pulses, and
		// bars 1 and 2 are made transparent. With barCount 0, no bar pulses and all are hidden.
		for (int i = 0, len = maxCount; i <len ; i++) {		
			GameObject BossBloodBar= GameObject.Instantiate(prefab) as GameObject;
			BossBloodBar.transform.SetParent (RootTran);
			BossBloodBar.transform.localScale = Vector3.one;

			if(i == barCount-1){
				UITweenManager.PlayFadePingPangTween(BossBloodBar.transform ,1,0,0.5f);
			}
			if(barCount<=i)
			{ 
				BossBloodBar.GetComponent<Image>().color = new Color(1,1,1,0);
			}
			
			
			BossBloodBar.SetActive(true);
		}
	}

	/// <summary>
	/// Returns the name of the mission whose sub is one less in the same campaign. Failing that, it
	/// returns empty when the campaign is not in ContainCampaigns, a fixed label when the campaign
	/// is first there, and otherwise the highest-sub mission of the campaign listed just before it.
	/// </summary>
	string FindLockMission()
	{
		int campgain = missioninfo.campaign;
		int sub = missioninfo.sub;
		MissionInfo temp = GameData.listMissionInfo.Find(m=>m.campaign==campgain && m.sub == sub-1);
		if (temp != null) {
			return temp.name;
		}
		if (SpecialOPSController.ContainCampaigns.Contains (campgain) == false) {
			return "";
		} else {
			int index = SpecialOPSController.ContainCampaigns.IndexOf(campgain);
			if(index == 0)
			{
				return "2-6";
			}
			// Example: with ContainCampaigns [4, 5] and campaign 5, sub 1, there is no sub 0, so
			// index is 1. The missions of campaign 4 are sorted by ascending sub, and the name of
			// the last, highest one is returned.
			List<MissionInfo> tempList = GameData.listMissionInfo.FindAll(m=>m.campaign ==( SpecialOPSController.ContainCampaigns[index - 1]));
			tempList.Sort ((left,right)=>{
				if (left.sub > right.sub) {
					return 1;
				}
				
				if (left.sub == right.sub) {
					return 0;
				}
				
				return -1;
                
            });
            return tempList[tempList.Count-1].name;
		}
	}
}
