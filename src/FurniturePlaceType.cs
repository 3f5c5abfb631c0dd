/// <summary>
/// 家具种类
/// </summary>
public enum FurniturePlaceType
{
    /// <summary>
    /// Matches the hundreds digit of FurnitureType, e.g. Wall 3 and WallDeco 302.
    /// </summary>
    None = 0,
    /// <summary>
    /// 地板
    /// </summary>
    Floor = 1,
    /// <summary>
    /// 摆设
    /// </summary>
    Stand = 2,
    /// <summary>
    /// 壁面
    /// </summary>
    Wall = 3
}
