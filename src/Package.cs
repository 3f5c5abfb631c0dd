/*
 * Reads reward bundles from JSON rows, turns them into display text and icons, and adds them to
 * the player's stored data. The Package constructor fills counts, skin, gun, equip ids, furniture,
 * items and gifts from whichever keys are present. ToString and GetIconBuilder then read those
 * fields, and GetPackage adds them to GameData. GiftPackage and ItemPackage parse comma lists of
 * "id-amount" pairs and add their own contents when Package calls GetGifts or GetItems. GetPackage
 * adds to the totals on each call, so it must run once per reward.
 */
using LitJson;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;

public class EffectGridEffect
{
    public EffectGridType type;

    public int effect;

    public EffectGridEffect()
    {
    }
}

/// <summary>
/// Info is the first item row with this id, or null when none matches; amount starts at 0.
/// </summary>
public class Item
{
    public ItemInfo info;

    public int amount;

    public Item(int itemId)
    {
        this.info = GameData.listItemInfo.Find((ItemInfo i) => i.itemId == itemId);
        this.amount = 0;
    }
}

public class Package : tBaseData
{
    public int id;

    public int mp;

    public int mre;

    public int part;

    public int ammo;

    public int gem;

    public int core;

    public int bp;

    public int userExp;

    public List<FurnitureInfo> listFurnitureInfo = new List<FurnitureInfo>();

    public List<int> listEquipId = new List<int>();

    public List<GiftPackage> listGiftPackage = new List<GiftPackage>();

    public List<ItemPackage> listItemPackage = new List<ItemPackage>();

    public GunSkinInfo gunSkinInfo;

    public GunInfo gunInfo;

    public string name = string.Empty;

    public string content = string.Empty;

    private string _icon;

    public JsonData jsonData;

    /// <summary>
    /// Null, empty and a single space all read as null, so callers test only for null;
    /// GetIconBuilder ranks a non-null icon above every other content.
    /// </summary>
    public string icon
    {
        get
        {
            if (this._icon != null && this._icon != string.Empty && this._icon != " ")
            {
                return this._icon;
            }
            return null;
        }
    }

    public Package()
    {
    }

