/// <summary>
/// FixedTimerType
/// </summary>
public enum FixedTimerType
{
    /// <summary>
    /// 所有
    /// </summary>
    Default,
    /// <summary>
    /// 仅Buff上下限Timer
    /// </summary>
    BuffCondition,
    /// <summary>
    /// 所有，除了伤害无敌
    /// </summary>
    All,
    Normal = Default,
    Battle = Default
}
