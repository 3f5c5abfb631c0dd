/// <summary>
/// Day or night map, read from mission_info "special_type" (0 day, 1 night). Normal, Nomarl and
/// none name the day map, Night and night the night map.
/// </summary>
public enum MapSpecialType
{
    Normal = 0,
    Night = 1,
    Nomarl = Normal,
    none = Normal,
    night = Night
}
