/*
 * Fills the commander profile panel from GameData when opened, and closes it on any click on the
 * panel. Init writes name, level, experience, collection and resource figures. It also counts
 * distinct teams that hold a gun and computes a campaign completion percentage. It wires the
 * adjutant button and adds an icon for item 100 when one is owned. Close removes the adjutant
 * button's listeners before the base close, so calling Init again on a later open does not stack a
 * second handler.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System;
using GF.Battle;

public class HomeUserInfoController : _tBaseUIInstanceDynamic<HomeUserInfoController>, UnityEngine.EventSystems.IPointerClickHandler
{
    #region 成員變數

    private const string cUIName = "LSUIUserInfo";

    public Transform medalHolder;
    public UnityEngine.UI.Text textUserName ;
    public UnityEngine.UI.Text textUserLv ;
    public UnityEngine.UI.Text textExp ;
    public UnityEngine.UI.Text textUserMilitaryRank ;
    public UnityEngine.UI.Text textUserCollectRatio;
    public UnityEngine.UI.Text textUserCollectNum;
    public UnityEngine.UI.Text textRemouldCharacterNum;
    public UnityEngine.UI.Text textContractCharacterNum;
    public UnityEngine.UI.Text textMissionActNum;
    public UnityEngine.UI.Text textOperationActNum;
    public UnityEngine.UI.Text textDeadCharacterNum;
    public UnityEngine.UI.Text textDefeatNum;

    public Text textMp;
    public Text textMre;
    public Text textAmmo;
    public Text textPart;

    public Text textMaxResourceRecover;
    public Text textUnlockedTeamNum;
    public Text textEquipmentNum;
    public Text textBuildSlotNum;
    public Text textReinforceSlotNum;
    public Text textMissionCompleteRatio;

    public Text textAdjustant;

    #endregion


    public void Init(HomeController homeController)
    {
        gameObject.SetActive(true);

        textUserName.text = GameData.userInfo.name;
        textUserLv.text = "LV." + GameData.userInfo.level.ToString();

        int ownExp = GameData.userInfo.Exp;
        int toNextExp = GameData.LevelToSumExp(GameData.userInfo.level, true);
        textExp.text = "EXP  " + ownExp.ToString() + "/" + toNextExp.ToString();
        // Distinct collected gun types over all gun types, truncated: 37 of 120 is 30.83, shown as
        // 30%.
        textUserCollectRatio.text = string.Format("{0}%",(int)(100*(float)GameData.userInfo.dctGunCollect.Count/(float)GameData.listGunInfo.Count ) ) ;
        // This is owned gun count against gun capacity, not the collection count above.
        textUserCollectNum.text = GameData.listGun.Count.ToString() + "/" + GameData.userInfo.maxGun.ToString();

        textMp.text = GameData.userInfo.mp.ToString();
        textAmmo.text = GameData.userInfo.ammo.ToString();
        textMre.text = GameData.userInfo.mre.ToString();
        textPart.text = GameData.userInfo.part.ToString();

        textMaxResourceRecover.text = Data.GetRecoverResourceLimit().ToString();

        // Each gun adds its team id once when it lies between 1 and maxTeam. Guns with team 0 or
        // above maxTeam are skipped, e.g. guns in teams 1, 1 and 3 give {1, 3}, shown as 2/8.
        var listUnlockedTeamId = new List<int>();
        foreach (var gun in GameData.listGun)
        {
            for (int index = 1; index <= GameData.userInfo.maxTeam; index++)
            {
                if (gun.teamId == index && listUnlockedTeamId.FindAll(id => id == index).Count == 0)
                {
                    listUnlockedTeamId.Add(index);
                    break;
                }
            }
        }

        textUnlockedTeamNum.text = listUnlockedTeamId.Count.ToString() + "/8";

        textBuildSlotNum.text = GameData.userInfo.maxDevelopSlot.ToString() + "/8";
        textReinforceSlotNum.text = GameData.userInfo.maxFixSlot.ToString() + "/8";

        // Completed campaign missions over all matching mission infos, to one decimal, e.g. 45 of
        // 60 gives 75.0%. The float multiply happens first, so the division is not integer
        // division.
        textMissionCompleteRatio.text = (100f * GameData.listMission.FindAll(FindMissionCB).Count
            / GameData.listMissionInfo.FindAll(FindMissionInfoCB).Count).ToString("f1") + "%";

        // Init finds the adjutant button by this path; Close looks it up by the same path to strip
        // its listeners.
        var adjustant = gameObject.transform.FindChild("Background/UserInformation/Adjutant").GetComponent<ExButton>();
        adjustant.AddOnClick(OnClickAdjustant, AudioUI.UI_default);
        textAdjustant = gameObject.transform.FindChild("Background/UserInformation/Adjutant/txName").GetComponent<UnityEngine.UI.Text>();
        textAdjustant.text = Data.GetAdjutantInfo().GetName();

        // The icon is built only when at least one item 100 is held. dictItem must then contain
        // key 100.
        if (GameData.GetItem(100) >= 1)
        {
            StoreItem item = GameData.dictItem[100];
            var ic = new CommonIconController.CommonIconControllerBuilder();
            ic.SetItem(item.info).SetRank(5);
            ic.Build().transform.SetParent(medalHolder, false);
        }
    }

    /// <summary>
    /// Numerator filter: a campaign mission (campaign &gt;= 0) of normal, night or emergency type
    /// whose bestRank enum value exceeds 2.
    /// </summary>
    private static bool FindMissionCB(Mission mission)
    {
        return (mission.missionInfo.missionType == MissionType.Normal
            || mission.missionInfo.missionType == MissionType.Night
            || mission.missionInfo.missionType == MissionType.Emergency)
            && mission.missionInfo.campaign >= 0
            && (int) mission.bestRank > 2;
    }

    /// <summary>
    /// Denominator filter: the same type and campaign test as FindMissionCB without the rank check,
    /// so the numerator's missions fall within it.
    /// </summary>
    private static bool FindMissionInfoCB(MissionInfo info)
    {
        return (info.missionType == MissionType.Normal || info.missionType == MissionType.Night
            || info.missionType == MissionType.Emergency)
            && info.campaign >= 0;
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        Close();
    }

    public override void Close()
    {
        var adjustant = gameObject.transform.FindChild("Background/UserInformation/Adjutant").GetComponent<ExButton>();
        adjustant.onClick.RemoveAllListeners() ;
        base.Close();
    }

    protected override void InitUIElements()
    {
    }

    public void OnClickAdjustant()
    {
        _tBaseUIInstanceDynamic<AdjutantListController>.Open("UGUIPrefabs/Adjutant/AdjutantList");
    }
}
