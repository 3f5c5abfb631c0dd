using System;
using System.Collections.Generic;
using System.Globalization;

/// <summary>
/// 数值表: the game rule tables the screens index, read by InitData from game_config_info string
/// parameters (comma-separated lists) right after Data.ReadInfo. The storage caps (maxGun ...) come
/// with the mall list (max_limit).
/// </summary>
public class Ratio
{
    /// <summary>
    /// Highest barracks, dorm, echelon and warehouse sizes that can be bought.
    /// </summary>
    public static int maxGun;
    public static int maxDorm;
    public static int maxTeam;
    public static int maxEquip;

    /// <summary>
    /// Skill training by the skill's current level (index = level): the cost in training
    /// coins, the coin type (1 to 3) and the time in hours.
    /// </summary>
    public static int[] arrCoin_num = new int[0];
    public static int[] arrCoin_type = new int[0];
    public static float[] arrCostTime = new float[0];

    /// <summary>
    /// Gun level that opens each equipment slot (index = slot id, 1 to 3; 0 unused).
    /// </summary>
    public static int[] arrEquipLevelLimit = new int[0];
    /// <summary>
    /// Gun level needed to wear equipment of a rarity (index = EquipRank).
    /// </summary>
    public static int[] arrEquipLevelRankLimit = new int[0];
    /// <summary>
    /// Names of the equipment categories (index = EquipCategory; 4 is the name an empty
    /// BodyEquipment slot shows).
    /// </summary>
    public static string[] arrEquipCategoryName = new string[0];
    /// <summary>
    /// The equipment types of each category, in the order the list filters show them.
    /// </summary>
    public static Dictionary<int, int[]> arrEquipTypeDic = new Dictionary<int, int[]>();

    /// <summary>
    /// Level cap of a gun by dummy links (index = number - 1).
    /// </summary>
    public static int[] arrLevelLimitNumber = new int[0];
    /// <summary>
    /// Dummy-linking from number links (index = number - 1): copies of the gun needed, or that many
    /// times the core cost of its rarity (index = rank - 2).
    /// </summary>
    public static int[] numberNeedRate = new int[0];
    public static int[] rankNeedCore = new int[0];
    /// <summary>
    /// Cores a retired gun gives by rarity (index = rank - 2).
    /// </summary>
    public static int[] retireGetCore = new int[0];

    /// <summary>
    /// The table entry for a level, clamped to the table, so a level past the end reads the last
    /// entry. The default value when the table is empty.
    /// </summary>
    public static T GetValue<T>(int level, T[] arr)
    {
        if (arr == null || arr.Length == 0)
        {
            return default(T);
        }
        return arr[Math.Max(0, Math.Min(level, arr.Length - 1))];
    }

    /// <summary>
    /// Reads every table from the game config; a missing parameter is logged by Data and leaves the
    /// table empty.
    /// </summary>
    public static void InitData()
    {
        arrCoin_num = ReadInts("skill_train_coin_num");
        arrCoin_type = ReadInts("skill_train_coin_type");
        arrCostTime = ReadFloats("skill_train_time");
        arrEquipLevelLimit = ReadInts("equip_slot_unlock_level");
        arrEquipLevelRankLimit = ReadInts("equip_rank_level_limit");
        arrLevelLimitNumber = ReadInts("gun_level_limit");
        numberNeedRate = ReadInts("combine_need_number");
        rankNeedCore = ReadInts("combine_need_core");
        retireGetCore = ReadInts("retire_get_core");

        arrEquipTypeDic = new Dictionary<int, int[]>();
        foreach (string category in Data.GetString("equip_category_types").Split(';'))
        {
            string[] pair = category.Split(':');
            int key;
            if (pair.Length == 2 && int.TryParse(pair[0], out key) && !arrEquipTypeDic.ContainsKey(key))
            {
                arrEquipTypeDic.Add(key, ParseInts(pair[1]));
            }
        }

        arrEquipCategoryName = new string[]
        {
            Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.全部_31),
            Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.配件_38),
            Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.弹匣_39),
            Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.人形装备_58),
            Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.人形_40)
        };
    }

    private static int[] ReadInts(string key)
    {
        return ParseInts(Data.GetString(key));
    }

    private static int[] ParseInts(string text)
    {
        List<int> list = new List<int>();
        foreach (string str in text.Split(','))
        {
            int value;
            if (int.TryParse(str.Trim(), out value))
            {
                list.Add(value);
            }
        }
        return list.ToArray();
    }

    private static float[] ReadFloats(string key)
    {
        List<float> list = new List<float>();
        foreach (string str in Data.GetString(key).Split(','))
        {
            float value;
            if (float.TryParse(str.Trim(), NumberStyles.Float, CultureInfo.InvariantCulture, out value))
            {
                list.Add(value);
            }
        }
        return list.ToArray();
    }
}
