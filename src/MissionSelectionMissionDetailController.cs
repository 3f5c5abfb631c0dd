/*
 * Shows the detail panel for one campaign mission and routes the player from it into a normal run,
 * an auto mission or an abort. InitData fills the panel from a Mission and the global GameData
 * state: which buttons appear depends on whether this mission, or another one, already has an
 * active auto or normal action. It also rebuilds up to ten expected-drop icons. The click handlers
 * check requirements in a fixed order before opening deployment or the echelon picker. Aborting
 * sends a request to the server, and the response handlers clear GameData action state and refresh
 * the other mission screens.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;
using GF;
using LitJson;

public class MissionSelectionMissionDetailController : _tBaseUIInstance<MissionSelectionMissionDetailController>
{
    /// <summary>
    /// Looked up through uiHolder by its hierarchy path on every access instead of being cached.
    /// </summary>
    public ExButton btnCancel{
        get{
            return uiHolder.GetUIElement<ExButton>("UI/Main/Top/return");
        }
    }
	public Transform expectedGunIconHolder;

    public GameObject goMissionBar;

    public AutoMissionInfo currentAutoMissionInfo;
    public Mission mission;
    public MissionSelectionEchelonController missionSelectionEchelonController;
    public MissionType currentMissionType;

    public Button buttonAutoMission;
    public Button buttonMission;
    public Button buttonEvacuate;
    public Button buttonGotoBattle;

    public Image imageMiddleBar;

    public GameObject goNormalNote;
    public Text textExp;
    public Text textMinPoint;

    public TweenFade mainTweenFade;
    public TweenPosition mainTweenPos;

    public TweenFade missonTweenFade;

    /// <summary>
    /// Tracked apart from mission because OnClickChangeSub moves it to a neighbouring id, and the
    /// click handlers compare it against the ids of the active GameData actions.
    /// </summary>
    int currentMissionId;

    protected override void InitUIElements(){}

    /// <summary>
    /// Re-entrant: OnClickChangeSub calls it again for the neighbouring mission. Because of that,
    /// every call resets button visibility, the drop icons and the listener on btnCancel. A null
    /// mission only shows a message box and leaves the panel as it was.
    /// </summary>
    public void InitData(Mission mission,MissionType currentMissionType)
    {
        if(mission != null){
            gameObject.SetActive(true);
            this.mission = mission;
            currentAutoMissionInfo = mission.missionInfo.autoMissionInfo;
            currentMissionId = mission.missionInfo.id;
            btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);

            // Four mutually exclusive states, checked in this order: this mission is auto-running
            // (evacuate only), this mission is being played (evacuate and go to battle), a
            // different mission is auto-running (normal start only), or nothing blocks (normal and
            // auto start plus the middle bar).
            if (GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId == mission.missionInfo.id)
            {
                buttonEvacuate.gameObject.SetActive(true);
                buttonMission.gameObject.SetActive(false);
                buttonAutoMission.gameObject.SetActive(false);
                buttonGotoBattle.gameObject.SetActive(false);
                goNormalNote.SetActive(false);
                imageMiddleBar.gameObject.SetActive(false);
            }
            else if (GameData.missionAction != null && GameData.missionAction.missionInfo.id == mission.missionInfo.id)
            {
                buttonEvacuate.gameObject.SetActive(true);
                buttonGotoBattle.gameObject.SetActive(true);
                buttonMission.gameObject.SetActive(false);
                buttonAutoMission.gameObject.SetActive(false);
                goNormalNote.SetActive(false);
                imageMiddleBar.gameObject.SetActive(false);
            }
            else if (GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId != currentMissionId)
            {
                buttonEvacuate.gameObject.SetActive(false);
                buttonGotoBattle.gameObject.SetActive(false);
                buttonMission.gameObject.SetActive(true);
                buttonAutoMission.gameObject.SetActive(false);
                goNormalNote.SetActive(false);
                imageMiddleBar.gameObject.SetActive(false);
            }
            else
            {
                buttonEvacuate.gameObject.SetActive(false);
                buttonGotoBattle.gameObject.SetActive(false);
                buttonMission.gameObject.SetActive(true);
                buttonAutoMission.gameObject.SetActive(true);
                imageMiddleBar.gameObject.SetActive(true);
                // The auto-mission reward note needs both medals, a best rank of S and a
                // configured auto-mission info. Otherwise it stays hidden, even in the free state.
                if (mission.medal1 == true && mission.medal2 == true && mission.bestRank == Rank.S && currentAutoMissionInfo != null)
                {
                    goNormalNote.SetActive(true);
                    textMinPoint.text = currentAutoMissionInfo.minPoint.ToString();
                    textExp.text = currentAutoMissionInfo.experience.ToString();
                }
                else
                {
                    goNormalNote.SetActive(false);
                }
            }

            this.currentMissionType = currentMissionType;

            Image autoButtonImage = buttonAutoMission.GetComponent<Image>();
            // Non-night missions dim the auto button to alpha 0.5 until they are fully cleared.
            // Night missions always keep full alpha and hide the middle bar, overriding whatever
            // the state branch above set.
            if (mission.missionInfo.missionType != MissionType.Night)
            {
                autoButtonImage.color = new Color(autoButtonImage.color.r,autoButtonImage.color.g,autoButtonImage.color.b,((mission.medal1 == true && mission.medal2 == true) && (mission.bestRank == Rank.S)) ? 1f : 0.5f);
            }else{
                imageMiddleBar.gameObject.SetActive(false);
                autoButtonImage.color = new Color(autoButtonImage.color.r,autoButtonImage.color.g,autoButtonImage.color.b,1f);
            }

            MissionSelectionMissionBarController missionBar = goMissionBar.GetComponent<MissionSelectionMissionBarController>();
            // The embedded mission bar is display-only here, so its own click handling is turned
            // off.
            missionBar.cannotClick = true;
            missionBar.UpdateData(mission,currentMissionType, null, null);

            // Destroy is deferred until the end of the frame, so the old icons are gone before the
            // new ones render. Without this step, switching missions would stack the icons.
            foreach(CommonIconController controller in expectedGunIconHolder.GetComponentsInChildren<CommonIconController>())
            {
                Destroy(controller.gameObject);
            }

            // The tweens start before the auto-mission check below, so the panel still animates in
            // when that check returns early.
            mainTweenFade.Play();
            mainTweenPos.Play();

            // With no auto-mission config, the drop grid stays empty after the clear above.
            if (mission.missionInfo.autoMissionInfo == null)
            {
                NDebug.LogError(mission.missionInfo.id + "自律作战尚未配置");
                return;
            }
            NDebug.Log("掉落数量" + mission.missionInfo.autoMissionInfo.gunPool.Count);
            //显示10个掉落，先显示枪后显示装备
            var victoryCount = 0;
            // Guns fill the grid first, capped at 10. For example, a gun pool of 12 gives 10 icons
            // and no equipment.
            var numCounter = mission.missionInfo.autoMissionInfo.gunPool.Count > 10 ? 10 : mission.missionInfo.autoMissionInfo.gunPool.Count;
            for (int i = 0; i < numCounter; i++)
            {
                CommonIconController controller = CommonController.InstantiateGunIcon(mission.missionInfo.autoMissionInfo.gunPool[i], 0).GetComponent<CommonIconController>();
                victoryCount++;  
                controller.transform.SetParent(expectedGunIconHolder,false);
            }

            var moreEventCount = mission.missionInfo.autoMissionInfo.equipPool.Count > 10 ? 10 : mission.missionInfo.autoMissionInfo.equipPool.Count;
            // Equipment fills whatever gun slots are left. With 7 guns and 6 equips, the loop adds
            // 3 equips and then breaks once victoryCount reaches 10.
            for (int i = 0; i < moreEventCount && victoryCount <= 10; i++)
            {
                if (victoryCount == 10 ) {
                    break;
                }
                GameObject   iconInfo = CommonController.InstantiateEquipIcon(mission.missionInfo.autoMissionInfo.equipPool[i], 0 );
                // An equip code with no icon is logged and skipped without counting, so a later
                // equip can take its slot.
                if ( iconInfo == null)
                {
                    NDebug.LogError("装备表里不存在：" + mission.missionInfo.autoMissionInfo.equipPool[i].code);
                    continue;
                }
                victoryCount++;
                CommonIconController controller = iconInfo.GetComponent<CommonIconController>();
                controller.transform.SetParent(expectedGunIconHolder, false);
            }
        }else{
            CommonController.MessageBox(Data.GetLang(100045));
        }
    }


	/// <summary>
	/// Variant for special map types. It only switches the evacuate, battle and normal buttons by
	/// whether this mission is being played, and it leaves the auto button's visibility, the note,
	/// the middle bar and currentMissionType untouched. tiporder is forwarded to every drop icon.
	/// </summary>
	public void InitData ( Mission mission , MapSpecialType  currentMissionType, int tiporder =0 )
    {
        if(mission != null){
            gameObject.SetActive(true);
            this.mission = mission;
            currentAutoMissionInfo = mission.missionInfo.autoMissionInfo;
            currentMissionId = mission.missionInfo.id;
            btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);

            if (GameData.missionAction != null && GameData.missionAction.missionInfo.id == mission.missionInfo.id)
            {
                buttonEvacuate.gameObject.SetActive(true);
                buttonGotoBattle.gameObject.SetActive(true);
                buttonMission.gameObject.SetActive(false);
            }
            else
            {
                buttonEvacuate.gameObject.SetActive(false);
                buttonGotoBattle.gameObject.SetActive(false);
                buttonMission.gameObject.SetActive(true);
            }


            Image autoButtonImage = buttonAutoMission.GetComponent<Image>();
            if (mission.missionInfo.missionType != MissionType.Night)
            {
                autoButtonImage.color = new Color(autoButtonImage.color.r,autoButtonImage.color.g,autoButtonImage.color.b,((mission.medal1 == true && mission.medal2 == true) && (mission.bestRank == Rank.S)) ? 1f : 0.5f);
            }else{
                autoButtonImage.color = new Color(autoButtonImage.color.r,autoButtonImage.color.g,autoButtonImage.color.b,1f);
            }


            MissionSelectionMissionBarController missionBar = goMissionBar.GetComponent<MissionSelectionMissionBarController>();
            missionBar.cannotClick = true;
            // The bar is always updated with MissionType.Night here, whatever the mission's own
            // type.
            missionBar.UpdateData(mission,MissionType.Night, null, null);

            foreach(CommonIconController controller in expectedGunIconHolder.GetComponentsInChildren<CommonIconController>())
            {
                Destroy(controller.gameObject);
            }

            // Shows only one pool: up to 10 equips when getEquipCount is positive, otherwise up to
            // 10 guns. Null equip icons are skipped without filling a slot.
            if (mission.missionInfo.autoMissionInfo.getEquipCount > 0) {
                var moreEventCount = mission.missionInfo.autoMissionInfo.equipPool.Count > 10 ? 10 : mission.missionInfo.autoMissionInfo.equipPool.Count;
                for (int i = 0; i < moreEventCount; i++)
                {
                    GameObject   iconInfo = CommonController.InstantiateEquipIcon(mission.missionInfo.autoMissionInfo.equipPool[i], tiporder);
                    if ( iconInfo == null)
                    {
                        NDebug.LogError("装备表里不存在：" + mission.missionInfo.autoMissionInfo.equipPool[i].code);
                        continue;
                    }
                    CommonIconController controller = iconInfo.GetComponent<CommonIconController>();
                    controller.transform.SetParent(expectedGunIconHolder, false);
                }
            }else{
                var numCounter = mission.missionInfo.autoMissionInfo.gunPool.Count > 10 ? 10 : mission.missionInfo.autoMissionInfo.gunPool.Count;
                for (int i = 0; i < numCounter; i++)
                {
                    CommonIconController controller = CommonController.InstantiateGunIcon(mission.missionInfo.autoMissionInfo.gunPool[i], tiporder).GetComponent<CommonIconController>();
                    controller.transform.SetParent(expectedGunIconHolder,false);
                }
            }


            mainTweenFade.Play();
            mainTweenPos.Play();
        }else{
            CommonController.MessageBox(Data.GetLang(100045));
        }
    }

    /// <summary>
    /// The checks run from cheapest to most specific. Each failure stops with either a message or a
    /// silent return, and the echelon picker opens only once all of them pass.
    /// </summary>
    public void OnClickAutoMission()
    {
        if (GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId != currentMissionId)
            {
                CommonController.MessageBox(Data.GetLang(100009));
                return;
            }
            // Non-night missions need both medals and an S rank. Night missions need only medal1.
            if (mission.missionInfo.missionType != MissionType.Night) {
                if (mission.medal1 == false || mission.medal2 == false || mission.bestRank != Rank.S)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.解锁全部勋章即可进行自_93));
                    return;
                }
             }else if (mission.medal1 == false)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.通过即可进行自律作战_94));
                return;
            }

            if (!GameData.CheckAvailableTeam())
            {
                CommonController.MessageBox(Data.GetLang(100046));
                return;
            }

            // These two checks return without a message from this method.
            if (!GameData.IsBedCountEnough())
            {
                return;
            }
            if (!GameData.IsEquipmentTablesEnough())
            {
                return;
            }

            // Passes the cached auto info and the type stored by the first InitData overload. The
            // second overload never sets that type.
            missionSelectionEchelonController.Init(currentAutoMissionInfo, currentMissionType);
    }

    public void OnClickNormalMission()
    {
        if (!GameData.IsBedCountEnough())
        {
            return;
        }
        if (!GameData.IsEquipmentTablesEnough())
        {
            return;
        }


        // With no active mission, a free team is required. When another mission is in progress,
        // the player confirms before GotoDeployment runs. When this same mission is in progress,
        // the code continues straight on.
        if (GameData.missionAction == null)
        {
            if (!GameData.CheckAvailableTeam())
            {
                CommonController.MessageBox(Data.GetLang(100046));
                return;
            }
        }
        else if (GameData.missionAction.missionInfo.id != currentMissionId)
        {
            CommonController.ConfirmBox(Data.GetLang(100043),GotoDeployment, null, false);
            return;
        }

        GotoDeployment();
    }

    /// <summary>
    /// The active mission always takes priority over currentMissionId. After the confirm box above,
    /// deployment therefore opens the mission already in progress.
    /// </summary>
    public void GotoDeployment()
    {
        if(GameData.missionAction != null){
            GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
        }else{
            GameData.currentSelectedMissionInfo = GameData.listMission.Find((Mission mis)=>{
                return mis.missionInfo.id == currentMissionId;
            }).missionInfo;
        }
        CommonController.GotoScene("Deployment");
    }

    public void OnClickCancel()
    {
        missionSelectionEchelonController.OnClickCancel();
        gameObject.SetActive(false);
    }

    /// <summary>
    /// isLorR true steps to id - 1, false to id + 1, with the result clamped to 1..1000. From id 1,
    /// stepping left stays at 1 and reloads the same mission. The tween offset of +300 or -300 sets
    /// the slide direction.
    /// </summary>
    public void OnClickChangeSub(bool isLorR)
    {
        int missionId = Mathf.Clamp((int)(isLorR? (currentMissionId - 1):(currentMissionId + 1)),1,1000);
        Mission currentMission = GameData.listMission.Find((Mission mis)=>{ 
            return mis.missionInfo.id == missionId;
        });
        
        if(currentMission == null){
            CommonController.MessageBox(Data.GetLang(100045));
            return;
        }

        // InitData also sets this again from the mission it loads.
        currentMissionId = missionId;
        mainTweenPos.to = new Vector3(isLorR? 300 : -300,0,0);

        InitData(currentMission,currentMission.missionInfo.missionType);
    }

    /// <summary>
    /// An auto action on this mission takes precedence. If neither action matches this mission, the
    /// click does nothing.
    /// </summary>
    public void OnClickEvacuate()
    {
        if (GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId == mission.missionInfo.id)
        {
            CommonController.ConfirmBox(Data.GetLang(100044), StopAutoMisison, null, false);
        }
        else if (GameData.missionAction != null && GameData.missionAction.missionInfo.id == mission.missionInfo.id)
        {
            CommonController.ConfirmBox(Data.GetLang(100110), StopMisison, null, false);
        }
    }

    void StopAutoMisison()
    {
        RequestAbortAutoMissionAction();
    }

    void StopMisison(){
        ConnectionController.CreateConnection(RequestUrls.AbortMission,Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.放弃任务_17),RequestAbortMissionHandle,null,false);
    }

    /// <summary>
    /// Sends a body of the form {"auto_mission_id": id}, using the running auto action's mission id
    /// rather than the panel's.
    /// </summary>
    public void RequestAbortAutoMissionAction()
    {
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("auto_mission_id");
        writer.Write(GameData.autoMissionAction.info.missionId);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.AbortAutoMission,Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.中止自律作战_42),stringBuilder,RequestAbortAutoMissionActionHandle,null,false);
    }

    /// <summary>
    /// State changes only when CheckONE accepts the response. The info is read before
    /// autoMissionAction is set to null because its mp, ammo, mre and part are then credited back
    /// to the user.
    /// </summary>
    void RequestAbortAutoMissionActionHandle(WWW www)
    {
        if(ConnectionController.CheckONE(www.text)){
            AutoMissionInfo currentMissionInfo = GameData.autoMissionAction.info;
            MissionSelectionController.Instance.CloseChooseMissionType();
            GameData.SetGunStatusToNormal(GameData.autoMissionAction.listTeamId);

            GameData.autoMissionAction = null;
            MissionSelectionController.Instance.UpdateCampaignData(1);
            GameData.userInfo.AddUserResource(currentMissionInfo.mp,currentMissionInfo.ammo,currentMissionInfo.mre,currentMissionInfo.part);
            CommonTopController.TriggerRefershResourceEvent();
        }
    }

    /// <summary>
    /// Order matters here. The mission info is copied before ClearMissionActionData, and it is then
    /// used below to decide whether gun supplies are wiped.
    /// </summary>
    void RequestAbortMissionHandle(WWW www)
    {
        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;

        JsonData requestData = ConnectionController.DecodeAndMapJson(www.text);
        NDebug.LogError(requestData.ToJson());
        // Applies life values from the server to local guns. The ids and lives arrive as strings
        // and are converted.
        if (((IDictionary)requestData).Contains("mission_lose_result"))
		{
			JsonData missionLoseResult = requestData["mission_lose_result"];
			if (((IDictionary)missionLoseResult).Contains("guns_in_coinMission"))
			{
				JsonData jsonGunsInMission = missionLoseResult["guns_in_coinMission"];
				for (int i = 0; i < jsonGunsInMission.Count; i++)
				{
					Gun gun = GameData.listGun.Find((Gun g) => g.id == Convert.ToInt64(((string) jsonGunsInMission[i]["id"])));
					gun.life = Convert.ToInt32(((string) jsonGunsInMission[i]["life"]));
				}
			}
		}

        // Guns whose team sits on a spot are collected before the spot list is cleared. Team id 0
        // is excluded because friendlyTeamId 0 marks a spot with no friendly team.
        List<Gun> listGunWhoHasnotBeMerged = new List<Gun>();

        foreach (Gun gun2 in GameData.listGun)
        {
            if (GameData.listSpotAction.Exists((SpotAction sa) => sa.friendlyTeamId != 0 &&sa.friendlyTeamId  == gun2.teamId))
            {
                listGunWhoHasnotBeMerged.Add(gun2);
            }
        }

        GameData.ClearMissionActionData();
		SkillUtils.ClearSkillCD();

        foreach (Gun gun3 in listGunWhoHasnotBeMerged)
        {
            // Simulation missions and endless-mode missions keep the guns' ration and ammo. Every
            // other abort zeroes both, and then the gun status is recomputed.
            if(GameData.currentSelectedMissionInfo.missionType !=MissionType.simulation  && GameData.currentSelectedMissionInfo.missionWinType != MissionWinType.endlessmode){
                gun3.mre = 0;
                gun3.ammo = 0;
            }
            gun3.UpdateStatus();
        }

        GameData.listSpotAction.Clear();

        MissionSelectionMissionBarController missionBar = goMissionBar.GetComponent<MissionSelectionMissionBarController>();
        if (missionBar != null)
        {
            missionBar.AbortMission();
        }
        GameData.missionAction = null;
        // Each screen is refreshed only if its singleton currently exists, so the handler works
        // from either screen.
        if (MissionSelectionController.Instance)
        {
            MissionSelectionController.Instance.CloseChooseMissionType();
            MissionSelectionController.Instance.UpdateCampaignData(1);
        }
        if (SpecialOPSController.Instance)
        {
            SpecialOPSController.Instance.InitSubItem();
            SpecialOPSController.Instance.CloseDetaiPanel();
        }


        CommonTopController.TriggerRefershResourceEvent(); 
    }






}
