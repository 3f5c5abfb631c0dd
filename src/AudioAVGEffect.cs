/// <summary>
/// Effect sound names, numbered by position from 0 for Battlefield to 13 for Gunfight.
/// </summary>
public enum AudioAVGEffect
{
    Battlefield,
    ClothingUp,
    Heartbeat,
    m4a1_013a,
    m4a1_013b,
    m4a1_015,
    MachineGunBurst,
    Rope,
    RunStep,
    Select,
    TiexueDie,
    Alarm,
    Explode,
    Gunfight,
}
