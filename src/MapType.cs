/// <summary>
/// Terrain of a spot, read from the spot's "map_type" number. The name is also the battle
/// background name. The numbers follow the map editor's terrain list (SpotMessageEdit).
/// </summary>
public enum MapType
{
    village = 0,
    road = 1,
    bridge = 2,
    forest = 3,
    city = 4,
    snowland = 5,
    snowvillage = 6,
    snowforest = 7,
    forest2 = 8,
    airport = 9,
    grasslands = 10,
    village2 = 11,
    abandonedvillage = 12,
    valley = 13,
    wasteland = 14,
    sim = 15
}
