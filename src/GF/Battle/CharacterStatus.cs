namespace GF.Battle
{
    /// <summary>
    /// What a squad on the battlefield is doing. none (0) is the state before it enters.
    /// </summary>
    public enum CharacterStatus
    {
        none = 0,
        standby,
        advancing,
        fighting,
        coldDown,
        switching,
        withdraw,
        hitback
    }
}
