/*
 * Panel for choosing an echelon, used in two modes: sending a team on a logistics operation (Show
 * with an OperationInfo) or assigning a team to an echelon controller (the Show overloads taking
 * MSEC). Each Show fills the list of selectable team labels, then simulates a click on the first
 * visible one, so OnClickTeamLabel fills the five member slots and the requirement or power texts.
 * Whether MSEC is null decides which branch OnClickStart takes, which is why closing or starting
 * clears it. Labels are indexed by team id minus one throughout.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using DG.Tweening;
using LitJson;
using GF.Battle;

public class MissionSelectionOperationTeamInfoController : _tBaseUIElement<MissionSelectionOperationTeamInfoController>
{
    /// <summary>
    /// Set only by the echelon Show overloads and cleared on close or successful start; its
    /// nullness selects the echelon mode in OnClickStart and OnClickTeamLabel.
    /// </summary>
    MissionSelectionEchelonController MSEC;
    public GameObject goOperationRequire;
    public GameObject goFairy;
    public GameObject goRight;
    public Text textPower;
    public Text textPowerNight;

    public List<CommonCharacterLabelControler> listCharacterInfoController = new List<CommonCharacterLabelControler>();
    public List<CommonTeamLabelController> listTeamLabelController = new List<CommonTeamLabelController>();

    /// <summary>
    /// Team id of the label last clicked; used to fill member slots, compute power and start the
    /// operation.
    /// </summary>
    int currentSelectedTeamId;
    OperationInfo operationInfo;
    /// <summary>
    /// Reset to true on each team click and set false when an operation requirement fails; read
    /// only in the operation branch of OnClickStart.
    /// </summary>
    bool canStart = true;

    Transform holderTeamLabel
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("TeamLabelScroller/Team");
        }
    }
    Transform holderCharacterLabel
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("CharacterLabelHolder");
        }
    }
    public ExButton btnClose
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Button/Close");
        }
    }

    public Image alreayDeployment;

    public Text minPower;
    /// <summary>
    /// Power for the current mission type, set by UpdatePoint and compared with minPoint in
    /// OnClickStart.
    /// </summary>
    int power;
    int minPoint;

    protected override void InitUIElements()
    {
        // One label per possible team; label i is locked when its team number i + 1 exceeds the
        // user's unlocked team count, and its click passes team id i + 1.
        for (int i = 0; i < Data.GetMaxTeam(); ++i)
        {
            listTeamLabelController.Add(Prefab.CreateTeamLabel(i, GameData.userInfo.maxTeam < i + 1, holderTeamLabel));
            listTeamLabelController[i].button.AddOnClick(OnClickTeamLabel, i + 1, AudioUI.UI_selete_2);
        }

        // Five member slots, matched to gun locations 1 to 5 in OnClickTeamLabel.
        for (int i = 0; i < 5; ++i)
        {
            listCharacterInfoController.Add(Prefab.CreateCharacterLabel(holderCharacterLabel));
        }
    }

    public override void Awake()
    {
        base.Awake();

        // Mode 0 is used here because MSEC is still null and mode 1 reads it; the panel then
        // starts hidden.
        UpdateAvailableTeam(0);

        gameObject.SetActive(false);
    }

    /// <summary>
    /// Hides every label, then shows label i - 1 for team i only when the team has at least one gun
    /// and every gun is normal with life above zero. Mode 1 also skips teams already held by a
    /// character in MSEC, so MSEC must be set first. Any other value leaves all labels hidden.
    /// </summary>
    public void UpdateAvailableTeam(int MissionType = 0)
    {
        foreach (var TLC in listTeamLabelController)
        {
            TLC.gameObject.SetActive(false);
        }
        if (MissionType == 0)
        {
            for (int i = 1; i <= GameData.userInfo.maxTeam; ++i)
            {
                if (GameData.listGun.FindAll(g => g.teamId == i).Count > 0 && GameData.listGun.FindAll(g => g.teamId == i).Count == GameData.listGun.FindAll(g => g.teamId == i && g.status == GunStatus.normal && g.life > 0).Count)
                {
                    listTeamLabelController[i - 1].teamId = i;
                    listTeamLabelController[i - 1].gameObject.SetActive(true);
                }
            }
        }
        else if (MissionType == 1)
        {
            for (int i = 1; i <= GameData.userInfo.maxTeam; ++i)
            {
                List<Gun> tempGunList = GameData.listGun.FindAll(g => g.teamId == i);
                if (tempGunList.Count > 0 && !MSEC.listCharacter.Exists(c => c.currentTeamId == i))
                {
                    if (tempGunList.FindAll(gun => gun.status == GunStatus.normal && gun.life>0).Count == tempGunList.Count)
                    {
                        listTeamLabelController[i - 1].teamId = i;
                        listTeamLabelController[i - 1].gameObject.SetActive(true);
                    }
                }
            }
        }
    }

    public void Show(OperationInfo operationInfo)
    {
        this.operationInfo = operationInfo;
        gameObject.SetActive(true);

        goOperationRequire.SetActive(true);
        goFairy.SetActive(false);
        goRight.SetActive(false);


        btnClose.AddOnClickBack(OnClickClose, AudioUI.UI_cancel);

        // Auto-selects the first visible team; if none is visible no slot or requirement text is
        // refreshed.
        foreach (CommonTeamLabelController TLC in listTeamLabelController)
        {
            if (TLC.gameObject.activeSelf)
            {
                OnClickTeamLabel(TLC.teamId);
                TLC.OnClick();
                break;
            }
        }
    }

    public void Show(MissionSelectionEchelonController MSEC, int minPoint)
    {
        this.MSEC = MSEC;
        this.minPoint = minPoint;
        gameObject.SetActive(true);
        goOperationRequire.SetActive(false);
        goFairy.SetActive(true);
        goRight.SetActive(true);
        // Must follow the MSEC assignment, since mode 1 checks its characters.
        UpdateAvailableTeam(1);


        btnClose.AddOnClickBack(OnClickClose, AudioUI.UI_cancel);
        // The shown minimum comes from the mission info on MSEC, while OnClickStart compares
        // against the minPoint argument.
        minPower.text = MSEC.currentAutoMissionInfo.minPoint.ToString();
        int cacheTeamId=0;
        foreach (CommonTeamLabelController TLC in listTeamLabelController)
        {
            if (TLC.gameObject.activeSelf)
            {
                cacheTeamId = TLC.teamId;
                OnClickTeamLabel(TLC.teamId);
                TLC.OnClick();
                break;
            }
        }
        // cacheTeamId stays 0 when no team qualifies, so power is only recomputed for a real team.
        if (cacheTeamId != 0)
        {
            UpdatePoint(cacheTeamId);
        }

    }

    public void Show(MissionSelectionEchelonController MSEC)
    {
        this.MSEC = MSEC;
        // A zero minimum lets any team pass the power check in OnClickStart.
        this.minPoint = 0;
        gameObject.SetActive(true);
        goOperationRequire.SetActive(false);
        goFairy.SetActive(true);
        goRight.SetActive(false);
        UpdateAvailableTeam(1);

        btnClose.AddOnClickBack(OnClickClose, AudioUI.UI_cancel);
        int cacheTeamId = 0;
        foreach (CommonTeamLabelController TLC in listTeamLabelController)
        {
            if (TLC.gameObject.activeSelf)
            {
                cacheTeamId = TLC.teamId;
                OnClickTeamLabel(TLC.teamId);
                TLC.OnClick();
                break;
            }
        }
        if (cacheTeamId != 0)
        {
            UpdatePoint(cacheTeamId);
        }
    }

    /// <summary>
    /// Sums day and night points over every gun of the team; setting the third GetPoint flag to
    /// true gives the night value. Both totals are displayed, but power keeps only the one matching
    /// the current mission type.
    /// </summary>
    void UpdatePoint(int id)
    {
          power = 0;
          int point = 0;
          int nightPoint = 0;
          
          List<Gun> listGun = GameData.listGun.FindAll(g => g.teamId == id);
          foreach (var gun in listGun)
          {
              nightPoint += gun.GetPoint(false, false, true, SubGunType.None);
              point += gun.GetPoint(false, false, false, SubGunType.None);
          }

          if (_tBaseUIInstance<MissionSelectionController>.Instance.currentMissionType == MissionType.Night)
          {
              power = nightPoint;
          }
          else
          {
              power = point;
          }
          
          textPower.text = point.ToString();
          textPowerNight.text = nightPoint.ToString();
    }

    public void OnClickTeamLabel(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete_2);

        // Takes the id from the label, which UpdateAvailableTeam set equal to id.
        currentSelectedTeamId = listTeamLabelController[id - 1].teamId;

        foreach (CommonTeamLabelController TLC in listTeamLabelController)
        {
            TLC.UpdateInfo();
        }
        listTeamLabelController[id - 1].UpdateInfo();
        if (MSEC)
        {
            // Flags the team as deployed if any echelon character already uses it; team 0 means
            // unassigned and never matches.
            alreayDeployment.gameObject.SetActive(MSEC.listCharacter.FindAll(cha => cha.currentTeamId != 0 && cha.currentTeamId == id).Count > 0);
        }

        for (int i = 0; i < 5; ++i)
        {
            // Find returns null for an empty location, leaving that slot without a gun.
            listCharacterInfoController[i].gun = GameData.listGun.Find(g => g.teamId == currentSelectedTeamId && g.location == i + 1);
            listCharacterInfoController[i].UpdateInfo();
        }

        canStart = true;
        List<Gun> listGun = GameData.listGun.FindAll(g => g.teamId == currentSelectedTeamId);

        if (MSEC!=null)
        {
            UpdatePoint(currentSelectedTeamId);
        }

        if(operationInfo!=null)
        {
            textLeaderLevel.text = operationInfo.minLeaderLevel + "+";
            // The leader is the gun at location 1.
            if (listGun.Find(g => g.location == 1).level < operationInfo.minLeaderLevel)
            {
                textLeaderLevel.color = Color.red;
                canStart = false;
            }
            else
            {
                textLeaderLevel.color = ColorData.green;
            }

            textMemberAcount.text = operationInfo.minGun + "+";
            if (listGun.Count < operationInfo.minGun)
            {
                textMemberAcount.color = Color.red;
                canStart = false;
            }
            else
            {
                textMemberAcount.color = ColorData.green;
            }

            int totalLevel = 0;

            foreach (Gun g in listGun)
            {
                totalLevel += g.level;
            }

            // Bonus is 15 plus 45 percent of the floored average level, using integer division:
            // levels totalling 250 over 5 guns give average 50, 50 * 45 / 100 = 22, so 37%. Shows
            // N/A when any requirement failed.
            textSpecial.text = canStart ? (15 + Mathf.FloorToInt((float)totalLevel / (float)listGun.Count) * 45 / 100) + "%" : "N/A";
            textDuration.text = GameData.FormatLongToTimeStr(operationInfo.duration);
        }
    }

    public void OnClickClose()
    {
        CommonAudioController.PlayUI(AudioUI.UI_cancel);
        // Clearing MSEC keeps a later operation Show from running in echelon mode.
        MSEC = null;
        gameObject.SetActive(false);
    }

    public Text textLeaderLevel;
    public Text textMemberAcount;
    public Text textSpecial;
    public Text textDuration;

    /// <summary>
    /// Echelon mode assigns the team only if its power reaches minPoint. Operation mode refuses
    /// when four operations already run, otherwise hides the panel and starts, asking for
    /// confirmation first when resources are over their cap; a failed requirement only shows a
    /// message.
    /// </summary>
    public void OnClickStart()
    {
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        if (MSEC != null)
        {
            if (power < minPoint)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前梯队作战效能不足无_95));
            }
            else
            {
                MSEC.DisplayTeamCaptain(currentSelectedTeamId);
                MSEC=null;
                gameObject.SetActive(false);
            }
        }
        else
        {
            if (GameData.listOperationAction.Count >= 4)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前参与后勤支援的小队_96));
            }
            else
            {
                gameObject.SetActive(false);
                if (canStart)
                {
                    if (GameData.IsResourceOverMax())
                    {
                        CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.当前已有资源到达资源上_97), StartOperation);
                    }
                    else
                    {
                        StartOperation();
                    }
                }
                else
                {
                    CommonController.MessageBox(Data.GetLang(100035));
                }
            }
        }
    }

    /// <summary>
    /// Callback for both the direct start and the confirm box; uses the operation and team chosen
    /// in this panel.
    /// </summary>
    void StartOperation()
    {
        MissionSelectionController.Instance.StartOperation(operationInfo.id, currentSelectedTeamId);
    }
}
