/// <summary>
/// Gun class, read from gun_info "type". The numbers are AdjutantType's (AdjutantListController
/// compares the two as ints), start at 1 (type sprites and the gun_type table are indexed by
/// type - 1) and index TextData.arrGunTypeName with all at 0. Multiple is the effect-grid target
/// "every class" of effect_guntype, the same value as all.
/// </summary>
public enum GunType
{
    all = 0,
    handgun = 1,
    submachinegun = 2,
    sniperRifle = 3,
    assaultRifle = 4,
    machinegun = 5,
    shotgun = 6,
    grenadeLauncher = 8,
    Multiple = all
}
