/// <summary>
/// Download priorities, whose values rise from Low at 1 to High at 4.
/// </summary>
public enum DownloadPriority
{
    Low = 1,
    BelowNormal = 2,
    Normal = 3,
    High = 4
}
