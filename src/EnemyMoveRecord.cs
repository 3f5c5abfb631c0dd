/// <summary>
/// Records one enemy team's move, identified by teamId, from one SpotAction to another.
/// </summary>
public struct EnemyMoveRecord
{
    public int teamId;
    public SpotAction from;
    public SpotAction to;
}
