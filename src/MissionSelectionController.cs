/*
 * Runs the mission selection screen. InitUIElements wires the buttons and indexes
 * GameData.listMissionInfo by type, campaign and sub. Init, called from Start, creates the
 * operation bars and campaign buttons and restores the previous mode. Each tab, mode or campaign
 * handler first sets currentMissionType, currentSelectedCampaignId or currentSelectedSimCoinTypeId
 * and then calls UpdateCampaignData. UpdateCampaignData destroys the old mission bars and has
 * CreateMissionBar build new ones from those fields. Starting or aborting an operation stores the
 * chosen ids in fields, sends a JSON request, and the response handler reads those same fields to
 * update the matching operation bar, GameData.listOperationAction and the team's guns.
 */
using UnityEngine.UI;
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Text;
using GF.Battle;
using LitJson;
using System.Linq;

/// <summary>
/// The bar controllers this class creates receive it as parentController or as an UpdateData
/// argument, so they can read the public selection fields below.
/// </summary>
public class MissionSelectionController : _tBaseUIInstance<MissionSelectionController> {

    public delegate void GuideAction();


    /// <summary>
    /// Holds the mission bars now on screen. Every UpdateCampaignData call destroys and clears
    /// them. Simulator bars are added too, so SimulatorSelectionMissionBarController must convert
    /// to this element type.
    /// </summary>
    public List<MissionSelectionMissionBarController> listMissionBar;
    /// <summary>
    /// Init appends four bars with ids 1 to 4. UpdateCampaignData indexes positions 0 to 3, and the
    /// operation handlers find a bar by its operationInfo.id.
    /// </summary>
    public List<MissionSelectionOperationBarController> listOperationBar;
    /// <summary>
    /// Init adds one button per campaign id starting at 0, and
    /// listCampaignBar[currentSelectedCampaignId] is then clicked. This relies on each button's
    /// position in the list matching its campaign id.
    /// </summary>
    public List<MissionSelectionCampaignSelectButtonController> listCampaignBar;
    /// <summary>
    /// Init rebuilds this list with one fade per campaign button, each with a staggered delay.
    /// ShowCampaign plays every fade in it.
    /// </summary>
    public List<TweenFade> listTweenCampaignFade;
    public List<TweenPlay> listTweenPlay;
    public Transform missionToggleGroup;
    public Transform simToggleGroup;
    /// <summary>
    /// One background per simulator coin type, at index type - 1. After each simulator switch only
    /// the selected type's background is active.
    /// </summary>
    public GameObject[] arrGobjSimBG;
    /// <summary>
    /// listToggle positions map to simulator coin types as type - 1, in the same way as
    /// arrGobjSimBG.
    /// </summary>
    public CommonToggleGroupController togglegroupSimCampaign;

    public GameObject goCombatMisson;
    public GameObject goOperationMisson;
    public GameObject goSimBattle;
    public GameObject goMissionInfo;
    public GameObject goNormalCampaignSelect;
    public GameObject goSimCampaignSelect;

    public GridLayoutGroup gridBattleSelect;


    public GameObject AccessMissonsub;
    public GridLayoutGroup gridAccessMisson;
    public TweenFade animeAccessshow;

    public ExText txExpTitle { get { return uiHolder.GetUIElement<ExText>("MissionInfo/UI/Main/Condition/NormalNote/EXPTitle"); } }
    public ExText txActTitle { get { return uiHolder.GetUIElement<ExText>("MissionInfo/UI/Main/Condition/NormalNote/OperationalEffectivenessTitle"); } }
    public override void InitExTextElement() {
        base.InitExTextElement();
    }

    public Transform missionBarHolder;
    public Transform missionSimBarHolder;
    public TweenPosition tweenIntroduceSimP;
    public TweenPosition tweenIntroduceCombatP;
    public TweenFade tweenIntroduceSimF;
    public TweenFade tweenIntroduceCombatF;
    public TweenFade tweenMissionBarFade;
    public TweenFade tweenSimBarFade;
    public GameObject BlockChick;

    public Transform operationBarHolder;
    public Transform campaignBarHolder;

    /// <summary>
    /// Set by StartOperation and AbortOperation and read back in the response handlers to find the
    /// operation bar.
    /// </summary>
    public int currentSelectedOperationInfoId;
    public int currentSelectedTeamId;
    /// <summary>
    /// Selected simulator type, used in the range 1 to 4. Type 3 also shows the coin object, and
    /// type 4 opens the defense trial panel instead of building mission bars.
    /// </summary>
    public int currentSelectedSimCoinTypeId = 1;
    /// <summary>
    /// Index of type, then campaign, then sub, to MissionInfo. When two infos share all three keys,
    /// only the first one is kept.
    /// </summary>
    public Dictionary<MissionType, Dictionary<int, Dictionary<int, MissionInfo>>> allinfos = new Dictionary<MissionType, Dictionary<int, Dictionary<int, MissionInfo>>>();
    public MissionSelectionIntroduceController introduceController;
    public MissionSelectionOperationTeamInfoController teamInfo;
    public MissionSelectionMissionDetailController MSMDC;

