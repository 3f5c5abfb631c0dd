/// <summary>
/// 礼物的类型
/// </summary>
public enum GiftType
{
    /// <summary>
    /// Starts at 1; 0 matches no member.
    /// </summary>
    normal = 1,
    dress = 2
}
