using System.Collections.Generic;
using System.Text;
using GF.Battle;

/// <summary>
/// 枪械表信息: one row of gun_info, filled field by field by GameData.ReadCatchData. An EnemyGun
/// builds one of its own from its enemy type.
/// </summary>
public class GunInfo : tBaseData
{
    public int id;
    public string code;
    public string name;
    public string dialogue;
    public string enIntroduce;
    /// <summary>
    /// Illustrator, Japanese voice and Chinese voice, comma separated.
    /// </summary>
    public string extra = string.Empty;
    public string[] subtitles;
    public GunType type;
    /// <summary>
    /// Rarity, 2 to 5.
    /// </summary>
    public int rank;

    /// <summary>
    /// Percent of the gun type's base attribute (gun_type_info); 100 is the type's average.
    /// </summary>
    public int ratioLife;
    public int ratioPow;
    public int ratioArmor;
    public int ratioHit;
    public int ratioDodge;
    public int ratioRange;
    public int ratioSpeed;
    public int ratioRate;
    /// <summary>
    /// Crit chance in percent.
    /// </summary>
    public int ratioCrit;
    public int armorPiercing;

    /// <summary>
    /// Ammo and rations a full supply costs at one dummy link; each further link adds the addition.
    /// </summary>
    public int baseAmmo;
    public int baseMre;
    public int additionAmmo;
    public int additionMre;

    public int retireMp;
    public int retireAmmo;
    public int retireMre;
    public int retirePart;
    public int eatRatio;
    /// <summary>
    /// Build time in seconds.
    /// </summary>
    public int developDuration;
    public int special;
    /// <summary>
    /// Set by auto missions whose limited pool holds this gun.
    /// </summary>
    public bool isLimit;

    /// <summary>
    /// Skill groups: normal attack, skill 1, skill 2, then the passive skills. A skill's config id is
    /// group * 100 + level (SkillUtils.GetSkillID); 0 means no skill.
    /// </summary>
    public List<int> skills = new List<int>();
    public List<GunEquipSlotInfo> listEquipSlot = new List<GunEquipSlotInfo>();
    public DormAIInfo aiInfo;

    /// <summary>
    /// 阵型效果: the gun type the buff reaches, the reached cells as 5x5 ids with the gun itself at
    /// effectGridCenter, and the buffs.
    /// </summary>
    public GunType effectGridGunType;
    public List<GridPos> listEffectGridPos = new List<GridPos>();
    public List<EffectGridEffect> listEffectGrid = new List<EffectGridEffect>();
    public int effectGridCenter = 13;

    public long GetID()
    {
        return id;
    }

    /// <summary>
    /// "target type: buff+N% buff+N%", each buff scaled by the owner's dummy-link addition and
    /// floored the way the formation tiles show it. Empty when the gun gives no buff.
    /// </summary>
    public string GetEffectGridDescription(float addition)
    {
        if (listEffectGrid.Count == 0)
        {
            return string.Empty;
        }
        StringBuilder sb = new StringBuilder();
        if (effectGridGunType == GunType.Multiple || effectGridGunType == GunType.all)
        {
            sb.Append(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.全部_31));
        }
        else
        {
            sb.Append(Data.GetGunTypeString(effectGridGunType));
        }
        sb.Append(':');
        string[] names = TextData.effectGridTypeName[ConfigData.language];
        foreach (EffectGridEffect effect in listEffectGrid)
        {
            int index = (int)effect.type;
            sb.Append(' ');
            sb.Append(index >= 0 && index < names.Length ? names[index] : effect.type.ToString());
            sb.Append('+');
            sb.Append(UnityEngine.Mathf.FloorToInt(effect.effect * addition));
            sb.Append('%');
        }
        return sb.ToString();
    }
}
