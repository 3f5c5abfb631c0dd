/// <summary>
/// Rank thresholds of the drop and playback rules, compared with a mission's best rank.
/// </summary>
public static class DropRank
{
    public const Rank B = Rank.B;
}
