/// <summary>
/// 家具的样式
/// </summary>
public enum FurnitureType
{
    None = 0,
    /// <summary>
    /// The hundreds digit equals the FurniturePlaceType value, so 1 is floor, 2 is stand and 3 is
    /// wall.
    /// </summary>
    FloorBackground = 101,
    FloorDeco = 102,

    StandDeco = 201,
    StandSeat = 202,
    StandBed = 203,

    WallBackground=301,
    WallDeco = 302
}
