/// <summary>
/// CharacterConditionType
/// </summary>
public enum CharacterConditionType
{
    //buff
    /// <summary>
    /// 攻击buff
    /// </summary>
    powBuff = 101,
    /// <summary>
    /// 闪避buff
    /// </summary>
    dodgeBuff = 102,
    /// <summary>
    /// 命中buff
    /// </summary>
    hitBuff = 103,
    /// <summary>
    /// 射速buff
    /// </summary>
    rateBuff = 104,
    /// <summary>
    /// 移速buff
    /// </summary>
    moveBuff = 105,
    /// <summary>
    /// 暴击buff
    /// </summary>
    critBuff = 106,
    /// <summary>
    /// 穿甲buff
    /// </summary>
    piercingBuff = 107,
    /// <summary>
    /// 护甲buff
    /// </summary>
    armorBuff = 108,
    /// <summary>
    /// 技能无敌
    /// </summary>
    skillInvincible = 120,
    /// <summary>
    /// 视野
    /// </summary>
    sortiedEye = 121,

    /// <summary>
    /// 伤害无敌
    /// </summary>
    damagedInvincible = 122,
    /// <summary>
    /// 连击
    /// </summary>
    combo = 123,

    //debuff
    /// <summary>
    /// 攻击Debuff
    /// </summary>
    powDebuff = 201,
    /// <summary>
    /// 闪避Debuff
    /// </summary>
    dodgeDebuff = 202,
    /// <summary>
    /// 命中Debuff
    /// </summary>
    hitDebuff = 203,
    /// <summary>
    /// 射速Debuff
    /// </summary>
    rateDebuff = 204,
    /// <summary>
    /// 移速Debuff
    /// </summary>
    moveDebuff = 205,
    /// <summary>
    /// 暴击Debuff
    /// </summary>
    critDebuff = 206,
    /// <summary>
    /// 穿甲Debuff
    /// </summary>
    piercingDebuff = 207,
    /// <summary>
    /// 护甲Debuff
    /// </summary>
    armorDebuff = 208,
    /// <summary>
    /// 燃烧Debuff
    /// 持续伤害
    /// </summary>
    burnDebuff = 220,
    /// <summary>
    /// 眩晕Debuff
    /// 无法移动无法攻击
    /// </summary>
    stunDebuff = 221,
    /// <summary>
    /// 烟幕弹效果
    /// </summary>
    smokeBombsDebuff = 222,
    /// <summary>
    /// 致盲
    /// </summary>
    blindDebuff = 223,
    /// <summary>
    /// 嘲讽Debuff
    /// </summary>
    taunted = 301
}
