namespace GF.Battle
{
    /// <summary>
    /// Commanded states of a squad, compared with BattleCharacterController.status: MOVE is the
    /// state in which the squad walks forward and plays its "move" animation.
    /// </summary>
    public static class CommandState
    {
        public const CharacterStatus MOVE = CharacterStatus.advancing;
    }
}
