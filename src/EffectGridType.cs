/// <summary>
/// Grid effect stats, numbered from 1 for pow to 8 for armor.
/// </summary>
public enum EffectGridType
{
    pow = 1,
    rate,
    hit,
    dodge,
    crit,
    skill,
    ap,
    armor
}
