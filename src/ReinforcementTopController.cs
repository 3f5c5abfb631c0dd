/*
 * Extends the shared top resource bar to also show the unlocked repair slot count and the
 * quick-repair item count, refreshed along with the base resources.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class ReinforcementTopController : CommonTopController 
{
    public Text textSlotUnlock;
    public Text textQuickReinforcement;
    public override void RefreshResource()
    {
        base.RefreshResource();
        textSlotUnlock.text = GameData.userInfo.maxFixSlot.ToString();
        textQuickReinforcement.text = GameData.userInfo.quickReinforce.ToString();
    }
}
