/// <summary>
/// Combat simulation kind, the duplicate_type of a simulation mission and the sub tab 1 to 4 of
/// the simulation screen: 1 opens on Monday and Thursday, 2 on Tuesday and Friday, 3 on Wednesday
/// and Saturday, 4 is the defense drill (duplicate_type 4).
/// </summary>
public enum SimulatorType
{
    None = 0,
    Jingyan = 1,
    Qianghua = 2,
    Ziliao = 3,
    Trial = 4
}
