/// <summary>
/// Screen effect id of a skill's screen event (CSEScrEffect.ID, parsed from the skill action
/// table; an id that does not parse is 0, which names nothing).
/// </summary>
public enum enumCutinType
{
    eSkillActivate = 1,
    eShakeScr = 2,
    eBossCast = 3,
    eSkillTrail = 4,
    eTeleport = 5,
    eChangeSorting = 6,
    eTargetAnimatorUI = 7
}
