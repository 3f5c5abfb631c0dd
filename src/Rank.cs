/// <summary>
/// Mission result rank, read as a number ("bestrank", "rank", "difficulty"). 1 to 5 pick the
/// settlement sprite (rank - 1), 2 and below are a loss, and the best rank is the larger number.
/// </summary>
public enum Rank
{
    D = 1,
    C = 2,
    B = 3,
    A = 4,
    S = 5
}
