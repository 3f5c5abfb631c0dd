using System.Collections.Generic;
using LitJson;
using UnityEngine;

/// <summary>
/// 玩家拥有的装备: one record of equip_with_user_info (or a new equipment from a build, a battle or
/// a mail). The server keeps each attribute as a calibration base of 0 to 10000 over the
/// attribute's range in equip_info; GetRealAttr turns it into the attribute value kept here.
/// </summary>
public class Equip
{
    /// <summary>
    /// Scale of the calibration base the server sends for an attribute.
    /// </summary>
    public const int CALIBRATION_BASE_MAX = 10000;

    /// <summary>
    /// Attribute keys as the server and the tags in equip_info.description name them.
    /// </summary>
    public static readonly string[] ATTRIBUTE_KEYS = new string[]
    {
        "pow", "hit", "dodge", "speed", "rate", "critical_harm_rate", "critical_percent", "armor_piercing",
        "armor", "shield", "damage_amplify", "damage_reduction", "night_view_percent", "bullet_number_up",
        "skill_level_up"
    };

    public long id;
    public EquipInfo info;

    /// <summary>
    /// The gun wearing it and the slot (1 to 3); 0 / null when it lies in the warehouse: an
    /// equipment whose gunId is set to 0 holds no slot any more.
    /// </summary>
    public long gunId;
    public GF.Battle.Gun gun;
    public int slotWithGun
    {
        get { return gunId != 0 ? slot : 0; }
        set { slot = value; }
    }
    private int slot;

    public int equip_level;
    /// <summary>
    /// Enhancement exp gathered over all levels.
    /// </summary>
    public int equip_exp;
    /// <summary>
    /// Calibrations done so far; prices the next one.
    /// </summary>
    public int adjust_count;
    public bool isLocked;
    public EquipSortStatus currentSortStatus = EquipSortStatus.Normal;

    /// <summary>
    /// Attribute values before the enhancement bonus.
    /// </summary>
    public int pow;
    public int hit;
    public int dodge;
    public int speed;
    public int rate;
    public int critical_harm_rate;
    public int critical_percent;
    public int armor_piercing;
    public int armor;
    public int shield;
    public int damage_amplify;
    public int damage_reduction;
    public int nightResistance;
    public int bullet_number_up;
    public int skillLevelUp;

    /// <summary>
    /// The calibrated values shown against their ranges on the calibration screen: the attribute
    /// without the enhancement bonus.
    /// </summary>
    public int basePow { get { return pow; } }
    public int baseHit { get { return hit; } }
    public int baseDodge { get { return dodge; } }
    public int baseSpeed { get { return speed; } }
    public int baseRate { get { return rate; } }
    public int base_critical_harm_rate { get { return critical_harm_rate; } }
    public int base_critical_percent { get { return critical_percent; } }
    public int base_armor_piercing { get { return armor_piercing; } }
    public int baseArmor { get { return armor; } }
    public int baseShield { get { return shield; } }
    public int baseNightResistance { get { return nightResistance; } }
    public int base_bullet_number_up { get { return bullet_number_up; } }
    public int baseSkillLevelUp { get { return skillLevelUp; } }

    public Equip(JsonData jsonData)
    {
        id = jsonData["id"].Long;
        int equipId = jsonData["equip_id"].Int;
        info = GameData.listEquipInfo.Find(ei => ei.id == equipId);
        if (info == null)
        {
            NDebug.LogError("equip_info中未找到装备" + equipId);
        }
        gunId = jsonData.Contains("gun_with_user_id") ? jsonData["gun_with_user_id"].Long : 0;
        slotWithGun = gunId != 0 && jsonData.Contains("equip_slot") ? jsonData["equip_slot"].Int : 0;
        equip_level = jsonData.Contains("equip_level") ? jsonData["equip_level"].Int : 0;
        equip_exp = jsonData.Contains("equip_exp") ? jsonData["equip_exp"].Int : 0;
        adjust_count = jsonData.Contains("adjust_count") ? jsonData["adjust_count"].Int : 0;
        isLocked = jsonData.Contains("is_locked") && jsonData["is_locked"].Bool;
        foreach (string key in ATTRIBUTE_KEYS)
        {
            if (!jsonData.Contains(key))
            {
                continue;
            }
            int[] range = info != null ? info.GetRange(key) : null;
            // skill_level_up has no range and is sent as the value itself.
            SetValue(key, range == null ? jsonData[key].Int : GetRealAttr(jsonData[key].Int, range));
        }
    }

    /// <summary>
    /// The equipment's attribute text with every tag replaced by the attribute with its
    /// enhancement bonus.
    /// </summary>
    public string descriptionWithLevelBouns
    {
        get
        {
            if (info == null || info.description == null)
            {
                return string.Empty;
            }
            string text = info.description;
            foreach (string key in ATTRIBUTE_KEYS)
            {
                text = text.Replace("<" + key + ">", GetLeveledValue(key).ToString());
            }
            return text;
        }
    }

