/// <summary>
/// Equipment kinds, where Silencer is 13 though listed fifth and BulletBox is 14. None and Empty
/// are both aliases of none at 0.
/// </summary>
public enum EquipType
{
    none = 0,
    LightSight = 1,
    QuanXiSight = 2,
    ACOGSight = 3,
    NightSight = 4,
    Silencer = 13,
    ChuanJiaBullet = 5,
    StateBullet = 6,
    ShotBullet = 7,
    ManningBullet = 8,
    Chip = 9,
    EXOSkeleton = 10,
    Armoured = 11,
    Medal = 12,
    BulletBox = 14,
    None = none,
    Empty = none
}
