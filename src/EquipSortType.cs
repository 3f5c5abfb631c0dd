/// <summary>
/// 装备筛选
/// </summary>
public enum EquipSortType
{
    /// <summary>
    /// Starts at 1, so StoreRank is 4.
    /// </summary>
    Rank = 1,
    /// <summary>
    /// 获得优先
    /// </summary>
    Get,
    /// <summary>
    /// 等级倒序
    /// </summary>
    InvertedRank,
    /// <summary>
    /// 等级顺序，默认
    /// </summary>
    StoreRank
}
