/// <summary>
/// Runs 1 to 8 without gaps; 0 matches no member.
/// </summary>
public enum EquipListType
{
    /// <summary>
    /// 拆解
    /// </summary>
    Retire = 1,
    /// <summary>
    /// 梯队
    /// </summary>
    Formation = 2,
    /// <summary>
    /// 强化之人形
    /// </summary>
    GunState = 3,
    /// <summary>
    /// 军演
    /// </summary>
    SimFormation = 4,
    /// <summary>
    /// 装备库
    /// </summary>
    Store = 5,
    /// <summary>
    /// 改造，装备
    /// </summary>
    StrengthenMain = 6,
    /// <summary>
    /// 改造，配件
    /// </summary>
    StrengthenFeed = 7,
    /// <summary>
    /// 校准
    /// </summary>
    Calibration = 8
}
