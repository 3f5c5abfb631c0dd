/// <summary>
/// Development kinds, where Draw aliases Gun at 0 and Collect aliases SpecialGun at 2.
/// </summary>
public enum DevelopType
{
    Gun = 0,
    Equipment,
    SpecialGun,
    Draw = Gun,
    Collect = SpecialGun
}
