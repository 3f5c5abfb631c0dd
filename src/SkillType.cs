/// <summary>
/// Effect kind of a skill, read from skill_info "type" as a number. SkillInfo relies on the
/// numbering: buffs lie below powDebuff, debuffs from powDebuff up to gunNormal, and the other
/// kinds from gunNormal on. Within each hundred the night variant is the day one plus 30, and the
/// night ranges 31-60, 131-160, 231-260 and 331-360 are the ones that never trigger by day.
/// Hundreds: 0 global buffs, 100 self buffs, 200 global debuffs, 300 target debuffs. The global
/// ranges of IsGlobalBuffOrDebuff are powBuff..armorBuffDistance and powDebuff..moveDebuffDistance.
/// </summary>
public enum SkillType
{
    powBuff = 1,
    rateBuff = 2,
    hitBuff = 3,
    dodgeBuff = 4,
    critBuff = 5,
    comboBuff = 6,
    armorBuffDistance = 7,
    Invincible = 8,
    SuperInvincible = 9,

    nightpowBuff = 31,
    nightrateBuff = 32,
    nighthitBuff = 33,
    nightdodgeBuff = 34,
    nightcritBuff = 35,
    nightcomboBuff = 36,

    powBuffSelf = 101,
    rateBuffSelf = 102,
    hitBuffSelf = 103,
    dodgeBuffSelf = 104,
    critBuffSelf = 105,
    comboBuffSelf = 106,

    nightpowBuffSelf = 131,
    nightrateBuffSelf = 132,
    nighthitBuffSelf = 133,
    nightdodgeBuffSelf = 134,
    nightcritBuffSelf = 135,
    nightcomboBuffSelf = 136,

    powDebuff = 201,
    rateDebuff = 202,
    hitDebuff = 203,
    dodgeDebuff = 204,
    speedDebuff = 205,
    moveDebuffDistance = 206,
    Flashbomb = 207,

    nightpowDebuff = 231,
    nightrateDebuff = 232,
    nighthitDebuff = 233,
    nightdodgeDebuff = 234,
    nightspeedDebuff = 235,

    targetpowDebuff = 301,
    targetrateDebuff = 302,
    targethitDebuff = 303,
    targetdodgeDebuff = 304,
    targetspeedDebuff = 305,

    nighttargetpowDebuff = 331,
    nighttargetrateDebuff = 332,
    nighttargethitDebuff = 333,
    nighttargetdodgeDebuff = 334,
    nighttargetspeedDebuff = 335,

    gunNormal = 400,
    Smoke = 401,
    Flare = 402,
    AimAttackNearTarge = 403,
    AimAttackDistanceTarge = 404,
    AimAttackSpecificTarge = 405
}
