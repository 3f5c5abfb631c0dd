/// <summary>
/// Events a battle effect reports to its trigger callback.
/// </summary>
public enum enumEffectEvent
{
    eCreate,
    eTrigger,
    eHurt,
    eBuff,
    eDie
}
