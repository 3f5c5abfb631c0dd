/// <summary>
/// Purchase limit of a mall good, read from "quota" (day/week/month; 0 is no limit).
/// </summary>
public enum Quota
{
    None = 0,
    Day = 1,
    Week = 2,
    Month = 3
}
