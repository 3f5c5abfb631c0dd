/// <summary>
/// 装备库，筛选条件
/// </summary>
public enum EquipSortStatus
{
    /// <summary>
    /// 通用
    /// </summary>
    Normal = 1,
    /// <summary>
    /// 筛选枪，装备
    /// </summary>
    EquipInGun = 2,
    /// <summary>
    /// 筛选枪，配件
    /// </summary>
    EquipInMissionGun = 7,
    /// <summary>
    /// 筛选枪，等级
    /// </summary>
    LevelLimit = 8,
    /// <summary>
    /// 筛选配件，同类型
    /// </summary>
    SameType = 9,
    /// <summary>
    /// 改造，不可装备
    /// </summary>
    CanNotEquip = 10
}