    /// <summary>
    /// The attribute value without the enhancement bonus, by server key.
    /// </summary>
    public int GetValue(string key)
    {
        switch (key)
        {
            case "pow": return pow;
            case "hit": return hit;
            case "dodge": return dodge;
            case "speed": return speed;
            case "rate": return rate;
            case "critical_harm_rate": return critical_harm_rate;
            case "critical_percent": return critical_percent;
            case "armor_piercing": return armor_piercing;
            case "armor": return armor;
            case "shield": return shield;
            case "damage_amplify": return damage_amplify;
            case "damage_reduction": return damage_reduction;
            case "night_view_percent": return nightResistance;
            case "bullet_number_up": return bullet_number_up;
            case "skill_level_up": return skillLevelUp;
            default: return 0;
        }
    }

    private void SetValue(string key, int value)
    {
        switch (key)
        {
            case "pow": pow = value; break;
            case "hit": hit = value; break;
            case "dodge": dodge = value; break;
            case "speed": speed = value; break;
            case "rate": rate = value; break;
            case "critical_harm_rate": critical_harm_rate = value; break;
            case "critical_percent": critical_percent = value; break;
            case "armor_piercing": armor_piercing = value; break;
            case "armor": armor = value; break;
            case "shield": shield = value; break;
            case "damage_amplify": damage_amplify = value; break;
            case "damage_reduction": damage_reduction = value; break;
            case "night_view_percent": nightResistance = value; break;
            case "bullet_number_up": bullet_number_up = value; break;
            case "skill_level_up": skillLevelUp = value; break;
        }
    }

    /// <summary>
    /// The attribute the wearer gets: the value with its enhancement bonus.
    /// </summary>
    public int GetLeveledValue(string key)
    {
        return GetBounsPropertyByType(key, GetValue(key));
    }

    /// <summary>
    /// An attribute listed in info.strBounsType ("key:percent", comma separated) grows by that
    /// percent of itself per enhancement level, truncated toward zero; e.g. pow:5 at level 3 turns
    /// 20 into 23. Other attributes keep the value.
    /// </summary>
    public int GetBounsPropertyByType(string type, int value)
    {
        if (info == null || string.IsNullOrEmpty(info.strBounsType))
        {
            return value;
        }
        foreach (string item in info.strBounsType.Split(','))
        {
            string[] keyValue = item.Split(':');
            int percent;
            if (keyValue.Length == 2 && keyValue[0] == type && int.TryParse(keyValue[1], out percent))
            {
                return (int)(value * (1f + equip_level * percent / 100f));
            }
        }
        return value;
    }

    /// <summary>
    /// Turns a calibration base (0 to 10000, clamped) into the attribute value inside range
    /// [min, max], rounded; e.g. base 5000 over [10, 20] gives 15.
    /// </summary>
    public int GetRealAttr(int propertyBase, int[] range)
    {
        float ratio = Mathf.Clamp(propertyBase, 0, CALIBRATION_BASE_MAX) / (float)CALIBRATION_BASE_MAX;
        return range[0] + Mathf.RoundToInt((range[1] - range[0]) * ratio);
    }

    /// <summary>
    /// True when no attribute the equipment has (the tags in its text) can still be raised by
    /// calibration, that is every ranged attribute is at the top of its range.
    /// </summary>
    public bool CheckPropertyAllMax()
    {
        if (info == null)
        {
            return true;
        }
        foreach (string key in ATTRIBUTE_KEYS)
        {
            int[] range = info.GetRange(key);
            if (range != null && info.HasAttribute(key) && GetValue(key) != range[1])
            {
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Exp needed to reach the given level from the one below it. equip_exp_info gives the total exp
    /// of each level, scaled by the rarity's equip_exp_rate and the equipment's exclusiveRate. Past
    /// the table's last level nothing can be reached.
    /// </summary>
    public int CalculateExpToNextLevel(int level)
    {
        if (level <= 0)
        {
            return 0;
        }
        if (GameData.dictEquipmentExpInfo == null || level > GameData.dictEquipmentExpInfo.Count)
        {
            return int.MaxValue;
        }
        return Mathf.Max(1, GetLevelTotalExp(level) - GetLevelTotalExp(level - 1));
    }

    /// <summary>
    /// Exp gathered inside the current level.
    /// </summary>
    public int GetCurrentLevelExp()
    {
        return equip_exp - GetLevelTotalExp(equip_level);
    }

    private int GetLevelTotalExp(int level)
    {
        if (level <= 0 || info == null || GameData.dictEquipmentExpInfo == null || GameData.dictEquipmentExpInfo.Count == 0)
        {
            return 0;
        }
        level = Mathf.Min(level, GameData.dictEquipmentExpInfo.Count);
        float rate = GameData.GetEquipLevelUpRate((int)info.rank) * info.exclusiveRate;
        return Mathf.RoundToInt(GameData.dictEquipmentExpInfo[level] * rate);
    }

    /// <summary>
    /// Leaves the gun it is on (if any) and goes back to the warehouse; the gun's attributes are
    /// worked out again without it.
    /// </summary>
    public void TakeOffFromGun()
    {
        GF.Battle.Gun owner = gun;
        gun = null;
        gunId = 0;
        slotWithGun = 0;
        if (owner != null)
        {
            owner.equipList.Remove(this);
            owner.UpdateData();
        }
    }
}
