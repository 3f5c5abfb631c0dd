/*
 * Drives one row of the mission list. UpdateData fills the row from a Mission and the global
 * GameData state, choosing among background objects and among the normal, additional and night
 * detail parts. Index 0 is used for idle, 1 for a manual mission in progress, 2 for an empty slot,
 * 3 for a running auto mission and 4 for night. While the row is in action, a repeating timer
 * registered through CommonController refreshes restTime or autoMissionRestTime, and Update writes
 * the countdown text every frame. When an auto mission's time runs out, the row requests its
 * finish and refreshes the selection screen. Clicks either explain how a locked mission unlocks or
 * check resources and move to Deployment or the detail view.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectionMissionBarController : MonoBehaviour
{

    /// <summary>
    /// True while the row shows a running manual or auto mission; Update only writes countdown text
    /// when it is set.
    /// </summary>
    public bool inAction = false;
    public Image imagePic;
    public GameObject dyanamicPart;
    public GameObject additionalPart;
    public GameObject normalPart;
    public GameObject nightAdditionalPart;
    /// <summary>
    /// Medal icons. For ordinary missions, slots 0–2 show medal1, medal2 and S rank; slot 3 shows
    /// medal1 for night missions. At least four entries are required.
    /// </summary>
    public GameObject[] arrGoMedal;
    /// <summary>
    /// Background variants indexed 0–4 by UpdateData; at least five entries are required.
    /// </summary>
    public GameObject[] arrBackground;
    public Image imageNew;
    /// <summary>
    /// Countdown text from GetRestTime with its first three characters removed, passed to
    /// GetCountDownString by Update.
    /// </summary>
    private string restTime;
    /// <summary>
    /// Difference between the auto mission's endTime and the current timestamp, in GameData's
    /// timestamp units, refreshed by UpdateAutoMissionTimer.
    /// </summary>
    private int autoMissionRestTime;
    public Mission mission;
	/// <summary>
	/// Kept apart from mission because ShowUnlockTip reads this field, so a locked row can explain
	/// itself even when no Mission is supplied.
	/// </summary>
	public MissionInfo missionInfo;
    public AutoMissionAction autoMissionAction;
    /// <summary>
    /// When set, clicks stop after the lock check, and an expired auto mission is not finished from
    /// this row.
    /// </summary>
    public bool cannotClick=false;
    //if exist auto mission
    private bool isExistAutoMissionInfo = false;
    /// <summary>
    /// Assigned only when the global manual action matches this row's mission, and never cleared by
    /// UpdateData. A reused row can therefore still hold an earlier mission's action; the id
    /// comparison further down handles that case.
    /// </summary>
    public MissionAction missionAction;

    public Text textName;
    public Text textCode;
    public Text textDifficulty;
    public Text textDescription;
    public Text textBestRank;
    public Text textCounter;
    public Text textTeamNum;
    public Text textTurnNum;
    public Text textRestTime;
    public Text textCostBP;
    public Text textNightTeamNum;
    public Text textNightTurnNum;
    public Text textNightRestTime;

    public Transform transformBP;

    private MissionType currentMissionType;
    /// <summary>
    /// Can be called repeatedly on the same row, and each call resets visibility for the new state.
    /// MSC only replaces parent when non-null, so later calls may omit it.
    /// </summary>
    public void UpdateData(Mission mission, MissionType currentMissionType, MissionSelectionController MSC = null, MissionInfo missioninfo = null)
    {
        this.mission = mission;
        this.missionInfo = missioninfo;
        this.currentMissionType = currentMissionType;
        if (MSC)
{
            parent = MSC;
        }
        // A null mission renders the empty slot: only background 2, with no parts or medals.
        if (mission == null)
        {
            for (int i = 0; i < arrBackground.Length; i++)
            {
                arrBackground[i].SetActive(false);
            }
            arrBackground[2].SetActive(true);
            normalPart.SetActive(false);
            nightAdditionalPart.SetActive(false);
            additionalPart.SetActive(false);
            dyanamicPart.SetActive(false);
            for (int i = 0; i < arrGoMedal.Length; i++)
            {
                arrGoMedal[i].SetActive(false);
            }
            return;
        }
        arrBackground[2].SetActive(false);
        normalPart.SetActive(true);
        // Night rows start from background 4 alone; the idle branch below can still switch
        // background 0 on.
        if(currentMissionType == global::MissionType.Night)
        {
            for (int i = 0; i < arrBackground.Length; i++)
            {
                arrBackground[i].SetActive(false);
            }
            arrBackground[4].SetActive(true);
        }
        //new label
        imageNew.gameObject.SetActive(mission.bestRank == Rank.D);
        //移动中的
        if (GameData.missionAction != null && GameData.missionAction.missionInfo.id == mission.missionInfo.id)
        {
            this.missionAction = GameData.missionAction;
            imageNew.gameObject.SetActive(false);
        }

        //循环中的
        if (GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId == this.mission.missionInfo.id)
        {
            this.autoMissionAction = GameData.autoMissionAction;
            this.isExistAutoMissionInfo = true;
            this.inAction = true;
            this.arrBackground[0].SetActive(false);
            this.arrBackground[3].SetActive(true);
            this.dyanamicPart.SetActive(false);
           
            if(currentMissionType == global::MissionType.Night)
            {
                nightAdditionalPart.SetActive(true);
                textNightTeamNum.gameObject.SetActive(false);
                textNightTurnNum.gameObject.SetActive(false);
                this.textNightRestTime.gameObject.SetActive(true);
                // Moves the night rest-time text 170 units left of its current position, alongside
                // hiding the team and turn fields.
                textNightRestTime.transform.localPosition = textNightRestTime.transform.localPosition - new Vector3(170, 0, 0);
                this.textNightRestTime.text = GameData.GetRestTime(autoMissionAction.endTime);
            }    
            else
            {
            additionalPart.SetActive(true);
            this.textTurnNum.gameObject.SetActive(false);
            this.textTeamNum.gameObject.SetActive(false);
            this.textRestTime.gameObject.SetActive(true);
                this.textRestTime.text = GameData.GetRestTime(autoMissionAction.endTime);
            }

            // UpdateAutoMissionTimer keeps autoMissionRestTime current for Update and cancels this
            // row's invokes once it reaches zero.
            CommonController.InvokeRepeating(UpdateAutoMissionTimer, 0, 1, this);
        }
        else
        {
            additionalPart.SetActive(false);
            nightAdditionalPart.SetActive(false);
            this.arrBackground[0].SetActive(true);
            this.arrBackground[3].SetActive(false);
            this.isExistAutoMissionInfo = false;
            this.inAction = false;
            this.dyanamicPart.SetActive(true);
            // Night missions hide the best-rank label.
            this.dyanamicPart.transform.Find("TextBestRank").gameObject.SetActive(mission.missionInfo.missionType == MissionType.Night?false:true);
        }

        this.textName.text = this.mission.missionInfo.name;
		// Reads campaign-sub; for example, campaign 2 and sub 5 give "2-5".
		this.textCode.text = this.mission.missionInfo.campaign.ToString() + '-' + this.mission.missionInfo.sub.ToString();
        if (!isExistAutoMissionInfo)
        {
            if (mission.missionInfo.missionWinType != MissionWinType.endlessmode)
            {
                this.textDifficulty.text = mission.missionInfo.difficulty.ToString();
            }
            else
            {
                // Endless-mode missions hide their difficulty value.
                this.textDifficulty.text = "????";
            }
            this.textBestRank.text = mission.bestRank.ToString();
            this.textCounter.text = mission.counter.ToString();
            if (currentMissionType == global::MissionType.simulation)
            {
                this.transformBP.gameObject.SetActive(true);
                // Shown as a negative cost, so costbp 3 gives "-3". The guide callback, if any,
                // fires each time a simulation row is filled.
                this.textCostBP.text = "-" + mission.missionInfo.costbp.ToString();
                if (_tBaseUIInstance<MissionSelectionController>.Instance.guideAction2 != null)
                {
                    _tBaseUIInstance<MissionSelectionController>.Instance.guideAction2();
                }
            }
        }

        if (this.missionAction != null && isExistAutoMissionInfo == false)
        {
            // The stored action belongs to another mission. The row is reset to its idle look and
            // any timer on it is cancelled, the same as in AbortMission.
            if (this.missionAction.missionInfo.id != this.mission.missionInfo.id)
            {
                this.arrBackground[0].SetActive(true);
                this.arrBackground[1].SetActive(false);
                additionalPart.SetActive(false);
                nightAdditionalPart.SetActive(false);
                CommonController.CancelInvoke(this);
                this.dyanamicPart.SetActive(true);
                this.inAction = false;
            }
            else
            {
                if (currentMissionType == global::MissionType.Night)
                {
                    nightAdditionalPart.SetActive(true);
                }
                else
                {
                    additionalPart.SetActive(true);
                }
                this.arrBackground[0].SetActive(false);
                this.arrBackground[1].SetActive(true);
                if (currentMissionType == global::MissionType.Night)
                {
                    this.arrBackground[1].GetComponent<Image>().sprite = spriteNightMissioning;
                }
                this.textTurnNum.gameObject.SetActive(true);
                this.textTeamNum.gameObject.SetActive(true);
                this.inAction = true;
                this.transformBP.gameObject.SetActive(false);
                // Counts spot actions whose friendly team id is not zero.
                int friendNum = GameData.listSpotAction.FindAll(
                    delegate (SpotAction sa)
                    {
                        return sa.friendlyTeamId != 0;
                    }).Count;
                if (currentMissionType == global::MissionType.Night)
                {
                    // Pads counts below 100 to three digits: 5 → "005", 42 → "042". Counts of 100
                    // or more get a single leading zero, for example "0100".
                    this.textNightTeamNum.text = friendNum<10 ? "00" + friendNum.ToString() : "0" + friendNum.ToString();
                    this.textNightTurnNum.text = this.missionAction.turn.ToString();
                    this.textNightRestTime.text = GameData.GetRestTime(this.missionAction.turnEndTime);
                }
                else
                {
                    this.textTeamNum.text = friendNum < 10 ? "00" + friendNum.ToString() : "0" + friendNum.ToString();
                    this.textTurnNum.text = this.missionAction.turn.ToString();
                    this.textRestTime.text = GameData.GetRestTime(this.missionAction.turnEndTime);
                }
                // The repeating timer refreshes restTime; the direct call fills it at once so
                // Update has a value in the meantime.
                CommonController.InvokeRepeating(UpdateMissionTimer, 1, 1, this);
                UpdateMissionTimer();
                this.dyanamicPart.SetActive(false);
            }
        }

      
        EnemyCharacterTypeInfo tempInfo = this.mission.missionInfo.boss;

		// Boss id 0 uses the "Aegis" icon; otherwise the boss code names the file under
		// Pics/Icons/Mission.
		string lastString;
		if (tempInfo.id == 0) {
			lastString = "Aegis";
		} else {
			lastString = tempInfo.code;
		}

        Texture2D tex = ResManager.GetObjectByPath("Pics/Icons/Mission/" + lastString, ".png") as Texture2D;
        // A missing icon is only logged; the image keeps its previous sprite, and SetNativeSize
        // still runs.
        if (tex == null)
        {
            NDebug.LogError(string.Format("头像预设{0}不存在", lastString), string.Empty);
        }
        else
        {
            
            this.imagePic.sprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height), new Vector2(tex.width / 2, tex.height / 2));
        }
        this.imagePic.SetNativeSize();

        // All medals are hidden while this mission runs as an auto mission, or while a night
        // mission is in progress manually.
        if ((GameData.autoMissionAction != null && GameData.autoMissionAction.info.missionId == this.mission.missionInfo.id) || (GameData.missionAction != null && (mission.missionInfo.missionType == MissionType.Night) && GameData.missionAction.missionInfo.id == this.mission.missionInfo.id))
        {
            foreach (var i in arrGoMedal)
            {
                i.SetActive(false);
            }
        }
        else if(mission.missionInfo.missionType == MissionType.Night)
        {
            foreach (var i in arrGoMedal)
            {
                i.SetActive(false);
            }
            arrGoMedal[3].SetActive(mission.medal1);
        }
        else
        {
            // Slot 2 appears only for an S best rank; background 4 is also switched off here.
            this.arrGoMedal[0].SetActive(this.mission.medal1);
            this.arrGoMedal[1].SetActive(this.mission.medal2);
            this.arrGoMedal[2].SetActive(this.mission.bestRank == Rank.S);
            this.arrGoMedal[3].SetActive(false);
            this.arrBackground[4].SetActive(false);
        }
    }

    /// <summary>
    /// Runs only while in action. Substring(3) throws if GetRestTime returns fewer than three
    /// characters.
    /// </summary>
    private void UpdateMissionTimer()
    {
        if (this.inAction)
        {
            this.restTime = GameData.GetRestTime(this.missionAction.turnEndTime).Substring(3);
        }
    }

    private void UpdateAutoMissionTimer()
    {
        // For example, endTime 1000 and current timestamp 995 leave 5. At 1000 or later the value
        // is 0 or less, so this row's repeating invokes are cancelled. Unless cannotClick is set,
        // the finish request is then sent with UpdateAutoMissionInfo as its callback.
        autoMissionRestTime = autoMissionAction.endTime - GameData.GetCurrentTimeStamp();
        if (autoMissionRestTime <= 0)
        {
            CommonController.CancelInvoke(this);
            if (!cannotClick)
            {
                GameData.autoMissionAction.RequestFinishAutoMission(UpdateAutoMissionInfo);
            }
        }
    }

    /// <summary>
    /// Runs after the auto mission finishes: it reloads campaign data, re-initialises the mission
    /// detail panel if it is open, and keeps the auto-mission tutorial step going.
    /// </summary>
    private void UpdateAutoMissionInfo()
    {
        _tBaseUIInstance<MissionSelectionController>.Instance.UpdateCampaignData(1);
        if (_tBaseUIInstance<MissionSelectionController>.Instance.MSMDC.gameObject.activeInHierarchy)
{
            _tBaseUIInstance<MissionSelectionController>.Instance.MSMDC.InitData(this.mission,this.mission.missionInfo.missionType);
        }
        // Applies only to tutorial step isAutoMissionToSub2Campaign1 in the MissionSelection
        // scene. If the MissionInfo object is open, the guide is pointed at NormalCombat;
        // otherwise the guide is torn down and rebuilt from its text data.
        if (GuideManagerController.Instance && Application.loadedLevelName == "MissionSelection" && GuideManagerController.Instance.currentGuide == GuideType.isAutoMissionToSub2Campaign1)
        {
            var GoMissionInfo = GameObject.Find("MissionInfo");
            if (GoMissionInfo && GoMissionInfo.activeInHierarchy)
            {
                GuideManagerController.Instance.GetTargetByName("NormalCombat");
                return;
            }
            else
            {
                GuideManagerController.Instance.DestroyGuideImmidiately();
                CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-AutoMissionTo1-2", GuideType.isAutoMissionToSub2Campaign1, true);
            }
            
        }
    }

    /// <summary>
    /// Writes the countdown each frame from values the timers refresh. The auto-mission branch
    /// formats autoMissionRestTime; the manual branch combines turnEndTime with restTime.
    /// </summary>
    void Update()
    {
        if (this.inAction)
        {
            if (this.isExistAutoMissionInfo)
            {
                if(currentMissionType == global::MissionType.Night)
                {
                    textNightRestTime.text = GameData.FormatLongToTimeStr(autoMissionRestTime, false);    
                }      
                else
                {
                    textRestTime.text = GameData.FormatLongToTimeStr(autoMissionRestTime, false);
                }

            }
            else
            {
                if (currentMissionType == global::MissionType.Night)
                {
                    this.textNightRestTime.text = GameData.GetCountDownString(this.missionAction.turnEndTime, this.restTime);
                }
                else
                {
                    this.textRestTime.text = GameData.GetCountDownString(this.missionAction.turnEndTime, this.restTime);
                }
            }
        }
    }

    private void GoToCurrentMission ()
    {
        GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
        CommonController.GotoScene ("Deployment");
    }

    /// <summary>
    /// Returns the row to its idle look and cancels its timer, mirroring the reset in UpdateData
    /// when the stored action belongs to another mission.
    /// </summary>
    public void AbortMission ()
    {
        this.missionAction = null;
		this.arrBackground [0].SetActive (true);
		this.arrBackground [1].SetActive (false);
		additionalPart.SetActive (false);
		nightAdditionalPart.SetActive (false);
		CommonController.CancelInvoke (this);
		this.dyanamicPart.SetActive (true);
		this.inAction = false;
    }

    /// <summary>
    /// Checks run in order: lock, cannotClick, then the sound, then per-type checks. A locked row
    /// therefore shows its unlock hint even when cannotClick is set.
    /// </summary>
    public void OnPointerClick()
    {
        if (!GameData.listMission.Contains(mission))
        {
            ShowUnlockTip();
            return;
        }
        if (cannotClick)
        {
            return;
        }
        CommonAudioController.PlayUI(AudioUI.UI_battle);
        if (this.mission != null)
        {
            if (currentMissionType == global::MissionType.simulation)
            {
                // Bed and equipment-table capacity checks stop the click here when they fail.
                if (!GameData.IsBedCountEnough())
                {
                    return;
                }
                if (!GameData.IsEquipmentTablesEnough())
                {
                    return;
                }
                // A BP shortage only blocks when no manual mission is in progress. A purchase is
                // offered while the remaining buy count is zero or more; a limit of 5 with 5
                // purchases still gives 0 and offers the package.
                if (mission.missionInfo.costbp > GameData.userInfo.bp && GameData.missionAction == null)
                {
                    if (MallGood.BpBuyLimit - GameData.userRecord.bpBuyCount >= 0)
                    {
                        OneClickBuyPackage one = new OneClickBuyPackage(GoodType.gemToItem,0,this.mission.missionInfo.costbp,1,10);
                        string text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.模拟作战点数不足是否需_89), one.costBpGemPrice, 3 * one.group);
                        CommonController.ConfirmBox(text, () => { MissionSelectionSimCombatInfoController.instance.UpdateInfo(); CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.购买成功_15)); }, one);
                    }
                    
                    else
                    {
                        CommonController.MessageBox(Data.GetLang(100013));
                    }
                    return;
                }
                // With a mission in progress, the simulation tab asks for confirmation, then
                // returns to that mission's deployment through GotoDeployment.
                if (GameData.missionAction != null)
                {
                    CommonController.ConfirmBox(Data.GetLang(100043), GotoDeployment, null, false);
                    return;
                }
            }
            if (this.mission.missionInfo.missionType == MissionType.simulation)
            {
                // Each simulation campaign 1–3 is refused once its matching coin count reaches
                // 9999.
                if (this.mission.missionInfo.campaign == 1 && GameData.userInfo.coin1 >= 9999)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.初级训练资料已超出上限_90));
                    return;
                }
                if (this.mission.missionInfo.campaign == 2 && GameData.userInfo.coin2 >= 9999)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.中级训练资料已超出上限_91));
                    return;
                }
                if (this.mission.missionInfo.campaign == 3 && GameData.userInfo.coin3 >= 9999)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.高级训练资料已超出上限_92));
                    return;
                }
                if (GameData.missionAction != null)
                {
                    // Unlike GotoDeployment, this path selects this row's mission, not the one in
                    // progress.
                    GameData.currentSelectedMissionInfo = mission.missionInfo;
                    CommonController.GotoScene("Deployment");
                    return;
                }
            }
            GameData.currentSelectedMissionInfo = mission.missionInfo;
            // The simulation tab goes straight to Deployment. Other tabs open the detail view
            // through parent, which must have been set by an UpdateData call with MSC.
            if (currentMissionType == global::MissionType.simulation)
            {
                CommonController.GotoScene("Deployment");
                return;
            }
            parent.DisplayMissionInfo(this.mission, currentMissionType);
            
        }
    }

    #region Display unlock tip when a mission is locked
    /// <summary>
    /// Names the mission that must be cleared first. Sub 1 points to the last mission of the
    /// preceding group, taken as that group's key count in allinfos; other subs point to sub-1 of
    /// the same group. For example, normal 3-1 with six entries under normal chapter 2 gives normal
    /// 2-6. A missing group key throws KeyNotFoundException.
    /// </summary>
    public void ShowUnlockTip()
    {
		NDebug.Log ("提示", string.Empty);
        switch (missionInfo.missionType)
        {
            case MissionType.normal:
                if (missionInfo.campaign!=0)
                {
                    if (missionInfo.sub == 1)
                    {
                        ShowMessage(MissionType.normal,missionInfo.campaign-1,_tBaseUIInstance<MissionSelectionController>.Instance.allinfos[MissionType.normal][missionInfo.campaign-1].Keys.Count);
                    }
                    else
                    {
                        ShowMessage(MissionType.normal, missionInfo.campaign, missionInfo.sub-1);
                    }
                }
                else
                {
                     // Normal campaign 0 sub 1 depends on the last Emergency mission of campaign
                     // 4.
                     if (missionInfo.sub == 1)
                     {
                        ShowMessage(MissionType.Emergency, 4, _tBaseUIInstance<MissionSelectionController>.Instance.allinfos[MissionType.Emergency][4].Keys.Count);
                     }
                     else
                     {
                        ShowMessage(MissionType.normal, missionInfo.campaign, missionInfo.sub-1);
                     }
                }
                break;
            case MissionType.Emergency:
                // Emergency sub 1 depends on the last normal mission of the same campaign.
                if (missionInfo.sub == 1)
                {
                    ShowMessage(MissionType.normal,missionInfo.campaign, _tBaseUIInstance<MissionSelectionController>.Instance.allinfos[MissionType.normal][missionInfo.campaign].Keys.Count);
                }
                else
                {
                    ShowMessage(MissionType.Emergency, missionInfo.campaign, missionInfo.sub-1);
                }
                break;
            case MissionType.Night:
                if (missionInfo.sub == 1)
                {
                    // Night sub 1 depends on the last Emergency mission of the next campaign.
                    ShowMessage(MissionType.Emergency, missionInfo.campaign+1 , _tBaseUIInstance<MissionSelectionController>.Instance.allinfos[MissionType.Emergency][missionInfo.campaign+1].Keys.Count);
                }
                else
                {
                    ShowMessage(MissionType.Night, missionInfo.campaign, missionInfo.sub - 1);
                }
                break;
            case MissionType.simulation:
                if (missionInfo.sub==1)
                {
                    CommonMessageBoxController.Instance.Show("玩家等级到达20级解锁！", 100);
                }
                else
                {
                    // Simulation uses duplicateType as the group, which ShowMessage maps to one of
                    // three texts.
                    ShowMessage(MissionType.simulation,missionInfo.duplicateType,missionInfo.sub-1);
                }
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Builds the hint from localized fragments, inserting the campaign and sub numbers. The first
    /// three types differ only in the fragment that names the mission type.
    /// </summary>
    public void ShowMessage(MissionType type,int campaign,int sub)
    {
        switch (type)
        {
            case MissionType.normal:
                CommonMessageBoxController.Instance.Show
                    (Data.GetLang(1126) + 
					Data.GetLang(40025)+Data.GetLang(1003)+campaign+Data.GetLang(1127)+Data.GetLang(1003)+sub+Data.GetLang(1128)+Data.GetLang(1129)+"！",100);
                break;
            case MissionType.Emergency:
                CommonMessageBoxController.Instance.Show
                    (Data.GetLang(1126) +
					Data.GetLang (40027) + Data.GetLang(1003) + campaign + Data.GetLang(1127) + Data.GetLang(1003) + sub + Data.GetLang(1128) + Data.GetLang(1129) + "！", 100);
                break;
            case MissionType.Night:
                CommonMessageBoxController.Instance.Show
                   (Data.GetLang(1126) + 
					Data.GetLang(40029) + Data.GetLang(1003) + campaign + Data.GetLang(1127) + Data.GetLang(1003) + sub + Data.GetLang(1128) + Data.GetLang(1129) + "！", 100);
                break;
            case MissionType.simulation:
                // Simulation groups other than 1–3 show nothing.
                if (campaign==1)
                {
                    CommonMessageBoxController.Instance.Show("通关模拟作战经验特训第"+sub+"节解锁！", 100);
                }
                else if (campaign==2)
                {
                    CommonMessageBoxController.Instance.Show("通关模拟作战强化练习第"+sub+"节解锁！", 100);
                }
                else if (campaign==3)
                {
                    CommonMessageBoxController.Instance.Show("通关模拟作战资料采样第"+sub+"节解锁！", 100);
                }
                break;
        }
        
    }
    #endregion

	/// <summary>
	/// Replaces background 1's sprite while a night mission is in progress.
	/// </summary>
	public Sprite spriteNightMissioning;

	/// <summary>
	/// Confirm-box callback that opens Deployment for the mission already in progress.
	/// </summary>
	public void GotoDeployment(){
		GameData.currentSelectedMissionInfo = GameData.missionAction.missionInfo;
		CommonController.GotoScene("Deployment");
	}

    /// <summary>
    /// Set only by UpdateData when MSC is passed; used by OnPointerClick for non-simulation tabs.
    /// </summary>
    private MissionSelectionController parent;
}
