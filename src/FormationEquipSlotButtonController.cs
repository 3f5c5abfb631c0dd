/*
 * Renders one equipment slot button for a gun in one of three exclusive states: locked, equipped
 * (rank colour, icon, stars) or empty (category name). Clicks open the shared equipment list,
 * routed to the simulator screen when UISimulatorFormation exists and to FormationController
 * otherwise. ChangeEquip receives the pick. Replacing an equipped item goes through a compare
 * panel first, while equipping an empty slot or removing an item calls RequestChangeEquip
 * directly. The completion refreshes whichever screen is active.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using GF.Battle;

public class FormationEquipSlotButtonController : MonoBehaviour {
    public GF.Battle.Gun gun;
    public int SlotId;
    public Image imageRankIconBackground, imageRankIcon;
    public GameObject goLocked, goEquiping, goUnEquip;
    public Text textCategory, textUnLockLevel;
    public EquipCategory currentCategory;
    public Equip currentEquip;

    public Transform rankGroup;
    public GameObject starPrefab;

    Material mat;
    /// <summary>
    /// Created on first use with fixed shader values and assigned to imageRankIcon. It is only
    /// reached when an alpha texture exists for the icon.
    /// </summary>
    Material Mat
    {
        get
        {
            if (mat == null)
            {
                mat = new Material(Shader.Find("Unlit/UGUITexComplex"));
                mat.SetFloat("_Size", 1);
                mat.SetFloat("_Move", 0);
                mat.SetFloat("_ScalePic", 1f);
                mat.SetFloat("_OffsetPic", 0f);
                imageRankIcon.material = mat;
            }
            return mat;
        }
    }

    public void Init(GF.Battle.Gun gun, int slotNum)
    {
        this.gun = gun;
        SlotId = slotNum;
        // All three state objects are hidden first, and then each branch enables exactly one of
        // them.
        goLocked.SetActive(false);
        goEquiping.SetActive(false);
        goUnEquip.SetActive(false);
        if (gun.level >= Ratio.arrEquipLevelLimit[slotNum])
        {
            Equip equip = gun.equipList.Find(e => e.slotWithGun == slotNum);

            // 如果装备列表中能够找到则进行传递过去
            if (equip != null)
            {
                currentEquip = equip;
                currentCategory = equip.info.category;
                imageRankIconBackground.color = ColorData.EquipRankColor(equip.info.rank);

                //这里是加载装备的图片
                //传递到设置装备图片之中去
                string code = equip.info.code;
                Texture2D temp2 = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + code, ".png");
                if (temp2 != null)
                {
                    Texture2D temp = (Texture2D)ResManager.GetObjectByPath("Pics/Icons/Equip/" + code + "_Alpha", ".png");
                    if (temp)
                        Mat.SetTexture("_AlphaTex", temp);
                    imageRankIcon.sprite = Sprite.Create(temp2, new Rect(0, 0, temp2.width, temp2.height), new Vector2(temp2.width / 2, temp2.height / 2));
                }
                // A rank of 3 adds three stars under rankGroup; see SetRank.
                SetRank((int)equip.info.rank);
                goEquiping.SetActive(true);
            }
            else
            {
                currentCategory = gun.info.listEquipSlot.Find(slot => slot.slotIdWithGun == slotNum).equipCategory;
                // Body equipment always uses name entry 4, while other categories use their enum
                // value as the index.
                textCategory.text = currentCategory == EquipCategory.BodyEquipment ? textCategory.text = Ratio.arrEquipCategoryName[4]: textCategory.text = Ratio.arrEquipCategoryName[(int)currentCategory];
                goUnEquip.SetActive(true);
            }
        }
        else
        {
            textUnLockLevel.text = string.Format("Lv.{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.解锁_129), Ratio.arrEquipLevelLimit[slotNum].ToString());
            goLocked.SetActive(true);
        }


    }
    //装备选择界面SlotID设置



    public void OnClickSlot()
    {
        if ((this.gun.status == GunStatus.none || this.gun.status == GunStatus.operation))
        {
            CommonController.MessageBox(Data.GetLang(100038));

            return;
        }

        // The simulator screen takes precedence whenever it exists, and the list type tells the
        // list which screen to call back.
        if (_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
        {
            UISimulatorFormation.Instance.goFormation.SetActive(false);
            CommonEquipmentListController.instance.CreateList(EquipListType.SimFormation, this.gameObject, currentCategory, EquipType.none, gun, SlotId,null);
        }
        else
        {
            FormationController.Instance.goFormation.SetActive(false);
            CommonEquipmentListController.instance.CreateList(EquipListType.Formation, this.gameObject, currentCategory, EquipType.none, gun, SlotId,null);
        }
           
    }

    /// <summary>
    /// 装备改变后更换装备
    /// </summary>
    /// <param name="equip"></param>
    public void ChangeEquip(Equip equip)
    {
        if (equip != null)
        {
            if (currentEquip != null)
            {
                if (!_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
                {
                    // Replacing an equipped item first shows the compare panel, and the change
                    // request only runs from its confirm callback.
                    CommonEquipmentListController.instance.panelController.Init(currentEquip, equip, delegate { gun.RequestChangeEquip(FormationController.Instance.UpdateLabelsData, equip, true, SlotId); });
                }
                else
                {
                    // The combined delegate runs KeepCloneGunValue and then the simulator's
                    // UpdateLabelsData when the request completes.
                    CommonEquipmentListController.instance.panelController.Init(currentEquip, equip, delegate { gun.RequestChangeEquip(new System.Action(KeepCloneGunValue) + UISimulatorFormation.Instance.UpdateLabelsData, equip, true, SlotId); });
                }
            }
            else
            {
                if (!_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
                {
                    gun.RequestChangeEquip(FormationController.Instance.UpdateLabelsData, equip, true, SlotId);
                }
                    
                else
                    gun.RequestChangeEquip(new System.Action(KeepCloneGunValue) + UISimulatorFormation.Instance.UpdateLabelsData, equip, true, SlotId);
                    
            }
        }
        else
        {
            // A null pick means unequipping whatever is in this slot; if the slot is already
            // empty, only the screen is refreshed.
            Equip e = gun.equipList.Find(Equip => Equip.slotWithGun == SlotId);

            if (e != null)
            {
                if (!_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
                    gun.RequestChangeEquip(FormationController.Instance.UpdateLabelsData, e, false, SlotId);
                else
                {
                    gun.RequestChangeEquip(new System.Action(KeepCloneGunValue) + UISimulatorFormation.Instance.UpdateLabelsData, e, false, SlotId);
                }

            }
            else
            {
                if (!_tBaseUIInstanceDynamic<UISimulatorFormation>.isExist)
                    FormationController.Instance.UpdateLabelsData();
                else
                    UISimulatorFormation.Instance.UpdateLabelsData();
            }
        }


    }


    void KeepCloneGunValue()
    {
        // Copies this gun's equip list onto the gun in GameData.listGun that has the same id.
        GameData.listGun.Find(i => i.id == gun.id).equipList = gun.equipList;
    }

    /// <summary>
    /// Adds one star per rank level under rankGroup.
    /// </summary>
    void SetRank(int rank)
    {
        for (int i = 0; i < rank; i++)
        {
            GameObject star = Instantiate(starPrefab);
            star.SetActive(true);
            star.transform.SetParent(rankGroup, false);
        }
    }
}
