using System;

[Serializable]
public enum AudioBT
{
    /// <summary>
    /// The @ allows null as a name; at -1 it puts BT_hit_ground_1 at 0.
    /// </summary>
    @null = -1,
    BT_hit_ground_1,
    BT_hit_ground_2,
    BT_hit_miss_1,
    BT_hit_miss_2,
    BT_fire_1,
    BT_explosion_1,
    BT_hit_body_1,
    BT_hit_body_2,
    BT_hit_body_3,
    BT_zombi,
    BT_zombi_hit,
    BT_AK_1,
    BT_AK_2,
    BT_AK_3,
    BT_machine_1,
    BT_machine_2,
    BT_machine_3,
    /// <summary>
    /// BT_machine_3 is 16, so 17 to 19 name nothing.
    /// </summary>
    BT_pistol_1 = 20,
    BT_pistol_2,
    BT_pistol_3,
    BT_uzi_1,
    BT_uzi_2,
    BT_uzi_3,
    Alarm,
    Gunfight,
    Gunkill,
    BT_BulletSputtering_1,
    BT_BulletSputtering_2,
    BT_BulletSputtering_3,
    /// <summary>
    /// Jumps from 31 to 101; later members count up from here, so inserting one renumbers the rest.
    /// </summary>
    BT_skill_cutin = 101,
    BT_grenade_woosh,
    BT_grenade_explode,
    BT_firebomb_woosh,
    BT_firebomb_explode,
    BT_firebomb_fireloop,
    BT_flashbomb_woosh,
    BT_flashbomb_explode,
    BT_gasbomb_woosh,
    BT_gasbomb_explode,
    BT_projectile,
    BT_fire_grenade_1,
    BT_fire_grenade_2,
    BT_fire_grenade_3,
    Reload,
    Skip,
    TypeWriter,
    BT_Sniper_skill_0,
    BT_Sniper_skill_1,
    BT_Sniper_skill_2,
    BT_Sniper_skill_3,
    BT_shield,
    BT_boss6_skill_2,
    BT_boss6_skill_1,
    BT_explosion_4,
    BT_boss_skill,
    BT_MissileLaunch,
    BT_MissileExplo,
    BT_boss8_skill_1,
    BT_boss8_skill_2,
    BT_boss8_skill_3,
    BT_boss9_skill_1,
    BT_boss9_skill_2,
    BT_missile,
    BT_Rotate,
    BT_Shot_1,
    BT_rifle_1,
    BT_rifle_2,
    BT_rifle_3
}
