/*
 * Turns server JSON records for attendance rewards, event banners, point-mall entries and
 * seven-day supplies into plain objects, each filled in its constructor, and prices one-click gem
 * purchases. OneClickBuyPackage has one constructor per purchase kind. Items and battle points are
 * priced from mall goods and the user's record, while resources are priced from the user's current
 * shortfall. For resources, RequestQuicklyBuyResource sends the gem cost of each resource. Once
 * QuicklyBuyResourceHandle sees a success reply, it adds the granted amounts to the user,
 * subtracts the total gem cost and calls the stored callback.
 */
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.Events;

public class AttendanceInfo
{
    public int id;

    public long startTime;

    public long endTime;

    public AttendanceType type;

    public Package package;

    /// <summary>
    /// Reads day, start_time, end_time and attendance_type from one JSON object, and builds the
    /// reward Package from that same object.
    /// </summary>
    public AttendanceInfo(LitJson.JsonData jsonType1)
    {
        this.id = jsonType1["day"].Int;
        this.startTime = (long)jsonType1["start_time"].Int;
        this.endTime = (long)jsonType1["end_time"].Int;
        this.type = jsonType1["attendance_type"].ToEnum<AttendanceType>();
        this.package = new Package(jsonType1);
    }
}

public class EventBannerInfo
{
    public int id;

    public string pic;

    public EventBannerType type;

    public int order;

    public int delay;

    public int startTimeStamp;

    public int endTimeStamp;

    public string extra;

    public bool isTimeLimit;

    public EventBannerInfo(LitJson.JsonData jsonData)
    {
        this.id = jsonData["id"].Int;
        this.pic = jsonData["pic"].String;
        // The raw integer is cast to EventBannerType, so it is not checked against the enum's
        // defined members.
        this.type = (EventBannerType)jsonData["type"].Int;
        this.order = jsonData["order"].Int;
        this.delay = jsonData["delay"].Int;
        this.startTimeStamp = jsonData["start_time"].Int;
        this.endTimeStamp = jsonData["end_time"].Int;
        this.extra = jsonData["extra"].String;
        this.isTimeLimit = jsonData["iftimelimit"].Bool;
    }
}

public class OneClickBuyPackage : Package
{
    public int costResourceGem;

    public GoodType currentGoodType;

    public int itemId;

    public MallGood mallGoodLeft;

    public MallGood mallGoodRight;

    public MallGood mallGoodConstruction;

    public MallGood mallGoodBp;

    private UnityAction handlerBuy;

    public int costOneContract;

    public int costTenContract;

    public int costConstruction;

    public int costBpGemPrice;

    public int group;

    private int costMpGem;

    private int costAmmoGem;

    private int costMreGem;

    private int costPartGem;