    /// <summary>
    /// Each key is read only when present, so a missing key leaves the field at its default: 0,
    /// null, an empty list, or an empty name and content.
    /// </summary>
    public Package(JsonData jsonData)
    {
        if (jsonData.Contains("id"))
        {
            this.id = jsonData["id"].Int;
        }
        if (jsonData.Contains("icon"))
        {
            this._icon = jsonData["icon"].String;
        }
        if (jsonData.Contains("user_exp"))
        {
            this.userExp = jsonData["user_exp"].Int;
        }
        if (jsonData.Contains("mp"))
        {
            this.mp = jsonData["mp"].Int;
        }
        if (jsonData.Contains("ammo"))
        {
            this.ammo = jsonData["ammo"].Int;
        }
        if (jsonData.Contains("mre"))
        {
            this.mre = jsonData["mre"].Int;
        }
        if (jsonData.Contains("part"))
        {
            this.part = jsonData["part"].Int;
        }
        if (jsonData.Contains("gem"))
        {
            this.gem = jsonData["gem"].Int;
        }
        if (jsonData.Contains("skin"))
        {
            // Find gives null for an unknown skin id; ToString and GetPackage both skip a null
            // skin.
            this.gunSkinInfo = GameData.listSkinInfo.Find((GunSkinInfo si) => si.id == jsonData["skin"].Int);
        }
        if (jsonData.Contains("bp"))
        {
            this.bp = jsonData["bp"].Int;
        }
        if (jsonData.Contains("core"))
        {
            this.core = jsonData["core"].Int;
        }
        if (jsonData.Contains("gun_id"))
        {
            this.gunInfo = GameData.listGunInfo.GetDataById(jsonData["gun_id"].Int);
        }
        if (jsonData.Contains("furniture"))
        {
            string str = jsonData["furniture"].String;
            if (str != string.Empty && str != null)
            {
                // "3,7" gives two lookups; an id with no furniture row adds null, which ToString
                // skips. Convert.ToInt32 throws FormatException on a part that is not a number.
                string[] strArrays = str.Split(new char[] { ',' });
                for (int i = 0; i < (int)strArrays.Length; i++)
                {
                    string str1 = strArrays[i];
                    this.listFurnitureInfo.Add(GameData.listFurnitureInfo.Find((FurnitureInfo si) => si.id == Convert.ToInt32(str1)));
                }
            }
        }
        if (jsonData.Contains("equip_ids"))
        {
            string str2 = jsonData["equip_ids"].String;
            if (str2 != string.Empty && str2 != null)
            {
                // "5,9" gives listEquipId [5, 9]; only the ids are kept, and ToString and
                // GetIconBuilder look up the equip rows later.
                string[] strArrays1 = str2.Split(new char[] { ',' });
                for (int j = 0; j < (int)strArrays1.Length; j++)
                {
                    this.listEquipId.Add(Convert.ToInt32(strArrays1[j]));
                }
            }
        }
        if (jsonData.Contains("item_ids"))
        {
            // item_ids replaces the list, so it must be read before coins, which appends to it;
            // reading coins first would lose the coin entries.
            this.listItemPackage = ItemPackage.GetItamPackageListFromIdStr(jsonData["item_ids"].String);
        }
        if (jsonData.Contains("coins"))
        {
            string str3 = jsonData["coins"].String;
            if (str3 != null && str3 != string.Empty && str3 != " ")
            {
                // Each comma part is "kind-amount", and the item id is 30 plus kind: "1-50,2-10"
                // gives item 31 × 50 and item 32 × 10.
                string[] strArrays2 = jsonData["coins"].String.Split(new char[] { ',' });
                for (int k = 0; k < (int)strArrays2.Length; k++)
                {
                    string[] strArrays3 = strArrays2[k].Split(new char[] { '-' });
                    int num = 30 + Convert.ToInt32(strArrays3[0]);
                    int num1 = Convert.ToInt32(strArrays3[1]);
                    // The bool constructor leaves every field at its default, so info and amount
                    // come only from this initializer.
                    ItemPackage itemPackage = new ItemPackage(true)
                    {
                        info = GameData.listItemInfo.Find((ItemInfo ii) => ii.itemId == num),
                        amount = num1
                    };
                    this.listItemPackage.Add(itemPackage);
                }
            }
        }
        if (jsonData.Contains("gift"))
        {
            this.listGiftPackage = GiftPackage.GetGiftPackageListFromIdStr(jsonData["gift"].String);
        }
        if (jsonData.Contains("name"))
        {
            this.name = jsonData["name"].String;
        }
        if (jsonData.Contains("content"))
        {
            this.content = jsonData["content"].String;
        }
    }