    /// <summary>
    /// Static, so the chosen campaign survives the screen being destroyed and reopened. It starts
    /// at 1.
    /// </summary>
    static private int _currentSelectedCampaignId = 1;
    static public int currentSelectedCampaignId {
        get {
            return _currentSelectedCampaignId;
        }
        set {
            _currentSelectedCampaignId = value;
        }
    }

    /// <summary>
    /// Found under the EchelonSelection child on first access and cached after that. The three
    /// toggle properties below follow the same pattern.
    /// </summary>
    private MissionSelectionEchelonController _echelonSelectController;
    public MissionSelectionEchelonController echelonSelectController {
        get {
            if (_echelonSelectController == null) {
                _echelonSelectController = transform.FindChild("EchelonSelection").GetComponent<MissionSelectionEchelonController>();
            }
            return _echelonSelectController;
        }
    }

    private ExToggle _extoggleCombat;
    public ExToggle extoggleCombat {
        get {
            if (_extoggleCombat == null) {
                _extoggleCombat = transform.FindChild("SecondaryMenu/ToggleGroup/CombatSelection").GetComponent<ExToggle>();
            }
            return _extoggleCombat;
        }
    }

    private ExToggle _extoggleOperation;
    public ExToggle extoggleOperation {
        get {
            if (_extoggleOperation == null) {
                _extoggleOperation = transform.FindChild("SecondaryMenu/ToggleGroup/OperationSelection").GetComponent<ExToggle>();
            }
            return _extoggleOperation;
        }
    }

    private ExToggle _extoggleSimCambat;
    public ExToggle extoggleSimCambat {
        get {
            if (_extoggleSimCambat == null) {
                _extoggleSimCambat = transform.FindChild("SecondaryMenu/ToggleGroup/SimCombatSelection").GetComponent<ExToggle>();
            }
            return _extoggleSimCambat;
        }
    }

    public GameObject goSim;

    public GameObject coin;
    /// <summary>
    /// Lets the first UpdateCampaignData call run even when passed 0. After that, a call with 0
    /// returns at once.
    /// </summary>
    private bool isFirstUpdate = true;
    /// <summary>
    /// Null until the first rebuild records the layout positions. After that, offsets are applied
    /// to these saved values and not to the current positions.
    /// </summary>
    private Vector3? missionToggleBasePos;
    private Vector3? simToggleBasePos;
    private Vector3? campaignBarBasePos;

    /// <summary>
    /// Static one-shot request to open the simulator tab. Init reads it and clears it.
    /// </summary>
    static public bool jumpToSimultorDeploy;

    private MissionType _currentMissionType;
    public MissionType currentMissionType {
        get {
            return _currentMissionType;
        }
        set {
            _currentMissionType = value;
        }
    }
    /// <summary>
    /// Kept in step with currentMissionType: Night mode uses MapSpecialType.Night and the other
    /// combat modes use Normal.
    /// </summary>
    public MapSpecialType currentSpecialType = MapSpecialType.Normal;

