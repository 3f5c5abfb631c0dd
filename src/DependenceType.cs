/// <summary>
/// Scene jump types passed as the int jumpType of CommonController.GotoScene. MissionTransform is
/// MissionSelection's combat simulation tab (jump type 2), whose sub jump type picks the kind.
/// </summary>
public static class DependenceType
{
    public const int MissionTransform = 2;
}
