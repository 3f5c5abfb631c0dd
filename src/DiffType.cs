/// <summary>
/// Difficulty levels in rising order, from None at 0 to High at 3.
/// </summary>
public enum DiffType
{
    None = 0,
    Low = 1,
    Middle = 2,
    High = 3
}
