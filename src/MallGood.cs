/*
 * Models a shop entry bought with gems or real money, built from a mall JSON row, from a payment
 * product, or from a payment product paired with a store product. Static initialisers keep
 * GameData.listMallGood in step with the player. InitConstructionGoodsData rebuilds the capacity
 * upgrades from current limits, and InitBPGoodData refreshes how many bp purchases remain.
 * RequestBuy posts a small JSON body, and the matching handler applies the reply locally by
 * deducting gems, raising a limit or granting the package, then invokes the instance's optional
 * callback. Every charge reads gemPrice, which applies discount only inside the sale window.
 */
using UnityEngine;
using LitJson;
using System.Text;
using System;

public class MallGood
{
    #region 枚举
    public enum MallLabel
    {
        Default = 0,
        item = 1,
    }

    /// <summary>
    /// These integer values are sent as the "type" field of a construction purchase, and
    /// RequestBuyConstructionHandle maps each one back to the user limit it raises.
    /// </summary>
    public enum ConstructionType
    {
        maxGun = 1,
        maxEquip = 2,
        maxTeam = 3,
        maxBuildSlot = 4,
        maxFixSlot = 5,
        maxEquipBuildSlot = 6,
        maxDorm = 7,
    }

    #endregion//枚举

    #region 变量

    public enum MallGoodItem
    {
        none                = 0,
        gunContract         = 1,    //四星以上契约书
        equipContract       = 2,    //指挥官必须品
        quickDevelop        = 3,    //高速建造工期
        quickReinforce      = 4,    //高速修复工期
        autoBattle          = 6,    //指挥官必须品
        ring                = 7,    //古代意志
        quickSkillTraining  = 8,    //高速研究工期
        capsule             = 9,    //compassion Module
        
        
        oneGem              = 11,   //一颗小钻石
        aLittleOfGem        = 12,   //少许钻石		
        aLotOfGem           = 13,   //大量钻石
        aMonthOfGem         = 14,   //月卡I
        aMonthOfResource    = 15,   //月卡II
        Mp                  = 21,   
        Ammo                = 22,   
        Mre                 = 23,   
        Part                = 24,   
        bp                  = 25,

        gunBed              = 101,  //人形床位	
        gunDevelopSlot      = 102,  //人形建造栏位	
        gunFixSlot          = 103,  //修复铺位	
        gunTeamCount        = 104,  //小队数量
        equipDevelopSlot    = 105,  //装备建造栏位
        equipBed            = 106,  //装备库容量
        dorm                = 107,  //宿舍数量	

        purchaseMoney       = 41,   //购买币
        exchangeTicket      = 42,   //兑换券
        skinTicket          = 43,   //皮肤兑换票
    }

    #endregion // 变量

    #region 成员数据
    public string	rmbId;
    public string thirdProductId;//苹果给图片的付费接口,正式上线是苹果appStoreID
    public int		id;
	public GoodType	type;                   //类型
	public ConstructionType consType;	    //配置类型
	public MallLabel label;		            //标签
	public int		gem;			        //给玩家发出的货品id（3）
    public Package package;                 //mallgoodPackage
	
	/// <summary>
	/// Holds the undiscounted cost. Both the constructor and InitConstructionGoodsData write it
	/// through the gemPrice setter, and readers get the discounted value from the getter.
	/// </summary>
	public int		_gemPrice;			        //花费钻石
    public int      originalPrice;                  //原价
    public double   pointPrice;                     //真钱价格

    /// <summary>
    /// Both bounds are compared against GameData.GetCurrentTimeStamp. With the -1 defaults,
    /// InSaleTime is false for any positive timestamp, so discount has no effect.
    /// </summary>
    public int saleStartTime = -1;
    public int saleEndTime = -1;

    /// <summary>
    /// Multiplies _gemPrice inside the sale window, and also scales the 400-gem cap of a bp
    /// purchase whether or not the sale is active.
    /// </summary>
    public double   discount = 1;                   //折扣（0.7-0.9等）
	public bool		isRec;		            //推荐
    public Quota    quota;                //购买限制（day/week/month）

