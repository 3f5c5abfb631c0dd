/// <summary>
/// Rank thresholds of the mission-end story, compared with the result rank.
/// </summary>
public static class MissionRank
{
    public const Rank b = Rank.B;
}
