/// <summary>
/// Mission kind, read from mission_info "if_emergency" (0 an ordinary mission, 1 emergency). The
/// callers name the ordinary kind normal, Normal, Quest and Mission, and emergency in two cases;
/// these are the same values. ToString gives the first name (normal, Emergency), the key of the
/// chapter descriptions in ProfilesConfig/ChapterConfig.
/// </summary>
public enum MissionType
{
    normal = 0,
    Emergency = 1,
    Night = 2,
    simulation = 3,
    Activity = 4,
    Normal = normal,
    Quest = normal,
    Mission = normal,
    emergency = Emergency
}
