/// <summary>
/// One queued change of owner of a map spot, played back by DeploymentSpotController.PlayCaptureRecord
/// with its floating text.
/// </summary>
public class SpotCaptureRecord
{
    /// <summary>
    /// The spot whose owner changes; the spot view is found by this reference.
    /// </summary>
    public SpotAction spotAction;

    /// <summary>
    /// The side that takes the spot; it picks the colour of the spot and of the text.
    /// </summary>
    public Belong toBelong;

    /// <summary>
    /// The line shown over the spot while the change plays.
    /// </summary>
    public string text;
}
