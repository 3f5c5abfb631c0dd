/*
 * Builds a fixed list of item entries from the user's stored counts, drops entries that have no
 * usable item record or have sort 0, orders the rest by ascending sort, and then creates one icon
 * per entry under the Items child. Init must run before the loop in Start, because Start reads
 * only the list that Init produces. Each icon sits inside its own new RectTransform wrapper.
 */
using UnityEngine;
using System.Collections.Generic;

public class ItemListController : MonoBehaviour {
    /// <summary>
    /// Init rebuilds this list from scratch, so any entries set in the Inspector are replaced
    /// before use.
    /// </summary>
    public List<PropItemInfo> showPropPlayerHas = new List<PropItemInfo>();

    void Start()
    {
        Init();
        Transform panel = transform.Find("Items");
        foreach (var prop in showPropPlayerHas)
        {
            if (prop.info == null)
                continue;

            // Each entry gets a bare wrapper object, and SetParent with false keeps its local
            // values relative to the panel instead of preserving its world position.
            RectTransform rectTransform = new GameObject().AddComponent<RectTransform>();
            rectTransform.SetParent(panel, false);
            CommonIconController.CommonIconControllerBuilder iconBuilder = new CommonIconController.CommonIconControllerBuilder();
            iconBuilder.SetItem(prop.info).SetItemNum(prop.num,true).SetTipOrder(2);
            CommonIconController commonIcon = iconBuilder.Build().GetComponent<CommonIconController>();
			commonIcon.GetComponent<RectTransform>().sizeDelta = new Vector2(180,180);
            commonIcon.transform.SetParent(rectTransform, false);
        }
    }

    void Init()
    {
        showPropPlayerHas = new List<PropItemInfo>();
        showPropPlayerHas.Add(new PropItemInfo(1, GameData.userInfo.contract));
        showPropPlayerHas.Add(new PropItemInfo(2, GameData.userInfo.equipContract));
        showPropPlayerHas.Add(new PropItemInfo(3, GameData.userInfo.quickDevelop));
        showPropPlayerHas.Add(new PropItemInfo(4, GameData.userInfo.quickReinforce));
        showPropPlayerHas.Add(new PropItemInfo(7, GameData.userInfo.ring));
        showPropPlayerHas.Add(new PropItemInfo(8, GameData.userInfo.quickSkillTraining));
        showPropPlayerHas.Add(new PropItemInfo(9, GameData.userInfo.capsule));
        showPropPlayerHas.Add(new PropItemInfo(10, GameData.userInfo.core));
        showPropPlayerHas.Add(new PropItemInfo(31, GameData.userInfo.coin1));
        showPropPlayerHas.Add(new PropItemInfo(32, GameData.userInfo.coin2));
        showPropPlayerHas.Add(new PropItemInfo(33, GameData.userInfo.coin3));
        showPropPlayerHas.Add(new PropItemInfo(41, GameData.userInfo.purchaseCoin));
        showPropPlayerHas.Add(new PropItemInfo(42, GameData.userInfo.exchangeCoin));
        showPropPlayerHas.Add(new PropItemInfo(43, GameData.userInfo.blackCardExchange));
        showPropPlayerHas.Add(new PropItemInfo(44, GameData.userInfo.equipCalibration));
        // Items with sort 0 are hidden; remaining items are shown by ascending sort. Entries with
        // a null info are dropped here as well.
        showPropPlayerHas.RemoveAll(Propinfo =>
        {
            return Propinfo.info == null || Propinfo.info.sort == 0;
        });

        // RemoveAll must run first because this comparer dereferences info. List.Sort is not
        // stable, so two entries with equal sort may come out in either order.
        showPropPlayerHas.Sort((left, right) =>
        {
            if (left.info.sort < right.info.sort)
                return -1;

            if (left.info.sort > right.info.sort)
                return 1;

            return 0;
        });
    }

	void Update () {
	
	}


    public class PropItemInfo
    {
        public ItemInfo info;
        public int num;
        public PropItemInfo(int id, int num)
        {
            // Find returns null when no loaded item has this id. The entry is then kept with a
            // null info, an error is logged, and Init removes the entry.
            info = GameData.listItemInfo.Find(item => item.itemId == id);
            if (info == null)
                NDebug.LogError("未找到道具信息" + id, "");
            this.num = num;
        }
    }
}
