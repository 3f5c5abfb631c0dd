/// <summary>
/// What a skill effect hits: its own target only, or any enemy it touches.
/// </summary>
public enum enumCollidePattern
{
    eCollidePattenTarget,
    eCollidePattenEnemy
}