    /// <summary>
    /// Builds one line in fixed order: furniture, skin, gun, equips, items, gifts, bp, the four
    /// resources (only with includeResource), then core, gem and user exp. With rich text each name
    /// or amount is wrapped in an orange colour tag; without it the tags are empty strings. Each
    /// entry ends in spaces, which separate it from the next.
    /// </summary>
    public string ToString(bool includeResource, bool useRichText, int smallGoodAmount = 0)
    {
        string empty = (useRichText ? "<color=#ffb400>" : string.Empty);
        string str = (useRichText ? "</color>" : string.Empty);
        StringBuilder stringBuilder = new StringBuilder();
        foreach (FurnitureInfo listFurnitureInfo in this.listFurnitureInfo)
        {
            if (listFurnitureInfo == null)
            {
                continue;
            }
            // The label comes from Data.GetLang by text id, giving "<open>label：  name<close> "
            // for each furniture found.
            stringBuilder.AppendFormat("{0}" + Data.GetLang(1069) + "：  {1}{2} ", new object[] { empty, listFurnitureInfo.name, str });
        }
        if (this.gunSkinInfo != null)
        {
            stringBuilder.AppendFormat("{0}" + Data.GetLang(1070) + "：  {1}{2}   ", new object[] { empty, this.gunSkinInfo.name, str });
        }
        if (this.gunInfo != null)
        {
            stringBuilder.AppendFormat("{0}" + Data.GetLang(35000) + "：  {1}{2}   ", new object[] { empty, this.gunInfo.name, str });
        }
        foreach (int listEquipId1 in this.listEquipId)
        {
            int num = listEquipId1;
            EquipInfo equipInfo = GameData.listEquipInfo.Find((EquipInfo info) => info.id == num);
            if (equipInfo == null)
            {
                continue;
            }
            stringBuilder.AppendFormat("{0}{1}{2}   ", new object[] { empty, equipInfo.name, str });
        }
        foreach (ItemPackage itemPackage in this.listItemPackage)
        {
            // When smallGoodAmount is above 0, every item shows that number in place of its own
            // amount; two items with 7 both read "x7".
            stringBuilder.Append(itemPackage.ToString(smallGoodAmount));
        }
        foreach (GiftPackage listGiftPackage in this.listGiftPackage)
        {
            stringBuilder.Append(listGiftPackage.ToString());
        }
        if (this.bp > 0)
        {
            object[] lang2 = new object[] { Data.GetLang(1071), "x", empty, this.bp, str };
            // The concatenation gives label, "x", then the amount in the colour tags; bp 3 with
            // rich text gives "labelx<color=#ffb400>3</color>  ".
            stringBuilder.AppendFormat(string.Concat(lang2) + "  ", new object[0]);
        }
        if (includeResource)
        {
            if (this.mp > 0)
            {
                object[] objArray = new object[] { Data.GetLang(1050), "x", empty, this.mp, str };
                stringBuilder.AppendFormat(string.Concat(objArray) + "  ", new object[0]);
            }
            if (this.ammo > 0)
            {
                object[] lang3 = new object[] { Data.GetLang(1052), "x", empty, this.ammo, str };
                stringBuilder.AppendFormat(string.Concat(lang3) + "  ", new object[0]);
            }
            if (this.mre > 0)
            {
                object[] objArray1 = new object[] { Data.GetLang(1054), "x", empty, this.mre, str };
                stringBuilder.AppendFormat(string.Concat(objArray1) + "  ", new object[0]);
            }
            if (this.part > 0)
            {
                object[] lang4 = new object[] { Data.GetLang(1056), "x", empty, this.part, str };
                stringBuilder.AppendFormat(string.Concat(lang4) + "  ", new object[0]);
            }
        }
        if (this.core > 0)
        {
            object[] objArray2 = new object[] { Data.GetLang(1041), "x", empty, this.core, str };
            stringBuilder.AppendFormat(string.Concat(objArray2) + "  ", new object[0]);
        }
        if (this.gem > 0)
        {
            object[] lang5 = new object[] { Data.GetLang(1044), "x", empty, this.gem, str };
            stringBuilder.AppendFormat(string.Concat(lang5) + "  ", new object[0]);
        }
        if (this.userExp > 0)
        {
            object[] objArray3 = new object[] { Data.GetLang(1180), "x", empty, this.userExp, str };
            stringBuilder.AppendFormat(string.Concat(objArray3) + "  ", new object[0]);
        }
        return stringBuilder.ToString();
    }

    public override string ToString()
    {
        // With no arguments, resources are included and rich text is on.
        return this.ToString(true, true, 0);
    }

    public string ToString(int smallGoodAmount)
    {
        return this.ToString(true, true, smallGoodAmount);
    }

