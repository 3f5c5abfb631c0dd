/// <summary>
/// Holds the same values as DescribeType member for member, from Floor at 101 to WallDeco at 302.
/// </summary>
public enum EnDescribeType
{
    Floor = 101,
    Carpet = 102,
    Decoration = 201,
    Sofa = 202,
    Bed = 203,
    Wallpaper = 301,
    WallDeco = 302
}
