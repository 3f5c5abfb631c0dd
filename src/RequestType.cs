/// <summary>
/// The request with which a skill training ends: the normal finish or the quick finish.
/// </summary>
public enum RequestType
{
    SkillTrainingFinish,
    SkillQuicklyFinish
}
