namespace GF.Battle
{
    /// <summary>
    /// Which set of team, location, position and life an ExGun reads: None the gun's own, Simultor
    /// the simulator copy. main and vice name the same two sets (vice is the simulator placement
    /// used by duplicate_type 3). SimulatorFormation is the simulator formation screen.
    /// </summary>
    public enum SubGunType
    {
        None = 0,
        Simultor = 1,
        SimulatorFormation = 2,
        main = None,
        vice = Simultor
    }
}
