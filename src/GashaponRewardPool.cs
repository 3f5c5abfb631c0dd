/*
 * Builds, for one gashapon pool, the lists of prizes that pool can give, grouped for display. Init
 * reads the pool's prize entries once and looks each one up in GameData. It sorts them into dress
 * gifts, other gifts, and furniture grouped by collection, each without duplicates, then orders
 * the furniture groups by rank and id. The getters return the internal lists themselves, and Clear
 * empties them and lets Init run again.
 */
using UnityEngine;
using System.Collections.Generic;

public class GashaponRewardPool {

    private List<GiftInfo> gashaSkinPrize = new List<GiftInfo>();
    private List<GiftInfo> gashaGiftPrize = new List<GiftInfo>();

    /// <summary>
    /// One furniture collection: its id and rank, copied from the first furniture found in it, plus
    /// the pool's furniture belonging to it.
    /// </summary>
    class FunitureInfoSet
    {
        public int    id;
        public int    rank;
        public List<FurnitureInfo> infos = new List<FurnitureInfo>();
    };

    private List<FunitureInfoSet> gashaFurniturePrizeDic = new List<FunitureInfoSet>();

    private bool mInited = false; 

    /// <summary>
    /// Linear search by collection id. Returns null when no group has been created for that id yet.
    /// </summary>
    private  FunitureInfoSet _GetFurnitureInfoSetById(int id)
    {
        for(int i = 0 ; i < gashaFurniturePrizeDic.Count ; ++i)
        {
            if(gashaFurniturePrizeDic[i].id == id)
            {
                return gashaFurniturePrizeDic[i];
            }
        }
        return null;
    }


    /// <summary>
    /// Orders higher rank first, then lower id first: rank 5 comes before rank 3, and for equal
    /// ranks id 10 comes before id 12.
    /// </summary>
    private int _SortFunitureSet(FunitureInfoSet furnSet1,FunitureInfoSet furnSet2)
    {
        if (furnSet1.rank != furnSet2.rank)
            return furnSet1.rank > furnSet2.rank ? -1 : 1;

        return furnSet1.id >= furnSet2.id ? 1 : -1;
    }

    public bool Init(int poolIdx)
    {
        // The flag is set before the empty check, so after a false return, later calls still
        // return true until Clear.
        if (mInited)
            return true;
    
        mInited = true;

        // poolIdx is 1-based, so pool 1 reads listGashaInfo[0].
        var gashaPrizeList = GameData.listGashaInfo[poolIdx - 1].gashaPrize;
        if (gashaPrizeList.Count == 0)
            return false;
        
        for (int i = 0; i < gashaPrizeList.Count; i++)
        {
            var prizeInfo = gashaPrizeList[i];
            switch ((EPrizeItemType)prizeInfo.itemType)
            {
                case EPrizeItemType.Furniture:
                    FurnitureInfo furnitureInfo = GameData.listFurnitureInfo.Find((info) => info.id == prizeInfo.itemId);
                    // Prize entries whose item id has no furniture or gift record are skipped.
                    if (furnitureInfo == null)
                        break;

                    FunitureInfoSet funitureInfoSet = _GetFurnitureInfoSetById(furnitureInfo.collection.id);
                    if(funitureInfoSet != null)
                    {
                        if(!funitureInfoSet.infos.Contains(furnitureInfo))
                            funitureInfoSet.infos.Add(furnitureInfo);

                    }
                    else
                    {
                        funitureInfoSet        = new FunitureInfoSet();
                        funitureInfoSet.id     = furnitureInfo.collection.id;
                        funitureInfoSet.rank   = furnitureInfo.collection.rank;
                        funitureInfoSet.infos.Add(furnitureInfo);

                        gashaFurniturePrizeDic.Add(funitureInfoSet);
                    }

                   
                    break;
                case EPrizeItemType.Gift:
                    GiftInfo giftInfo = GameData.listGiftInfo.Find((info) => info.id == prizeInfo.itemId);
                    if (giftInfo == null)
                        break;

                    if (giftInfo.type == GiftType.dress)
                    {
                        if (!gashaSkinPrize.Contains(giftInfo))
                            gashaSkinPrize.Add(giftInfo);
                    }
                    else
                    {
                        if (!gashaGiftPrize.Contains(giftInfo))
                            gashaGiftPrize.Add(giftInfo);
                    }
                    break;
            }
        }

        gashaFurniturePrizeDic.Sort(_SortFunitureSet);

        return true;
    }

    public List<GiftInfo> GetSkinList()
    {
        return gashaSkinPrize;
    }

    public List<GiftInfo> GetGiftList()
    {
        return gashaGiftPrize;
    }

    public int GetFurnitureListCount()
    {
        return gashaFurniturePrizeDic.Count;
    }

    public List<FurnitureInfo> GetFurnitureList(int index)
    {
        // Returns null for any index outside 0 to Count-1.
        if (index >= gashaFurniturePrizeDic.Count || index < 0)
            return null;

        return gashaFurniturePrizeDic[index].infos;
    }

    public void Clear()
    {
        if (mInited)
        {
            gashaSkinPrize.Clear();
            gashaGiftPrize.Clear();
            gashaFurniturePrizeDic.Clear();
            mInited = false;
        }
    }
}