    /// <summary>
    /// Prices a gem purchase of an item or of battle points. amount, minGoodAmount and
    /// maxGoodAmount build the single ItemPackage kept in listItemPackage, and any other good type
    /// gets only that package.
    /// </summary>
    public OneClickBuyPackage(GoodType goodType, int id, int amount = 1, int minGoodAmount = 1, int maxGoodAmount = 10)
    {
        this.listItemPackage = new List<ItemPackage>();
        this.currentGoodType = goodType;
        this.itemId = id;
        ItemPackage itemPackage = new ItemPackage(id, amount, minGoodAmount, maxGoodAmount);
        this.listItemPackage.Add(itemPackage);
        switch (goodType)
        {
            case GoodType.gemToItem:
                {
                    // The left good is the bundle of minGoodAmount. Its gem price times the
                    // package's one-click amount gives costOneContract.
                    this.mallGoodLeft = Data.GetMallGoodInfo(goodType, id, minGoodAmount);
                    this.mallGoodLeft.oneBuyAmount = minGoodAmount;
                    // Item 7 gets no right-hand bundle, so mallGoodRight stays null and
                    // costTenContract stays 0.
                    if (id == 7)
                    {
                        this.costOneContract = this.listItemPackage[0].oneClickBuyItemAmount * this.mallGoodLeft.gemPrice;
                        break;
                    }
                    else
                    {
                        // The right good is the bundle of maxGoodAmount, and its own gem price
                        // becomes costTenContract.
                        this.mallGoodRight = Data.GetMallGoodInfo(goodType, id, maxGoodAmount);
                        this.costTenContract = this.mallGoodRight.gemPrice;
                        this.mallGoodRight.tenBuyAmount = maxGoodAmount;
                        this.costOneContract = this.listItemPackage[0].oneClickBuyItemAmount * this.mallGoodLeft.gemPrice;
                        break;
                    }
                }
            case GoodType.gemToBp:
                {
                    this.costBpGemPrice = 0;
                    this.mallGoodBp = GameData.listMallGood.Find((MallGood mg) => mg.type == GoodType.gemToBp);
                    float num = (float)amount;
                    float single = (float)GameData.userInfo.bp;
                    // Battle points are bought in groups of three to close the gap up to amount.
                    // With amount 10 and bp 4, group is ceil(6 / 3) = 2.
                    this.group = Mathf.CeilToInt((num - single) / 3f);
                    int num1 = GameData.userRecord.bpBuyCount;
                    int num2 = this.group;
                    int num3 = 0;
                    // Group k costs gemPrice times (bpBuyCount + 1 + k), capped at ceil(discount *
                    // 400). With gemPrice 10 and bpBuyCount 0, two groups cost at most 10 + 20 =
                    // 30. A group count of zero or less leaves the cost at 0.
                    while (num2 > 0)
                    {
                        this.costBpGemPrice = this.costBpGemPrice + Mathf.Min(Mathf.CeilToInt((float)this.mallGoodBp.discount * 400f), this.mallGoodBp.gemPrice * (GameData.userRecord.bpBuyCount + 1 + num3));
                        num3++;
                        num2--;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Takes target resource totals and buys only the shortfall against the user's current stock. A
    /// target at or below stock leaves that resource at 0 and costs nothing.
    /// </summary>
    public OneClickBuyPackage(int mp, int ammo, int mre, int part)
    {
        this.currentGoodType = GoodType.gemToResource;
        this.mp = 0;
        this.ammo = 0;
        this.mre = 0;
        this.part = 0;
        if (mp > GameData.userInfo.mp)
        {
            this.mp = mp - GameData.userInfo.mp;
            // Gems are rounded up and the granted amount is rounded down. A shortfall of 100 mp
            // needs ceil(100 / 8.33) = 13 gems, which grant floor(13 * 8.33) = 108 mp.
            float single = (float)Mathf.CeilToInt((float)this.mp / 8.33f);
            this.costMpGem = (int)single;
            this.mp = Mathf.FloorToInt(single * 8.33f);
        }
        else
        {
            this.mp = 0;
        }
        if (ammo > GameData.userInfo.ammo)
        {
            this.ammo = ammo - GameData.userInfo.ammo;
            float single1 = (float)Mathf.CeilToInt((float)this.ammo / 8.33f);
            this.costAmmoGem = (int)single1;
            this.ammo = Mathf.FloorToInt(single1 * 8.33f);
        }
        else
        {
            this.ammo = 0;
        }
        if (mre > GameData.userInfo.mre)
        {
            this.mre = mre - GameData.userInfo.mre;
            float single2 = (float)Mathf.CeilToInt((float)this.mre / 8.33f);
            this.costMreGem = (int)single2;
            this.mre = Mathf.FloorToInt(single2 * 8.33f);
        }
        else
        {
            this.mre = 0;
        }
        if (part > GameData.userInfo.part)
        {
            this.part = part - GameData.userInfo.part;
            // Parts use 2.77 per gem. A shortfall of 10 needs ceil(3.61) = 4 gems, which grant
            // floor(11.08) = 11 parts.
            float single3 = (float)Mathf.CeilToInt((float)this.part / 2.77f);
            this.costPartGem = (int)single3;
            this.part = Mathf.FloorToInt(single3 * 2.77f);
        }
        else
        {
            this.part = 0;
        }
        // This total is what QuicklyBuyResourceHandle deducts from the user's gems on success.
        this.costResourceGem = this.costMpGem + this.costAmmoGem + this.costMreGem + this.costPartGem;
    }

    /// <summary>
    /// Prices a construction purchase from the first mall good of the given construction type whose
    /// restNumber and endTime are both -1. MallGood.InitConstructionGoodsData runs before the
    /// search of GameData.listMallGood.
    /// </summary>
    public OneClickBuyPackage(MallGood.ConstructionType type)
    {
        this.listItemPackage = new List<ItemPackage>();
        this.currentGoodType = GoodType.gemToConstruction;
        MallGood.InitConstructionGoodsData();
        this.mallGoodConstruction = GameData.listMallGood.Find((MallGood g) => g.type == GoodType.gemToConstruction && g.restNumber == -1 && g.endTime == (long)-1 && g.consType == type);
        this.costConstruction = this.mallGoodConstruction.gemPrice;
    }

    /// <summary>
    /// Response callback for RequestQuicklyBuyResource. Only when ConnectionController.CheckONE
    /// accepts the reply text are the granted amounts added, costResourceGem taken from gem and
    /// handlerBuy invoked; otherwise nothing changes.
    /// </summary>
    private void QuicklyBuyResourceHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            GameData.userInfo.AddUserResource(this.mp, this.ammo, this.mre, this.part);
            UserInfo gem = GameData.userInfo;
            gem.gem = gem.gem - this.costResourceGem;
            this.handlerBuy();
        }
    }

    public void RequestQuicklyBuyResource(UnityAction handlerBuy)
    {
        // Stored before the request is sent because the response callback calls it.
        this.handlerBuy = handlerBuy;
        StringBuilder stringBuilder = new StringBuilder();
        LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
        jsonWriter.WriteObjectStart();
        // The body is {"resource":{...}} with one entry per resource being granted, and each entry
        // holds that resource's gem cost, not its amount.
        jsonWriter.WritePropertyName("resource");
        jsonWriter.WriteObjectStart();
        if (this.mp != 0)
        {
            jsonWriter.WritePropertyName("mp");
            jsonWriter.Write(this.costMpGem);
        }
        if (this.ammo != 0)
        {
            jsonWriter.WritePropertyName("ammo");
            jsonWriter.Write(this.costAmmoGem);
        }
        if (this.mre != 0)
        {
            jsonWriter.WritePropertyName("mre");
            jsonWriter.Write(this.costMreGem);
        }
        if (this.part != 0)
        {
            jsonWriter.WritePropertyName("part");
            jsonWriter.Write(this.costPartGem);
        }
        jsonWriter.WriteObjectEnd();
        jsonWriter.WriteObjectEnd();
        // Sends the body to the quick-buy endpoint with a localized progress message, and routes
        // the reply to QuicklyBuyResourceHandle.
        ConnectionController.CreateConnection(RequestUrls.GemQuickBuyResource, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.一键购买中_3), stringBuilder, new ConnectionController.WWWResultHandler(this.QuicklyBuyResourceHandle), null, false);
    }
}

public class PointMall
{
    public int id;

    public int gem;

    public int doubleGem;

    /// <summary>
    /// Reads id, gem and double_gem from one JSON object.
    /// </summary>
    public PointMall(LitJson.JsonData jsonData)
    {
        this.id = jsonData["id"].Int;
        this.gem = jsonData["gem"].Int;
        this.doubleGem = jsonData["double_gem"].Int;
    }
}

public class SevenSupply
{
    public int day;

    public SevenItemType type;

    public Package package;

    public double needSpendPoint;

    /// <summary>
    /// day comes from the JSON object and package is built from the same object. spend_point is
    /// optional, so needSpendPoint stays 0 when the key is absent.
    /// </summary>
    public SevenSupply(LitJson.JsonData jsonData)
    {
        this.day = jsonData["day"].Int;
        this.package = new Package(jsonData);
        if (jsonData.Contains("spend_point"))
        {
            this.needSpendPoint = jsonData["spend_point"].Double;
        }
    }
}
