/*
 * Drives the deployment screen's team panel, which selects a team for a spot, shows its five
 * members and combat points, and sends supply and reinforcement requests. DeploymentController's
 * static events call ShowTeamDetails, OnClickTeam and SupplyAllEvent; the fields
 * currentSelectedSpot, currentSelectedSpotAction and currentSelectedTeamId are set there, then
 * read by the button handler and by the server reply callbacks. The reply callbacks read those
 * fields when the reply arrives, not when the request was sent. Batch supply fills a queue, and
 * AutoSupply sends one request per successful reply until the queue is empty.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using GF.Battle;

public class DeploymentTeamInfoController : _tBaseUIInstance<DeploymentTeamInfoController> {

    public Text textTotalPoint;
    public Text textNightPoint;

    public GameObject goDeployButton;
    public GameObject goLeaveButton;
    public GameObject goTeamLabel;

    public GameObject goMain;

    public Button buttonSupply;

    public DeploymentSpotController currentSelectedSpot;
    public SpotAction currentSelectedSpotAction;
    public int currentSelectedTeamId;

    public List<CommonCharacterLabelControler> listCharacterInfoController = new List<CommonCharacterLabelControler>();
    public List<CommonTeamLabelController> listTeamLabelController = new List<CommonTeamLabelController>();

    /// <summary>
    /// Manpower cost set by ReinforceTeam and subtracted in RequestReinforceHandle, so it must keep
    /// its value between the request and the reply.
    /// </summary>
    private int costMp;

    public DeploymentFriendlyTeamController friendTeamController;

    /// <summary>
    /// These look up their element through uiHolder by path on every access.
    /// </summary>
    Text txMissionFixHint { get { return uiHolder.GetUIElement<Text>("txMissionFixHint"); } }
    Transform holderTeamLabel { get { return uiHolder.GetUIElement<Transform>("TeamLabelScroller/Team"); } }
    Transform holderCharacterLabel { get { return uiHolder.GetUIElement<Transform>("CharacterLabelHolder"); } }

    //--------------------------初始化、开启/关闭事件----------------------//
    protected override void InitUIElements() {
        // Label index i is clicked with id i+1, so team ids are 1-based while the list is 0-based;
        // the second argument is true for labels beyond the user's maxTeam.
        for (int i = 0; i < Data.GetMaxTeam(); i++) {
            listTeamLabelController.Add(Prefab.CreateTeamLabel(i, GameData.userInfo.maxTeam < i + 1, holderTeamLabel));
            listTeamLabelController[i].button.AddOnClick(OnClickTeamLabel, i + 1, AudioUI.UI_selete_2);
        }
        // Five fixed member slots, and slot i shows the gun at location i+1.
        for (int i = 0; i < 5; i++) {
            listCharacterInfoController.Add(Prefab.CreateCharacterLabel(holderCharacterLabel));
            listCharacterInfoController[i].button.AddOnClick(OnClickCharacterLabel, i + 1, AudioUI.UI_default);
        }
        
    }

    public void OnClickCharacterLabel(int id) {
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
            CommonController.MessageBox("模拟作战无需修复");
            return;
        }

        // The click id is the 1-based location, so slot 0 looks for location 1.
        Gun gun = GameData.dictTeam[currentSelectedTeamId].Find(g => g.location == id);
        if (gun != null) {

            //需要先判断血量
            if (gun.life == gun.maxLife) {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.当前角色未受伤不需要修_86));
                return;
            }

            if (!CheckCanMissionFix()) {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.小队必须在可部署的点上_87));
                return;
            }

            Prefab.CreateReinforcementBox(gun, transform);
        }
    }

    /// <summary>
    /// Returns false in simulation and true during the deployment phase. Otherwise it returns true
    /// when the team has no spot action or its spot passes CanDeploy.
    /// </summary>
    private bool CheckCanMissionFix() {
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
            return false;
        }
        if (DeploymentController.isDeplyment) {
            return true;
        }
        SpotAction spot = GameData.listSpotAction.Find(sa => sa.friendlyTeamId == currentSelectedTeamId);
        // && binds tighter than ||, so this reads (spot found and deployable) or (no spot found).
        if (spot != null && DeploymentController.CanDeploy(spot) || spot == null) {
            return true;
        }
        return false;
    }


    public override void Awake() {
        base.Awake();

        DeploymentController.ShowTeamInfoEvent += ShowTeamDetails;
        DeploymentController.DeployTeamEvent += OnClickTeam;
        DeploymentController.SupplyAllEvent += SupplyAllEvent;
        // The panel starts inactive, but the handlers above are already subscribed.
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Spot actions waiting for supply, sent one per successful reply by AutoSupply.
    /// </summary>
    Queue<SpotAction> queueTeamToSupply = new Queue<SpotAction>();
    // 我方批量补给
    void SupplyAllEvent() {
        if (GameData.missionResult != null) {
            return;
        }
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
            return;
        }
        var needAmmoSum = 0;
        var needMreSum = 0;
        // Per-spot need is written into the needAmmo/needMre fields, reset for each spot, and
        // added to the totals. For example, guns at 4/10 and 10/10 ammo give needAmmo 6.
        foreach (DeploymentSpotController spot in _tBaseUIInstance<DeploymentController>.Instance.listSpot) {
            needAmmo = 0;
            needMre = 0;
            if (DeploymentController.CanSupply(spot)) {
                List<Gun> guns = GameData.listGun.FindAll(g => g.teamId == spot.spotAction.friendlyTeamId);
                foreach (Gun gun in guns) {
                    needAmmo += gun.maxAmmo - gun.fakeAmmo;
                    needMre += gun.maxMre - gun.fakeMre;
                }

                needAmmoSum += needAmmo;
                needMreSum += needMre;

                // Spots that need nothing count toward the totals as zero and are not queued.
                if (needMre == 0 && needAmmo == 0) {
                    continue;
                }

                NDebug.Log("请求补给点" + spot.spotInfo.id + "归属" + spot.belong + "梯队" + spot.spotAction.friendlyTeamId);

                queueTeamToSupply.Enqueue(spot.spotAction);
            }
        }
        // The check uses the combined need of all spots. If spots need 30 and 40 ammo and the user
        // holds 60, then 70 > 60, so no request is sent and the queue is cleared.
        if (needMreSum > GameData.userInfo.mre || needAmmoSum > GameData.userInfo.ammo) {
            CommonController.MessageBox(Data.GetLang(100052));
            queueTeamToSupply.Clear();
            return;
        } else {
            AutoSupply();
        }
    }
    /// <summary>
    /// Sets the selection that RequestSupply and its reply read. If a reply fails the check, the
    /// rest stays queued until the next batch.
    /// </summary>
    void AutoSupply() {
        if (queueTeamToSupply.Count > 0) {
            currentSelectedSpotAction = queueTeamToSupply.Dequeue();
            currentSelectedTeamId = currentSelectedSpotAction.friendlyTeamId;
            RequestSupply();
        }
    }

    private void OnClickTeam(DeploymentSpotController spot) {
        currentSelectedSpot = spot;
        // An empty spot shows the deploy button and the team labels, and an occupied spot shows
        // leave. Supply stays disabled from this path.
        goDeployButton.SetActive(spot.currentTeam == null);
        goLeaveButton.SetActive(spot.currentTeam != null);
        goTeamLabel.SetActive(spot.currentTeam == null);
        buttonSupply.interactable = false;
        if (spot.currentTeam != null) {
            currentSelectedTeamId = spot.currentTeam.teamId;
        }


        int labelCount = 0;
        foreach (CommonTeamLabelController label in listTeamLabelController) {
            label.gameObject.SetActive(false);
        }

        if (spot.currentTeam == null) {

            bool hasTeamExist = false;
            // Team i is offered only if it has at least one gun, every gun is normal with life >
            // 0, and no friendly team on the map has id i. A team of five with one gun at life 0
            // is hidden.
            for (int i = 1; i <= GameData.userInfo.maxTeam; i++) {
                if (GameData.listGun.FindAll(g => g.teamId == i).Count > 0
                    && GameData.listGun.FindAll(g => g.teamId == i).Count == GameData.listGun.FindAll(g => g.teamId == i && g.status == GunStatus.normal && g.life > 0).Count
                    && _tBaseUIInstance<DeploymentController>.Instance.listSpot.Find(sp => sp.currentTeam != null && sp.currentTeam is DeploymentFriendlyTeamController && sp.currentTeam.teamId == i) == null) {

                    // Label index i-1 is bound to team i, which OnClickTeamLabel relies on.
                    listTeamLabelController[i - 1].teamId = i;
                    listTeamLabelController[i - 1].gameObject.SetActive(true);
                    hasTeamExist = true;

                    labelCount++;
                }
            }
            // When no team is eligible, the method returns before goMain is shown.
            if (!hasTeamExist) {
                CommonController.MessageBox(Data.GetLang(100046));
                return;
            }


            // Preselects the first visible label so a team is always chosen when the panel opens.
            foreach (CommonTeamLabelController label in listTeamLabelController) {
                if (label.gameObject.activeSelf) {
                    OnClickTeamLabel(label.teamId);
                    label.OnClick();
                    break;
                }
            }
        } else {
            for (int i = 0; i < 5; i++) {
                // Slots whose location has no gun get null.
                listCharacterInfoController[i].gun = GameData.listGun.Find(g => g.teamId == spot.currentTeam.teamId && g.location == i + 1);
                listCharacterInfoController[i].UpdateInfo();
            }

            UpdatePoint(spot.currentTeam.teamId);

            // 我方小队被点击
            friendTeamController = _tBaseUIInstance<DeploymentController>.Instance.playerTeams.Find(team => team.teamId == spot.currentTeam.teamId);
        }


        goMain.SetActive(true);
        // The repair hint is shown only when CheckCanMissionFix allows repairs here.
        txMissionFixHint.gameObject.SetActive(CheckCanMissionFix());
    }

    /// <summary>
    /// id is the 1-based label number. UpdatePoint gets id directly, which matches the team id
    /// because OnClickTeam binds label i-1 to team i.
    /// </summary>
    public void OnClickTeamLabel(int id) {

        CommonAudioController.PlayUI(AudioUI.UI_selete);

        currentSelectedTeamId = listTeamLabelController[id - 1].teamId;

        foreach (CommonTeamLabelController label in listTeamLabelController) {
            label.UpdateInfo();
        }
        listTeamLabelController[id - 1].UpdateInfo();

        for (int i = 0; i < 5; i++) {
            listCharacterInfoController[i].gun = GameData.listGun.Find(g => g.teamId == currentSelectedTeamId && g.location == i + 1);
            listCharacterInfoController[i].UpdateInfo();

            // Staggers the slot animations by 0.03 s each, from 0.03 s for slot 1 to 0.15 s for
            // slot 5.
            listCharacterInfoController[i].tweenPos1.delay = 0.03f * (i + 1);
            listCharacterInfoController[i].tweenPos2.delay = 0.03f * (i + 1);
            listCharacterInfoController[i].tweenPos3.delay = 0.03f * (i + 1);
            listCharacterInfoController[i].tweenFade.delay = 0.03f * (i + 1);

            listCharacterInfoController[i].tweenPos1.Play();
            listCharacterInfoController[i].tweenPos2.Play();
            listCharacterInfoController[i].tweenPos3.Play();
            listCharacterInfoController[i].tweenFade.Play();
        }

        UpdatePoint(id);
    }

    /// <summary>刷新指定的Label</summary>
    public void RefreshLabel() {
        if (friendTeamController != null) {
            friendTeamController.RefreshTeamInfo();
        }
    }

    /// <summary>
    /// Opened for a team already on the map. The supply button depends on CanSupply for the team's
    /// spot action, and leave is hidden in simulation.
    /// </summary>
    public void ShowTeamDetails(int teamId) {
        if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
            return;
        }
        currentSelectedTeamId = teamId;
        goTeamLabel.SetActive(false);
        // 我方小队被点击
        friendTeamController = _tBaseUIInstance<DeploymentController>.Instance.playerTeams.Find(team => team.teamId == teamId);
        currentSelectedSpotAction = GameData.listSpotAction.Find(sa => sa.friendlyTeamId == teamId);
        buttonSupply.interactable = DeploymentController.CanSupply(currentSelectedSpotAction)
            && !(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation);
        goLeaveButton.SetActive(!(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation));
        goDeployButton.SetActive(false);

        for (int i = 0; i < 5; i++) {
            listCharacterInfoController[i].gun = GameData.listGun.Find(g => g.teamId == teamId && g.location == i + 1);
            listCharacterInfoController[i].UpdateInfo();
        }
        UpdatePoint(teamId);
        goMain.SetActive(true);
        txMissionFixHint.gameObject.SetActive(CheckCanMissionFix());
    }

    /// <summary>
    /// Sums each member's GetPoint for the total, and GetPoint with its third argument true for the
    /// night value.
    /// </summary>
    private void UpdatePoint(int id) {
        int totalPoint = 0;
        int nightPoint = 0;
        List<Gun> listGun = GameData.listGun.FindAll(g => g.teamId == id);
        foreach (Gun gun in listGun) {
            nightPoint += gun.GetPoint(false, false, true);
            totalPoint += gun.GetPoint(false);
        }
        textTotalPoint.text = (totalPoint).ToString();
        textNightPoint.text = (nightPoint).ToString();
    }

    public void Hide() {
        goMain.SetActive(false);
    }

    /// <summary>
    /// Hide() runs after every case, so the panel closes even when a message or confirm box is
    /// raised.
    /// </summary>
    public void OnClickButton(string button) {
        CommonAudioController.PlayUI(AudioUI.UI_b_default);
        switch (button) {
            case "Close":
                Hide();
                break;
            case "Deploy":
                // The deployment phase places the team locally through events. Later, reinforcing
                // needs ap > 0 unless in simulation.
                if (DeploymentController.isDeplyment) {
                    DeploymentController.TriggerCreateTeamEvent(currentSelectedSpot, currentSelectedTeamId, Belong.friendly, false);
                    _tBaseUIInstance<DeploymentController>.Instance.ViewSummary();
                } else {
                    if (GameData.missionAction.ap > 0 || GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
                        ReinforceTeam();
                    } else {
                        CommonController.MessageBox(Data.GetLang(100040));
                    }
                }
                DeploymentController.TriggerRefreshUIEvent();
                break;
            case "Leave":
                if (DeploymentController.isDeplyment) {
                    // Team id 0 clears the spot during the deployment phase.
                    DeploymentController.TriggerCreateTeamEvent(currentSelectedSpot, 0, Belong.friendly, false);
                    _tBaseUIInstance<DeploymentController>.Instance.ViewSummary();
                    DeploymentController.TriggerRefreshUIEvent();
                } else if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.模拟训练不能主动撤离_89));
                } else {
                    // Leaving is refused when only one spot action holds a friendly team.
                    if (GameData.listSpotAction.FindAll(sa => sa.friendlyTeamId != 0).Count == 1) {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.当前梯队已经是战场上的_90));
                    } else {
                        var spot = GameData.listSpotAction.Find(sa => sa.friendlyTeamId == currentSelectedTeamId);
                        // Both branches ask for confirmation with different texts, and WithDraw
                        // runs as the confirm callback.
                        if (!DeploymentController.CanDeploy(spot)) {
                            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.不在我方指挥部或可用的_91), WithDraw);
                        } else {
                            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.确认要撤离吗_92), WithDraw);
                        }
                    }
                }
                break;
            case "Supply":
                if (CheckNeedAndCanSupply(currentSelectedTeamId)) {
                    RequestSupply();
                }
                break;
        }
        Hide();
    }

    /// <summary>
    /// Shared by SupplyAllEvent and CheckNeedAndCanSupply, each of which resets them before
    /// summing.
    /// </summary>
    private int needAmmo;
    private int needMre;

    /// <summary>
    /// Need is max minus fakeAmmo/fakeMre per gun. Zero need or simulation gives message 100050,
    /// and need above the user's stock gives 100051; both return false.
    /// </summary>
    private bool CheckNeedAndCanSupply(int teamId) {
        List<Gun> guns = GameData.listGun.FindAll(g => g.teamId == teamId);

        needAmmo = 0;
        needMre = 0;
        foreach (Gun gun in guns) {
            needAmmo += gun.maxAmmo - gun.fakeAmmo;
            needMre += gun.maxMre - gun.fakeMre;
        }

        if ((needMre == 0 && needAmmo == 0) || GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
            CommonController.MessageBox(Data.GetLang(100050));
            return false;
        } else {
            if (needMre > GameData.userInfo.mre || needAmmo > GameData.userInfo.ammo) {
                CommonController.MessageBox(Data.GetLang(100051));
                return false;
            }
        }


        return true;
    }

    /// <summary>
    /// Sends {"team_id": n} for currentSelectedTeamId, and the reply goes to RequestSupplyHandle.
    /// </summary>
    private void RequestSupply() {
        NDebug.Log("请求补给!!");
        StringBuilder json = new StringBuilder();
        JsonWriter jw = new JsonWriter(json);
        jw.WriteObjectStart();
        jw.WritePropertyName("team_id");
        jw.Write(currentSelectedTeamId);
        jw.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.SupplyTeam, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求补给_74), json, RequestSupplyHandle);
    }

    /// <summary>
    /// Only a reply passing CheckONE is applied. The need is recomputed from fakeMre/fakeAmmo at
    /// reply time and subtracted from the user's stock.
    /// </summary>
    private void RequestSupplyHandle(WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            int needMre = 0;
            int needAmmo = 0;

            List<Gun> guns = GameData.listGun.FindAll(g => g.teamId == currentSelectedTeamId);
            foreach (Gun gun in guns) {
                needMre += gun.maxMre - gun.fakeMre;
                needAmmo += gun.maxAmmo - gun.fakeAmmo;
                // Every member's mre and ammo is set to these fixed values.
                gun.mre = 10;
                gun.ammo = 5;
            }

            GameData.userInfo.mre -= needMre;
            GameData.userInfo.ammo -= needAmmo;

            // A LimitedSupply spot counts one more use, and the selection is cleared.
            if (currentSelectedSpotAction != null && currentSelectedSpotAction.spotInfo.type == SpotType.LimitedSupply) {
                currentSelectedSpotAction.hasSupplyTime++;
                currentSelectedSpotAction = null;
            }

            DeploymentController.TriggerRefreshUIEvent();
            // Continues the batch from SupplyAllEvent. With an empty queue, this does nothing.
            AutoSupply();
        }
    }

    /// <summary>
    /// Cost is twice the sum of gun.number. Five guns with number 5 cost 2 × 25 = 50, and
    /// simulation leaves the cost at 0.
    /// </summary>
    private void ReinforceTeam() {
        NDebug.Log("请求增援");
        costMp = 0;
        if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
            foreach (Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeamId)) {
                costMp += gun.number;
            }

            costMp *= 2;
            NDebug.Log(costMp);

            if (costMp > GameData.userInfo.mp && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.人力不足无法部署小队_93));
                return;
            }
        }

        StringBuilder json = new StringBuilder();
        JsonWriter jw = new JsonWriter(json);
        jw.WriteObjectStart();
        // Request body is {"spot_id": ..., "team_id": ...} for the selected spot and team.
        jw.WritePropertyName("spot_id");
        jw.Write(currentSelectedSpot.spotAction.spotInfo.id);
        jw.WritePropertyName("team_id");
        jw.Write(currentSelectedTeamId);
        jw.WriteObjectEnd();
        NDebug.Log(json.ToString());

        ConnectionController.CreateConnection(RequestUrls.ReinforceTeam, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求增援_75), json, RequestReinforceHandle);
    }

    private void RequestReinforceHandle(WWW www) {
        NDebug.Log(www.text);
        NDebug.Log("接收增援数据");
        // An error reply (the server refused the reinforcement) changes nothing here.
        if (www.text.StartsWith("error:")) {
            return;
        }

        // Manpower is deducted only when the reply accepts it, using the cost stored when the
        // request was sent.
        GameData.userInfo.mp -= costMp;

        // Binds the team to the spot action whose spot id matches the selected spot, then spends
        // one ap.
        GameData.listSpotAction.Find(sa => sa.spotInfo.id == currentSelectedSpot.spotAction.spotInfo.id).friendlyTeamId = currentSelectedTeamId;
        GameData.listGun.Find(g => g.teamId == currentSelectedTeamId).UpdateStatus();
        GameData.missionAction.ap--;
        DeploymentController.TriggerCreateTeamEvent(currentSelectedSpot, currentSelectedTeamId, Belong.friendly, false);
        DeploymentController.TriggerRefreshUIEvent();


        foreach (Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeamId)) {
            gun.UpdateStatus();
        }
        // With autoSupply on, this raises the supply-all event, which comes back into
        // SupplyAllEvent and may queue the new team.
        if (ConfigData.autoSupply) {
            DeploymentController.TriggerSupplyAllEvent();
        }

        // Only night maps use the decoded reply, to re-read spots and enemies and drop unused
        // enemies.
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);

        if (GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
            _tBaseUIInstance<DeploymentController>.Instance.AnalysisSpotAndEnemy(jsonData, false, false);
            _tBaseUIInstance<DeploymentController>.Instance.DeleteUnUseEnemys();
        }
        _tBaseUIInstance<DeploymentController>.Instance.ViewSummary();
        _tBaseUIInstance<DeploymentController>.Instance.CheckOnePoint();
    }

    /// <summary>
    /// Withdraws whatever team is selected when the confirm box is accepted.
    /// </summary>
    private void WithDraw() {
        DeploymentController.TriggerWithdrawTeamEvent(currentSelectedTeamId);
    }
}
