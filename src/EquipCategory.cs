public enum EquipCategory
{
    /// <summary>
    /// none is 0, the value of an unset field.
    /// </summary>
    none = 0,
    /// <summary>
    /// 配件
    /// </summary>
    Part = 1,
    /// <summary>
    /// 弹夹
    /// </summary>
    Clip = 2,
    /// <summary>
    /// 装备
    /// </summary>
    BodyEquipment = 3,
    None = none,
}
