/// <summary>
/// Reset period of a quest.
/// </summary>
public enum PeriodType
{
    daily,
    weekly,
    monthly,
    main
}