    /// <summary>
    /// Callback for the next rebuild: UpdateCampaignData invokes it once at the end and then sets
    /// it to null.
    /// </summary>
    public GuideAction guideAction;
    public Action guideAction2;
    public string guidePath;

    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/Return"); } }
    public ExButton btnCombat { get { return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/CombatSelection"); } }
    public ExButton btnOperation { get { return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/OperationSelection"); } }
    public ExButton btnSimCombat { get { return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/SimCombatSelection"); } }
    public ExButton btnSpecialOPSS { get { return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/SpecialOPSSelection"); } }
    public Button btnIntroduce { get { return uiHolder.GetUIElement<Button>("Combat/Introduce"); } }
    public Button btnNormal_Urgency { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Normal/ChooseUrgency"); } }
    public Button btnNormal_Night { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Normal/ChooseNight"); } }
    public Button btnUrgency_Normal { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Urgency/ChooseNormal"); } }
    public Button btnUrgency_Night { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Urgency/ChooseNight"); } }
    public Button btnNight_Normal { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Night/ChooseNormal"); } }
    public Button btnNight_Urgency { get { return uiHolder.GetUIElement<Button>("Combat/Introduce/Night/ChooseUrgency"); } }

    public Button btnCoin4 { get { return uiHolder.GetUIElement<Button>("Sub/SimCampaign/ToggleGroup/Coin 4"); } }
    public Button btnBuyBP { get { return uiHolder.GetUIElement<Button>("SimCombat/Introduce/Manual"); } }

    protected override void InitUIElements() {
        // When the DefenseTrial function switch is off, the fourth coin button is hidden. When it
        // is on but not unlocked, the button stays visible but disabled, and OnClickSimCampaign
        // explains the unlock requirement.
        if (!GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.DefenseTrial)) {
            btnCoin4.gameObject.SetActive(false);
        }
        else if (!Data.DefenseTrialUnlocked()) {
            btnCoin4.GetComponent<ExToggle>().SwitchDisable(true);
        }

        btnCombat.AddOnClick(SwitchToCombatMission, this.btnCombat.gameObject, AudioUI.UI_selete);
        btnOperation.AddOnClick(SwitchToOperationMisson, this.btnOperation.gameObject, AudioUI.UI_selete);
        btnSimCombat.AddOnClick(SwitchToSimBattle, this.btnSimCombat.gameObject, AudioUI.UI_selete);
        btnSpecialOPSS.AddOnClick(SwitchToSpecialOPS, this.btnSpecialOPSS.gameObject, AudioUI.UI_selete);

        // The introduce panel has two buttons per target mode, and each one jumps straight to the
        // mode its name ends with.
        btnUrgency_Normal.onClick.AddListener(SwitchNormal);
        btnNight_Normal.onClick.AddListener(SwitchNormal);
        btnNight_Urgency.onClick.AddListener(SwitchUrgency);
        btnNormal_Urgency.onClick.AddListener(SwitchUrgency);
        btnNormal_Night.onClick.AddListener(SwitchNight);
        btnUrgency_Night.onClick.AddListener(SwitchNight);

        // A click on the introduce area itself cycles normal to emergency to night and back to
        // normal, through LoopSwitch.
        btnIntroduce.onClick.AddListener(LoopSwitch);
        btnBuyBP.onClick.AddListener(GotoBuyBP);

        // The Special OPS button shows only while OPS is open. Its sprite is replaced by a texture
        // named in OPSConfig, and if that texture fails to load the default sprite stays.
        btnSpecialOPSS.gameObject.SetActive(SpecialOPSController.OPSOpen());
        if (SpecialOPSController.OPSOpen()) {
            Texture2D tex2d = (ResManager.GetObjectByPath("Pics/Icons/OPS/" + OPSConfig.Instance.MissionSelectionTex, ".png")) as Texture2D;
            if (tex2d != null) {
                btnSpecialOPSS.image.sprite = Sprite.Create(tex2d, new Rect(0, 0, tex2d.width, tex2d.height), new Vector2(tex2d.width / 2, tex2d.height / 2));
            }
        }

        // Rebuilt from scratch on each call. The ContainsKey checks create each nested level on
        // demand and skip later duplicates. For example, a second info with type normal, campaign
        // 2 and sub 3 is ignored.
        allinfos.Clear();
        foreach (MissionInfo mi in GameData.listMissionInfo) {
            if (!allinfos.ContainsKey(mi.missionType)) {
                allinfos.Add(mi.missionType, new Dictionary<int, Dictionary<int, MissionInfo>>());
            }
            if (!allinfos[mi.missionType].ContainsKey(mi.campaign)) {
                allinfos[mi.missionType].Add(mi.campaign, new Dictionary<int, MissionInfo>());
            }
            if (!allinfos[mi.missionType][mi.campaign].ContainsKey(mi.sub)) {
                allinfos[mi.missionType][mi.campaign].Add(mi.sub, mi);
            }
        }

        NDebug.Log(allinfos.Keys.Count);
    }

    void Start() {
        Init();
    }
    void Init() {
        // Refreshes the mall goods list first when Data reports that it is stale.
        if(Data.NeedsRefreshGoodList())
            MallGoodResController.Instance.RefreshMallGood();

        btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);

        // When a mission action is pending, the screen reopens on that mission's campaign and
        // type. For Activity missions the campaign falls back to 1, and the switch further down
        // maps the mode to normal.
        if (GameData.missionAction != null) {
            currentSelectedCampaignId = GameData.missionAction.missionInfo.campaign;
            currentMissionType = GameData.missionAction.missionInfo.missionType;
            if (currentMissionType == MissionType.Activity) {
                currentSelectedCampaignId = 1;
            }
        }
        // Always four operation bars, with ids 1 to 4, because UpdateCampaignData updates exactly
        // four.
        for (int i = 0; i < 4; i++) {
            var go = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/OperationBar", ".prefab")).GetComponent<MissionSelectionOperationBarController>();
            go.parentController = this;
            go.transform.SetParent(operationBarHolder, false);
            go.id = i + 1;
            listOperationBar.Add(go);
        }

        // The highest campaign among normal missions with sub 1 decides how many campaign buttons
        // are built, from id 0 to that id inclusive. For example, if such missions exist for
        // campaigns 1 to 8, nine buttons are created for ids 0 to 8.
        var max_campaign_id = 0;
        for (int i = 0; i < GameData.listMissionInfo.Count; i++) {
            var mission = GameData.listMissionInfo[i];
            if (mission.missionType == MissionType.normal && mission.sub == 1) {
                max_campaign_id = Mathf.Max(max_campaign_id, mission.campaign);
            }
        }
        listTweenCampaignFade.Clear();
        for (int i = 0; i <= max_campaign_id; i++) {
            var campaign_button = Prefab.CreateCampaignButton(i, campaignBarHolder, OnClickCampaign, listCampaignBar);
            // A button is locked when GameData.listMission has no non-simulation entry for that
            // campaign.
            bool has_mission_in_campaign = GameData.listMission.Exists(m => { return m.missionInfo.campaign == i && m.missionInfo.missionType != MissionType.simulation; });
            if (!has_mission_in_campaign) {
                campaign_button.SetButtonIsLock();
            }
            listCampaignBar.Add(campaign_button);
            var fade = campaign_button.GetComponentInChildren<TweenFade>();
            // Staggers the entry fades by 0.1 per button, so button 5 starts 0.5 after button 0.
            fade.delay = i * 0.1f;
            listTweenCampaignFade.Add(fade);
        }


        // Simulates a click on the saved campaign's button. This runs before the mode switch below
        // adjusts currentMissionType.
        listCampaignBar[currentSelectedCampaignId].OnClick();


        // The true argument also collects tweens on inactive children, so SwitchToSimBattle can
        // replay all of them later.
        TweenPlay[] temp = transform.FindChild("Sub/SimCampaign").GetComponentsInChildren<TweenPlay>(true);
        listTweenPlay = new List<TweenPlay>(temp);

        // An external jump into the simulator: the flag is cleared first, the coin type is taken
        // from the simulator helper, the simulator panels are shown, and then the normal simulator
        // switch runs.
        if (jumpToSimultorDeploy) {
            jumpToSimultorDeploy = false;
            currentSelectedSimCoinTypeId = (int)BattleSimulatorDataHelper.Instance.simulatorType;

            goSimCampaignSelect.SetActive(true);
            goNormalCampaignSelect.SetActive(false);

            goCombatMisson.SetActive(false);
            goSimBattle.SetActive(true);
            goOperationMisson.SetActive(false);
            currentMissionType = MissionType.simulation;

            SwitchToSimBattle(extoggleSimCambat.gameObject);
        }
        // A nonzero scene jump type picks a tab through SwitchToToggle, where 0 is combat, 1 is
        // operation and 2 is simulation. Otherwise the mode is restored from currentMissionType.
        if (CommonController.sceneJumpType != 0) {

            SwitchToToggle(CommonController.sceneJumpType);

        } else {
            switch (currentMissionType) {
                case MissionType.Activity:
                    currentSpecialType = MapSpecialType.Normal;
                    currentMissionType = MissionType.normal;
                    break;
                case MissionType.normal:
                    currentSpecialType = MapSpecialType.Normal;
                    currentMissionType = MissionType.normal;
                    break;
                case MissionType.Emergency:
                    currentSpecialType = MapSpecialType.Normal;
                    currentMissionType = MissionType.Emergency;
                    break;
                // This branch only switches the panels and the toggle appearance. It does not call
                // UpdateCampaignData or SwitchToSimBattle.
                case MissionType.simulation:

                    goSimCampaignSelect.SetActive(true);
                    goNormalCampaignSelect.SetActive(false);

                    goCombatMisson.SetActive(false);
                    goSimBattle.SetActive(true);
                    goOperationMisson.SetActive(false);

                    currentMissionType = MissionType.simulation;
                    extoggleSimCambat.UpdateGroupAppearance();

                    break;
                case MissionType.Night:
                    currentMissionType = MissionType.Night;
                    currentSpecialType = MapSpecialType.Night;
                    break;
                default:
                    break;
            }
        }

        // Below level 12 the simulator toggle is disabled. SwitchToSimBattle and SwitchToToggle
        // enforce the same threshold.
        if (GameData.userInfo.level < 12) {
            extoggleSimCambat.GetComponent<ExToggle>().SwitchDisable(true);
        }
    }

    /// <summary>
    /// Rebuilds the screen for the current mode and campaign. It destroys the old bars, counts the
    /// matching infos for each mode, builds the bars, refreshes the introduce panel and the four
    /// operation bars, repositions the toggle groups, plays the fades and runs any pending
    /// guideAction. The id argument matters only for the early return on 0.
    /// </summary>
    public void UpdateCampaignData(int id) {
        if (!isFirstUpdate) {
            if (id == 0) {
                return;
            }
        }
        isFirstUpdate = false;

        // Each bar is detached before Destroy because Unity destroys objects only at the end of
        // the frame. Detaching takes the bar out of the layout at once.
        foreach (var mb in listMissionBar) {
            mb.transform.SetParent(null);
            GameObject.Destroy(mb.gameObject);
        }
        listMissionBar.Clear();

        // Closed on every rebuild. CreateMissionBar reopens it only for simulator type 4.
        MissionSelectionDefenseTrialController.Close();

        // The combat counts filter by the selected campaign, while the simulator count filters by
        // duplicateType equal to the coin type. For example, if campaign 3 has six normal infos
        // and no emergency ones and Emergency is selected, the mode falls back to normal and six
        // bars are built.
        var countNormalAction = GameData.listMissionInfo.FindAll(mi => mi.campaign == currentSelectedCampaignId && mi.missionType == MissionType.normal && mi.specialType == MapSpecialType.Normal).Count;
        var countUrgency = GameData.listMissionInfo.FindAll(mi => mi.campaign == currentSelectedCampaignId && mi.missionType == MissionType.Emergency && mi.specialType == MapSpecialType.Normal).Count;
        var countNight = GameData.listMissionInfo.FindAll(mi => mi.campaign == currentSelectedCampaignId && mi.missionType == MissionType.Night && mi.specialType == MapSpecialType.Night).Count;
        var countSim = GameData.listMissionInfo.FindAll(mi => mi.duplicateType == currentSelectedSimCoinTypeId && mi.missionType == MissionType.simulation).Count;

        if (currentMissionType == MissionType.normal) {
            CreateMissionBar(countNormalAction);
        } else if (currentMissionType == MissionType.Emergency) {
            if (countUrgency == 0) {
                currentMissionType = MissionType.normal;
                CreateMissionBar(countNormalAction);
            } else {
                CreateMissionBar(countUrgency);
            }
        } else if (currentMissionType == MissionType.Night) {
            if (countNight == 0) {
                currentMissionType = MissionType.normal;
                CreateMissionBar(countNormalAction);
            } else {
                CreateMissionBar(countNight);
            }
        } else if (currentMissionType == MissionType.simulation) {
            CreateMissionBar(countSim);
        }

        // Passes the emergency and night counts to the introduce panel.
        introduceController.UpdateInfo(this, countUrgency, countNight);

        for (int i = 0; i < 4; i++) {
            listOperationBar[i].UpdateData(currentSelectedCampaignId);
        }

        animeAccessshow.Play();

        // Records the base positions on the first rebuild only, so the offsets applied below never
        // accumulate.
        if (missionToggleBasePos == null) {
            missionToggleBasePos = missionToggleGroup.localPosition;
            simToggleBasePos = simToggleGroup.localPosition;
            campaignBarBasePos = campaignBarHolder.localPosition;
        }

        // When the pending mission action is in this mode and campaign with a sub above 3, the
        // toggle group moves up 1000 units; otherwise it moves down 1000. The shift is relative to
        // the position recorded on the first rebuild, so repeated calls do not add up.
        if (GameData.missionAction != null && GameData.missionAction.missionInfo.missionType == currentMissionType &&
            GameData.missionAction.missionInfo.campaign == currentSelectedCampaignId && GameData.missionAction.missionInfo.sub > 3) {
            missionToggleGroup.localPosition = missionToggleBasePos.Value + new Vector3(0, 1000);
        } else {
            missionToggleGroup.localPosition = missionToggleBasePos.Value - new Vector3(0, 1000);
        }

        // Campaigns from 6 up scroll the campaign bar by 150 units per step past 5. For example,
        // campaign 8 adds 150 * 3 = 450. The shift is added to the position recorded on the first
        // rebuild, not to the current one.
        if (currentSelectedCampaignId >= 6) {
            campaignBarHolder.localPosition = campaignBarBasePos.Value + new Vector3(0f, 150f * (currentSelectedCampaignId - 5));
        }

        // The simulator toggle group is always placed 1000 units below its recorded base.
        simToggleGroup.localPosition = simToggleBasePos.Value - new Vector3(0, 1000);

        tweenMissionBarFade.Play();
        tweenSimBarFade.Play();
        if (guideAction != null) {
            guideAction();
            guideAction = null;
        }
    }

    /// <summary>
    /// Builds one bar for each sub from 1 to number, so subs are assumed to be numbered without
    /// gaps starting at 1. Each bar gets the player's Mission and its MissionInfo found by mode,
    /// sub and campaign. List.Find returns the default value when nothing matches. In simulator
    /// mode, duplicateType is matched instead of campaign.
    /// </summary>
    public void CreateMissionBar(int number) {
        if (currentMissionType != MissionType.simulation) {
            for (int i = 1; i <= number; i++) {
                var missionBar = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/MissionBar", ".prefab")).GetComponent<MissionSelectionMissionBarController>();
                missionBar.transform.SetParent(missionBarHolder, false);

                Mission curMission = GameData.listMission.Find(m => m.missionInfo.missionType == currentMissionType && m.missionInfo.sub == i && m.missionInfo.campaign == currentSelectedCampaignId);
                MissionInfo CurMissionInfo = GameData.listMissionInfo.Find(m => m.missionType == currentMissionType && m.sub == i && m.campaign == currentSelectedCampaignId);
                missionBar.UpdateData(curMission, currentMissionType, this, CurMissionInfo);
                listMissionBar.Add(missionBar);
            }
        } else {
            // The coin object is visible only for simulator type 3.
            coin.SetActive(currentSelectedSimCoinTypeId == 3);

            // Type 4 builds no bars and opens the defense trial panel instead.
            if (currentSelectedSimCoinTypeId != 4) {
                for (int i = 1; i <= number; i++) {
                    var missionBar = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/SimulatorMissionBar", ".prefab")).GetComponent<SimulatorSelectionMissionBarController>();
                    missionBar.transform.SetParent(missionSimBarHolder, false);

                    Mission curMission = GameData.listMission.Find(m => m.missionInfo.missionType == currentMissionType && m.missionInfo.sub == i && m.missionInfo.duplicateType == currentSelectedSimCoinTypeId);
                    MissionInfo CurMissionInfo = GameData.listMissionInfo.Find(m => m.missionType == currentMissionType && m.sub == i && m.duplicateType == currentSelectedSimCoinTypeId);
                    missionBar.UpdateData(curMission, currentMissionType, this);
                    listMissionBar.Add(missionBar);
                }

            } else {
                MissionSelectionDefenseTrialController.Open();
            }
        }

    }

    /// <summary>
    /// Plays every campaign button fade and turns off the BlockChick object.
    /// </summary>
    public void ShowCampaign() {
        foreach (var i in listTweenCampaignFade) {
            i.Play();
        }
        BlockChick.SetActive(false);
    }

    /// <summary>
    /// Starts the position and fade tweens of both introduce panels and makes sure their objects
    /// are active.
    /// </summary>
    public void ShowIntroduce() {
        tweenIntroduceSimP.Play();
        tweenIntroduceCombatP.Play();
        tweenIntroduceSimF.Play();
        tweenIntroduceCombatF.Play();
        tweenIntroduceSimP.gameObject.SetActive(true);
        tweenIntroduceCombatP.gameObject.SetActive(true);
    }

    /// <summary>
    /// A request for simulation below level 12 falls back to combat, and unknown types also go to
    /// combat.
    /// </summary>
    public void SwitchToToggle(int type) {
        if (type == 2 && GameData.userInfo.level < 12) {
            type = 0;
        }
        switch (type) {
            case 0:
                SwitchToCombatMission(extoggleCombat.gameObject);
                break;
            case 1:
                SwitchToOperationMisson(extoggleOperation.gameObject);
                break;
            case 2:
                SwitchToSimBattle(extoggleSimCambat.gameObject);
                // The sub jump type is clamped to a simulator type from 1 to 4. If that type is
                // not open today, the first open type from 1 to 4 is used. If none is open, the
                // clamped value is kept. For example, 7 clamps to 4, and if 4 is closed but 2 is
                // open, 2 is chosen.
                int j = Mathf.Clamp(CommonController.subJumpType, 1, 4);

                if(!BattleSimulatorDataHelper.Instance.DayOpened((SimulatorType)j)) {
                    for (int i = 1; i < 5; i++) {
                        if (BattleSimulatorDataHelper.Instance.DayOpened((SimulatorType)i)) {
                            j = i;
                            break;
                        }
                    }
                }
                OnClickSimCampaign(j, true);
                break;

            default:
                SwitchToCombatMission(extoggleCombat.gameObject);
                break;
        }
    }

    /// <summary>
    /// The operation tab does not rebuild mission bars. It only swaps panels and replays the access
    /// and campaign animations.
    /// </summary>
    public void SwitchToOperationMisson(GameObject button) {
        button.GetComponent<ExToggle>().UpdateGroupAppearance();
        goSimCampaignSelect.SetActive(false);
        goNormalCampaignSelect.SetActive(true);

        goCombatMisson.SetActive(false);
        goSimBattle.SetActive(false);
        goOperationMisson.SetActive(true);

        animeAccessshow.Play();
        ShowCampaign();
    }

    /// <summary>
    /// Level-gated with a localized message. For types 1 to 3, the toggle is disabled on days the
    /// type is closed. If the current type is closed, it moves up by one. For example, current type
    /// 1 on a closed day with type 2 open becomes 2. The type 4 toggle is not changed here.
    /// </summary>
    public void SwitchToSimBattle(GameObject button) {
        if (GameData.userInfo.level < 12) {
            CommonController.MessageBox(Data.GetLang(100021));
            return;
        }

        button.GetComponent<ExToggle>().UpdateGroupAppearance();

        for (int i = 1; i < 4; i++) {
            ExToggle toggle = togglegroupSimCampaign.listToggle[i - 1];

            if(!BattleSimulatorDataHelper.Instance.DayOpened((SimulatorType)i)) {
                toggle.SwitchDisable(true);

                if (currentSelectedSimCoinTypeId == i) currentSelectedSimCoinTypeId++;
            }
            else {
                toggle.SwitchDisable(false);
            }
        }

        goSimCampaignSelect.SetActive(true);
        goNormalCampaignSelect.SetActive(false);

        goCombatMisson.SetActive(false);
        goOperationMisson.SetActive(false);
        currentMissionType = MissionType.simulation;

        goSimBattle.SetActive(true);

        // The coin type is used as a 1-based index into both the toggles and the backgrounds.
        togglegroupSimCampaign.listToggle[currentSelectedSimCoinTypeId - 1].UpdateGroupAppearance();
        for (int i = 0, len = arrGobjSimBG.Length; i < len; ++i) {
            arrGobjSimBG[i].SetActive(false);
        }
        arrGobjSimBG[currentSelectedSimCoinTypeId - 1].SetActive(true);

        // Passes 1, a nonzero id, so the rebuild is never skipped.
        UpdateCampaignData(1);

        foreach (var item in listTweenPlay) {
            item.DoTween();
        }
    }

    /// <summary>
    /// The combat tab always resets the mode to normal before it rebuilds.
    /// </summary>
    public void SwitchToCombatMission(GameObject button) {
        button.GetComponent<ExToggle>().UpdateGroupAppearance();
        goSimCampaignSelect.SetActive(false);
        goNormalCampaignSelect.SetActive(true);

        goCombatMisson.SetActive(true);
        goSimBattle.SetActive(false);
        goOperationMisson.SetActive(false);
        currentMissionType = MissionType.normal;
        UpdateCampaignData(1);
        ShowCampaign();
    }

    /// <summary>
    /// Leaves this screen for the SpecialOPS scene, and the clicked button is not used.
    /// </summary>
    public void SwitchToSpecialOPS(GameObject button) {
        CommonController.GotoScene("SpecialOPS");
    }

    /// <summary>
    /// Cycles only among the three combat modes. In simulation mode nothing happens.
    /// </summary>
    public void LoopSwitch() {
        switch (currentMissionType) {
            case MissionType.normal:
                SwitchUrgency();
                break;
            case MissionType.Emergency:
                SwitchNight();
                break;
            case MissionType.Night:
                SwitchNormal();
                break;
        }
    }

    /// <summary>
    /// Each of these three switches plays the select sound, sets the matching mission type and
    /// special type, and rebuilds.
    /// </summary>
    public void SwitchNormal() {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        currentSpecialType = MapSpecialType.Normal;
        currentMissionType = MissionType.normal;
        UpdateCampaignData(1);
    }

    public void SwitchUrgency() {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        currentSpecialType = MapSpecialType.Normal;
        currentMissionType = MissionType.Emergency;
        UpdateCampaignData(1);
    }

    public void SwitchNight() {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        currentMissionType = MissionType.Night;
        currentSpecialType = MapSpecialType.Night;
        UpdateCampaignData(1);
    }

    /// <summary>
    /// Campaigns with no entry of any type in GameData.listMission are ignored. Init's lock check,
    /// by contrast, leaves out simulation missions.
    /// </summary>
    public void OnClickCampaign(int campaign) {
        if (GameData.listMission.Exists(m => { return m.missionInfo.campaign == campaign; })) {
            currentSelectedCampaignId = campaign;
            UpdateCampaignData(1);
        }
    }

    public void OnClickSimCampaign(int campaign) {
        OnClickSimCampaign(campaign, false);
    }

    /// <summary>
    /// Type 4 is refused until the defense trial is unlocked, with a message naming the mission
    /// that unlocks it. For a type that is closed today, a disabled toggle shows its own schedule
    /// message for types 1 to 3. Otherwise the selection resets to type 1 and SwitchToSimBattle
    /// runs again.
    /// </summary>
    public void OnClickSimCampaign(int campaign, bool switchToggle) {
        if(campaign == 4 && !Data.DefenseTrialUnlocked()) {
            string name = Data.DefenseTrialUnlockedMissionName();
            CommonController.MessageBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.通关解锁该模块_75), name));
            return;
        }

        if (!BattleSimulatorDataHelper.Instance.DayOpened((SimulatorType)campaign)) { //not open
            if (togglegroupSimCampaign.listToggle[campaign - 1].isDisable) {
                switch (campaign) {
                    case 1: CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.每周一四日开放_76)); break;
                    case 2: CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.每周二五日开放_77)); break;
                    case 3: CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.每周三六日开放_78)); break;
                }
            }
            else {
                currentSelectedSimCoinTypeId = 1;
                SwitchToSimBattle(extoggleSimCambat.gameObject);
            }
            return;
        }
        else if(campaign <= 4 && togglegroupSimCampaign.listToggle[campaign - 1].isDisable) {
            currentSelectedSimCoinTypeId = 1;
            SwitchToSimBattle(extoggleSimCambat.gameObject);
            return;
        }

        currentSelectedSimCoinTypeId = campaign;

        for (int i = 0, len = arrGobjSimBG.Length; i < len; ++i) {
            arrGobjSimBG[i].SetActive(false);
        }
        arrGobjSimBG[campaign - 1].SetActive(true);

        // When the change comes from code, switchToggle moves the toggle group to match, turning
        // on only the chosen type's toggle.
        if (switchToggle) {
            for (int i = 0, len = togglegroupSimCampaign.listToggle.Count; i < len; ++i) {
                togglegroupSimCampaign.listToggle[i].Switch(i == campaign - 1);
            }
        }

        UpdateCampaignData(1);
    }

    /// <summary>
    /// The ids are kept in fields because RequestStartOperationHandle reads them when the response
    /// arrives. A second start before that response would overwrite them.
    /// </summary>
    public void StartOperation(int operationInfoId, int teamId) {
        currentSelectedOperationInfoId = operationInfoId;
        currentSelectedTeamId = teamId;
        RequestStartOperation();
    }

    /// <summary>
    /// Sends a JSON object with team_id, operation_id and mission_id, where mission_id carries the
    /// selected campaign id.
    /// </summary>
    public void RequestStartOperation() {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("team_id");
        writer.Write(currentSelectedTeamId);
        writer.WritePropertyName("operation_id");
        writer.Write(currentSelectedOperationInfoId);
        writer.WritePropertyName("mission_id");
        writer.Write(currentSelectedCampaignId);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(
             RequestUrls.StartOperation,
             Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.开始行动_79),
             sb,
             RequestStartOperationHandle,
             null
             );
    }

    /// <summary>
    /// On success, the handler finds the bar whose operationInfo.id matches and registers a new
    /// OperationAction on it and in GameData. It refreshes each gun in the team and plays the start
    /// voice for guns with location 1. Finally it marks the bar inactive and refreshes the teams
    /// and the top resource display.
    /// </summary>
    public void RequestStartOperationHandle(WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            var operationBar = (listOperationBar.Find(bar => Equals(bar.operationInfo.id, currentSelectedOperationInfoId)));
            var oa = new OperationAction(currentSelectedTeamId, operationBar.operationInfo);
            operationBar.operationAction = oa;
            GameData.listOperationAction.Add(oa);

            foreach (var item in GameData.listGun.FindAll(g => g.teamId == oa.teamId)) {
                item.UpdateStatus();
                if (item.location == 1) {
                    CommonAudioController.PlayCharacterVoice(item.info.code, VoiceType._OPERATIONBEGIN_, true);
                }
            }
            operationBar.SetState(OperationStatus.inactive);
            teamInfo.UpdateAvailableTeam();

            CommonTopController.TriggerRefershResourceEvent();
        }
    }

