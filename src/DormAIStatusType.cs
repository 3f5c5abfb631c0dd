/// <summary>
/// Dorm character states, numbered from 0 for Idle to 4 for Picked.
/// </summary>
public enum DormAIStatusType
{
    Idle,
    Moving,
    Interacting,
    Talking,
    Picked
}