    public string   giftName;
    public string   giftDescription;
	
	/// <summary>
	/// A value of -1 means stock is not counted; RequestBuyGoodHandle decrements the number only
	/// when it is not -1.
	/// </summary>
	public int		restNumber;	            //剩余数量
	public int		endTime;		        //结束时间

    public int      oneBuyAmount;           //单次购买返回钻石量
    public int      tenBuyAmount;

	public string	icon;			        //图片路径
	public int		sort;			        //排序ID
    #endregion

    #region 运行时数据
    public string displayPrice;
    public string currency;
    /// <summary>
    /// The payment-product constructors overwrite this only when the product reports a positive
    /// value, so otherwise it stays 0.
    /// </summary>
    public int gemValue;
    #endregion

    #region 构造函数
    public MallGood()
    {
        restNumber = -1;
        endTime = -1;
    }

    /// <summary>
    /// Reads a mall config row. id, type, gem, label, gemprice, pointprice, if_cheap, quota and
    /// giftbag_name are read without a presence check. sort, original_price, rest_num, end_time,
    /// icon, the sale window and discount are optional and keep their defaults when absent.
    /// </summary>
    public MallGood(JsonData jsonData)
    {
        // These are set before parsing so that a row without rest_num or end_time keeps -1.
        restNumber = -1;
        endTime = -1;
        id = jsonData["id"].Int;
		type = jsonData["type"].ToEnum<GoodType>();
		gem  = jsonData["gem"].Int;
        package = new Package(jsonData);
        if (jsonData.Contains("sort"))
        {
            sort = jsonData["sort"].Int;
        }
		label = jsonData["label"].ToEnum<MallLabel>();
        gemPrice = jsonData["gemprice"].Int;
		pointPrice = jsonData["pointprice"].Int;
        if (jsonData.Contains("original_price"))
        {
            originalPrice = jsonData["original_price"].Int;
        }
		isRec = jsonData["if_cheap"].Bool;
        quota = jsonData["quota"].ToEnum<Quota>();
		giftName = jsonData["giftbag_name"].String;
        if (jsonData.Contains("rest_num"))
        {
            restNumber = jsonData["rest_num"].Int;
        }
        if (jsonData.Contains("end_time"))
        {
            endTime = jsonData["end_time"].Int;
        }
        if (jsonData.Contains("icon"))
        {
            icon = jsonData["icon"].String;
        }
        if (jsonData.Contains("sale_starttime"))
        {
            saleStartTime = jsonData["sale_starttime"].Int;
        }
        if (jsonData.Contains("sale_endtime"))
        {
            saleEndTime = jsonData["sale_endtime"].Int;
        }

        if (jsonData.Contains("discount"))
        {
            discount = jsonData["discount"].Double;
        }
    }

    /// <summary>
    /// Builds a real-money entry from a payment product alone. productType is converted with
    /// Convert.ToInt32 and cast to GoodType, and thirdProductId takes the product's
    /// appStoreBundleId.
    /// </summary>
    public MallGood(PayProduct product)
    {
        rmbId = product.productId;//人民币ID
        pointPrice = product.price;//真钱价格

        giftName = product.productName;//礼包名字
        giftDescription = product.productDesc;//礼包描述

        type = (GoodType)Convert.ToInt32(product.productType);//礼包类型

        thirdProductId = product.appStoreBundleId;//苹果用的是bundle

        restNumber = -1;//剩余数量
        endTime = -1;
        if (product.gemValue > 0)
        {//如果有值就替换掉
            gemValue = product.gemValue;
        }
    }

