/// <summary>
/// A team creation that waits for its Spine asset bundle: when the download ends, the resource
/// center calls callback with the spot, team id, side and grow flag kept here (the arguments of
/// DeploymentController.CreateTeamCallbackHandler).
/// </summary>
public class ResGetSpineActionContainer
{
    public DeploymentController.CreateTeamEventHandler callback;

    public DeploymentSpotController selectedSpot;

    public int teamId;

    public Belong belong;

    public bool grow;
}
