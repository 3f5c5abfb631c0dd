/// <summary>
/// 奖励，卡牌，遍历类型参考EPrizeItemType
/// </summary>
public enum EPrizeListType
{
    /// <summary>
    /// 奖励列表
    /// </summary>
    Prize,
    /// <summary>
    /// 黑卡列表
    /// </summary>
    BalckCard
}
