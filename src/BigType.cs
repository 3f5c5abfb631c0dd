/// <summary>
/// 家具的大类型
/// </summary>
public enum BigType
{
    /// <summary>
    /// 家具
    /// </summary>
    家具 = 0,
    /// <summary>
    /// 地面
    /// </summary>
    地面 = 1,
    /// <summary>
    /// 墙面
    /// </summary>
    墙面 = 2
}
