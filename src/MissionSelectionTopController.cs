/*
 * Extends the base resource refresh to also show how many operations are currently running.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectionTopController : CommonTopController
{
    public Text textCurrentOperationCount;

    public override void RefreshResource()
    {
        base.RefreshResource();

        textCurrentOperationCount.text = GameData.listOperationAction.Count.ToString();
    }
}
