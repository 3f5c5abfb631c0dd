/// <summary>
/// Kind of a recorded battle action; written to the record as its number.
/// </summary>
public enum RecordActionType
{
    formation,
    withdraw,
    autoSkillSwitch,
    manualSkill
}
