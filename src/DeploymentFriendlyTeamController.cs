/*
 * Drives a friendly team's marker on the deployment map: it spawns a floating info panel and keeps
 * it in place, handles taps on the marker, moves the marker between spots and switches the night
 * light around it. Awake creates the panel and subscribes to team selection. Start fills the panel
 * and subscribes to map scale, team creation and mission start, so the panel is repositioned
 * whenever the map or its contents change. Selection is shared through DeploymentController:
 * SelectFriendlyTeam raises the select event, and every other team's SelectTeam handler clears its
 * own flag. A finished move either loads the Battle scene or hands control back to the
 * controller's spot checks.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;

public class DeploymentFriendlyTeamController : DeploymentTeamController, IPointerClickHandler, IEventSystemHandler
{
	/// <summary>
	/// Light quad for night maps, created on first use by the Show setter and parented to this
	/// marker.
	/// </summary>
	private SpotNightQuad spotNightQuad;
	/// <summary>
	/// Set by SelectFriendlyTeam and cleared by SelectTeam when another team is chosen; a second
	/// tap on a selected team opens its info instead of selecting it again.
	/// </summary>
	public bool isSelected;
	public bool show;

	private void Awake()
	{
		DeploymentController.SelectTeamEvent += this.SelectTeam;
		this.floatingTeamInfo = UnityEngine.Object.Instantiate<GameObject>((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentFriendlyTeamInformationPanel", ".prefab", null)).GetComponent<DeploymentFloatingTeamInfo>();
		// Parented with worldPositionStays false so the panel takes the holder's space, then moved
		// to the last sibling so it draws above the holder's earlier children.
		this.floatingTeamInfo.transform.SetParent(_tBaseUIInstance<DeploymentUIController>.Instance.holderTeamInfo, false);
		this.floatingTeamInfo.transform.SetAsLastSibling();
		this.SetFloatInfoPosition();
	}

	private void Start()
	{
		this.floatingTeamInfo.Init(this.teamId, this);
		this.RefreshTeamInfo();
		// The shader is written on the sharedMaterial, so every renderer sharing that material
		// also switches to the ghost shader.
		base.spineHolder.GetComponent<MeshRenderer>().sharedMaterial.shader = Shader.Find("Spine/SkeletonGhost");
		DeploymentController.UpdateMapScalePosEvent += new Action(this.SetFloatInfoPosition);
		DeploymentController.CreateTeamEvent += new DeploymentController.CreateTeamEventHandler(this.DeploymentController_CreateTeamEvent);
		DeploymentController.StartMissionEvent += new Action(this.SetFloatInfoPosition);
		this.SetFloatInfoPosition();
	}

	public void RefreshTeamInfo()
	{
		// The notice shows when any gun in the panel's list is damaged; an empty list gives false
		// and hides it.
		this.floatingTeamInfo.ShowNotice(this.floatingTeamInfo.listGunInTeam.Exists((Gun g) => {
			return g.isDamaged;
		}));
		this.floatingTeamInfo.UpdateInfo();
	}

	public bool Show
	{
		get
		{
			return this.show;
		}
		set
		{
			// Only friendly teams react; for any other belong the setter leaves show unchanged.
			bool flag = base.belong != Belong.friendly;
			if (!flag)
			{
				bool flag2 = this.spotNightQuad == null;
				if (flag2)
				{
					this.spotNightQuad = UnityEngine.Object.Instantiate<GameObject>((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Deployment/NightBright", ".prefab", null)).GetComponent<SpotNightQuad>();
					this.spotNightQuad.transform.SetParent(base.transform, false);
					this.spotNightQuad.transform.localPosition = new Vector3(0f, -40f, 80f);
				}
				// The light reacts only to transitions: false to true opens the bright area, true
				// to false closes it, and assigning the current value again does nothing beyond
				// the lazy creation above.
				bool flag3 = !value && this.show;
				if (flag3)
				{
					this.spotNightQuad.CloseBrightArea(1f);
				}
				else
				{
					bool flag4 = value && !this.show;
					if (flag4)
					{
						this.spotNightQuad.OpenBrightArea(700f, 0.5f);
					}
				}
				this.show = value;
			}
		}
	}

	private void DeploymentController_CreateTeamEvent(DeploymentSpotController spot, int teamId, Belong belong, bool grow)
	{
		this.SetFloatInfoPosition();
	}

	public void DestroySelf()
	{
		// Unhooks the handlers added in Awake and Start; StartMissionEvent is removed in
		// OnDestroy, and removing a handler that is not subscribed is a no-op in C#.
		DeploymentController.SelectTeamEvent -= new DeploymentController.SelectTeamEventHandler(this.SelectTeam);
		DeploymentController.UpdateMapScalePosEvent -= new Action(this.SetFloatInfoPosition);
		DeploymentController.CreateTeamEvent -= new DeploymentController.CreateTeamEventHandler(this.DeploymentController_CreateTeamEvent);
		bool flag = this.floatingTeamInfo != null;
		if (flag)
		{
			UnityEngine.Object.Destroy(this.floatingTeamInfo.gameObject);
		}
		UnityEngine.Object.Destroy(base.gameObject);
	}

	public void FixedUpdate()
	{
	}

	public void Move(DeploymentSpotController start, DeploymentSpotController target)
	{
		CommonAudioController.PlayUI(AudioUI.UI_footstep);
		this.skeletonAnimation.state.SetAnimation(0, "move", true);
		this.targetPos = target.transform.localPosition;
		this.startPos = base.transform.localPosition;
		this.startTime = Time.time;
		// Moving to a spot further left mirrors the spine with a -100 x scale; onComplete restores
		// 100 on arrival.
		bool flag = target.transform.localPosition.x < base.transform.localPosition.x;
		if (flag)
		{
			base.spineHolder.localScale = new Vector3(-100f, 100f, 1f);
		}
		this.MoveDirect();
	}

	private void MoveDirect()
	{
		// Runs on every tween frame so the panel follows the marker while it walks.
		TweenCallback onUpdate = delegate
		{
			this.SetFloatInfoPosition();
		};
		TweenCallback onStart = delegate
		{
			CommonAudioController.PlayUI(AudioUI.UI_footstep);
		};
		TweenCallback onComplete = delegate
		{
			// On arrival the marker idles with "wait" unless it is still the selected team, which
			// keeps looping "move".
			bool flag = _tBaseUIInstance<DeploymentController>.Instance.currentSelectedTeam != this;
			if (flag)
			{
				this.skeletonAnimation.state.SetAnimation(0, "wait", true);
			}
			this.spineHolder.localScale = new Vector3(100f, 100f, 1f);
			DeploymentController.TriggerPlayPerformanceEndEvent(null);
			bool flag2 = GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night;
			if (flag2)
			{
				_tBaseUIInstance<DeploymentController>.Instance.DeleteUnUseEnemys();
			}
			// Engagement is checked only for non-random spots; on engagement a battle message with
			// the selected team's id is posted and the Battle scene loads, otherwise the
			// controller checks the spot and raises the point trigger with the spot's id.
			bool flag3 = !this.currentSpot.spotAction.isRandom && GameData.CheckEngage();
			if (flag3)
			{
				DeploymentController.TriggerRefreshBattleMessageEvent("我方第" + _tBaseUIInstance<DeploymentController>.Instance.currentSelectedTeam.teamId + "梯队与敌人交战", false);
				CommonController.GotoScene("Battle");
			}
			else
			{
				_tBaseUIInstance<DeploymentController>.Instance.CheckOnePoint();
				DeploymentController.TriggerAVGPointTriggerEvent(this.currentSpot.spotAction.spotInfo.id);
			}
		};
		// A linear tween moves the marker to the target spot over 1 second; the callbacks above
		// run at its start, on each update and on completion.
		base.transform.DOLocalMove(this.targetPos, 1f, false).SetEase(Ease.Linear).OnStart<Tweener>(onStart).OnUpdate<Tweener>(onUpdate).OnComplete(onComplete).Play<Tweener>();
	}

	/// <summary>
	/// Samples the path by elapsed time until it reaches 0.98, using GetPathPos when convert is
	/// true and GetConvertPathPos otherwise, then runs the arrival steps of MoveDirect without the
	/// battle message or spot check.
	/// </summary>
	private IEnumerator MoveToTarget(DeploymentPathController path, bool convert)
	{
		float time = 0f;
		while (time < 0.98f)
		{
			time += Time.deltaTime;
			this.SetFloatInfoPosition();
			bool flag = convert;
			if (flag)
			{
				base.transform.localPosition = path.GetPathPos(time);
			}
			else
			{
				base.transform.localPosition = path.GetConvertPathPos(time);
			}
			yield return 0;
		}
		bool flag2 = _tBaseUIInstance<DeploymentController>.Instance.currentSelectedTeam != this;
		if (flag2)
		{
			this.skeletonAnimation.state.SetAnimation(0, "wait", true);
		}
		base.spineHolder.localScale = new Vector3(100f, 100f, 1f);
		DeploymentController.TriggerPlayPerformanceEndEvent(null);
		bool flag3 = GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night;
		if (flag3)
		{
			_tBaseUIInstance<DeploymentController>.Instance.DeleteUnUseEnemys();
		}
		bool flag4 = !this.currentSpot.spotAction.isRandom && GameData.CheckEngage();
		if (flag4)
		{
			CommonController.GotoScene("Battle");
		}
		yield break;
	}

	public void OnPointerClick(PointerEventData eventData)
	{
		// A release that ended a map drag is ignored, so panning across the marker does not select
		// it.
		bool isDrag = DeploymentMapDragController.Instance.isDrag;
		if (!isDrag)
		{
			bool isDeplyment = DeploymentController.isDeplyment;
			if (isDeplyment)
			{
				// In deployment mode a tap deploys onto the spot this team stands on.
				DeploymentController.TriggerDeployTeamEvent(this.currentSpot);
			}
			else
			{
				bool flag = _tBaseUIInstance<DeploymentController>.Instance.currentSelectedTeam != null && _tBaseUIInstance<DeploymentController>.Instance.currentSelectedTeam != this;
				if (flag)
				{
					NDebug.Log("交换", string.Empty);
					// With another team selected, a tap offers a swap when both teams can move;
					// otherwise this team becomes the selection and the move options close.
					bool flag2 = _tBaseUIInstance<DeploymentController>.Instance.CheckTeamBothCanMove(this.currentSpot);
					if (flag2)
					{
						DeploymentMovingOptionController.Instance.Change(this.currentSpot);
					}
					else
					{
						DeploymentController.TriggerCrossMoveEvent(base.gameObject);
						this.SelectFriendlyTeam();
						DeploymentMovingOptionController.Instance.Close();
					}
				}
				else
				{
					DeploymentController.TriggerCrossMoveEvent(base.gameObject);
					// A tap on the selected team opens its info; a tap on an unselected one
					// selects it.
					bool flag3 = this.isSelected;
					if (flag3)
					{
						DeploymentController.TriggerShowTeamInfo(this.teamId);
						DeploymentMovingOptionController.Instance.Close();
					}
					else
					{
						this.SelectFriendlyTeam();
					}
				}
			}
		}
	}

	private void SelectTeam(DeploymentFriendlyTeamController team)
	{
		// Every team other than the chosen one deselects and idles, including when team is null,
		// which OnPointerUp on the map sends to clear the selection.
		bool flag = team != this;
		if (flag)
		{
			this.isSelected = false;
			this.skeletonAnimation.state.SetAnimation(0, "wait", true);
		}
	}

	public void SelectFriendlyTeam()
	{
		DeploymentController.TriggerSelectTeam(this);
		this.isSelected = true;
		this.skeletonAnimation.state.SetAnimation(0, "move", true);
	}

	private void OnDestroy()
	{
		// Unity's bool conversion of an object is false once it has been destroyed, so a panel
		// that is already gone is skipped.
		bool flag = this.floatingTeamInfo;
		if (flag)
		{
			UnityEngine.Object.DestroyImmediate(this.floatingTeamInfo.gameObject);
		}
		DeploymentController.StartMissionEvent -= new Action(this.SetFloatInfoPosition);
		DeploymentController.UpdateMapScalePosEvent -= new Action(this.SetFloatInfoPosition);
	}
}
