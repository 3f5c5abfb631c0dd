/// <summary>
/// The recorder modes under the name BattleInteractionController uses; they are RecordType values
/// because they are compared with BattleRecorderController.mode.
/// </summary>
public static class RecorderMode
{
    public const RecordType Normal = RecordType.Normal;
}
