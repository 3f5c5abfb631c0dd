/*
 * Edits the five-slot simulator team. Each label holds a gun, and choosing, swapping or dragging
 * guns marks them under the Simultor team and slot location. The helper's gun list is rebuilt from
 * the labels before saving or opening tile editing, and the combat and night point totals are
 * recomputed after changes. Close sends a team_change request only when the team was changed, and
 * returns to the coin battle setting screen once the server accepts it. Without changes it returns
 * straight away.
 */
using System;
using System.Collections.Generic;
using System.Text;
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class UISimulatorFormation : _tBaseUIInstanceDynamic<UISimulatorFormation>
{
    /// <summary>
    /// Anchored x positions for slot indices 0 to 4, used when a dragged label animates to another
    /// slot.
    /// </summary>
    public Vector2[] arrFormationLabelLocalPosition = new Vector2[] { new Vector2(140, -457.5f), new Vector2(435, -457.5f), new Vector2(730, -457.5f), new Vector2(1025, -457.5f), new Vector2(1320, -457.5f) };
    public Text textTotalPoint;
    public Text textNightPoint;

    public FormationSimulatorCharacterLabelController[] arrCharacterLabel;
    public FormationShowEquipInfoController[] arrEquipInfo;
    public GameObject goFormation;
    public OnDragState isFormationLabelChanging;
    public int currentDragLocationId;

    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/Return"); } }

    public int selectedIdx;
    private int needAmmo;
    private int needMre;
    /// <summary>
    /// selectedIdx is 1-based, so slot 1 maps to arrCharacterLabel[0].
    /// </summary>
    public FormationSimulatorCharacterLabelController currentSelectedLabel { get { return arrCharacterLabel[selectedIdx - 1]; } }
    private CommonCharacterListController listController;
    public bool isChangedTeam;

    public GameObject goShowEquip;
    public GameObject goHideEquip;

    public bool isShowEquipInfo;

    protected override void InitUIElements()
    {

    }
    void Start()
    {
        btnReturn.AddOnClickBack(Close, AudioUI.UI_cancel);

        foreach (FormationSimulatorCharacterLabelController controller in arrCharacterLabel)
        {
            controller.gun = null;
        }

        // Slot i holds the first helper gun whose simulator location is i+1, or null if there is
        // none.
        for (int i = 0; i < 5; i++)
        {
            arrCharacterLabel[i].gun = BattleSimulatorDataHelper.Instance.listGun.Find(temp => temp.Getlocation(SubGunType.Simultor) == i + 1);
            arrCharacterLabel[i].UpdateInfo(i);
        }

        if (isShowEquipInfo)
        {
            OnClickShowEquipment(true);
        }

        UpdateTotalPoint();

    }

    public void ConfirmSimulatorTeam()
    {
        CommonController.GotoScene("MissionSelection", 2, 0);
    }


    public void ChangeCharacter(Gun selectedGun)
    {
        isChangedTeam = true;
        CommonAudioController.PlayUI(AudioUI.UI_equip);
        if (selectedGun != null) CommonAudioController.PlayCharacterVoice(selectedGun.info.code, VoiceType._FORMATION_, true);
        // The gun leaving the chosen slot is taken off the team and given location 0.
        if (currentSelectedLabel.gun != null)
        {
            currentSelectedLabel.gun.SetTeamId(SubGunType.None);
            currentSelectedLabel.gun.SetLocation(0, SubGunType.Simultor);
            currentSelectedLabel.gun.UpdatePos(SubGunType.Simultor);
        }

        if (selectedGun == null)
        {
            currentSelectedLabel.gun = null;
            currentSelectedLabel.UpdateInfo();
        }
        else
        {
            // If the chosen gun already sits in another slot, that slot is emptied first, so a gun
            // never shows in two slots.
            for (int i = 0; i < arrCharacterLabel.Length; ++i)
            {
                if (arrCharacterLabel[i].gun != null && arrCharacterLabel[i].gun.id == selectedGun.id)
                {
                    arrCharacterLabel[i].gun = null;
                    arrCharacterLabel[i].UpdateInfo();
                    break;
                }
            }

            // The new gun takes the 1-based slot number as its simulator location.
            selectedGun.SetTeamId(SubGunType.Simultor);
            selectedGun.SetLocation(selectedIdx, SubGunType.Simultor);
            selectedGun.UpdatePos(SubGunType.Simultor);

            

            currentSelectedLabel.gun = selectedGun;
            currentSelectedLabel.UpdateInfo();
        }
        UpdateTotalPoint();

        if (isShowEquipInfo)
        {
            OnClickShowEquipment(true);
        }
        // Shows the formation panel again, which OnClickCharacterLabel hid while the list was
        // open.
        goFormation.SetActive(true);
    }

    public void OnClickCharacterLabel(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_equip);
        goFormation.SetActive(false);
        // ChangeCharacter reads selectedIdx when a gun is picked from this list. The list is built
        // once, then refilled on later clicks.
        selectedIdx = id;
        if (!listController)
        {
            listController = Prefab.CreateList(transform, ListType.simulator, gameObject);
        }
        else
        {
            listController.CreateList(ListType.simulator, gameObject);
        }
        listController.transform.SetSiblingIndex(2);
    }
    public void OnClickShowEquipment(bool isShow)
    {
        isShowEquipInfo = isShow;
        goShowEquip.gameObject.SetActive(!isShowEquipInfo);
        goHideEquip.gameObject.SetActive(isShowEquipInfo);
        for (int i = 0; i < 5; i++)
        {
            // The gun comes from the label under the same parent, not from the array index, so the
            // equipment info stays matched after drag swaps.
            arrEquipInfo[i].Init(arrEquipInfo[i].transform.parent.GetComponentInChildren<FormationSimulatorCharacterLabelController>().gun, isShowEquipInfo);
        }
    }
    public void UpdateLabelsData()
    {
        CommonEquipmentListController.instance.gameObject.SetActive(false);
        goFormation.SetActive(true);
        for (int i = 0; i < 5; i++)
        {
            arrCharacterLabel[i].UpdateInfo(i);
            arrEquipInfo[i].Init(arrEquipInfo[i].transform.parent.GetComponentInChildren<FormationSimulatorCharacterLabelController>().gun, isShowEquipInfo);
        }
    }


    public void LerpFormationLabelPosition(int location, int currentIndex)
    {
        FormationSimulatorCharacterLabelController label1 = null;
        FormationSimulatorCharacterLabelController label2 = null;


        for (int i = 0; i < arrCharacterLabel.Length; i++)
        {
            if (i == location)
            {
                label1 = arrCharacterLabel[i].GetComponent<FormationSimulatorCharacterLabelController>();
            }
            else if (i == currentIndex)
            {
                label2 = arrCharacterLabel[i].GetComponent<FormationSimulatorCharacterLabelController>();
            }
        }

        // Only label1 animates, moving over 0.4 s to the x position of label2's slot.
        label1.GetComponent<RectTransform>().DOAnchorPosX(arrFormationLabelLocalPosition[label2.index].x, 0.4f).SetEase(Ease.InOutQuad).Play();

        // Swaps the two labels' indices, then stores each label in the array at its new index.
        int targetIndex = label1.index;
        label1.index = currentIndex;
        label2.index = targetIndex;

        for (int i = 0; i < 5; i++)
        {
            if (i == label1.index)
            {
                arrCharacterLabel[i] = label1;
            }
            else if (i == label2.index)
            {
                arrCharacterLabel[i] = label2;
            }
        }
    }

    public void EndDragHandle()
    {
        isChangedTeam = true;
        ResetLocalGunList();
    }
    public void OnClickEditTile()
    {
        ResetLocalGunList();
        FormationSettingController controller = ((GameObject)Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Formation/TileSetting"))).GetComponent<FormationSettingController>();
        controller.Init(99, SubGunType.Simultor);

        // Cancelling tile editing shows this screen again.
        controller.transform.FindChild("TileCanvas/Right/Button取消").GetComponent<Button>().onClick.AddListener(() =>
        {
            Show();
        });
        Hide();
        GC.Collect();
    }
    public override void Close()
    {
        // Rebuilds the helper gun list from the labels first, so the JSON below reflects what the
        // labels show.
        ResetLocalGunList();
        if (isChangedTeam)
        {//有換過角色進行確認 無則離開
            StringBuilder sb = new StringBuilder();

            JsonWriter writer = new JsonWriter(sb);

            writer.WriteObjectStart();

            writer.WritePropertyName("team_change");
            writer.WriteObjectStart();
            // Writes keys "1" to "5" under team_change. Occupied slots give the gun id and its
            // ToId25 grid position, and empty slots give gun id 0 and position equal to the slot
            // number.
            for (int i = 1; i < 6; i++)
            {
                if (BattleSimulatorDataHelper.Instance.listGun.Exists(x => x.Getlocation(SubGunType.Simultor) == i))
                {

                    writer.WritePropertyName(i.ToString());
                    writer.WriteObjectStart();
                    writer.WritePropertyName("gun_with_user_id");
                    writer.Write(BattleSimulatorDataHelper.Instance.listGun.Find(x => x.Getlocation(SubGunType.Simultor) == i).id);
                    writer.WritePropertyName("position");

                    writer.Write(BattleSimulatorDataHelper.Instance.listGun.Find(x => x.Getlocation(SubGunType.Simultor) == i).GetPos(SubGunType.Simultor).ToId25());
                    writer.WriteObjectEnd();
                }
                else
                {
                    writer.WritePropertyName(i.ToString());
                    writer.WriteObjectStart();
                    writer.WritePropertyName("gun_with_user_id");
                    writer.Write(0);
                    writer.WritePropertyName("position");

                    writer.Write(i);
                    writer.WriteObjectEnd();
                }
            }
            writer.WriteObjectEnd();
            writer.WriteObjectEnd();
            // The screen stays open until RequestGunLocationHandle accepts the reply.
            ConnectionController.CreateConnection(RequestUrls.CoinTeamChanged, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始编队_32), sb, this.RequestGunLocationHandle, null);
        }
        else
        {
            //直接離開
            base.Close();
            _tBaseUIInstance<UICoinBattleSetting>.Instance.Show();
        }
    }

    void ResetLocalGunList()
    {
        // Clears the helper list, then marks each label's gun, looked up by id in
        // GameData.listGun, as a Simultor team member at slot i+1.
        BattleSimulatorDataHelper.Instance.ClearGunList();
        List<FormationCharacterLabelController> tempList = new List<FormationCharacterLabelController>();
        for (int i = 0; i < 5; ++i)
        {
            if (arrCharacterLabel[i].gun != null)
            {
                Gun currentGun = GameData.listGun.Find((Gun g) => { return g.id == arrCharacterLabel[i].gun.id; });
                currentGun.SetTeamId(SubGunType.Simultor);
                currentGun.SetLocation(i + 1, SubGunType.Simultor);
            }
        }
    }
    private void RequestGunLocationHandle(WWW www)
    {
        // Closes only when CheckONE accepts the response text. Otherwise the screen stays open.
        if (ConnectionController.CheckONE(www.text))
        {
            base.Close();
            _tBaseUIInstance<UICoinBattleSetting>.Instance.Show();
        }
    }
    public void UpdateTotalPoint()
    {
        int ship = 0;
        int night = 0;
        foreach (Gun gun in BattleSimulatorDataHelper.Instance.listGun)
        {
            // Each gun's grid buffs are refreshed before its points are read. The two totals
            // differ only in the third GetPoint argument, which is true for the night total.
            gun.UpdateEffectGridBuff(SubGunType.Simultor);
            ship += gun.GetPoint(true, false, false, SubGunType.Simultor);
            night += gun.GetPoint(true, false, true, SubGunType.Simultor);
			
        }
        textTotalPoint.text = ship.ToString();
        textNightPoint.text = night.ToString();
        // Also shows the UI, so every point refresh makes the screen visible.
        base.Show();
    }

}
