/*
 * Shows one gun's max ammo, max Mre, equipment attributes and one slot button for each equip slot
 * the gun defines. Init hides the panel when the gun is null or the flag is false.
 */
using UnityEngine.UI;
using GF.Battle;
using UnityEngine;
using System.Collections.Generic;

public class FormationShowEquipInfoController : _tBaseUIElement<FormationShowEquipInfoController>
{
    public int location;
    public Text textMaxAmmo;
    public Text textMaxMre;
    public Gun currentGun;
    public Transform transSlotParent;
    public GameObject prefabSlot;
    public Transform transExtraValueParent;

    private List<FormationEquipSlotButtonController> listFormationEquipSlot = new List<FormationEquipSlotButtonController>();
 
    private CommonAttriLayoutController attriController
    {
        get
        {
            return this.uiHolder.GetUIElement<CommonAttriLayoutController>("Detail/AttriLayout");
        }
    }

    protected override void InitUIElements()
    {
        
    }

    /// <summary>
    /// currentGun is stored even when the panel ends up hidden.
    /// </summary>
    public void Init(Gun gun, bool isShowEquipInfo)
    {
        if (gun != null)
        {
            this.currentGun = gun;
            base.gameObject.SetActive(isShowEquipInfo);
            if (isShowEquipInfo)
            {
                textMaxAmmo.text = gun.maxAmmo.ToString();
                textMaxMre.text = gun.maxMre.ToString();
                attriController.InitEquip(currentGun);

                // Slot buttons from an earlier call are destroyed first, so repeated Init calls do
                // not stack buttons.
                if (listFormationEquipSlot.Count > 0)
                {
                    foreach (FormationEquipSlotButtonController controller in listFormationEquipSlot)
                    {
                        Destroy(controller.gameObject);
                    }
                    listFormationEquipSlot.Clear();
                }
                FormationEquipSlotButtonController slot;
                // Slot ids 1 to 3 are checked against listEquipSlot. For example, a gun defining
                // slots 1 and 3 gets two buttons, and each button is initialised with its id.
                for (int i = 1; i <= 3; ++i)
                {
                    if (gun.info.listEquipSlot.Exists(equipSlot => equipSlot.slotIdWithGun == i))
                    {
                        slot = GameObject.Instantiate(prefabSlot).GetComponent<FormationEquipSlotButtonController>();
                        slot.transform.SetParent(transSlotParent, false);
                        listFormationEquipSlot.Add(slot);
                        slot.Init(currentGun, i); 
                    }
                }
            }
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }


}
