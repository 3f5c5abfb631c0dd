/*
 * Team-selection panel shared by two flows, chosen by selectionType. Init(AutoMissionInfo,
 * MissionType) sets mode 0, shows the mission's costs, experience, minimum point and duration, and
 * builds one slot label per required team. Init() sets mode 1 with four slots and shows the
 * trial's top and starting waves. ShowTeamInfo records which slot is being edited and opens the
 * team info panel, and DisplayTeamCaptain places a team in that slot. In mode 0, OnClickGotoBattle
 * checks resources and a full roster, then posts the teams to the server and applies the costs
 * locally on success. In mode 1, OnClickStartDefenseTrial hands the chosen team ids to the
 * defense-trial panel.
 */
using System.Collections.Generic;
using System.Linq;
using System.Text;
using GF;
using GF.Battle;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectionEchelonController : _tBaseUIElement<MissionSelectionEchelonController>
{
    /// <summary>
    /// One label per slot, in slot order; a currentTeamId of 0 marks an empty slot, which every
    /// count, lookup and request in this class skips.
    /// </summary>
    public List<MissionSelectionAutoMissionCharacterLableController> listCharacter = new List<MissionSelectionAutoMissionCharacterLableController>();

    private int autoMissionId;
    public int currentTeamMaxNum;
    public GameObject goTeaminfo;
    /// <summary>
    /// The slot being edited: set by ShowTeamInfo and matched against each label's currentPosition
    /// in DisplayTeamCaptain.
    /// </summary>
    public int currentSelectTeamPosition;

    public MissionType currentMissionType;

    private int currentSelectedTeamCount;

    public AutoMissionInfo currentAutoMissionInfo;

    /// <summary>
    /// 0 for the auto-mission flow and 1 for the defense-trial flow; ShowTeamInfo chooses its Show
    /// call by this value.
    /// </summary>
    private int selectionType;

    // Cancel
    public ExButton btnCancel
    {
        get { return uiHolder.GetUIElement<ExButton>("Main/Top/EchelonReturn"); }
    }

    private GameObject gobjAutoMissionRoot
    {
        get { return uiHolder.GetUIElement<GameObject>("Main/AutoMissionPart"); }
    }

    private GameObject gobjDefenseTrialRoot
    {
        get { return uiHolder.GetUIElement<GameObject>("Main/DefenseTrialPart"); }
    }

    private Text textExp
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition/Condition_EXP/EXP"); }
    }

    private Text textPoint
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_OperationalEffectiveness/OperationalEffectiveness");
        }
    }

    private Text textAmmo
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_Cost/textAmmo"); }
    }

    private Text textMre
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_Cost/textMRE"); }
    }

    private Text textMp
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_Cost/textPower"); }
    }

    private Text textPart
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_Cost/textPart"); }
    }

    private Text textTime
    {
        get { return uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition/Condition_MissionTime/MissionTime"); }
    }

    private Text textTopTrialWave
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Main/DefenseTrialPart/Wave/textData");
        }
    }

    private Text textTrialCheckPoint
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Main/DefenseTrialPart/CheckPoint/textData");
        }
    }

    private Button btnStartTrial
    {
        get
        {
            return uiHolder.GetUIElement<Button>("Main/DefenseTrialPart/StartMission");
        }
    }

    // Team Number
    private Text textTeamCount
    {
        get { return uiHolder.GetUIElement<Text>("Main/Echelons/Text"); }
    }

    // Description
    private Text textPointDesc
    {
        get
        {
            return
                uiHolder.GetUIElement<Text>("Main/AutoMissionPart/Condition_OperationalEffectiveness/TextDesc");
        }
    }

    private Transform transTeamFather
    {
        get { return uiHolder.GetUIElement<Transform>("Main/Echelons/TeamFather"); }
    }

    // 角色 栏位 预制件
    private GameObject prefabCharacterListLabel
    {
        get
        {
            return ResManager.GetObjectByPath("UGUIPrefabs/MissionSelection/AutoMissionCharacterListLabel") as GameObject;
        }
    }

    protected override void InitUIElements()
    {
        // The start-trial button is null-checked, so a layout without it only skips wiring the
        // listener.
        if (btnStartTrial != null)
        {
            btnStartTrial.onClick.AddListener(RegisterDelegate("OnClickStartDefenseTrial", false).Delegate_Void);
        }
    }

    public void Init(AutoMissionInfo autoMissionInfo, MissionType currentMissionType)
    {
        selectionType = 0;
        btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
        gobjAutoMissionRoot.SetActive(true);
        gobjDefenseTrialRoot.SetActive(false);
        this.currentMissionType = currentMissionType;
        if (currentMissionType == MissionType.Night)
        {
            textPointDesc.text = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.梯队最低夜战作战效能_84);
        }
        else
        {
            textPointDesc.text = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.梯队最低作战效能_85);
        }

        currentAutoMissionInfo = autoMissionInfo;
        autoMissionId = autoMissionInfo.missionId;
        base.gameObject.SetActive(true);
        currentTeamMaxNum = autoMissionInfo.teamCount;
        // Labels are appended to listCharacter; only OnClickCancel destroys them and empties the
        // list.
        InstantiateCharacterListLable(currentTeamMaxNum);
        textExp.text = autoMissionInfo.experience.ToString();
        textPoint.text = autoMissionInfo.minPoint.ToString();

        textAmmo.text = autoMissionInfo.ammo.ToString();
        textMre.text = autoMissionInfo.mre.ToString();
        textMp.text = autoMissionInfo.mp.ToString();
        textPart.text = autoMissionInfo.part.ToString();

        textTime.text = GameData.FormatLongToTimeStr(autoMissionInfo.duration, false);
        UpdateTeamNumber();
    }

    public void Init()
    {
        selectionType = 1;
        gobjAutoMissionRoot.SetActive(false);
        gobjDefenseTrialRoot.SetActive(true);
        btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
        base.gameObject.SetActive(true);
        // Defense trials use a fixed four slots, the same count that EnterDefenseTrial compares
        // against.
        currentTeamMaxNum = 4;
        InstantiateCharacterListLable(currentTeamMaxNum);

        textTopTrialWave.text = GameData.defenseTrialAction.topTrialId + " " + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.波_184);
        // nextTrialId fills the starting-wave format string, and the top wave is shown above it.
        textTrialCheckPoint.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.从第波开始_86), GameData.defenseTrialAction.nextTrialId);

        UpdateTeamNumber();
    }

    private void UpdateTeamNumber()
    {
        // Counts the filled slots and shows them against the slot total; for example, two teams in
        // four slots gives the label text followed by 2/4.
        currentSelectedTeamCount = listCharacter.FindAll(character => character.currentTeamId != 0).Count;
        textTeamCount.text = Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.出击梯队_63) + " " + currentSelectedTeamCount + "/" + currentTeamMaxNum;
    }

    public void RequestStartAutoMission()
    {
        // Builds compact JSON such as {"team_ids":[3,5],"auto_mission_id":12}, leaving out empty
        // slots; the reply goes to RequestStartAutoMissionHandler.
        var builder = new StringBuilder();
        var writer = new JsonWriter(builder);
        writer.WriteObjectStart();
        writer.WritePropertyName("team_ids");
        writer.WriteArrayStart();
        foreach (var t in listCharacter)
        {
            if (t.currentTeamId != 0)
                writer.Write(t.currentTeamId);
        }
        writer.WriteArrayEnd();
        writer.WritePropertyName("auto_mission_id");
        writer.Write(autoMissionId);
        writer.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.StartAutoMission, Data.GetLang(
            LanguageConfig.ELANS_TYPE_MISSIONSELECTION.开始自律作战_64), builder,
            RequestStartAutoMissionHandler);
    }

    public void RequestStartAutoMissionHandler(WWW www)
    {
        // Local state changes only when ConnectionController.CheckONE accepts the reply text.
        if (ConnectionController.CheckONE(www.text))
        {
            var data = new AutoMissionAction(currentAutoMissionInfo, listCharacter);
            GameData.autoMissionAction = data;

            // The voice comes from the gun at location 1 of the first slot's team, the same gun
            // DisplayTeamCaptain shows; no voice plays if none is found.
            var firstTeamId = listCharacter[0].currentTeamId;
            var firstGun = GameData.listGun.Find(g => g.teamId == firstTeamId && g.location == 1);
            if (firstGun != null)
                CommonAudioController.PlayCharacterVoice(firstGun.info.code, VoiceType._BLACKACTION_, true);

            // Every gun's UpdateStatus runs once the start is accepted.
            foreach (var t in GameData.listGun)
            {
                t.UpdateStatus();
            }

            // The mission's costs are subtracted from the local resource totals, and the resource
            // bar is refreshed at the end through TriggerRefershResourceEvent.
            GameData.userInfo.ammo -= currentAutoMissionInfo.ammo;
            GameData.userInfo.mre -= currentAutoMissionInfo.mre;
            GameData.userInfo.mp -= currentAutoMissionInfo.mp;
            GameData.userInfo.part -= currentAutoMissionInfo.part;

            // The mission is matched through its autoMissionInfo id, then its bar in the mission
            // list by mission id; the bar is updated only when one is found.
            var mission = GameData.listMission.Find(mis => mis.missionInfo.autoMissionInfo != null && mis.missionInfo.autoMissionInfo.missionId == currentAutoMissionInfo.missionId);
            var latestMissionBar =
                _tBaseUIInstance<MissionSelectionController>.Instance.listMissionBar.Find(
                    mb => mb.mission.missionInfo.id == mission.missionInfo.id);

            if (latestMissionBar != null)
            {
                latestMissionBar.UpdateData(mission, currentMissionType);
            }
            // Closes the mission-type chooser and hides this panel without destroying its labels.
            MissionTypeChooseOver();
            CommonTopController.TriggerRefershResourceEvent();
        }
    }

    private void MissionTypeChooseOver()
    {
        _tBaseUIInstance<MissionSelectionController>.Instance.CloseChooseMissionType();
        base.gameObject.SetActive(false);
    }

    public void ClearTeam()
    {
        listCharacter.Clear();
    }

    public void OnClickCancel()
    {
        // Destroys every label under the team container, empties listCharacter, and resets the
        // count and the edited slot, so the next Init starts with no labels.
        var allTeam = transTeamFather.GetComponentsInChildren<MissionSelectionAutoMissionCharacterLableController>();
        foreach (var t in allTeam)
        {
            Destroy(t.gameObject);
        }
        ClearTeam();
        base.gameObject.SetActive(false);
        currentSelectedTeamCount = 0;
        currentSelectTeamPosition = 0;
    }

    public void InstantiateCharacterListLable(int currentTeamNum)
    {
        for (var i = 0; i < currentTeamNum; i++)
        {
            // Each label receives its index i and this controller through Init.
            var newTeam = Instantiate(prefabCharacterListLabel).GetComponent<MissionSelectionAutoMissionCharacterLableController>();
            newTeam.transform.SetParent(transTeamFather, false);
            newTeam.Init(i, this);
            listCharacter.Add(newTeam);
        }
    }

    public void ShowTeamInfo(int Id)
    {
        // Opens the team info panel for slot Id; the auto-mission flow also passes the mission's
        // minPoint, while the defense-trial flow passes nothing extra.
        currentSelectTeamPosition = Id;
        goTeaminfo.SetActive(true);
        if (selectionType == 0)
        {
            goTeaminfo.GetComponent<MissionSelectionOperationTeamInfoController>().Show(this, currentAutoMissionInfo.minPoint);
        }
        else if (selectionType == 1)
        {
            goTeaminfo.GetComponent<MissionSelectionOperationTeamInfoController>().Show(this);
        }
    }

    public void DisplayTeamCaptain(int teamId)
    {
        // clean current team
        var oldTeamCharacter =
            listCharacter.Find(
                character => character.currentTeamId != 0 && character.currentTeamId == teamId);
        // If the team already sits in another slot, that label receives UpdateInfo(null) before
        // the edited slot takes the team. For example, team 7 in slot 0 chosen for slot 2 updates
        // slot 0 with null, then sets slot 2 to 7.
        if (oldTeamCharacter != null)
            oldTeamCharacter.UpdateInfo(null);

        // replace with new team
        var matchedCharacter = listCharacter.Find(msamclctemp => msamclctemp.currentPosition == currentSelectTeamPosition);
        matchedCharacter.currentTeamId = teamId;
        // The label shows the team's gun at location 1, and UpdateTeamNumber then recounts the
        // filled slots.
        matchedCharacter.UpdateInfo(GameData.listGun.Find(gun => gun.location == 1 && gun.teamId == teamId));
        UpdateTeamNumber();
    }

    public void OnClickGotoBattle()
    {
        // When resources fall short, the confirm box offers a package for the mission's costs and
        // passes this method as its callback, so the checks run again afterwards.
        if (!currentAutoMissionInfo.isResourceEnough())
        {
            var pkg = new OneClickBuyPackage(currentAutoMissionInfo.mp, currentAutoMissionInfo.ammo,
                currentAutoMissionInfo.mre, currentAutoMissionInfo.part);
            CommonController.ConfirmBox(Data.GetLang(
                LanguageConfig.ELANS_TYPE_MISSIONSELECTION.资源不足无法出战_88), OnClickGotoBattle, pkg);
            return;
        }

        var currentselectedNum = listCharacter.FindAll(c => c.currentTeamId != 0).Count;
        // Auto missions need every slot filled; otherwise a message is shown and nothing is sent.
        if (currentselectedNum == listCharacter.Count)
        {
            RequestStartAutoMission();
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(100036));
        }
    }

    public void OnClickStartDefenseTrial()
    {
        // A defense trial needs at least one team; empty slots are skipped.
        var selectedCount = listCharacter.FindAll(c => c.currentTeamId != 0).Count;
        if (selectedCount == 0)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.尚未选择梯队_98));
        }
        else
        {
            // Copies the filled slots' team ids in slot order, with k counting the entries
            // written; slots [4, 0, 9, 0] give [4, 9].
            var selectedTeams = new int[selectedCount];
            for (int i = 0, loopTo = listCharacter.Count, k = 0; i < loopTo; i++)
            {
                if (listCharacter[i].currentTeamId == 0)
                    continue;

                selectedTeams[k] = listCharacter[i].currentTeamId;
                k += 1;
            }

            // The trial panel then asks for confirmation if fewer than four teams were chosen.
            _tBaseUIInstance<MissionSelectionDefenseTrialController>.Instance.EnterDefenseTrial(selectedTeams);
        }
    }
}
