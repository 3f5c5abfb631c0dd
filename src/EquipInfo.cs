using System;
using System.Collections.Generic;
using LitJson;

/// <summary>
/// 装备表信息: one row of equip_info. Attribute ranges are read from the columns named after the
/// attribute keys the server uses ("pow", "hit", ... as in the calibration reply), each "min,max";
/// an empty column means the equipment has no such attribute and gives {0, 0}.
/// </summary>
public class EquipInfo
{
    public int id;
    public string name;
    public string code;
    /// <summary>
    /// Attribute text: the tags &lt;pow&gt;, &lt;hit&gt; ... name the attributes the equipment
    /// has and are replaced by their values; '$' separates the display lines.
    /// </summary>
    public string description;
    public string introduction;
    public EquipRank rank;
    public EquipCategory category;
    public EquipType type;
    /// <summary>
    /// Build time in seconds.
    /// </summary>
    public int developDuration;
    /// <summary>
    /// Set by auto missions whose limited pool holds this equipment.
    /// </summary>
    public bool isLimit;
    /// <summary>
    /// Attributes that grow with the enhancement level: "key:percent per level", comma separated.
    /// </summary>
    public string strBounsType;
    /// <summary>
    /// Gun ids the equipment is made for; empty when every gun may use it.
    /// </summary>
    public List<int> listFitGunInfoId = new List<int>();
    /// <summary>
    /// Multiplies the enhancement exp table for this equipment.
    /// </summary>
    public float exclusiveRate = 1f;

    /// <summary>
    /// Resources one point of enhancement exp costs.
    /// </summary>
    public float powerupMp;
    public float powerupAmmo;
    public float powerupMre;
    public float powerupPart;

    public int retireMp;
    public int retireAmmo;
    public int retireMre;
    public int retirePart;

    public int[] rangePow;
    public int[] rangeHit;
    public int[] rangeDodge;
    public int[] rangeSpeed;
    public int[] rangeRate;
    public int[] rangeCritHarm;
    public int[] rangeCrit;
    public int[] rangePiercing;
    public int[] rangeArmor;
    public int[] rangeShiled;
    public int[] rangeDamageAmplify;
    public int[] rangeDamageReduction;
    public int[] rangeNightResistance;
    public int[] rangeBulletNumberUp;

    public EquipInfo(JsonData jsonData)
    {
        id = jsonData["id"].Int;
        name = ReadString(jsonData, "name");
        code = ReadString(jsonData, "code");
        description = ReadString(jsonData, "description");
        introduction = ReadString(jsonData, "introduction");
        rank = (EquipRank)jsonData["rank"].Int;
        category = (EquipCategory)jsonData["category"].Int;
        type = (EquipType)jsonData["type"].Int;
        developDuration = ReadInt(jsonData, "develop_duration");
        strBounsType = ReadString(jsonData, "bonus_type");
        foreach (string str in ReadString(jsonData, "fit_guns").Split(','))
        {
            int gunId;
            if (int.TryParse(str, out gunId) && gunId != 0)
            {
                listFitGunInfoId.Add(gunId);
            }
        }
        if (jsonData.Contains("exclusive_rate") && jsonData["exclusive_rate"].Double > 0)
        {
            exclusiveRate = (float)jsonData["exclusive_rate"].Double;
        }
        powerupMp = (float)ReadDouble(jsonData, "powerup_mp");
        powerupAmmo = (float)ReadDouble(jsonData, "powerup_ammo");
        powerupMre = (float)ReadDouble(jsonData, "powerup_mre");
        powerupPart = (float)ReadDouble(jsonData, "powerup_part");
        retireMp = ReadInt(jsonData, "retire_mp");
        retireAmmo = ReadInt(jsonData, "retire_ammo");
        retireMre = ReadInt(jsonData, "retire_mre");
        retirePart = ReadInt(jsonData, "retire_part");

        rangePow = ReadRange(jsonData, "pow");
        rangeHit = ReadRange(jsonData, "hit");
        rangeDodge = ReadRange(jsonData, "dodge");
        rangeSpeed = ReadRange(jsonData, "speed");
        rangeRate = ReadRange(jsonData, "rate");
        rangeCritHarm = ReadRange(jsonData, "critical_harm_rate");
        rangeCrit = ReadRange(jsonData, "critical_percent");
        rangePiercing = ReadRange(jsonData, "armor_piercing");
        rangeArmor = ReadRange(jsonData, "armor");
        rangeShiled = ReadRange(jsonData, "shield");
        rangeDamageAmplify = ReadRange(jsonData, "damage_amplify");
        rangeDamageReduction = ReadRange(jsonData, "damage_reduction");
        rangeNightResistance = ReadRange(jsonData, "night_view_percent");
        rangeBulletNumberUp = ReadRange(jsonData, "bullet_number_up");
    }

    /// <summary>
    /// The [min, max] range of an attribute by its server key; skill_level_up has none and gives
    /// null.
    /// </summary>
    public int[] GetRange(string key)
    {
        switch (key)
        {
            case "pow": return rangePow;
            case "hit": return rangeHit;
            case "dodge": return rangeDodge;
            case "speed": return rangeSpeed;
            case "rate": return rangeRate;
            case "critical_harm_rate": return rangeCritHarm;
            case "critical_percent": return rangeCrit;
            case "armor_piercing": return rangePiercing;
            case "armor": return rangeArmor;
            case "shield": return rangeShiled;
            case "damage_amplify": return rangeDamageAmplify;
            case "damage_reduction": return rangeDamageReduction;
            case "night_view_percent": return rangeNightResistance;
            case "bullet_number_up": return rangeBulletNumberUp;
            default: return null;
        }
    }

    /// <summary>
    /// Whether the attribute text names the attribute, as the calibration screen reads it.
    /// </summary>
    public bool HasAttribute(string key)
    {
        return description != null && description.Contains("<" + key + ">");
    }

    private static string ReadString(JsonData jsonData, string key)
    {
        return jsonData.Contains(key) && jsonData[key] != null ? jsonData[key].String : string.Empty;
    }

    private static int ReadInt(JsonData jsonData, string key)
    {
        return jsonData.Contains(key) ? jsonData[key].Int : 0;
    }

    private static double ReadDouble(JsonData jsonData, string key)
    {
        return jsonData.Contains(key) ? jsonData[key].Double : 0.0;
    }

    /// <summary>
    /// "min,max" gives {min, max}; a single number gives {n, n}; an empty column gives {0, 0}.
    /// </summary>
    private static int[] ReadRange(JsonData jsonData, string key)
    {
        int[] range = new int[2];
        string[] arr = ReadString(jsonData, key).Split(',');
        int value;
        if (arr.Length > 0 && int.TryParse(arr[0], out value))
        {
            range[0] = value;
            range[1] = value;
        }
        if (arr.Length > 1 && int.TryParse(arr[1], out value))
        {
            range[1] = value;
        }
        return range;
    }
}
