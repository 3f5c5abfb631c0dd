/// <summary>
/// Win condition of a mission, read from mission_info "type". Endless mode is type 5, whose best
/// score the server sends as "type5_score".
/// </summary>
public enum MissionWinType
{
    getPoint = 1,
    captureHQ = 2,
    destroy = 3,
    killBoss = 4,
    endlessmode = 5
}
