/*
 * Drives the team formation screen. Team tabs choose a team, and five character labels show the
 * guns whose teamId matches and whose location is 1 to 5. Picking a slot opens the shared
 * character list, and its choice comes back through ChangeCharacter, which posts a build-team
 * request. Only the reply handler moves guns into or out of labels and recomputes the points.
 * Dragging labels swaps them locally, and EndDragHandle sends every changed location in one
 * request. Leaving the screen is blocked while any unlocked team that has members has no gun at
 * location 1.
 */
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using DG.Tweening;

/// <summary>
/// Singleton screen that other screens reach through Instance. currentSelectedTeam,
/// currentSelectedCharacterLabelId and currentSelectedGun are shared state read by the request
/// builders and their reply handlers, so they must be set before RequestChangeTeam2 runs.
/// </summary>
public class FormationController : _tBaseUIInstance<FormationController>
{
    public ExButton buttonReturn
    {
        get { return uiHolder.GetUIElement<ExButton>("Top/Return"); }
    }
    /// <summary>
    /// The sort-button captions, like every uiHolder property here, are resolved through uiHolder
    /// by hierarchy path, so renaming those prefab nodes breaks the lookup.
    /// </summary>
    private ExText textSortTypeA
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnLevelFirst/TextChs"); }
    }
    private ExText textSortTypeB
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnRankFirst/TextChs"); }
    }
    private ExText textSortTypeC
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnGetFirst/TextChs"); }
    }
    private ExText textSortTypeD
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnIDFirst/TextChs"); }
    }
    private ExText textSortTypeE
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnFavorFirst/TextChs"); }
    }
    private ExText textSortTypeF
    {
        get { return uiHolder.GetUIElement<ExText>("CharacterList/Left/Background/ButtonOrder/TypeHolder/btnDamageFirst/TextChs"); }
    }
    /// <summary>
    /// Entry i is the tab for team i + 1; UpdateCharacterLabels indexes it with teamId - 1.
    /// </summary>
    List<CommonTeamLabelController> listTeamLabel = new List<CommonTeamLabelController>();
    Transform holderTeamLabel { get { return uiHolder.GetUIElement<Transform>("Formation/Left/Scroller/Team"); } }
    /// <summary>
    /// Builds one tab per Data.GetMaxTeam() and passes true for tabs beyond the user's maxTeam. For
    /// example, with 10 possible teams and maxTeam 4, tabs 5 to 10 get true. Clicks pass i + 1, so
    /// OnClickTeamLabel always receives a 1-based team id.
    /// </summary>
    protected override void InitUIElements()
    {
        //传入展示队伍数据（最大队数int max,，名称，是否能够点击）
        for (int i = 0; i < Data.GetMaxTeam(); i++)
        {
            listTeamLabel.Add(Prefab.CreateTeamLabel(i, GameData.userInfo.maxTeam < (i + 1), holderTeamLabel));
            listTeamLabel[i].button.AddOnClick(OnClickTeamLabel, i + 1,AudioUI.UI_selete_2);
        }
    }
    /// <summary>
    /// currentSelectedCharacterLabelId is 1-based; reading this while it is still 0 indexes -1 and
    /// throws.
    /// </summary>
    public FormationCharacterLabelController currentSelectedLabel { get { return arrCharacterLabel[currentSelectedCharacterLabelId - 1]; } }
    /// <summary>
    /// Kept in on-screen slot order: after LerpFormationLabelPosition reorders it,
    /// arrCharacterLabel[i].index equals i.
    /// </summary>
    public FormationCharacterLabelController[] arrCharacterLabel;
    public FormationShowEquipInfoController[] arrEquipInfo;
    public GameObject goFormation;
    //拖拽当前的位置的ID
    public int currentDragLocationId;

    //UI各个label的位置
    public Vector2[] arrFormationLabelLocalPosition = new Vector2[5] {
        new Vector2(140,-457.5f),
        new Vector2(435,-457.5f),
        new Vector2(730,-457.5f),
        new Vector2(1025,-457.5f),
        new Vector2(1320,-457.5f)};

    public Text textTotalPoint;
    public Text textNightPoint;
    public bool isFormationLabelChanging;
    public int currentSelectedTeam;
    public int currentSelectedCharacterLabelId;
    /// <summary>
    /// Team last chosen on the left tabs; UpdateLabelsData rebuilds this team after an equipment
    /// change.
    /// </summary>
    public int currentSelectId = 1;//左侧点击的

    private int needAmmo;
    private int needMre;

    public CommonCharacterListController listController;

    public Gun currentSelectedGun;

    public CommonToggleGroupController commonToggleGruopController;
    public GameObject goShowEquip;
    public GameObject goHideEquip;

    public bool isShowEquipInfo;

    public override void Awake()
    {
        base.Awake();
    }
    /// <summary>
    /// Shows team 1 first; IsAllTeamExistLeader may then switch straight to the first team that
    /// lacks a leader.
    /// </summary>
    private void Start()
    {
        UpdateCharacterLabels(1);
        listTeamLabel[0].Switch(true);
        IsAllTeamExistLeader();
        buttonReturn.gameObject.SetActive(true);

        //这是处理状态恢复的时候状态恢复不到Home的情况
        buttonReturn.AddOnClickBack(OnClickCheckIsAllOfTeamExistLeader, AudioUI.UI_cancel);
    }

    /// <summary>
    /// Set false when a drag ends in EndDragHandle and set back to true only by
    /// InvokeChangeLabelStatus.
    /// </summary>
    public bool canHandleLabelChanging = true;
    /// <summary>
    /// 设置是否有队长
    /// </summary>
    public void IsAllTeamExistLeader()
    {
        // Scans teams 1..maxTeam and stops at the first non-empty team with no gun at location 1,
        // leaving i on that team; empty teams are skipped. For example, if team 1 has a leader and
        // team 2 only has a gun at location 3, i stays 2 and the screen switches to team 2.
        // isExist is true exactly when such a team was found.
        int i = 1;

        bool isExist = false;
        while (i <= GameData.userInfo.maxTeam)
        {
            List<Gun> team = GameData.listGun.FindAll(g => g.teamId == i);
            if (team.Count != 0)
                if (!team.Exists(g => g.location == 1))
                {
                    isExist = true;
                    break;
                }
            i++;
        }
        if (isExist)
        {
            // Loads the team's data, then also clicks the matching tab so the highlight follows.
            // This assumes the toggle group's children are the team tabs in team order.
            OnClickTeamLabel(i);
            commonToggleGruopController.transform.GetChild(i - 1).GetComponent<CommonTeamLabelController>().OnClick();
        }
    }

    /// <summary>
    /// 更新总点数
    /// </summary>
    public void UpdateTotalPoint()
    {
        //这里显示的是指挥官评价数值
        int point = 0;
        int nightpoint = 0;
        // Each pass first calls UpdateEffectGridBuff on every gun, not only this team's, then sums
        // GetPoint for the selected team. The first pass passes false as the third argument and
        // feeds textTotalPoint; the second passes true and feeds textNightPoint.
        foreach (var gun in GameData.listGun)
        {
            gun.UpdateEffectGridBuff(SubGunType.None);    
            if (gun.teamId == currentSelectedTeam)
                point += gun.GetPoint(true, false, false );
        }

        foreach (var gun in GameData.listGun)
        {
            gun.UpdateEffectGridBuff(SubGunType.None); 
            if (gun.teamId == currentSelectedTeam)
                nightpoint += gun.GetPoint(true, false, true);
        }

        textTotalPoint.text = point.ToString();
        textNightPoint.text = nightpoint.ToString();
    }

    /// <summary>
    /// Uses the same scan as IsAllTeamExistLeader. For the first leaderless team it shows a message
    /// with that team's number, and closing the message jumps to that team. Only when no team fails
    /// does it go to Home.
    /// </summary>
    public void OnClickCheckIsAllOfTeamExistLeader()
    {
        int i = 1;
        while (i <= GameData.userInfo.maxTeam)
        {
            List<Gun> team = GameData.listGun.FindAll(g => g.teamId == i);
            if (team.Count != 0)
                if (!team.Exists(g => g.location == 1))
                {
                    CommonController.MessageBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_HOME.第梯队没有分配队长请先_37), TextData.number[ConfigData.language][i]), IsAllTeamExistLeader);
                    return;
                }
            i++;
        }

        CommonController.GotoScene("Home");
    }

    public void RequestChangeTeam2()
    {
        // Nothing to send when both the pick and the slot are empty, or when the picked gun
        // already sits in this slot.
        if (currentSelectedGun == null && currentSelectedLabel.gun == null)
            return;
        if (currentSelectedGun == currentSelectedLabel.gun)
            return;
        StringBuilder sb = new StringBuilder();
        LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);
        writer.WriteObjectStart();  //jsonStart

        writer.WritePropertyName("team_id");
        writer.Write(currentSelectedTeam);
        writer.WritePropertyName("gun_with_user_id");
        // 0 is written when no gun was picked; on success the handler then empties the slot.
        if (currentSelectedGun == null)
            writer.Write(0);
        else
            writer.Write(currentSelectedGun.id);

        //编队位置
        writer.WritePropertyName("location");
        // Location is the 1-based slot chosen in OnClickCharacterLabel.
        writer.Write(currentSelectedCharacterLabelId);

        writer.WriteObjectEnd();    //jsonEnd

        // No local state changes here; everything is applied in RequestChangeTeamHandle once the
        // reply arrives.
        ConnectionController.CreateConnection(RequestUrls.BuildTeam, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.变更队列中_31), sb, RequestChangeTeamHandle);
    }

    private void RequestChangeTeamHandle(WWW www)
    { 
        // On a failed reply nothing is changed locally.
        if (ConnectionController.CheckONE(www.text))
        {
            CommonAudioController.PlayUI(AudioUI.UI_equip);  //UI_Effect_装备
            if (currentSelectedGun != null) //播放战术完毕语音
                CommonAudioController.PlayCharacterVoice(currentSelectedGun.info.code, VoiceType._FORMATION_, true);  //播放角色完毕语音

            //下架当前label的角色
            if (currentSelectedLabel.gun != null)
            {
                // The gun leaving the slot gets teamId 0 and location 0, which takes it out of
                // every team.
                currentSelectedLabel.gun.teamId = 0;
                currentSelectedLabel.gun.location = 0;

                currentSelectedLabel.gun.UpdatePos();
            }

            if (currentSelectedGun == null)
            {
                currentSelectedLabel.gun = null;
                currentSelectedLabel.UpdateInfo(-1);
            }
            else
            {
                //上架当前选择的角色
                //下架选择的角色兵添加上架
                for (int i = 0; i < arrCharacterLabel.Length; i++)
                {
                    // If the picked gun already sits in another slot of this team, that label is
                    // emptied first so the gun is not shown twice. For a gun coming from another
                    // team, no label matches and the loop ends without change.
                    if (arrCharacterLabel[i].gun == currentSelectedGun)
                    {
                        arrCharacterLabel[i].gun = null;
                        arrCharacterLabel[i].UpdateInfo(-1);
                        break;
                    }
                }

                currentSelectedGun.teamId = currentSelectedTeam;
                currentSelectedGun.location = currentSelectedCharacterLabelId;

                currentSelectedGun.UpdatePos();

                currentSelectedLabel.gun = currentSelectedGun;
                currentSelectedLabel.UpdateInfo(-1);
            }
            // The points, the shared team list and, if it is open, the equipment panel are
            // refreshed only after the local move.
            UpdateTotalPoint();
            GameData.UpdateTeamList();
            if (isShowEquipInfo)
                OnClickShowEquipment(true);
        }
    }

    /// <summary>
    /// Callback from the character list. goFormation is shown again because OnClickCharacterLabel
    /// hid it.
    /// </summary>
    public void ChangeCharacter(Gun gun)
    {
        currentSelectedGun = gun;

        RequestChangeTeam2();
        goFormation.SetActive(true);
    }



    public void UpdateCharacterLabels(int teamId)
    {
        // teamId is 1-based. A disabled tab leads to the purchase confirm instead of loading the
        // team.
        if (!listTeamLabel[teamId - 1].isDisable)
        {
            currentSelectedTeam = teamId;

            // All labels are cleared first, so a slot with no matching gun ends up empty.
            foreach (var item in arrCharacterLabel)
                item.gun = null;
            for (int i = 0; i < 5; i++)
            {
                // Each slot takes the gun whose teamId is the current team and whose location is i
                // + 1. UpdateInfo gets the 0-based slot index.
                arrCharacterLabel[i].gun = GameData.listGun.Find(g => g.teamId == currentSelectedTeam && g.location == i + 1);
                arrCharacterLabel[i].UpdateInfo(i);
            }

            if (isShowEquipInfo)
                OnClickShowEquipment(true);
        }
        else
        {
            // Offers to buy a team through the maxTeam construction package. On confirm, the
            // callback re-enables the tab at index maxTeam - 1, with maxTeam read when the
            // callback runs.
            OneClickBuyPackage package = new OneClickBuyPackage(MallGood.ConstructionType.maxTeam);
            CommonController.ConfirmBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.指挥官该梯队尚未解锁是_77), package.costConstruction), delegate
            {
                listTeamLabel[GameData.userInfo.maxTeam - 1].isDisable = false;
                listTeamLabel[GameData.userInfo.maxTeam - 1].UpdateInfo();
            }, package, null);
        }
        // Runs in both branches, so the points show the current team even after a locked tab was
        // clicked.
        UpdateTotalPoint();
    }
    private void FormationToMallContract()
    {
        MallController.JumpToMall(2);
    }

    //匿名函数点击label
    public void OnClickCharacterLabel(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_equip);
        // Editing is refused while the current team is in an operation action, a spot action, or
        // the running auto mission's team list.
        if (GameData.listOperationAction.Exists(oa => oa.teamId == currentSelectedTeam) ||
            GameData.listSpotAction.Exists(sa => sa.friendlyTeamId == currentSelectedTeam) ||
            (GameData.autoMissionAction != null && GameData.autoMissionAction.listTeamId.Exists(Item=>Item == currentSelectedTeam)))
        {
            CommonController.MessageBox(Data.GetLang(100038));
            return;
        }

        // The formation view stays hidden until ChangeCharacter shows it again after the list
        // returns a pick.
        goFormation.SetActive(false);
        currentSelectedCharacterLabelId = id;

        //open the list and let it create new items.
        listController.CreateList(ListType.formation, gameObject);
    }

    /// <summary>
    /// id is the 1-based team number passed from the tabs.
    /// </summary>
    public void OnClickTeamLabel(int id)
    {
        currentSelectId = id;
        UpdateCharacterLabels(id);
    }

    /// <summary>
    /// Sets the top canvas's sorting order to 0, then creates the tile settings view for the
    /// current team.
    /// </summary>
    public void OnClickEditTile()
    {
        SetTopLayer(0);
        var f = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Formation/TileSetting", ".prefab")).GetComponent<FormationSettingController>();
        f.Init(currentSelectedTeam, SubGunType.None);
        System.GC.Collect();
    }

    /// <summary>
    /// The show and hide buttons are set opposite to each other, and all five equipment panels are
    /// re-initialised with each label's current gun.
    /// </summary>
    public void OnClickShowEquipment(bool isShow)
    {
        isShowEquipInfo = isShow;
        goShowEquip.gameObject.SetActive(!isShowEquipInfo);
        goHideEquip.gameObject.SetActive(isShowEquipInfo);
        for (int i = 0; i < 5; i++)
        {
            arrEquipInfo[i].Init(arrCharacterLabel[i].gun, isShowEquipInfo);
        }
    }

    /// <summary>
    /// Passed as the completion callback of RequestChangeEquip from the slot buttons. It closes the
    /// equipment list, shows the formation again and rebuilds the team in currentSelectId.
    /// </summary>
    public void UpdateLabelsData()
    {
        CommonEquipmentListController.instance.gameObject.SetActive(false);
        goFormation.SetActive(true);
        UpdateCharacterLabels(currentSelectId);
    }

    /// <summary>
    /// location is the array index of the dragged label and currentIndex is the index it is over.
    /// Only the dragged label is tweened here, for 0.4 s, to the x of the other label's slot. For
    /// example, dragging slot 0 over slot 2 moves it to x 730; the two labels then swap index
    /// fields and array places.
    /// </summary>
    public void LerpFormationLabelPosition(int location, int currentIndex)
    {
        FormationCharacterLabelController selectLabel = null;//选定的
        FormationCharacterLabelController currLabel = null;//这次拖拽到的

        for (int i = 0; i < arrCharacterLabel.Length; i++)
        {
            if (i == location)
            {
                selectLabel = arrCharacterLabel[i].GetComponent<FormationCharacterLabelController>();
            }
            else if (i == currentIndex)
            {
                currLabel = arrCharacterLabel[i].GetComponent<FormationCharacterLabelController>();
            }
        }

        selectLabel.GetComponent<RectTransform>().DOAnchorPosX(arrFormationLabelLocalPosition[currLabel.index].x, 0.4f).SetEase(Ease.InOutQuad).Play();

        //UI交换
        int indextemp = selectLabel.index;
        // The equipment panels are swapped along with the labels, so arrEquipInfo[i] keeps
        // matching arrCharacterLabel[i].
        var show = arrEquipInfo[indextemp];
        arrEquipInfo[indextemp] = null;
        arrEquipInfo[indextemp] = arrEquipInfo[currentIndex];
        arrEquipInfo[currentIndex] = null;
        arrEquipInfo[currentIndex] = show;

        selectLabel.index = currentIndex;
        currLabel.index = indextemp;
        // Puts both labels back into the array by their new index, which keeps
        // arrCharacterLabel[i].index equal to i.
        for (int i = 0; i < 5; i++)
        {
            if (i == selectLabel.index)
            {
                arrCharacterLabel[i] = selectLabel;
            }
            else if (i == currLabel.index)
            {
                arrCharacterLabel[i] = currLabel;
            }
        }
    }

    /// <summary>
    /// Collects the labels whose gun's stored location no longer equals index + 1, meaning the guns
    /// moved by dragging.
    /// </summary>
    public void EndDragHandle()
    {
        List<FormationCharacterLabelController> changeLocationList = new List<FormationCharacterLabelController>();
        for (int i = 0; i < 5; i++)
        {
            if (arrCharacterLabel[i].gun != null)
                if (arrCharacterLabel[i].gun.location != arrCharacterLabel[i].index + 1)
                    changeLocationList.Add(arrCharacterLabel[i]);
        }
        // Further label changes stay blocked until InvokeChangeLabelStatus is called.
        canHandleLabelChanging = false;
        if (changeLocationList.Count != 0)
        {
            StringBuilder sb = new StringBuilder();
            LitJson.JsonWriter writer = new LitJson.JsonWriter(sb);

            writer.WriteObjectStart();	//jsonStart

            writer.WritePropertyName("team_id");
            writer.Write(currentSelectedTeam);

            // Maps each moved gun's id, as a string, to its new 1-based location; for example team
            // 1 with guns {"12":2,"34":1} after slots 1 and 2 swap.
            writer.WritePropertyName("guns");
            writer.WriteObjectStart();
            foreach (FormationCharacterLabelController fclc in changeLocationList)
            {
                if (fclc.gun != null)
                {
                    writer.WritePropertyName(fclc.gun.id.ToString());
                    writer.Write(fclc.index + 1);
                }
            }
            writer.WriteObjectEnd();

            writer.WriteObjectEnd();	//jsonEnd
            // Without moves, the else branch rebuilds from data, so the labels return to their
            // stored places.
            ConnectionController.CreateConnection(RequestUrls.ChangeGunLocation, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始编队_32), sb, RequestGunLocationHandle);
        }
        else
            UpdateCharacterLabels(currentSelectedTeam);
    }

    /// <summary>
    /// On success, each gun's location is written from its label's index only now, and the labels
    /// are then rebuilt from that data.
    /// </summary>
    private void RequestGunLocationHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            foreach (var item in arrCharacterLabel)
            {
                if (item.gun != null)
                    item.gun.location = item.index + 1;
            }
            UpdateCharacterLabels(currentSelectedTeam);
            currentDragLocationId = 0;
        }
    }

    //判断是否可以队伍变更
    public bool CanUseNewChangeTeam()
    {
        // Returns false as soon as any placed gun has a status other than normal or fix. Empty
        // slots are ignored, so an empty team returns true.
        foreach (FormationCharacterLabelController item in arrCharacterLabel)
        {
            if (item.gun != null)
            {
                if (item.gun.status != GunStatus.normal && item.gun.status != GunStatus.fix)
                {
                    return false;
                }
            }
        }
        return true;
    }

    public void InvokeChangeLabelStatus()
    {
        //拖拽结束变量状态改变，控制点击下次按下后才可以重新点击编队队伍
        canHandleLabelChanging = true;
    }

    /// <summary>
    /// Looks up the "Canvas/Top" canvas by path on every call.
    /// </summary>
    public void SetTopLayer(int layer)
    {
        GameObject.Find("Canvas/Top").GetComponent<Canvas>().sortingOrder = layer;
    }
}
