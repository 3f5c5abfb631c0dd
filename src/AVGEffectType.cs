/// <summary>
/// Lists effect kinds, numbered by position with no gaps, from 0 for Empty to 23 for AlphaSlowUp.
/// </summary>
public enum AVGEffectType
{
    Empty,
    Scale,
    Translation,
    Focus,
    Defocus,
    SlowIn,
    Disappear,
    RunFast,
    Fire,
    Scratch,
    Spark,
    HitSeaCat,
    DestorySpark,
    Shake,
    Destory,
    BlackMask1,
    BlackMask2,
    BlackPoint1,
    BlackPoint2,
    BlackEyes,
    BlackScale,
    CommunicationBox,
    NeightEffect,
    AlphaSlowUp
}