    /// <summary>
    /// Stores the operation id for the response handler, which finds the bar by it.
    /// </summary>
    internal void AbortOperation(int operationInfoId) {
        currentSelectedOperationInfoId = operationInfoId;
        RequestAbortOperation();
    }

    private void RequestAbortOperation() {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        writer.WritePropertyName("operation_id");
        writer.Write(currentSelectedOperationInfoId);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(
             RequestUrls.AbortOperation,
             Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.结束行动_13),
             sb,
             RequestCancelOperationHandle,
             null
             );
    }
    /// <summary>
    /// The team's guns are looked up through operationBar.operationAction.teamId, so this has to
    /// happen before operationAction is set to null. The bar then returns to standby.
    /// </summary>
    private void RequestCancelOperationHandle(WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            var operationBar = (listOperationBar.Find(bar => Equals(bar.operationInfo.id, currentSelectedOperationInfoId)));
            operationBar.operationAction.CancelLocalNotification();
            GameData.listOperationAction.Remove(operationBar.operationAction);
            foreach (var item in GameData.listGun.FindAll(g => g.teamId == operationBar.operationAction.teamId)) {
                item.UpdateStatus();
            }

            operationBar.operationAction = null;
            operationBar.SetState(OperationStatus.standby);

            CommonTopController.TriggerRefershResourceEvent();

            teamInfo.UpdateAvailableTeam();
        }
    }


    /// <summary>
    /// Hands the chosen mission and type to the detail panel, and CloseChooseMissionType asks that
    /// same panel to cancel.
    /// </summary>
    public void DisplayMissionInfo(Mission mission, MissionType type) {
        MSMDC.InitData(mission, type);
    }

    public void CloseChooseMissionType() {
        MSMDC.OnClickCancel();
    }

    /// <summary>
    /// Opens the mall through MallController.JumpToMall with the argument 5.
    /// </summary>
    public void GotoBuyBP() {
        MallController.JumpToMall(5);
    }
}
