/*
 * Confirmation panel that compares old and new equipment. Init stores the callback, raises the
 * shared isChangePanelActiveTrue flag and fills both labels, hiding the left one when there is no
 * old item. OnClickButton runs the callback only on confirm, then clears the flag and hides the
 * panel.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class CommonEquipmentListChangePanelController : MonoBehaviour
{
    public Action handle;
    public CommonEquipmentListLabelController leftLabel;
    public CommonEquipmentListLabelController rightLabel;

    public void Init(Equip equipOld, Equip equipCurrent, Action handle)
    {
        this.handle = handle;

        CommonEquipmentListController.instance.isChangePanelActiveTrue = true;
        gameObject.SetActive(true);


        if (equipOld != null)
        {
            leftLabel.Init(equipOld);
        }
        else
        {
            leftLabel.gameObject.SetActive(false);
        }

        rightLabel.Init(equipCurrent);
        
    }

    public void OnClickButton(bool ConfirmOrCancel)
    {
        if(ConfirmOrCancel)
        {
            handle();
        }
        CommonEquipmentListController.instance.isChangePanelActiveTrue = false;
        gameObject.SetActive(false);
    }
}
