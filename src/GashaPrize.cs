/*
 * Describes one gacha prize item and links it to banners. Rank, CodePath and Name look up the item
 * lazily in GameData's furniture or gift info, depending on itemType, and cache the result in
 * private fields. BindToGasha adds the prize to the first loaded Gasha of each type listed in
 * pool, so GameData.listGashaInfo must be loaded first.
 */
using System;
using LitJson;
using UnityEngine;

public class GashaPrize {

    public int id;
    public int itemId;
    public int itemType;
    public string pool;
    public int exchangeCost;
    public bool isExchange;
    public int blackCardExchangeCost;
    public bool isBlackCardExchange;


    /// <summary>
    /// -1 marks a rank not yet computed. Any resolved rank, including the fallback 0, is cached.
    /// </summary>
    private int rank = -1;
    private string codePath = string.Empty;
    private string name = string.Empty;

    public int Rank {
        get {
            if (rank == -1) {
                switch ((EPrizeItemType)itemType) {
                    case EPrizeItemType.Furniture:
                        FurnitureInfo info = GameData.listFurnitureInfo.Find(i => i.id == itemId);

                        // A missing furniture entry is logged and ranked 0 instead of failing.
                        if (info == null) {
                            Debug.LogError("家具信息找不到:" + itemId);
                            rank = 0;
                        } else
                            rank = info.collection.rank;

                        break;
                    case EPrizeItemType.Gift:
                        GiftInfo giftinfo = GameData.listGiftInfo.Find(i => i.id == itemId);
                        if (giftinfo == null) {
                            Debug.LogError("礼物信息找不到:" + itemId);
                            rank = 0;
                        } else
                            rank = giftinfo.rank;


                        break;
                    default:
                        rank = 0;
                        break;
                }

            }
            return rank;
        }
    }

    public string CodePath {
        get {

            // Caching depends on the string being empty. Item types other than furniture and gift
            // leave it empty, so the switch runs again on each read.
            if (string.IsNullOrEmpty(codePath)) {
                switch ((EPrizeItemType)itemType) {
                    case EPrizeItemType.Furniture:
                        FurnitureInfo info = GameData.listFurnitureInfo.Find(i => i.id == itemId);
                        // Furniture icons add an "_icon" suffix to the code, while gift icons use
                        // the code alone.
                        codePath = "Pics/Icons/Furniture/" + info.code + "_icon";
                        break;
                    case EPrizeItemType.Gift:
                        GiftInfo giftinfo = GameData.listGiftInfo.Find(i => i.id == itemId);
                        codePath = "Pics/Icons/Gift/" + giftinfo.code;
                        break;
                }
            }
            return codePath;
        }
    }

    public string Name {
        get {

            // This uses the same empty-string caching as CodePath, and its lookups expect the item
            // to exist.
            if (string.IsNullOrEmpty(name)) {
                switch ((EPrizeItemType)itemType) {
                    case EPrizeItemType.Furniture:
                        FurnitureInfo info = GameData.listFurnitureInfo.Find(i => i.id == itemId);
                        name = info.name;
                        break;
                    case EPrizeItemType.Gift:
                        GiftInfo giftinfo = GameData.listGiftInfo.Find(i => i.id == itemId);
                        name = giftinfo.name;
                        break;
                }
            }
            return name;
        }
    }



    public GashaPrize(JsonData jsonData) {
        id = jsonData["id"].Int;
        itemId = jsonData["item_id"].Int;
        itemType = jsonData["item_type"].Int;
        pool = jsonData["pool"].String;
        exchangeCost = jsonData["exchange_cost"].Int;
        // Any nonzero value counts as true.
        isExchange = jsonData["is_exchange"].Int == 0 ? false : true;
        blackCardExchangeCost = jsonData["blackcard_exchange_cost"].Int;
        isBlackCardExchange = jsonData["is_blackcard_exchange"].Int == 0 ? false : true;
    }

    public GashaPrize() { }

    public void BindToGasha() {
        // Example: pool "1,3" binds this prize to the first Gasha of type 1 and the first of type
        // 3. An entry that is not an integer makes int.Parse throw.
        string[] pools = pool.Split(',');

        for (int loop = 0, a = pools.Length; loop < a; loop++) {

            Gasha g = GameData.listGashaInfo.Find(i => i.type == int.Parse(pools[loop]));
            // Types with no loaded banner are skipped.
            if (g != null)
                g.BindPrize(this);
        }


    }



}
