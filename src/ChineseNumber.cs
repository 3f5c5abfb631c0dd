/// <summary>
/// Digit names, with 一 to 九 valued 1 to 9 and 零 valued 0.
/// </summary>
public enum ChineseNumber
{
    一 = 1,
    二,
    三,
    四,
    五,
    六,
    七,
    八,
    九,
    零 = 0
}