    /// <summary>
    /// Works like the single-product constructor, except that the price and thirdProductId come
    /// from the store-side sproduct. Name, description, type and gemValue still come from product.
    /// </summary>
    public MallGood(SpayProduct sproduct,PayProduct product)
    {
        rmbId = product.productId;//人民币ID
        thirdProductId = sproduct.identifier;//三方接口
        pointPrice = sproduct.price;//真钱价格

        giftName = product.productName;//礼包名字
        giftDescription = product.productDesc;//礼包描述

        type = (GoodType)Convert.ToInt32(product.productType);//礼包类型

        restNumber = -1;//剩余数量
        endTime = -1;
        if (product.gemValue > 0)
        {//如果有值就替换掉
            gemValue = product.gemValue;
        }
    }
    #endregion

    /// <summary>
    /// An event coded "bpBuyLimitUp" that started before now and ends after now overrides the
    /// configured bp_buy_limit. Only the part of its condition before the first '-' is used, so a
    /// condition of "8-2" gives a limit of 8.
    /// </summary>
    public static int BpBuyLimit
    {
        get
        {
            EventInfo info = GameData.listEventInfo.Find(ei => ei.code == "bpBuyLimitUp" && ei.start_time < GameData.GetCurrentTimeStamp() && ei.end_time > GameData.GetCurrentTimeStamp());
            if (info != null)
            {
                return System.Convert.ToInt32(info.condition.Split('-')[0]);
            }

            return Data.GetInt("bp_buy_limit");
        }
    }

    public bool InSaleTime
    {
        get
        {
            // Both comparisons are strict, so the sale is inactive at exactly saleStartTime or
            // saleEndTime.
            return saleStartTime < GameData.GetCurrentTimeStamp() && saleEndTime > GameData.GetCurrentTimeStamp();
        }
    }

    public int gemPrice
    {
        set { _gemPrice = value; }
        get
        {
            if (discount < 1)
                Debug.Log(1);

            // The price rounds up after discounting. For example, _gemPrice 150 with discount 0.75
            // inside the window gives ceil(112.5) = 113, and outside the window it stays 150.
            return Mathf.CeilToInt(_gemPrice * (InSaleTime ? (float)discount : 1f));
        }
    }

    public void Buy()
    {
        
    }

    /// <summary>
    /// Sets the remaining bp purchases of the gemToBp entry to BpBuyLimit minus bpBuyCount, so a
    /// limit of 8 with 3 bought gives 5. A gemToBp entry must already be in listMallGood.
    /// </summary>
    public static void InitBPGoodData()
    {
        MallGood good = GameData.listMallGood.Find(mg => mg.type == GoodType.gemToBp);
        good.restNumber = MallGood.BpBuyLimit - GameData.userRecord.bpBuyCount;
    }

    #region 配置相关商品信息初始化//--------------------------------------------------------------

