/// <summary>
/// Equipment rank colours, where All is 0, no member takes 1 and White starts at 2.
/// </summary>
public enum EquipRank
{
    All = 0,
    White = 2,
    Blue = 3,
    Green = 4,
    Gold = 5
}
