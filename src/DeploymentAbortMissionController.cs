/*
 * Panel controller that hides itself when the "back" button is clicked and, each time it is
 * enabled, shows the pause cover only if the selected mission is a simulation.
 */
using System.Collections.Generic;
using UnityEngine;

public class DeploymentAbortMissionController : MonoBehaviour
{
	public void OnClickButton(string button)
	{
		if (button == "back")
		{
			base.gameObject.SetActive(false);
		}
	}

	private void OnEnable()
	{
		if (GameData.currentSelectedMissionInfo != null)
		{
			this.objPausePanelCover.SetActive(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation);
		}
	}

	public GameObject objPausePanelCover;

	private static Dictionary<string, int> ani;
}
