/// <summary>
/// Values of MissionInfo.duplicateType, an int. 1 to 4 are the simulation kinds (SimulatorType,
/// 4 the defense drill); NewWorld is the next one.
/// </summary>
public static class DuplicateType
{
    public const int NewWorld = 5;
}
