/// <summary>
/// Load state of a game server from the server list's "condition" number; it indexes
/// LoginController.arrSpriteServerCondition.
/// </summary>
public enum ServerCondition
{
    normal = 0,
    full = 1,
    busy = 2,
    maintenance = 3
}
