/// <summary>
/// Kind of a map spot. The spot data codes "1", "2" and "3" are headQuarter, CA and DTA; any other
/// code leaves 0. HQ is the map editor's name for the headquarters.
/// </summary>
public enum SpotType
{
    headQuarter = 1,
    CA = 2,
    DTA = 3,
    Radar = 4,
    TimeDTA = 5,
    LimitedSupply = 6,
    MultiLayerDTA = 7,
    HQ = headQuarter
}