    /// <summary>
    /// Picks one icon by the first content that matches, in priority order: icon, gun, first equip,
    /// first furniture, first gift, gem, first item, core, bp, then a single resource or mixed
    /// resources. Each branch also sets an order value from 1 to 8. The name sets the title, and
    /// non-empty content sets the introduction.
    /// </summary>
    public CommonIconController.CommonIconControllerBuilder GetIconBuilder(bool setNum = false, int oneClickNum = 0)
    {
        CommonIconController.CommonIconControllerBuilder commonIconControllerBuilder = new CommonIconController.CommonIconControllerBuilder();
        if (this.name != string.Empty)
        {
            commonIconControllerBuilder.SetTitle(this.name);
        }
        // Total of the four resources; it serves both the single-resource test and the count shown
        // when setNum is set.
        int num = this.mp + this.ammo + this.mre + this.part;
        if (this.icon != null)
        {
            commonIconControllerBuilder.SetItem(this.icon).SetRank(1);
        }
        else if (this.gunInfo != null)
        {
            commonIconControllerBuilder.SetGun(this.gunInfo).SetType(string.Empty);
            commonIconControllerBuilder.SetOrder(1);
        }
        else if (this.listEquipId != null && this.listEquipId.Count != 0)
        {
            // Only the first equip id decides the icon.
            EquipInfo equipInfo = GameData.listEquipInfo.Find((EquipInfo ei) => ei.id == this.listEquipId[0]);
            // Find returns null for an unknown equip id, so the equip is set only when found.
            if (equipInfo != null)
            {
                commonIconControllerBuilder.SetEquip(equipInfo).SetType(string.Empty).SetIntroduction(equipInfo.name);
            }
            commonIconControllerBuilder.SetOrder(1);
        }
        else if (this.listFurnitureInfo.Count != 0)
        {
            commonIconControllerBuilder.SetFurnitureInfo(this.listFurnitureInfo[0]).SetType(string.Empty);
            commonIconControllerBuilder.SetOrder(2);
        }
        else if (this.listGiftPackage != null && this.listGiftPackage.Count > 0)
        {
            commonIconControllerBuilder.SetGiftInfo(this.listGiftPackage[0].info).SetType(string.Empty);
            commonIconControllerBuilder.SetOrder(2);
        }
        else if (this.listGiftPackage.Count != 0)
        {
            commonIconControllerBuilder.SetGiftInfo(this.listGiftPackage[0].info);
            commonIconControllerBuilder.SetOrder(3);
        }
        else if (this.gem > 0)
        {
            // Gem and core set their own count here, whether or not setNum is set.
            commonIconControllerBuilder.SetItem("Gem").SetRank(1);
            commonIconControllerBuilder.SetItemNum(this.gem, true);
            commonIconControllerBuilder.SetOrder(4);
        }
        else if (this.listItemPackage.Count != 0)
        {
            commonIconControllerBuilder.SetItem(this.listItemPackage[0].info);
            commonIconControllerBuilder.SetOrder(5);
        }
        else if (this.core > 0)
        {
            commonIconControllerBuilder.SetItem("Core").SetRank(2);
            commonIconControllerBuilder.SetItemNum(this.core, true);
            commonIconControllerBuilder.SetOrder(5);
        }
        else if (this.bp > 0)
        {
            commonIconControllerBuilder.SetItem("BPrevivalpill").SetRank(2);
            commonIconControllerBuilder.SetOrder(5);
        }
        else if (this.mp == num)
        {
            commonIconControllerBuilder.SetItem("Mp").SetRank(1);
            commonIconControllerBuilder.SetOrder(8);
        }
        else if (this.ammo == num)
        {
            commonIconControllerBuilder.SetItem("Ammo").SetRank(1);
            commonIconControllerBuilder.SetOrder(8);
        }
        else if (this.mre == num)
        {
            commonIconControllerBuilder.SetItem("Mre").SetRank(1);
            commonIconControllerBuilder.SetOrder(8);
        }
        else if (this.part == num)
        {
            commonIconControllerBuilder.SetItem("Part").SetRank(1);
            commonIconControllerBuilder.SetOrder(8);
        }
        else if (this.mp > 0 || this.mre > 0 || this.ammo > 0 || this.part > 0)
        {
            commonIconControllerBuilder.SetItem("Res").SetRank(1);
            commonIconControllerBuilder.SetOrder(8);
        }
        // A resource total above 0 wins. Otherwise the first item's count is shown, or oneClickNum
        // when it is not 0.
        if (setNum)
        {
            if (num > 0)
            {
                commonIconControllerBuilder.SetItemNum(num, true);
            }
            else if (this.listItemPackage.Count > 0)
            {
                if (oneClickNum == 0)
                {
                    commonIconControllerBuilder.SetItemNum(this.listItemPackage[0].amount, true);
                }
                else
                {
                    commonIconControllerBuilder.SetItemNum(oneClickNum, true);
                }
            }
        }
        if (this.content.Length > 0)
        {
            commonIconControllerBuilder.SetIntroduction(this.content);
        }
        return commonIconControllerBuilder;
    }

    /// <summary>
    /// Returns the int id widened to long.
    /// </summary>
    public long GetID()
    {
        return this.id;
    }

