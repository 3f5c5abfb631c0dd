/*
 * Shows the prizes won from a gashapon draw as icons in a popup, and runs a callback from the
 * caller when the popup is closed. Show looks up each prize id in GameData and sorts the prizes by
 * ascending Rank. It then builds a furniture or gift icon for each prize under RewardGroup, stores
 * the callback and activates the window. CloseWindow hides the window, destroys the icons and
 * invokes that callback, so Show must run before the window can be closed.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class GashaponRewardController : MonoBehaviour {
    private static GashaponRewardController instance;
    /// <summary>
    /// Found lazily from the child named GashaponRewardController under the GashaponController UI
    /// instance. Awake also assigns it, so the lookup is needed only when Instance is read before
    /// this component's Awake has run.
    /// </summary>
    public static GashaponRewardController Instance {
        get { 
            if (instance == null)
            {
                instance = _tBaseUIInstance<GashaponController>.Instance.transform.FindChild("GashaponRewardController").GetComponent<GashaponRewardController>();
            }
            return instance; 
        }
    }

    public Sprite[] spriteRarity;
    public Sprite[] spriteRare;
    
    private Transform RewardGroup;
    private System.Action closeWnd;

    private Dictionary<GameObject, GashaPrize> tempOBDataDic = new Dictionary<GameObject, GashaPrize>();

    void Awake() {
        instance = this;
        transform.FindChild("BackGround/CloseBtn").GetComponent<Button>().onClick.AddListener(CloseWindow);
        transform.FindChild("ConfirmBtn").GetComponent<Button>().onClick.AddListener(CloseWindow);
        RewardGroup = transform.FindChild("RewardGroup");
        // The window starts hidden, and Show activates it.
        gameObject.SetActive(false);
    }

    void CloseWindow()
    {
        gameObject.SetActive(false);
        // Destroy takes effect at the end of the frame, so childCount and the child indices stay
        // stable while this loop runs.
        for (int i = 0; i < RewardGroup.childCount; i ++)
        {
            var iGO = RewardGroup.GetChild(i).gameObject;
            Destroy(iGO);
        }

        closeWnd();
    }

    public void Show(List<int> prizeItemId, System.Action endShow)
    {
        tempOBDataDic.Clear();

        var prizeList = new List<GashaPrize>();
        for (int i = 0, len = prizeItemId.Count; i < len; i++)
        {
            var iGashaPrize = GameData.listGashaPrizeInfo.Find(m => m.id == prizeItemId[i]);
            prizeList.Add(iGashaPrize);
        }
        // Sorts ascending by Rank, so prizes with ranks 3, 1, 2 are placed as 1, 2, 3.
        prizeList.Sort((left, right) =>
            {
                if (left.Rank > right.Rank)
                {
                    return 1;
                }
                else if (left.Rank == right.Rank)
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            });

        // Item types other than Furniture and Gift match no case and get no icon.
        for (int i = 0, len1 = prizeItemId.Count; i < len1; i++)
        {
            var iGashaPrize = prizeList[i];
            switch ((EPrizeItemType)iGashaPrize.itemType)
            {
                case EPrizeItemType.Furniture:
                FurnitureInfo furnitureInfo = GameData.listFurnitureInfo.Find((m) => m.id == iGashaPrize.itemId);
                var commonIconController = new CommonIconController.CommonIconControllerBuilder().SetFurnitureInfo(furnitureInfo).SetTipOrder (2).Build().GetComponent<CommonIconController>();
                commonIconController.transform.SetParent(RewardGroup, false);
                break;
            case EPrizeItemType.Gift:
                GiftInfo giftInfo = GameData.listGiftInfo.Find((m) => m.id == iGashaPrize.itemId);
                var commonIconController2 = CommonController.InstantiateGiftIcon(giftInfo).GetComponent<CommonIconController>();
                commonIconController2.transform.SetParent(RewardGroup, false);
                break;
            }
        }

        closeWnd = endShow;
        gameObject.SetActive(true);
    }
}
