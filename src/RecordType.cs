/// <summary>
/// Mode of the battle recorder: a live battle records the player's actions (the callers also name
/// it Normal), Play replays a record from BattleMoni.
/// </summary>
public enum RecordType
{
    Record = 0,
    Play = 1,
    Normal = Record
}