    /// <summary>
    /// Adds every count to GameData.userInfo and reports the gem amount under source to
    /// StatisticsController. It then adds the skin, items and gifts. After that it creates the gun,
    /// equips and furniture from the stored jsonData, or from extra when none is stored.
    /// </summary>
    internal void GetPackage(string source, string extra = null)
    {
        GameData.userInfo.gem = GameData.userInfo.gem + this.gem;
        StatisticsController.Instance.RewardGem(this.gem, source);
        GameData.userInfo.core = GameData.userInfo.core + this.core;
        GameData.userInfo.ammo = GameData.userInfo.ammo + this.ammo;
        GameData.userInfo.mp = GameData.userInfo.mp + this.mp;
        GameData.userInfo.mre = GameData.userInfo.mre + this.mre;
        GameData.userInfo.part = GameData.userInfo.part + this.part;
        GameData.userInfo.bp = GameData.userInfo.bp + this.bp;
        if (this.gunSkinInfo != null)
        {
            GameData.listSkin.Add(new GunSkin(this.gunSkinInfo));
        }
        foreach (ItemPackage listItemPackage in this.listItemPackage)
        {
            listItemPackage.GetItems();
        }
        foreach (GiftPackage listGiftPackage in this.listGiftPackage)
        {
            listGiftPackage.GetGifts();
        }
        if (extra != null || this.jsonData != null)
        {
            bool flag = false;
            // flag is true only when the JSON comes from extra; only then are the new gun and
            // equips also queued as performances. The decoded JSON stays in jsonData, so a later
            // call reuses it with flag false.
            if (this.jsonData == null)
            {
                flag = true;
                this.jsonData = ConnectionController.DecodeAndMapJson(extra);
            }
            if (this.jsonData[0] != null)
            {
                if (this.jsonData.Contains("gun_with_user_id") && this.jsonData["gun_with_user_id"].Long != (long)0)
                {
                    // The gun takes its type from gunInfo, so a row with gun_with_user_id needs
                    // gunInfo set from "gun_id" first, or gunInfo.id throws
                    // NullReferenceException.
                    GF.Battle.Gun gun = new GF.Battle.ExGun(this.jsonData["gun_with_user_id"].Long, this.gunInfo.id);
                    if (flag)
                    {
                        GameData.queuePerformance.Enqueue(new Performance()
                        {
                            gun = gun
                        });
                    }
                    GameData.listGun.Add(gun);
                }
                if (this.jsonData.Contains("equips") && this.jsonData["equips"] != null && this.jsonData["equips"].Count != 0)
                {
                    JsonData item = this.jsonData["equips"];
                    for (int i = 0; i < item.Count; i++)
                    {
                        Equip equip = new Equip(item[i]);
                        if (flag)
                        {
                            GameData.queuePerformance.Enqueue(new Performance()
                            {
                                equip = equip
                            });
                        }
                        GameData.listEquip.Add(equip);
                    }
                }
                if (this.jsonData.Contains("furniture") && this.jsonData["furniture"] != null && this.jsonData["furniture"].Count != 0)
                {
                    JsonData jsonDatum = this.jsonData["furniture"];
                    for (int j = 0; j < jsonDatum.Count; j++)
                    {
                        JsonData item1 = jsonDatum;
                        // dorm_with_user_id is read as int and widened to long. The furniture row
                        // is looked up by furniture_id and is null for an unknown id.
                        Furniture furniture = new Furniture((long)item1[j]["dorm_with_user_id"].Int, GameData.listFurnitureInfo.Find((FurnitureInfo fi) => fi.id == item1[j]["furniture_id"].Int));
                        GameData.listFurniture.Add(furniture);
                    }
                }
                // Runs after all gun and equip performances have been queued in this call.
                GameData.DequeuePerformance();
            }
        }
    }
}

public class GiftPackage
{
    public GiftInfo info;

    public int amount;

    /// <summary>
    /// The parts must hold the gift id at index 0 and the amount at index 1; info is null when no
    /// gift row has that id.
    /// </summary>
    public GiftPackage(string[] arrStrGiftInfo)
    {
        this.info = GameData.listGiftInfo.Find((GiftInfo gi) => gi.id == Convert.ToInt32(arrStrGiftInfo[0]));
        this.amount = Convert.ToInt32(arrStrGiftInfo[1]);
    }

