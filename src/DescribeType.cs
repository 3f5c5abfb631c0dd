/// <summary>
/// 中文描述的家具样式
/// </summary>
public enum DescribeType
{
    /// <summary>
    /// The hundreds digit groups these styles, and each value equals the FurnitureType member with
    /// the same number.
    /// </summary>
    地板 = 101,
    地毯 = 102,
    装饰 = 201,
    沙发 = 202,
    床 = 203,
    壁纸 = 301,
    挂饰 = 302
}
