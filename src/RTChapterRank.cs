/// <summary>
/// Rank thresholds of the story playback list, compared with a mission's best rank.
/// </summary>
public static class RTChapterRank
{
    public const Rank D = Rank.D;
}