    /// <summary>
    /// Removes every gemToConstruction entry and re-adds one for each limit still below its cap, so
    /// repeated calls replace stale prices instead of adding duplicates.
    /// </summary>
    public static void InitConstructionGoodsData()
    {
        GameData.listMallGood.RemoveAll(mg => mg.type == GoodType.gemToConstruction);

        if (GameData.userInfo.maxTeam < Ratio.maxTeam)
        {
            //梯队上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxTeam;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.梯队上限_201) + "+1";
            // Cost tables are indexed by purchases made so far over a base of 4 teams, so maxTeam
            // 5 reads listMaxCostTeam[1]. isRec flags the offer only before the first purchase.
            good.gemPrice = MallGoodResController.listMaxCostTeam[GameData.userInfo.maxTeam - 4].cost;
            good.isRec = (GameData.userInfo.maxTeam == 4);

            GameData.listMallGood.Add(good);
        }

        if (GameData.userInfo.maxDevelopSlot < 8)
        {
            //人形的建造栏位上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxBuildSlot;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.人形制造栏位_202) + "+1";
            // Build slots run from a base of 2 up to a cap of 8, so indexes 0 to 5 are read; for
            // example, maxDevelopSlot 3 reads entry 1. Repair slots below use a base of 4 in the
            // same way.
            good.gemPrice = MallGoodResController.listMaxCostGunBuild[GameData.userInfo.maxDevelopSlot - 2].cost;
            good.isRec = (GameData.userInfo.maxDevelopSlot == 2);

            GameData.listMallGood.Add(good);
        }

        if (GameData.userInfo.maxFixSlot < 8)
        {
            //修复栏位的上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxFixSlot;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.修复营地_203) + "+1";
            good.gemPrice = MallGoodResController.listMaxCostFix[GameData.userInfo.maxFixSlot - 4].cost;
            good.isRec = (GameData.userInfo.maxFixSlot == 4);

            GameData.listMallGood.Add(good);
        }

        if (GameData.userInfo.maxGun < Ratio.maxGun)
        {
            //人形仓库上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxGun;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.人形床位_204) + "+10";
            // Gun and equipment capacity each use one flat cost. The +10 and +20 in the names
            // match what RequestBuyConstructionHandle adds.
            good.gemPrice = MallGoodResController.maxCostGun.cost;

            GameData.listMallGood.Add(good);
        }

        if (GameData.userInfo.maxEquip < Ratio.maxEquip)
        {
            //装备仓库上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxEquip;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.装备仓库_205) + "+20";
            good.gemPrice = MallGoodResController.maxCostEquip.cost;

            GameData.listMallGood.Add(good);
        }

        if (GameData.userInfo.maxDevelopEquipSlot < 8)
        {
            //装备的建造栏位上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxEquipBuildSlot;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.装备制造栏位_206) + "+1";
            good.gemPrice = MallGoodResController.listMaxCostEquipBuild[GameData.userInfo.maxDevelopEquipSlot - 2].cost;
            good.isRec = (GameData.userInfo.maxDevelopEquipSlot == 2);

            GameData.listMallGood.Add(good);
        }
        
        // A dorm is offered only while the count is below Ratio.maxDorm and also below the current
        // team count, so buying a team slot can unlock the next dorm offer.
        if (GameData.userInfo.maxDorm < Ratio.maxDorm && GameData.userInfo.maxDorm < GameData.userInfo.maxTeam)
        {
            //宿舍上限
            MallGood good = new MallGood();
            good.type = GoodType.gemToConstruction;
            good.consType = ConstructionType.maxDorm;
            good.giftName = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.宿舍上限_207) + "+1";
            good.gemPrice = MallGoodResController.listMaxCostDorm[GameData.userInfo.maxDorm - 2].cost;
            good.isRec = (GameData.userInfo.maxDorm == 2);

            GameData.listMallGood.Add(good);
        }
    }

    #region 购买http请求

    /// <summary>
    /// Ordinary goods send mall_id and capacity upgrades send the ConstructionType value as "type".
    /// Resources and bp share one URL, and gift bags and gemToSeven share another. Types outside
    /// the switch leave url empty.
    /// </summary>
    public void RequestBuy()
    {
        if (type != GoodType.gemToConstruction)
        {
            //请求数据
            StringBuilder dataStr = new StringBuilder();
            JsonWriter jsonData = new JsonWriter(dataStr);
            jsonData.WriteObjectStart();
            jsonData.WritePropertyName("mall_id");
            jsonData.Write(id);
            jsonData.WriteObjectEnd();

            string url = string.Empty;
            switch (type)
            {
                case GoodType.gemToItem:
                    url = RequestUrls.GemBuyItem;
                    break;
                case GoodType.gemToResource:
                case GoodType.gemToBp:
                    url = RequestUrls.GemBuyRes;
                    break;
                case GoodType.gemToGiftbag:
                case GoodType.gemToSeven:
                    url = RequestUrls.GemBuyGiftbag;
                    break;
            }

            ConnectionController.CreateConnection(url, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.订单处理中_4), dataStr, RequestBuyGoodHandle, ConnectionAlert, false);
        }
        else
        {
            //修改上限
            StringBuilder dataStr = new StringBuilder();
            JsonWriter jsonData = new JsonWriter(dataStr);
            jsonData.WriteObjectStart();
            jsonData.WritePropertyName("type");
            jsonData.Write((int)consType);
            jsonData.WriteObjectEnd();

            ConnectionController.CreateConnection(RequestUrls.GemBuyConstruction, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.订单处理中_4), dataStr, RequestBuyConstructionHandle, ConnectionAlert, false);
        }
    }

    /// <summary>
    /// Runs when a construction purchase returns. When CheckONE accepts the reply, it raises the
    /// limit by the amount the offer named, deducts gemPrice, records the spend and fires
    /// requestBuyConstructionHandler. Otherwise it only shows the alert.
    /// </summary>
    void RequestBuyConstructionHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            switch (consType)
            {
                case ConstructionType.maxFixSlot:
                    GameData.userInfo.maxFixSlot++;
                    break;
                case ConstructionType.maxGun:
                    GameData.userInfo.maxGun += 10;
                    break;
                case ConstructionType.maxEquip:
                    GameData.userInfo.maxEquip += 20;
                    break;
                case ConstructionType.maxEquipBuildSlot:
                    GameData.userInfo.maxDevelopEquipSlot++;
                    break;
                case ConstructionType.maxDorm:
                    GameData.userInfo.maxDorm++;
                    DormController.RequestDormList();
                    break;
                case ConstructionType.maxBuildSlot:
                    GameData.userInfo.maxDevelopSlot++;
                    break;
                case ConstructionType.maxTeam:
                    GameData.userInfo.maxTeam++;
                    break;
            }

            // Gems are deducted locally after the server confirms. The offer list is not rebuilt
            // here, so prices stay stale until InitConstructionGoodsData runs again.
            GameData.userInfo.gem -= gemPrice;

            StatisticsController.Instance.SpendGem(consType.ToString() + "x1", 1, gemPrice);

            if (requestBuyConstructionHandler != null)
                requestBuyConstructionHandler();
        }
        else
        {
            ConnectionAlert(null);
        }
    }

    void RequestBuyGoodHandle(WWW www)
    {
        if (www.text == "1")
        {
            if (restNumber != -1)
            {
                restNumber--;
            }

            package.GetPackage("Mall");

            string sendData = ToString();

            if (sendData.Length > 0)
            {
                StatisticsController.Instance.SpendGem(sendData, 1, gemPrice);
            }

            if (type == GoodType.gemToBp)
            {
                // bpBuyCount is incremented before the multiply, so each purchase costs more,
                // capped at ceil(discount * 400). For example, gemPrice 60 with a count going from
                // 2 to 3 charges min(400, 180) = 180.
                GameData.userInfo.gem -= Mathf.Min(Mathf.CeilToInt((float)discount * 400), gemPrice * ++GameData.userRecord.bpBuyCount);
                GameData.userRecord.lastBpBuyTime = GameData.GetCurrentTimeStamp();
                // Overwrites restNumber of the gemToBp entry from the new count. This replaces the
                // decrement above when this instance is that entry.
                InitBPGoodData();
       
                if (_tBaseUIInstance<MallController>.Instance != null)
                {
                    _tBaseUIInstance<MallController>.Instance.InitBPGoods();
                }
            }
            else
            {
                GameData.userInfo.gem -= gemPrice;
            }
        }
        else if(www.text != "2")
        {
            ConnectionAlert(null);
        }
        if (requestBuyGoodHandle != null) requestBuyGoodHandle(www);
    }

    /// <summary>
    /// The argument is unused. Every failure path shows the same localised message, whose confirm
    /// action is ConnectionController.ReLogin.
    /// </summary>
    public void ConnectionAlert(WWW www)
    {
        CommonController.MessageBox(Data.GetLang(100027), ConnectionController.ReLogin);
    }

    /// <summary>
    /// The caller sets these before RequestBuy. The construction callback fires only on success,
    /// while the goods callback fires after every reply.
    /// </summary>
    public System.Action requestBuyConstructionHandler;
    public System.Action<WWW> requestBuyGoodHandle;

    #endregion//购买http请求
    #endregion
}
