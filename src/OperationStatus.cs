/// <summary>
/// State of a logistics operation bar: not started, running, or finished and waiting to be
/// collected.
/// </summary>
public enum OperationStatus
{
    inactive,
    standby,
    complete
}
