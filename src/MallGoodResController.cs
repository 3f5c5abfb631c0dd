/*
 * Downloads the mall catalogue and the purchase-cap tables from the server and keeps them in
 * static fields that other code reads. RefreshMallGood stores an optional callback and starts the
 * request, and RequestMallListHandler parses the reply. The handler rebuilds
 * GameData.listMallGood, sorts the cap entries into per-field holders and copies the upper limits
 * into Ratio. Only after all of that does it run the stored callback, so a caller that passes one
 * can read fresh data inside it.
 */
using UnityEngine;


using System.Collections.Generic;

using LitJson;



public class MallGoodResController : MonoBehaviour

{

    private FinishRequest mFinishRequest;

    private static MallGoodResController instance;



    /// <summary>
    /// Lazily creates a new GameObject carrying this component on first access, so callers never
    /// need one placed in the scene.
    /// </summary>
    public static MallGoodResController Instance

    {

        get

        {

            if (instance == null)

            {

                instance = new GameObject("MallGoodResController").AddComponent<MallGoodResController>();



            }

            return instance;

        }

    }



    public static MaxCost maxCostGun;

    public static MaxCost maxCostEquip;

    /// <summary>
    /// These lists are refilled by RequestMallListHandler. Only the dorm list is sorted; the others
    /// keep the server's order.
    /// </summary>
    public static List<MaxCost> listMaxCostDorm = new List<MaxCost>();

    public static List<MaxCost> listMaxCostTeam = new List<MaxCost>();

    public static List<MaxCost> listMaxCostGunBuild = new List<MaxCost>();

    public static List<MaxCost> listMaxCostEquipBuild = new List<MaxCost>();

    public static List<MaxCost> listMaxCostFix = new List<MaxCost>();



    /// <summary>
    /// The callback is kept in mFinishRequest until the reply arrives and runs only after every
    /// static table has been updated.
    /// </summary>
    public void RefreshMallGood(FinishRequest finishevent = null)

    {

        NDebug.Log("更新Gem物品", "");

        mFinishRequest = finishevent;

        ConnectionController.CreateConnection(RequestUrls.GetMallList, Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.请求商品列表_17), RequestMallListHandler);

    }



    /// <summary>
    /// Reads mall_list only when the key is present. The cap tables and limits are read whatever
    /// the reply holds.
    /// </summary>
    private void RequestMallListHandler(WWW www)

    {

        var Json = ConnectionController.DecodeAndMapJson(www.text);

        if (Json.Keys.Contains("mall_list"))

        {

            GameData.listMallGood.RemoveAll(i => (i.type != GoodType.payToGem || i.type != GoodType.payToMonthly));

            

            JsonData mall_list = Json["mall_list"];

            for (int i = 0; i < mall_list.Count; i++)

            {

                var mallGood = new MallGood(mall_list[i]);

                // An endTime of -1 keeps the good with no expiry; any other value keeps it only
                // while it is later than the current timestamp.
                if ((mallGood.endTime == -1) || (mallGood.endTime > GameData.GetCurrentTimeStamp()))

                {

                    GameData.listMallGood.Add(mallGood);

                }

            }

            // Called after every entry has been added, so it sees the complete list.
            MallGood.InitBPGoodData();

        }

        JsonData max_cost_list = Json["max_cost_list"];

        listMaxCostTeam.Clear();

        listMaxCostDorm.Clear();

        listMaxCostGunBuild.Clear();

        listMaxCostEquipBuild.Clear();

        listMaxCostFix.Clear();

        // The per-field lists are cleared above, so each refresh holds only the latest server
        // entries.
        for (int i = 0; i < max_cost_list.Count; i++)

        {

            MaxCost max = new MaxCost(max_cost_list[i]);

            // maxgun and maxequip are single entries, so a later matching entry overwrites an
            // earlier one. Unknown field names are dropped.
            switch (max.field)

            {

                case "maxgun": maxCostGun = max; break;

                case "maxequip": maxCostEquip = max; break;

                case "maxteam": listMaxCostTeam.Add(max); break;

                case "maxdorm": listMaxCostDorm.Add(max); break;

                case "max_build_slot": listMaxCostGunBuild.Add(max); break;

                case "max_equip_build_slot": listMaxCostEquipBuild.Add(max); break;

                case "max_fix_slot": listMaxCostFix.Add(max); break;



            }

        }



        // Ascending by maxNum: entries with 5 and 3 end up as 3, 5. Equal values compare as 0.
        listMaxCostDorm.Sort((left, right) =>

        {

            if (left.maxNum > right.maxNum)

            {

                return 1;

            }

            else if (left.maxNum < right.maxNum)

            {

                return -1;

            }

            else

            {

                return 0;

            }

        });



        JsonData max_limit = Json["max_limit"];

        Ratio.maxGun = max_limit["maxgun"].Int;

        Ratio.maxDorm = max_limit["maxdorm"].Int;

        Ratio.maxTeam = max_limit["maxteam"].Int;

        Ratio.maxEquip = max_limit["maxequip"].Int;



        if (mFinishRequest != null)

        {

            mFinishRequest();

            // Subtracting a delegate from itself yields null, so the loop ends after one pass and
            // leaves the callback cleared. A later refresh therefore cannot fire it again.
            while (mFinishRequest != null)

            {

                mFinishRequest -= mFinishRequest;

            }

        }

    }



    /// <summary>
    /// One purchasable cap step parsed from a max_cost_list entry. The field value picks which
    /// holder in the handler receives it.
    /// </summary>
    public class MaxCost

    {

        public int maxNum;

        public string field;

        public int cost;

        public int step;



        public MaxCost(JsonData jsonData)

        {

            maxNum = jsonData["max_num"].Int;

            field = jsonData["field"].String;

            cost = jsonData["cost"].Int;

            step = jsonData["step"].Int;

        }

    }



    public delegate void FinishRequest();

}