    public override string ToString()
    {
        // Shows the name, then the amount in the orange colour tag; info must be non-null.
        return string.Concat(this.info.name.ToString(), "x<color=#ffb400>", this.amount, "</color>   ");
    }

    public void GetGifts()
    {
        Gift.GetGift(this.info, this.amount);
    }

    /// <summary>
    /// Empty, null, "0" and "[]" all give an empty list. Otherwise "12-1,15-2" gives gift 12 × 1
    /// and gift 15 × 2.
    /// </summary>
    public static List<GiftPackage> GetGiftPackageListFromIdStr(string giftIds)
    {
        List<GiftPackage> giftPackages = new List<GiftPackage>();
        if (giftIds == string.Empty || giftIds == null || giftIds == "0" || giftIds == "[]")
        {
            return giftPackages;
        }
        string[] strArrays = giftIds.Split(new char[] { ',' });
        for (int i = 0; i < (int)strArrays.Length; i++)
        {
            GiftPackage giftPackage = new GiftPackage(strArrays[i].Split(new char[] { '-' }));
            giftPackages.Add(giftPackage);
        }
        return giftPackages;
    }
}

public class ItemPackage
{
    public ItemInfo info;

    public int amount;

    /// <summary>
    /// Set only by the four-argument constructor, as are leftAmount and rightAmount.
    /// </summary>
    public int oneClickBuyItemAmount;

    public int leftAmount;

    public int rightAmount;

    private string[] arrStrItemInfo;

    public ItemPackage(bool coin)
    {
    }

    /// <summary>
    /// With no argument the package stays empty. Otherwise index 0 is the item id and index 1 the
    /// amount; info is null for an unknown id.
    /// </summary>
    public ItemPackage(string[] arrStrItemInfo = null)
    {
        if (arrStrItemInfo != null)
        {
            this.info = GameData.listItemInfo.Find((ItemInfo ii) => ii.itemId == Convert.ToInt32(arrStrItemInfo[0]));
            this.amount = Convert.ToInt32(arrStrItemInfo[1]);
        }
    }

    /// <summary>
    /// The ItemInfo here carries only itemId. The amount goes to oneClickBuyItemAmount, so amount
    /// stays 0.
    /// </summary>
    public ItemPackage(int itemId, int amount, int leftAmount, int rightAmount)
    {
        this.info = new ItemInfo();
        this.info.itemId = itemId;
        this.oneClickBuyItemAmount = amount;
        this.leftAmount = leftAmount;
        this.rightAmount = rightAmount;
    }

    public override string ToString()
    {
        return string.Concat(this.info.name, "x<color=#ffb400>", this.amount, "</color>   ");
    }

    /// <summary>
    /// A goodAmount above 0 replaces the package's own amount in the text; 0 or less shows amount.
    /// </summary>
    public string ToString(int goodAmount = 0)
    {
        if (goodAmount <= 0)
        {
            return string.Concat(this.info.name, "x<color=#ffb400>", this.amount, "</color>   ");
        }
        return string.Concat(this.info.name, "x<color=#ffb400>", goodAmount, "</color>   ");
    }

    /// <summary>
    /// Reads the stored count for this item id and writes it back with amount added, so each call
    /// adds again.
    /// </summary>
    public void GetItems()
    {
        GameData.SetItem(this.info.itemId, GameData.GetItem(this.info.itemId) + this.amount);
    }

    /// <summary>
    /// Follows the same rules as the gift list: "31-5,32-2" gives item 31 × 5 and item 32 × 2.
    /// </summary>
    public static List<ItemPackage> GetItamPackageListFromIdStr(string itemIds)
    {
        List<ItemPackage> itemPackages = new List<ItemPackage>();
        if (itemIds == string.Empty || itemIds == null || itemIds == "0" || itemIds == "[]")
        {
            return itemPackages;
        }
        string[] strArrays = itemIds.Split(new char[] { ',' });
        for (int i = 0; i < (int)strArrays.Length; i++)
        {
            ItemPackage itemPackage = new ItemPackage(strArrays[i].Split(new char[] { '-' }));
            itemPackages.Add(itemPackage);
        }
        return itemPackages;
    }
}
