/// <summary>
/// What BattleSimulatorController runs, as the comment on its field says: the combat simulator
/// or the auto-chess battle.
/// </summary>
public enum SingleBattleType
{
    Simulator,
    AutoChess
}
