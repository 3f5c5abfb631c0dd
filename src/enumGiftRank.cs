/// <summary>
/// Rarity of a furniture set (collection rank 2 to 5; 2 has no name and gets the plain colour).
/// </summary>
public enum enumGiftRank
{
    R = 3,
    SR = 4,
    SSR = 5
}
