/*
 * Builds the campaign selector for story playback. It makes one button for each campaign number
 * from 0 up to the highest normal mission with sub 1, then one button for each distinct negative
 * campaign id in the AVG playback data. A button is locked when the player has no matching mission
 * or special AVG. Buttons get staggered tween delays and all start together after 0.1 seconds in
 * PlayTween. Each button is handed UpdateAVGLabel, which rebuilds the labels for one campaign, and
 * setup ends by selecting campaign 1.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;

public class IllustratedBookCGPlayBackController : _tBaseUIInstance<IllustratedBookCGPlayBackController> 
{
	/// <summary>
	/// Largest qualifying campaign found; starting at 0 means campaign 0 always gets a button.
	/// </summary>
	private int maxCampaignId;
	private List<MissionSelectionCampaignSelectButtonController> listCampaignBar = new List<MissionSelectionCampaignSelectButtonController>();
	private List<IllustratedBookAVGLabelController> listAVGLabel = new List<IllustratedBookAVGLabelController>();
	private List<int> listSpecialCampaignId = new List<int>();

	private static int _currentSelectedCampaignId = 1;
	public static int currentSelectedCampaignId {
		get { return _currentSelectedCampaignId; }
		set { _currentSelectedCampaignId = value; }
	}

	public List<TweenPosition> listTweenCampaignPos;
	public List<TweenFade> listTweenCampaignFade;

	private Transform toggleGroup { 
		get { return uiHolder.GetUIElement<Transform>("ChapterSel/ScrollRect/ListLabelGrid"); } 
	}

	private Transform toggleCampaignGroup { 
		get { return uiHolder.GetUIElement<Transform>("Campaign/ToggleGroup"); } 
	}

	protected override void InitUIElements ()
	{
		// Running setup again destroys the earlier buttons before rebuilding them.
		if (listCampaignBar.Count > 0)
		{
			for (int i = 0; i < listCampaignBar.Count; i++)
				Destroy(listCampaignBar[i].gameObject);
			listCampaignBar.Clear();
		}
		for (int i = 0; i < GameData.listMissionInfo.Count; i++)
		{
			MissionInfo missionInfo = GameData.listMissionInfo[i];
			// Only normal missions whose sub is 1 widen the campaign range.
			if (missionInfo.missionType != MissionType.normal)
				continue;
			if (missionInfo.sub != 1)
				continue;
			maxCampaignId = Mathf.Max(maxCampaignId, missionInfo.campaign);
		}
		// The bound is inclusive: a maximum of 5 gives buttons 0 through 5, six in all.
		for (int campaign = 0; campaign <= maxCampaignId; campaign++)
		{
			MissionSelectionCampaignSelectButtonController go = Prefab.CreateCampaignButton(campaign, toggleCampaignGroup, UpdateAVGLabel, listCampaignBar);
			// Exists runs the lambda at once, so it reads the current value of the loop variable.
			// The button stays unlocked only if the player has a non-simulation mission in that
			// campaign.
			if (!GameData.listMission.Exists((Mission m) => {
				return m.missionInfo.campaign == campaign && m.missionInfo.missionType != MissionType.simulation;}))
				go.SetButtonIsLock();
			listCampaignBar.Add(go);
			TweenFade tweenFade = go.GetComponentInChildren<TweenFade>();
			TweenPosition tweenPosition = go.GetComponentInChildren<TweenPosition>();
			// The delay grows by 0.1 seconds per campaign, so campaign 3 appears at 0.3 seconds,
			// after the lower ones.
			tweenFade.delay = campaign*0.1f;
			tweenPosition.delay = campaign*0.1f;
			listTweenCampaignFade.Add(tweenFade);
			listTweenCampaignPos.Add(tweenPosition);
		}
		// Special buttons all share the delay of the last regular button: a maximum of 5 gives 0.5
		// seconds.
		var campaign2 = maxCampaignId;
		listSpecialCampaignId.Clear();
		// Negative campaign ids mark special entries; the Contains check keeps each id once, in
		// first-seen order.
		foreach(AVGPlayBackInfo avgPlayBackInfo in GameData.listAVGPlayBack.FindAll((AVGPlayBackInfo p)=>p.campaign<0))
		{
			if (!listSpecialCampaignId.Contains(avgPlayBackInfo.campaign))
				listSpecialCampaignId.Add(avgPlayBackInfo.campaign);
		}
		foreach(int campaignId in listSpecialCampaignId)
		{
			MissionSelectionCampaignSelectButtonController go = Prefab.CreateCampaignButton(campaignId, toggleCampaignGroup, UpdateAVGLabel, listCampaignBar);
			if (!Data.IsExistSpecialMissionAVG(campaignId))
				go.SetButtonIsLock();
			listCampaignBar.Add(go);
			TweenFade tweenFade = go.GetComponentInChildren<TweenFade>();
			TweenPosition tweenPosition = go.GetComponentInChildren<TweenPosition>();
			tweenFade.delay = campaign2*0.1f;
			tweenPosition.delay = campaign2*0.1f;
			listTweenCampaignFade.Add(tweenFade);
			listTweenCampaignPos.Add(tweenPosition);
		}
		StartCoroutine(PlayTween());
		// Campaign 1 is selected by default; its button exists whenever maxCampaignId is at least
		// 1.
		var currButton = listCampaignBar.Find((MissionSelectionCampaignSelectButtonController b) => {
			return b.campaignId == 1;
		});
		currButton.OnClick();
		currButton.Action();
	}

	IEnumerator PlayTween() 
	{
		yield return new WaitForSeconds(0.1f);
		foreach(TweenFade tweenFade in listTweenCampaignFade)
		{
			tweenFade.Play();
		}
		foreach(TweenPosition tweenPosition in listTweenCampaignPos)
		{
			tweenPosition.Play();
		}
	}

	public void UpdateAVGLabel(int campaign)
	{
		// Old labels are destroyed, so only the chosen campaign's labels remain.
		if (listAVGLabel.Count >0)
		{
			foreach (IllustratedBookAVGLabelController go in listAVGLabel)
				Destroy(go.gameObject);
			listAVGLabel.Clear();
		}
		// One label is made for each pair of a mission in this campaign and a playback entry whose
		// missionId equals that mission's id. A mission with two playback entries gets two labels,
		// and the cost is missions times playback entries.
		foreach(MissionInfo info in GameData.listMissionInfo)
		{
			foreach(AVGPlayBackInfo avgPlayBackInfo in GameData.listAVGPlayBack)
			{
				if (info.campaign == campaign && info.id == avgPlayBackInfo.missionId)
				{
					IllustratedBookAVGLabelController go = Prefab.CreateAVGLabel(info, avgPlayBackInfo, toggleGroup);
					listAVGLabel.Add(go);
				}
			}
		}
	}
}
