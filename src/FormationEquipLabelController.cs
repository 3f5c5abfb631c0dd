/*
 * Shows one equipment slot of a gun. Below the level limit for SlotID it shows the lock and the
 * unlock level. Otherwise it shows the slot's category name and background and, when an equip sits
 * in that slot, a child list label for it. Clicking opens the equipment list for this slot unless
 * the gun's status is none or operation. TakeOffEquip asks the gun to unequip, and the reply
 * handler rebuilds through Init.
 */
using UnityEngine;
using UnityEngine.UI;

public class FormationEquipLabelController : MonoBehaviour {

    public int SlotID;
    public Image imageAdd;
    public Text textCategoryName;
    public Image imageLock;
    public Image imageUnderTexture;

    public Sprite[] arrCategorySprite;
    public GameObject prefabsEquipListLabel;


    CommonEquipmentListLabelController listlabel;
    EquipCategory category;

    GF.Battle.Gun gun;
    Equip equip;
    bool isUnLock;

	public void Init (GF.Battle.Gun gun) {
        this.gun = gun;
        if (gun.level >= Ratio.arrEquipLevelLimit[SlotID])
        {
            isUnLock = true;
            imageLock.gameObject.SetActive(false);

            textCategoryName.text = Ratio.arrEquipCategoryName[(int)gun.info.listEquipSlot.Find(Slot => Slot.slotIdWithGun == SlotID).equipCategory];
            // The sprite array starts at category value 1, so category 1 uses element 0.
            imageUnderTexture.sprite = arrCategorySprite[(int)gun.info.listEquipSlot.Find(Slot => Slot.slotIdWithGun == SlotID).equipCategory-1];
            this.equip = gun.equipList.Find(Equip => Equip.slotWithGun == SlotID);

            // The previous child label is destroyed so that a repeated Init does not stack labels.
            if (listlabel)
            {
                GameObject.Destroy(listlabel.gameObject);
            }

            category = gun.info.listEquipSlot.Find(Slot => Slot.slotIdWithGun == SlotID).equipCategory;
            if (this.equip != null)
                InstantiateEquipListLabel();
        }
        else
        {
            isUnLock = false;
            imageLock.gameObject.SetActive(true);
            imageAdd.gameObject.SetActive(false);
            textCategoryName.text = string.Format("LV.{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.解锁_129), Ratio.arrEquipLevelLimit[SlotID]);
            imageUnderTexture.gameObject.SetActive(false);
        }


    }

    public void  OnClickAdd()
    {
        if ((this.gun.status == GunStatus.none || this.gun.status == GunStatus.operation))
        {
            CommonController.MessageBox(Data.GetLang(100038));

            return;
        }

        if (isUnLock)
        {
            FormationCharacterStatusController.Instance.OnClickShowEquipList(SlotID, category);
        }
    }

    public void InstantiateEquipListLabel()
    {

        CommonEquipmentListLabelController label = GameObject.Instantiate(prefabsEquipListLabel).GetComponent<CommonEquipmentListLabelController>();
        listlabel = label;
        listlabel.transform.SetParent(transform,false);
        listlabel.Init(equip);
        listlabel.GetComponent<Button>().enabled = false;
    }

    public void TakeOffEquip(GF.Battle.Gun gun)
    {
        Equip equip = gun.equipList.Find(Equip => Equip.slotWithGun == SlotID);
        if (equip != null)
        {
            gun.RequestChangeEquip(TakeOffEquipHandle, equip, false, SlotID);
        }
        
    }

    /// <summary>
    /// Runs after the unequip request. It clears the equip's gunId, removes the child label and
    /// re-runs Init with the stored gun so the slot shows as empty.
    /// </summary>
    public void TakeOffEquipHandle()
    {
        if (listlabel != null)
        {
            equip.gunId = 0;
            GameObject.Destroy(listlabel.gameObject);
            Init(gun);
        }
    }
    

}
