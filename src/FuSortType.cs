/// <summary>
/// 家具筛选条件
/// </summary>
public enum FuSortType 
{
    /// <summary>
    /// 人形评级
    /// </summary>
    rank = 1,
    /// <summary>
    /// 获得优先
    /// </summary>
    get,
    /// <summary>
    /// 家具类型
    /// </summary>
    type,
    /// <summary>
    /// 家具舒适度
    /// </summary>
    comfort
}
