/*
 * Extends the shared top bar so that, after the base refresh, the factory screen's labels show the
 * player's contracts, quick-develop items, slot limits and cores from GameData.userInfo.
 */
using UnityEngine;
using UnityEngine.UI;

public class FactoryTopController : CommonTopController
{
    public Text textContract;
    public Text textContract16;
    public Text textQuickDevelop;
    public Text textSlotAmount;
    public Text textEquipContract;
    public Text textEqiupContract16;
    public Text textQuickEquipDevelop;
    public Text textEquipSlotAmount;
    public Text textCore;

    public override void RefreshResource()
    {
        base.RefreshResource();
        // Each label is checked first, so a scene may leave any of them unassigned.
        if (textContract)
            textContract.text = GameData.userInfo.contract.ToString();
        if (textQuickDevelop)
            textQuickDevelop.text = GameData.userInfo.quickDevelop.ToString();
        if (textSlotAmount)
            textSlotAmount.text = GameData.userInfo.maxDevelopSlot.ToString();

        if (textEquipContract)
            textEquipContract.text = GameData.userInfo.equipContract.ToString();
        // The gun and equipment quick-develop labels both show the same quickDevelop counter.
        if (textQuickEquipDevelop)
            textQuickEquipDevelop.text = GameData.userInfo.quickDevelop.ToString();
        if (textEquipSlotAmount)
            textEquipSlotAmount.text = GameData.userInfo.maxDevelopEquipSlot.ToString();

        if(textCore)
            textCore.text = GameData.userInfo.core.ToString();
    }
}
