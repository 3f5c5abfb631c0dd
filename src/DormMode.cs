/// <summary>
/// 家园模式
/// </summary>
public enum DormMode
{
    /// <summary>
    /// 家园，正常模式
    /// </summary>
    Home,
    /// <summary>
    /// 编辑
    /// </summary>
    Edit,
    /// <summary>
    /// 换装
    /// </summary>
    Dress,
    /// <summary>
    /// 赠送
    /// </summary>
    Gift,
    /// <summary>
    /// 赠送界面，换装模式
    /// </summary>
    GiftDress,
    MoveFurniture = Home
}
