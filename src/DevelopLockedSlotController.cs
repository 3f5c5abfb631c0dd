/*
 * Shows a locked slot's number and sells that slot when clicked. The factory's current tab decides
 * whether a gun or an equipment slot is bought, and after the purchase the matching controller
 * rebuilds its slots.
 */
using UnityEngine;
using UnityEngine.UI;

public class DevelopLockedSlotController : MonoBehaviour {

    public Text textId;

    public int id;

    public void Init(int id)
    {
        this.id = id;
        // Pads to two digits: id 5 becomes "05"; id 10 and above are shown unchanged.
        string idNumber = id < 10 ? '0' + id.ToString() : id.ToString ();
        textId.text = idNumber;
    }

	public void OnClickJumpToMallInf(){
		// The factory's current tab picks the purchase; on any other tab a click does nothing.
		if (_tBaseUIInstance<FactoryController>.Instance.currentId == (int)CommonRightController.TabManufacturing.人形制造) {
			OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage (MallGood.ConstructionType.maxBuildSlot);
			// The diamond cost from the package is placed in the message. On confirm, the gun
			// slots are rebuilt from the user's current slot count and the resource bar is
			// refreshed.
			CommonController.ConfirmBox (string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.是否花费_9) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.钻石购买_10) + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.人形制造栏位_202) + "?", oneClickBuyPackage.costConstruction), delegate() {
				_tBaseUIInstance<DevelopController>.Instance.UpdateSlots();
				CommonTopController.TriggerRefershResourceEvent();
			}, oneClickBuyPackage);
		}
		else if (_tBaseUIInstance<FactoryController>.Instance.currentId == (int)CommonRightController.TabManufacturing.装备制造)
		{
			OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage (MallGood.ConstructionType.maxEquipBuildSlot);
			// Same flow for equipment slots, rebuilt through DevelopEquipmentController.Instance.
			CommonController.ConfirmBox ( string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.是否花费_9) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.钻石购买_10) + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.装备制造栏位_206) + "?", oneClickBuyPackage.costConstruction), delegate() {
				DevelopEquipmentController.Instance.UpdateSlots();
				CommonTopController.TriggerRefershResourceEvent();
			}, oneClickBuyPackage);
		}
	}
}
