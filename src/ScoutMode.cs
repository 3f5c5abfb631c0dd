/// <summary>
/// How an enemy squad looks for targets: the default way, or from the back line.
/// </summary>
public enum ScoutMode
{
    @default,
    back
}
