/// <summary>
/// What a gun is busy with. normal (0) is free; the others index the status badge sprites.
/// none and havenotestate are the callers' names for a gun out on a mission: such a gun, like one
/// on an operation, can't change equipment and its equipment counts as in a mission.
/// </summary>
public enum GunStatus
{
    normal = 0,
    fix = 1,
    mission = 2,
    operation = 3,
    research = 4,
    none = mission,
    havenotestate = mission
}
