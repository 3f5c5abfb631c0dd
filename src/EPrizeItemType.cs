/// <summary>
/// 特殊道具类型，控件类型
/// </summary>
public enum EPrizeItemType
{
    /// <summary>
    /// 通用控件
    /// </summary>
    All,
    /// <summary>
    /// 家具
    /// </summary>
    Furniture,
    /// <summary>
    /// 礼物
    /// </summary>
    Gift,
    /// <summary>
    /// 无效
    /// </summary>
    Max
}
