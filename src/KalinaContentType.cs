/// <summary>
/// When Kalina speaks a line; the voice table names it by member name.
/// </summary>
public enum KalinaContentType
{
    level,
    levelUp,
    adjutant,
    mall,
    buy
}
