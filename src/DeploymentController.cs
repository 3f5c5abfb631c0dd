/*
 * Runs the turn-based deployment map. It builds spot and team objects from GameData, sends deploy,
 * move, withdraw, turn and abort requests through ConnectionController, and replays the server's
 * answers as animations. The static events act as a hub: the Trigger methods raise them,
 * InitUIElements subscribes this instance's handlers, and OnDestroy nulls most of them. Visual
 * steps run one at a time through AddAndPlayPerformance, a queue held on GameData.missionAction;
 * each step must end by calling AddAndPlayPerformance(null), directly or from a callback, or the
 * queue stalls. On night maps the class also applies server snapshots of spots and enemies and
 * recomputes which spots are visible.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

/// <summary>
/// Derives from _tBaseUIInstance; its InitUIElements and OnDestroy overrides are where the shared
/// static events get their handlers and where those handlers are cleared again.
/// </summary>
public class DeploymentController : _tBaseUIInstance<DeploymentController> {
	/// <summary>
	/// Delegate types for the static events below. Each one matches the arguments that its Trigger
	/// method forwards unchanged.
	/// </summary>
	public delegate void AVGPointTriggerHandler(int spotId);

	public delegate void ClickSpotEventHandler(DeploymentSpotController spot);

	public delegate void CreateTeamEventHandler(DeploymentSpotController spot, int teamId, Belong belong, bool grow);

	public delegate void CrossMoveEventHandler(GameObject team);

	public delegate void DeployTeamEventHandler(DeploymentSpotController spot);

	public delegate void MoveCameraEventHandler(Vector2 target);

	public delegate void PlayPerformanceEndEventHandler(Action handler);

	public delegate void RefreshBattleMessageHandle(string message, bool once = false);

	public delegate void SelectEnemyEventHandler(DeploymentEnemyTeamController enemy);

	public delegate void SelectTeamEventHandler(DeploymentFriendlyTeamController team);

	public delegate void SettleSpotCaptureEventHandler();

	public delegate void ShowTeamInfoEventHander(int teamId);

	public delegate void SwitchAbovePanelEventHander(bool show);

	public delegate void SwitchTimeEventHandler(bool isNight);

	public delegate void WithdrawTeamEventHandler(int teamId);

	/// <summary>
	/// The events are static, so any script can raise them through the Trigger wrappers. Their
	/// subscriber lists outlive this component unless OnDestroy resets them.
	/// </summary>
	public static event PlayPerformanceEndEventHandler PlayPerformanceEndEvent;

	public static event Action PlayTurnAnimationEvent;

	public static event MoveCameraEventHandler MoveCameraEvent;

	public static event SwitchTimeEventHandler SwitchTimeEvent;

	public static event Action SpotCaptureEvent;

	public static event Action EnemyMoveEvent;

	public static event Action MoveSypplyEvent;

	public static event Action SupplyAllEvent;

	public static event Action FinishMissionEvent;

	public static event Action MoveTeamEvent;

	public static event Action StartTurnEvent;

	public static event Action StartTurnHandleEvent;

	public static event Action EndTurnEvent;

	public static event Action EndTurnHandleEvent;

	public static event Action UpdateMapScalePosEvent;

	public static event Action InitEvent;

	public static event CrossMoveEventHandler CrossMoveEvent;

	public static event SelectTeamEventHandler SelectTeamEvent;

	public static event ClickSpotEventHandler SelectSpotEvent;

	public static event SelectEnemyEventHandler SelectEnemyEvent;

	public static event ShowTeamInfoEventHander ShowTeamInfoEvent;

	public static event SwitchAbovePanelEventHander SwitchAbovePanelEvent;

	public static event Action RefreshUIEvent;

	public static event RefreshBattleMessageHandle RefreshBattleMessageEvent;

	public static event Action StartMissionEvent;

	public static event Action StartMissionSuccessEvent;

	public static event Action AbortMissionEvent;

	public static event DeployTeamEventHandler DeployTeamEvent;

	public static event WithdrawTeamEventHandler WithdrawTeamEvent;

	public static event CreateTeamEventHandler CreateTeamEvent;

	public static event SettleSpotCaptureEventHandler SettleSpotCaptureEvent;

	public static event AVGPointTriggerHandler AVGPointTriggerEvent;

	/// <summary>
	/// Every Trigger method checks for subscribers first, because invoking a null event throws.
	/// AddAndPlayPerformance is subscribed here, so passing null just moves the performance queue
	/// on to its next step.
	/// </summary>
	public static void TriggerPlayPerformanceEndEvent(Action handler = null) {
		if(PlayPerformanceEndEvent != null) {
			PlayPerformanceEndEvent(handler);
		}
	}

	public static void TriggerPlayTurnAnimationEvent() {
		if(PlayTurnAnimationEvent != null) {
			PlayTurnAnimationEvent();
		}
	}

	public static void TriggerMoveCameraEvent(Vector2 target) {
		if(MoveCameraEvent != null) {
			MoveCameraEvent(target);
		}
	}

	public static void TriggerSwitchTime(bool isNight) {
		if(SwitchTimeEvent != null) {
			SwitchTimeEvent(isNight);
		}
	}

	public static void TriggerSpotCaptureEvent() {
		if(SpotCaptureEvent != null) {
			SpotCaptureEvent();
		}
	}

	public static void TriggerEnemyMoveEvent() {
		if(EnemyMoveEvent != null) {
			EnemyMoveEvent();
		}
	}

	public static void TriggerMoveSupplyEvent() {
		if(MoveSypplyEvent != null) {
			MoveSypplyEvent();
		}
	}

	public static void TriggerSupplyAllEvent() {
		if(SupplyAllEvent != null) {
			SupplyAllEvent();
		}
	}

	public static void TriggerFinishMissionEvent() {
		if(FinishMissionEvent != null) {
			FinishMissionEvent();
		}
	}

	public static void TriggerMoveTeamEvent() {
		if(MoveTeamEvent != null) {
			MoveTeamEvent();
		}
	}

	public static void TriggerStartTurnEvent() {
		if(StartTurnEvent != null) {
			StartTurnEvent();
		}
	}

	public static void TriggerStartTurnHandleEvent() {
		if(StartTurnHandleEvent != null) {
			StartTurnHandleEvent();
		}
	}

	public static void TriggerEndTurnEvent() {
		if(EndTurnEvent != null) {
			EndTurnEvent();
		}
	}

	public static void TriggerEndTurnHandleEvent() {
		if(EndTurnHandleEvent != null) {
			EndTurnHandleEvent();
		}
	}

	public static void TriggerUpdateMapScalePosEvent() {
		if(UpdateMapScalePosEvent != null) {
			UpdateMapScalePosEvent();
		}
	}

	public static void TriggerInitEvent() {
		if(InitEvent != null) {
			InitEvent();
		}
	}

	public static void TriggerCrossMoveEvent(GameObject target) {
		if(CrossMoveEvent != null) {
			CrossMoveEvent(target);
		}
	}

	public static void TriggerSelectTeam(DeploymentFriendlyTeamController team) {
		if(SelectTeamEvent != null) {
			SelectTeamEvent(team);
		}
	}

	public static void TriggerSelectSpot(DeploymentSpotController spot) {
		if(SelectSpotEvent != null) {
			SelectSpotEvent(spot);
		}
	}

	public static void TriggerSelectEnemyEvent(DeploymentEnemyTeamController enemy) {
		if(SelectEnemyEvent != null) {
			SelectEnemyEvent(enemy);
		}
	}

	public static void TriggerShowTeamInfo(int teamId) {
		if(ShowTeamInfoEvent != null) {
			ShowTeamInfoEvent(teamId);
		}
	}

	/// <summary>
	/// playAniming is only updated when the event has subscribers; with none, the flag keeps
	/// whatever value it had before.
	/// </summary>
	public static void TriggerSwitchAbovePanelEvent(bool show) {
		if(SwitchAbovePanelEvent != null) {
			playAniming = show;
			SwitchAbovePanelEvent(show);
		}
	}

	public static void TriggerRefreshUIEvent() {
		if(RefreshUIEvent != null) {
			RefreshUIEvent();
		}
	}

	public static void TriggerRefreshBattleMessageEvent(string message, bool once = false) {
		if(RefreshBattleMessageEvent != null) {
			RefreshBattleMessageEvent(message, once);
		}
	}

	public static void TriggerStartMissionEvent() {
		if(StartMissionEvent != null) {
			StartMissionEvent();
		}
	}

	public static void TriggerStartMissionSuccessEvent() {
		if(StartMissionSuccessEvent != null) {
			StartMissionSuccessEvent();
		}
	}

	public static void TriggerAbortMissionEvent() {
		if(AbortMissionEvent != null) {
			AbortMissionEvent();
		}
	}

	public static void TriggerDeployTeamEvent(DeploymentSpotController spot) {
		if(DeployTeamEvent != null) {
			DeployTeamEvent(spot);
		}
	}

	public static void TriggerWithdrawTeamEvent(int teamId) {
		if(WithdrawTeamEvent != null) {
			WithdrawTeamEvent(teamId);
		}
	}

	public static void TriggerCreateTeamEvent(DeploymentSpotController spot, int teamId, Belong belong, bool grow = false) {
		if(CreateTeamEvent != null) {
			CreateTeamEvent(spot, teamId, belong, grow);
		}
	}

	public static void TriggerSettleSpotCaptureEvent() {
		if(SettleSpotCaptureEvent != null) {
			SettleSpotCaptureEvent();
		}
	}

	public static void TriggerAVGPointTriggerEvent(int spotId) {
		if(AVGPointTriggerEvent != null) {
			AVGPointTriggerEvent(spotId);
		}
	}

	/// <summary>
	/// True while teams are still being placed before the mission starts. RequestStartMissionHandle
	/// sets it to false, and InitField recomputes it from whether GameData.missionAction exists.
	/// </summary>
	public static bool isDeplyment = true;

	/// <summary>
	/// Set to friendly at the start of a player turn and to enemy in RequestEndTurnHandle. When a
	/// capture replay runs out of records, it reads this value to decide whether to move the camera
	/// to a friendly team.
	/// </summary>
	public static Belong currentTurnBelong = Belong.friendly;

	/// <summary>
	/// Filled by InitField with the SpotInfo entries whose missionInfo is the current mission. Spot
	/// objects are then instantiated from these entries in the same order.
	/// </summary>
	public List<SpotInfo> listSpotInfo = new List<SpotInfo>();

	//这个占领点上次的归属
	public Dictionary<int, Belong> spotTemp = new Dictionary<int, Belong>();

	/// <summary>
	/// Maps a spot id to an enemy team id, taken from the last static night snapshot.
	/// DeleteUnUseEnemys keeps an enemy on a hidden spot only if its spot id appears here.
	/// </summary>
	public Dictionary<int, int> enemyTemp = new Dictionary<int, int>();

	/// <summary>
	/// Every spot controller on the map. Most lookups are linear Finds, either by spotInfo.id or by
	/// reference equality of spotAction.
	/// </summary>
	public List<DeploymentSpotController> listSpot = new List<DeploymentSpotController>();

	/// <summary>
	/// Spots visible at night. NextViewSummary rebuilds it from radar coverage and from handgun
	/// teams.
	/// </summary>
	public List<DeploymentSpotController> lightenSpots = new List<DeploymentSpotController>();

	/// <summary>
	/// Radar-type spots, collected in InitField. dengtaBesidesSpots maps each radar's object name
	/// (its id as a string) to the radar itself plus the spots it covers.
	/// </summary>
	public List<DeploymentSpotController> dengtaSpot = new List<DeploymentSpotController>();

	public Dictionary<string, List<DeploymentSpotController>> dengtaBesidesSpots = new Dictionary<string, List<DeploymentSpotController>>();

	public List<DeploymentEnemyTeamController> enemyTeams = new List<DeploymentEnemyTeamController>();

	public List<DeploymentFriendlyTeamController> playerTeams = new List<DeploymentFriendlyTeamController>();

	/// <summary>
	/// Spots that have an enemy team id but no team object yet. GrowEnemy consumes the list
	/// front-first.
	/// </summary>
	public List<DeploymentSpotController> growEnemySpot = new List<DeploymentSpotController>();

	/// <summary>
	/// The friendly team the player is acting on, or null. When exchanedSelectedTeam is also set
	/// during a move, RequestMoveTeamHandle and MoveTeam swap the two teams' spots instead of
	/// moving just one.
	/// </summary>
	public DeploymentTeamController currentSelectedTeam = null;

	public DeploymentTeamController exchanedSelectedTeam = null;

	public static bool playAniming = false;

	public DeploymentRandomEventController randomEventController;

	public Transform transfromSpots;

	public Transform transformFriendly;

	public Transform transformEnemy;

	public static bool isNight;

	/// <summary>
	/// Used by ShowSettlement to pick the leader picture when no spot action still holds a friendly
	/// team.
	/// </summary>
	public static Gun lastBattleLeaderGun;

	public static int lastSelectedTeamID;

	/// <summary>
	/// Spot id that the camera returns to, through FourceLastSpotAction, when the scene is reloaded
	/// after a mission result exists.
	/// </summary>
	public static int lastEngageSpotId;

	/// <summary>
	/// True while a queued performance step is running. New non-null steps are only enqueued until
	/// the running step releases it by calling AddAndPlayPerformance(null).
	/// </summary>
	private bool isPlayingPerformance = false;

	public GameObject objectAbortMissionButton;

	public GameObject objectReturnSelectButton;

	public DeploymentSpotController targetSpot = null;

	public DeploymentSpotController lastSpot = null;

	public Text textRestTime;

	public Image barRestTime;

	public GameObject objectUI;

	public GameObject objectNightTurn;

	/// <summary>
	/// Manpower cost computed by RequestStartMission. RequestStartMissionHandle subtracts it once
	/// the server accepts the start.
	/// </summary>
	private int costMp;

	private DeploymentEnemyTeamController currentSelectedEnemy;

	/// <summary>
	/// Comma-separated "id-count" pairs. InitField parses them into an item reward message and then
	/// sets the field back to null.
	/// </summary>
	public static string GetItemMessage;

	/// <summary>
	/// Remaining length of a capture queue after the previous replay step. The capture replays
	/// compare it with the current length to choose a camera framing.
	/// </summary>
	private int deploymentSpotCount = 0;
	/// <summary>
	/// Running suffix added to enemy team object names, so two teams with the same leader code
	/// still get different names.
	/// </summary>
	private int number = 0;

	/// <summary>
	/// Outstanding asynchronous team creations. CreateTeamCallbackHandler decrements it, and
	/// WaitForTeamCreated polls until it is no longer positive.
	/// </summary>
	public static int createTeamFinishCounter = 0;

	/// <summary>
	/// Kept so that RequestMoveTeamHandle can reselect the moved team if the selection was cleared
	/// while the request was in flight.
	/// </summary>
	private DeploymentTeamController movedTeam = null;

	/// <summary>
	/// Size of growEnemySpot when a growth pass started. GrowEnemy uses it to recognise the first
	/// step of the pass.
	/// </summary>
	private int growCount = 0;

	/// <summary>
	/// Most static events are reset so that handlers belonging to a destroyed instance are not
	/// invoked after a scene change. MoveSypplyEvent and AVGPointTriggerEvent are left as they are.
	/// </summary>
	public override void OnDestroy() {
		RefreshUIEvent = null;
		RefreshBattleMessageEvent = null;
		ShowTeamInfoEvent = null;
		SwitchAbovePanelEvent = null;
		SelectSpotEvent = null;
		SelectTeamEvent = null;
		CrossMoveEvent = null;
		InitEvent = null;
		EndTurnEvent = null;
		EndTurnHandleEvent = null;
		SwitchTimeEvent = null;
		SelectEnemyEvent = null;
		DeployTeamEvent = null;
		CreateTeamEvent = null;
		StartMissionEvent = null;
		StartMissionSuccessEvent = null;
		WithdrawTeamEvent = null;
		AbortMissionEvent = null;
		StartTurnEvent = null;
		StartTurnHandleEvent = null;
		SupplyAllEvent = null;
		PlayTurnAnimationEvent = null;
		MoveTeamEvent = null;
		FinishMissionEvent = null;
		EnemyMoveEvent = null;
		MoveCameraEvent = null;
		SpotCaptureEvent = null;
		PlayPerformanceEndEvent = null;
		UpdateMapScalePosEvent = null;
		SettleSpotCaptureEvent = null;
		base.OnDestroy();
	}

	/// <summary>
	/// Invocation order follows subscription order, so StartTurnEvent runs RequestStartTurn before
	/// DeductMreEvent. Because += appends, calling this method twice would make every handler run
	/// twice.
	/// </summary>
	protected override void InitUIElements() {
		SelectTeamEvent += SelectTeam;
		SelectSpotEvent += SelectSpot;
		SelectEnemyEvent += SelectEnemy;
		InitEvent += InitField;
		StartTurnEvent += RequestStartTurn;
		StartTurnEvent += DeductMreEvent;
		EndTurnEvent += RequestEndTurn;
		CreateTeamEvent += CreateTeam;
		StartMissionEvent += RequestStartMission;
		WithdrawTeamEvent += RequestWithDraw;
		AbortMissionEvent += RequestAbortMission;
		MoveTeamEvent += RequestMoveTeam;
		FinishMissionEvent += FinishMission;
		EnemyMoveEvent += PlayEnemyMove;
		PlayPerformanceEndEvent += AddAndPlayPerformance;
	}

	//初始化战斗BGM
	public static void InitBGM() {
		
		// The first matching branch wins, so order matters. Special-ops campaigns use a track
		// named by mission id; simulation has its own track; campaign 0 subs 1 to 4 get fixed
		// tracks; normal sub 6 or Emergency sub 4 get the boss track; otherwise the track follows
		// the campaign. For example, a normal mission with sub 6 in campaign 3 plays the boss
		// track, not BGM_stage3. Any exception is swallowed, which leaves the current music
		// playing.
		try {
			if (SpecialOPSController.ContainCampaigns.Contains(GameData.currentSelectedMissionInfo.campaign)){
				CommonAudioController.PlayBGM(GameData.currentSelectedMissionInfo.id.ToString());
			} else if(GameData.currentSelectedMissionInfo == null) {
				return;
			} else if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
				CommonAudioController.PlayBGM(AudioBGM.BGM_simulation);
			} else if (GameData.currentSelectedMissionInfo.campaign == 0 && GameData.currentSelectedMissionInfo.sub == 1)
			{
				CommonAudioController.PlayBGM(AudioBGM.BGM_01);
			}
			else if (GameData.currentSelectedMissionInfo.campaign == 0 && GameData.currentSelectedMissionInfo.sub == 2)
			{
				CommonAudioController.PlayBGM(AudioBGM.BGM_02);
			}
			else if (GameData.currentSelectedMissionInfo.campaign == 0 && GameData.currentSelectedMissionInfo.sub == 3)
			{
				CommonAudioController.PlayBGM(AudioBGM.BGM_03);
			}
			else if (GameData.currentSelectedMissionInfo.campaign == 0 && GameData.currentSelectedMissionInfo.sub == 4)
			{
				CommonAudioController.PlayBGM(AudioBGM.BGM_04);
			}
			else if (GameData.currentSelectedMissionInfo.missionType == MissionType.normal && GameData.currentSelectedMissionInfo.sub == 6 || GameData.currentSelectedMissionInfo.missionType == MissionType.Emergency && GameData.currentSelectedMissionInfo.sub == 4)
			{
				CommonAudioController.PlayBGM(AudioBGM.GUN_bossbattledemo);
			}
			else
			{
				// Only campaigns 1 to 9 have a track here. Any other campaign leaves the music
				// unchanged.
				switch (GameData.currentSelectedMissionInfo.campaign)
				{
					case 1://战役1
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage1);
						break;
					case 2://战役2
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage2);
						break;
					case 3://战役3
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage3);
						break;
					case 4://战役4
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage4);
						break;
					case 5://战役5
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage5);
						break;
					case 6://战役6
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage6);
						break;
					case 7://战役7
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage7);
						break;
					case 8://战役8
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage8);
						break;
					case 9://战役9
						CommonAudioController.PlayBGM(AudioBGM.BGM_stage9);
						break;
				}	
			}
		} catch (Exception) {
		}
	}

	/// <summary>
	/// Runs as the second StartTurnEvent handler. Every gun in mission status loses one mre,
	/// clamped at zero, so 1 becomes 0 and 0 stays 0. Simulation missions are skipped, as are guns
	/// whose team belongs to GameData.autoMissionAction.
	/// </summary>
	private void DeductMreEvent() {
		if(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
			return;
		}
		foreach(Gun gun in GameData.listGun.FindAll(delegate (Gun g) {
			return g.status == GunStatus.mission;
		})) {
			if(GameData.autoMissionAction != null && GameData.autoMissionAction.listTeamId.Contains(gun.teamId)) {
				continue;
			}
			gun.mre--;
			if(gun.mre < 0)
				gun.mre = 0;
		}
	}

	/// <summary>
	/// If a mission result already exists, no request is sent. The queue is simply advanced, so an
	/// already queued finish step can run.
	/// </summary>
	private void RequestStartTurn() {
		NDebug.Log("回合开始！！！！！！！！");
		if(GameData.missionResult != null) {
			AddAndPlayPerformance(null);
			return;
		}
		ConnectionController.CreateConnection(RequestUrls.StartTurn, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.回合开始_73), RequestStartTurnHandle);
	}

	/// <summary>
	/// Runs while the queue is locked by the StartTurn step. Resetting isPlayingPerformance lets
	/// the first AddAndPlayPerformance below start immediately instead of only queuing. The queued
	/// order is: enemy team captures, loss check, surround captures or the night snapshot, optional
	/// camera return, turn animation, win check. The timer and UI refresh are only reached when
	/// neither check ends the mission.
	/// </summary>
	private void RequestStartTurnHandle(WWW www) {
		isPlayingPerformance = false;
		JsonData data = ConnectionController.DecodeAndMapJson(www.text);
		GameData.missionAction.turn++;
		TriggerRefreshBattleMessageEvent(Data.GetLang(1003) + GameData.missionAction.turn + Data.GetLang(40031));

		// Enemy teams claim the spots they stand on before the player's turn begins.
		SettleSpotCapture(Belong.enemy);
		AddAndPlayPerformance(PlaySpotTeamCapture);
		// A loss result queues the finish step and returns early, so the turn timer is never
		// started and ap is not recalculated.
		if(GameData.AnalysisMissionResult(data, false)) {
			NDebug.Log("梯队占领失败");
			StatisticsController.Instance.MissionFailed(GameData.currentSelectedMissionInfo.MissionIdName, Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.梯队占领失败_42));
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			return;
		}

		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
			SettleSpotCapture(Belong.friendly, true);
			AddAndPlayPerformance(PlaySpotSurroundCapture);
		} else if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			AnalysisSpotAndEnemy(data, true, false);
			DeleteUnUseEnemys();
			AddAndPlayPerformance(PlaySpotSurroundCapture);
		}
		TriggerStartTurnHandleEvent();
		// ReBackView takes a callback that advances the queue, so the camera return occupies one
		// queue step until it completes.
		if(ConfigData.aerialViewSpot) {
			AddAndPlayPerformance(delegate {
				DeploymentMapDragController.Instance.ReBackView(delegate {
					AddAndPlayPerformance(null);
				});
			});
		}
		// Set before the queued turn animation and capture replays run, so their empty-queue
		// branches already see the friendly turn.
		currentTurnBelong = Belong.friendly;
		AddAndPlayPerformance(TriggerPlayTurnAnimationEvent);
		if(GameData.AnalysisMissionResult(data, true)) {
			NDebug.Log("包围占领胜利");
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			return;
		}

		CalculateTotalAp();
		// The deadline is an absolute timestamp. For example, a duration of 300 at time 1000 gives
		// 1300, which UpdateTimer checks once a second.
		GameData.missionAction.turnEndTime = GameData.currentSelectedMissionInfo.turnDuration + GameData.GetCurrentTimeStamp();

		InvokeRepeating("UpdateTimer", 0, 1);

		TriggerRefreshUIEvent();
		if(ConfigData.autoSupply) {
			TriggerSupplyAllEvent();
		}
		ViewSummary();
	}

	/// <summary>
	/// Plays one capture record per call. It assigns itself to SpotCaptureEvent, which replaces any
	/// other subscribers, so the next raise of that event plays the next record. Once the queue is
	/// empty it focuses the last selected team on the friendly turn and advances the performance
	/// queue.
	/// </summary>
	private void PlaySpotTeamCapture() {
		if(GameData.missionAction.queueSpotTeamCapture.Count == 0) {
			if(currentTurnBelong == Belong.friendly) {
				FocusLastSelectedTeam();
			}

			AddAndPlayPerformance(null);
			return;
		}

		SpotCaptureRecord spotCaptureRecord = ListOfQueue.Dequeue(GameData.missionAction.queueSpotTeamCapture);
		DeploymentSpotController targetSpot = listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == spotCaptureRecord.spotAction; });
		SpotCaptureEvent = PlaySpotTeamCapture;
		// The second argument is true only for the record that empties the queue.
		targetSpot.PlayCaptureRecord(spotCaptureRecord, GameData.missionAction.queueSpotTeamCapture.Count == 0);

		if(ConfigData.aerialViewSpot) {
			NDebug.Log("包围镜头");
			// If more records remain than at the previous step, the view spans the first and last
			// remaining spots. If the count is unchanged, the view centres on the current spot.
			// For example, with the counter at 0 and one record queued, 0 remain after dequeuing,
			// the counts are equal, and the camera centres on that spot. With three records the
			// first step spans the other two, and later steps leave the camera alone.
			if(deploymentSpotCount < GameData.missionAction.queueSpotTeamCapture.Count) {
				DeploymentMapDragController.Instance.ToHighView(
					listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == GameData.missionAction.queueSpotTeamCapture[0].spotAction; }).transform.localPosition,
					listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == GameData.missionAction.queueSpotTeamCapture[GameData.missionAction.queueSpotTeamCapture.Count - 1].spotAction; }).transform.localPosition);
			} else if(deploymentSpotCount == GameData.missionAction.queueSpotTeamCapture.Count) {
				DeploymentMapDragController.Instance.ToHighView(targetSpot.transform.localPosition);
			}
			deploymentSpotCount = GameData.missionAction.queueSpotTeamCapture.Count;
		}
	}

	/// <summary>
	/// Same replay scheme as PlaySpotTeamCapture, for surround records. When done on the friendly
	/// turn it centres on the first spot with a friendly team, if one exists.
	/// </summary>
	private void PlaySpotSurroundCapture() {
		if(GameData.missionAction.queueSpotSurroundCapture.Count == 0) {
			if(currentTurnBelong == Belong.friendly) {
				DeploymentSpotController spot = listSpot.Find(delegate (DeploymentSpotController spot1) {
					return spot1.currentTeam != null && spot1.currentTeam is DeploymentFriendlyTeamController;
				});
				if(spot != null) {
					TriggerMoveCameraEvent(spot.transform.localPosition);
				}
			}
			AddAndPlayPerformance(null);
			return;
		}

		SpotCaptureRecord spotCaptureRecord = ListOfQueue.Dequeue(GameData.missionAction.queueSpotSurroundCapture);
		DeploymentSpotController targetSpot = listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == spotCaptureRecord.spotAction; });
		// Shares deploymentSpotCount with the team capture replay, so the camera choice depends on
		// whichever queue was replayed last.
		SpotCaptureEvent = PlaySpotSurroundCapture;
		targetSpot.PlayCaptureRecord(spotCaptureRecord, GameData.missionAction.queueSpotSurroundCapture.Count == 0);

		if(ConfigData.aerialViewSpot) {
			NDebug.Log("包围镜头");
			if(deploymentSpotCount < GameData.missionAction.queueSpotSurroundCapture.Count) {
				DeploymentMapDragController.Instance.ToHighView(
					listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == GameData.missionAction.queueSpotSurroundCapture[0].spotAction; }).transform.localPosition,
					listSpot.Find(delegate (DeploymentSpotController spot) { return spot.spotAction == GameData.missionAction.queueSpotSurroundCapture[GameData.missionAction.queueSpotSurroundCapture.Count - 1].spotAction; }).transform.localPosition);
			} else if(deploymentSpotCount == GameData.missionAction.queueSpotSurroundCapture.Count) {
				DeploymentMapDragController.Instance.ToHighView(targetSpot.transform.localPosition);
			}
			deploymentSpotCount = GameData.missionAction.queueSpotSurroundCapture.Count;
		}
	}

	/// <summary>
	/// Plays one enemy move per call and does not call itself. The next record plays when
	/// EnemyMoveEvent is raised again; PlayEnemyMove is subscribed to it in InitUIElements. An
	/// empty queue advances the performance queue.
	/// </summary>
	public void PlayEnemyMove() {
		if(GameData.missionAction.queueEnemyMove.Count == 0) {
			NDebug.Log("敌人移动播放完成");
			AddAndPlayPerformance(null);
			return;
		}

		EnemyMoveRecord enemyMoveRecord = GameData.missionAction.queueEnemyMove.Dequeue();
		DeploymentSpotController from = listSpot.Find(spot => spot.spotAction.spotInfo.id == enemyMoveRecord.from.spotInfo.id);
		DeploymentSpotController to = listSpot.Find(spot => spot.spotAction.spotInfo.id == enemyMoveRecord.to.spotInfo.id);

		//移动动画


		(from.currentTeam as DeploymentEnemyTeamController).Move(from, to);

		#region 数据更新
		// The model state is updated right after the move starts: the team reference, enemy team
		// id and boss HP move to the destination, and the source is cleared. Move must be called
		// first, because it reads from.currentTeam, which is nulled at the end.
		from.currentTeam.currentSpot = to;
		to.currentTeam = from.currentTeam;
		to.spotAction.enemyTeamId = from.currentTeam.teamId;
		to.spotAction.bossHp = ((DeploymentEnemyTeamController)from.currentTeam).bossHP;
		from.spotAction.enemyTeamId = 0;
		from.spotAction.bossHp = 0;
		from.currentTeam = null;
		#endregion
		// When quick enemy moves and limited scale are both on, an engagement zooms to the
		// destination spot; otherwise the camera uses the default high view.
		bool engage = GameData.CheckEngage();
		if (ConfigData.enemyQuickMove && DeploymentMapDragController.Instance.shouldUseLimitScale) {
			NDebug.Log("敌人移动镜头");
			NDebug.Log("是否有交战" + engage);
			if (engage) {
				DeploymentMapDragController.Instance.ToHighView(to.transform.localPosition);
			} else {
				DeploymentMapDragController.Instance.ToHighView();
			}
		}
	}

	//冷酷合围
	private void SettleSpotCapture(Belong turnBelong, bool isSurround = false) {
		// Surround rule: a spot flips to turnBelong when it is not already owned by that side and
		// every map-line neighbour is owned by that side. Spots are checked in listSpot order, so
		// a flip made earlier in the pass counts when later spots are checked. For example, an
		// enemy spot whose three neighbours are all friendly becomes friendly.
		if(isSurround) {
			bool surrounded = true;
			//自动包围敌人
			foreach(DeploymentSpotController spot in listSpot) {
				surrounded = spot.belong != turnBelong;
				foreach(DeploymentSpotController maplineSpot in spot.maplistRoute) {
					if(maplineSpot.belong != turnBelong) {
						surrounded = false;
						break;
					}
				}
				if(surrounded) {
					spot.spotAction.belong = turnBelong;
					spot.belong = turnBelong;
					// With detailed capture info on, the change is queued as a record for animated
					// replay. Otherwise the colour and the enemy team's spot state are updated at
					// once.
					if(ConfigData.showDetialCaptureInfo) {
						SpotCaptureRecord spotCaptureRecord = new SpotCaptureRecord();
						spotCaptureRecord.spotAction = spot.spotAction;
						spotCaptureRecord.toBelong = turnBelong;
						spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.被包围占领_43);
						ListOfQueue.Enqueue(GameData.missionAction.queueSpotSurroundCapture, spotCaptureRecord);
					} else {
						spot.UpdateColor();
						if(spot.currentTeam != null && spot.currentTeam is DeploymentEnemyTeamController) {
							spot.currentTeam.ChangeCurrentSpotAction(spot.spotAction.belong);
							if(spot.spotAction.belong == Belong.friendly) {
								TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.有敌人被玩家包围_44), true);
							}
						}
					}
				}
			}
		} else {
			// Team rule: a spot flips when a team of the turn's side stands on a spot owned by
			// anyone else. Spots that already match, or whose team belongs to the other side, are
			// skipped.
			foreach(DeploymentSpotController spot in listSpot) {
				if(spot.currentTeam != null) {
					if(spot.currentTeam.belong != turnBelong) {
						continue;
					}
					if(spot.currentTeam.belong == spot.belong) {
						continue;
					}
					spot.spotAction.belong = turnBelong;
					spot.belong = turnBelong;
					if(ConfigData.showDetialCaptureInfo) {
						SpotCaptureRecord spotCaptureRecord = new SpotCaptureRecord();
						spotCaptureRecord.spotAction = spot.spotAction;
						spotCaptureRecord.toBelong = turnBelong;
						if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
							spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被梯队占领_22) + "！";
						} else if(spotCaptureRecord.toBelong == Belong.enemy) {
							spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被敌方占领_36) + "！";
						} else if(spotCaptureRecord.toBelong == Belong.friendly) {
							spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被己方梯队占领_37) + "！";
						}
						ListOfQueue.Enqueue(GameData.missionAction.queueSpotTeamCapture, spotCaptureRecord);
					} else {
						spot.UpdateColor();
						if(spot.currentTeam != null && spot.currentTeam is DeploymentEnemyTeamController) {
							spot.currentTeam.ChangeCurrentSpotAction(spot.spotAction.belong);
						}
					}
				}
			}
		}
		// Both queues are sorted by spot y, lowest first, so the replay sweeps the map in one
		// direction. Records whose spots share a y have no defined relative order, since List.Sort
		// is not stable.
		GameData.missionAction.queueSpotSurroundCapture.Sort(delegate (SpotCaptureRecord left, SpotCaptureRecord right) {
			if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y > listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
				return 1;
			else if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y < listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
				return -1;
			return 0;
		});

		GameData.missionAction.queueSpotTeamCapture.Sort(delegate (SpotCaptureRecord left, SpotCaptureRecord right) {
			if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y > listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
				return 1;
			else if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y < listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
				return -1;
			return 0;
		});
	}

	/// <summary>
	/// Sends {"spot_id": id} for the spot action that holds the team. The response handler then
	/// works on currentSelectedTeam, not on teamId.
	/// </summary>
	private void RequestWithDraw(int teamId) {
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		writer.WriteObjectStart();
		writer.WritePropertyName("spot_id");
		writer.Write(GameData.listSpotAction.Find(sa => sa.friendlyTeamId == teamId).spotInfo.id);
		writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.Withdraw, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.撤离梯队_16), sb, RequestWithDrawHandle);
	}

	/// <summary>
	/// Normal maps: outside endless mode, a failed CheckONE returns without touching local state;
	/// endless mode stores type5_score. Guns left on a still-deployable spot only refresh their
	/// status. Elsewhere, outside simulation, mre and ammo are zeroed first. The team object is
	/// then destroyed and the selection cleared.
	/// </summary>
	private void RequestWithDrawHandle(WWW www) {
		if(GameData.missionAction.missionInfo.specialType == MapSpecialType.Nomarl) {
			JsonData jsonResult = ConnectionController.DecodeAndMapJson(www.text);
			if(GameData.missionAction.missionInfo.missionWinType != MissionWinType.endlessmode) {
				if(!ConnectionController.CheckONE(www.text)) {
					return;
				}
			} else {
				if(jsonResult.Contains("type5_score") && GameData.missionAction != null) {
					GameData.missionAction.endlessScore = jsonResult["type5_score"].Int;
				}
			}
			currentSelectedTeam.currentSpot.spotAction.friendlyTeamId = 0;
			currentSelectedTeam.currentSpot.currentTeam = null;
			if(CanDeploy(currentSelectedTeam.currentSpot)) {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeam.teamId)) {
					gun.UpdateStatus();
				}
			} else {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeam.teamId)) {
					if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
						gun.mre = 0;
						gun.ammo = 0;
					}
					gun.UpdateStatus();
				}
			}

			((DeploymentFriendlyTeamController)currentSelectedTeam).DestroySelf();

			playerTeams.Remove((DeploymentFriendlyTeamController)currentSelectedTeam);
			currentSelectedTeam = null;
			TriggerSelectTeam(null);
			TriggerCrossMoveEvent(null);
			TriggerRefreshUIEvent();
		} else if(GameData.missionAction.missionInfo.specialType == MapSpecialType.Night) {
			JsonData jsonResult = ConnectionController.DecodeAndMapJson(www.text);
			if(jsonResult == null) {
				return;
			}
			if(jsonResult.Contains("type5_score")) {
				GameData.missionAction.endlessScore = jsonResult["type5_score"].Int;
			}
			AnalysisSpotAndEnemy(jsonResult, false, false);
			DeleteUnUseEnemys();
			ViewSummary();

			currentSelectedTeam.currentSpot.spotAction.friendlyTeamId = 0;
			currentSelectedTeam.currentSpot.currentTeam = null;
			if(currentSelectedTeam.currentSpot.belong != Belong.friendly || currentSelectedTeam.currentSpot.type == SpotType.CA || currentSelectedTeam.currentSpot.type == SpotType.Radar) {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeam.teamId)) {
					if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
						gun.mre = 0;
						gun.ammo = 0;
					}
					gun.UpdateStatus();
				}
			} else {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeam.teamId)) {
					gun.UpdateStatus();
				}
			}

			((DeploymentFriendlyTeamController)currentSelectedTeam).DestroySelf();

			playerTeams.Remove((DeploymentFriendlyTeamController)currentSelectedTeam);
			currentSelectedTeam = null;
			TriggerSelectTeam(null);
			TriggerCrossMoveEvent(null);
			TriggerRefreshUIEvent();
		}
	}

	public void RequestAbortMission() {
		ConnectionController.CreateConnection(RequestUrls.AbortMission, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.放弃任务_17), RequestAbortMissionHandle);
	}

	/// <summary>
	/// The queue is released first, because the abort is not a queued step. Gun life values come as
	/// strings and are converted. Guns are collected while the spot actions still link teams to
	/// spots, before the clearing calls. Supplies are zeroed except in simulation or endless mode.
	/// Endless mode does not change scenes here; a loss result there queues the finish step
	/// instead.
	/// </summary>
	private void RequestAbortMissionHandle(WWW www) {
		AddAndPlayPerformance(null);
		JsonData jsonResult = ConnectionController.DecodeAndMapJson(www.text);
		if(jsonResult.Contains("mission_lose_result")) {
			JsonData missionLoseResult = jsonResult["mission_lose_result"];
			if(missionLoseResult.Contains("guns_in_coinMission")) {
				JsonData jsonGunsInMission = missionLoseResult["guns_in_coinMission"];
				for(int i = 0;i < jsonGunsInMission.Count;i++) {
					Gun gun = GameData.listGun.Find(g => g.id == Convert.ToInt64((string)jsonGunsInMission[i]["id"]));
					gun.life = Convert.ToInt32((string)jsonGunsInMission[i]["life"]);
				}
			}

			if(GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode && GameData.AnalysisMissionResult(jsonResult, false)) {
				AddAndPlayPerformance(TriggerFinishMissionEvent);
			}
		}

		List<Gun> listUsedGun = new List<Gun>();
		foreach(Gun gun in GameData.listGun) {
			if(GameData.listSpotAction.Exists(sa => sa.friendlyTeamId != 0 && sa.friendlyTeamId == gun.teamId)) {
				listUsedGun.Add(gun);
			}
		}
		GameData.ClearMissionActionData();
		SkillUtils.ClearSkillCD();
		foreach(Gun gun in listUsedGun) {
			if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation && GameData.currentSelectedMissionInfo.missionWinType != MissionWinType.endlessmode) {
				gun.mre = 0;
				gun.ammo = 0;
			}
			gun.UpdateStatus();
		}
		GameData.listSpotAction.Clear();
		if (GameData.currentSelectedMissionInfo.missionWinType != MissionWinType.endlessmode) {
			if (GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
				CommonController.GotoScene("MissionSelection", 2, GameData.currentSelectedMissionInfo.duplicateType);
			} else {
				CommonController.GotoScene("Home");
			}
		}
		CancelInvoke();
	}

	/// <summary>
	/// Remaining seconds until turnEndTime, formatted by GameData. The value is negative once the
	/// deadline has passed.
	/// </summary>
	public string GetRestTime() {
		int restTime = GameData.missionAction.turnEndTime - GameData.GetCurrentTimeStamp();
		return GameData.FormatLongToTimeStr(restTime);
	}

	/// <summary>
	/// Runs once a second through InvokeRepeating. A turnEndTime of 2100000000, or a turn duration
	/// of 86400 seconds (24*60*60) or more, shows dashes and stops the timer. The bar shows
	/// remaining divided by duration, for example 150/300 = 0.5. The turn ends only once the
	/// remainder is below zero, so a remainder of exactly 0 waits one more tick.
	/// </summary>
	private void UpdateTimer() {
		if(GameData.missionAction.turnEndTime == 2100000000 || GameData.missionAction.missionInfo.turnDuration >= 24 * 60 * 60) {
			textRestTime.text = "--:--:--";
			CancelInvoke();
			return;
		}

		textRestTime.text = GetRestTime();
		barRestTime.fillAmount = (float)(GameData.missionAction.turnEndTime - GameData.GetCurrentTimeStamp()) / (float)GameData.missionAction.missionInfo.turnDuration;
		if(GameData.missionAction.turnEndTime - GameData.GetCurrentTimeStamp() < 0) {
			CancelInvoke();
			AddAndPlayPerformance(TriggerEndTurnEvent);
		}
	}

	/// <summary>
	/// The expiration check comes first, since it may abort the mission. Cost is twice the sum of
	/// gun.number over teams on friendly non-CA spots. For example, guns numbering 5, 5 and 3 cost
	/// (13) × 2 = 26, and the start is refused if mp is below that. Simulation skips the cost
	/// entirely.
	/// </summary>
	private void RequestStartMission() {
		if(CheckExpirationTime())
			return;
		if(GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
			costMp = 0;
			foreach(DeploymentSpotController spot in listSpot.FindAll(s => (s.belong == Belong.friendly && s.type != SpotType.CA && s.currentTeam != null))) {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == spot.currentTeam.teamId)) {
					costMp += gun.number;
				}
			}
			costMp *= 2;
			if(costMp > GameData.userInfo.mp && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
				CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.人力不足无法部署小队_39));
				return;
			}
		}

		// The above-panel lock is shown before the request goes out, so input is blocked while it
		// is pending.
		TriggerSwitchAbovePanelEvent(true);
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		writer.WriteObjectStart();
		writer.WritePropertyName("mission_id");
		writer.Write(GameData.currentSelectedMissionInfo.id);
		writer.WritePropertyName("spots");
		writer.WriteArrayStart();
		// The spots array uses the same filter as the cost loop: {spot_id, team_id} for each team
		// on a friendly non-CA spot.
		foreach(DeploymentSpotController spot in listSpot.FindAll(s => (s.belong == Belong.friendly && s.type != SpotType.CA && s.currentTeam != null))) {
			writer.WriteObjectStart();
			writer.WritePropertyName("spot_id");
			writer.Write(spot.spotInfo.id);
			writer.WritePropertyName("team_id");
			writer.Write(spot.currentTeam.teamId);
			writer.WriteObjectEnd();
		}
		writer.WriteArrayEnd();
		writer.WriteObjectEnd();
		NDebug.Log("开始任务");
		ConnectionController.CreateConnection(RequestUrls.StartMission, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始任务_18), sb, RequestStartMissionHandle);
	}

	/// <summary>
	/// Deducts bp or the precomputed mp and replaces the mission state with a fresh MissionAction
	/// at turn 1. It then builds one SpotAction per mission spot from the current controllers, so
	/// the deployment-time ownership and teams become the mission's starting state.
	/// </summary>
	private void RequestStartMissionHandle(WWW www) {
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			objectUI.GetComponent<DeploymentUIController>().OnClickButton("explainMenu");
		}
		TriggerStartMissionSuccessEvent();
		if(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
			GameData.userInfo.bp -= GameData.currentSelectedMissionInfo.costbp;
		} else {
			GameData.userInfo.mp -= costMp;
		}
		currentTurnBelong = Belong.friendly;
		isDeplyment = false;
		GameData.ClearMissionActionData();
		GameData.missionAction = new MissionAction();
		GameData.missionAction.missionInfo = GameData.currentSelectedMissionInfo;
		GameData.missionAction.turn = 1;
		GameData.missionAction.mission = GameData.listMission.Find(m => m.missionInfo.id == GameData.missionAction.missionInfo.id);
		GameData.missionAction.mission.counter++;

		// Only the leader (location 1) of the first friendly team encountered plays the attack
		// voice.
		bool isFirst = false;
		foreach(SpotInfo spotInfo in GameData.listSpotInfo.FindAll(si => si.missionInfo == GameData.currentSelectedMissionInfo)) {
			SpotAction spotAction = new SpotAction();
			spotAction.spotInfo = spotInfo;
			DeploymentSpotController spot = listSpot.Find(s => s.spotInfo.id == spotAction.spotInfo.id);
			spotAction.belong = spot.belong;
			spotAction.isRandom = spotAction.spotInfo.isRandom;
			if(spot.currentTeam != null && spot.belong == Belong.friendly) {
				spotAction.friendlyTeamId = spot.currentTeam.teamId;
				if(!isFirst) {
					Gun gun = GameData.listGun.Find(g => (g.teamId == spotAction.friendlyTeamId && g.location == 1));
					CommonAudioController.PlayCharacterVoice(gun.info.code, VoiceType._GOATTACK_, true);
					isFirst = true;
				}
			} else {
				spotAction.friendlyTeamId = 0;
			}
			// On normal maps the placed enemy team and its boss HP are copied. On night maps they
			// are zeroed, because enemies come from the server snapshot parsed below.
			if(spot.currentTeam != null && spot.currentTeam is DeploymentEnemyTeamController) {
				if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
					DeploymentEnemyTeamController enemyTeam = spot.currentTeam as DeploymentEnemyTeamController;
					spotAction.enemyTeamId = enemyTeam.teamId;
					spotAction.bossHp = enemyTeam.bossHP;
					NDebug.Log("BOSS血量" + spotAction.bossHp);
				} else if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
					spotAction.enemyTeamId = 0;
					spotAction.bossHp = 0;
				}
			}
			spot.spotAction = spotAction;
			GameData.listSpotAction.Add(spotAction);
		}


		GameData.missionAction.turnEndTime = GameData.currentSelectedMissionInfo.turnDuration + GameData.GetCurrentTimeStamp();
		InvokeRepeating("UpdateTimer", 0, 1);

		AddAndPlayPerformance(TriggerPlayTurnAnimationEvent);
		foreach(DeploymentSpotController spot in listSpot) {
			if(spot.currentTeam != null) {
				foreach(Gun gun in GameData.listGun.FindAll(g => (g.teamId == spot.currentTeam.teamId && spot.currentTeam.belong == Belong.friendly))) {
					gun.status = GunStatus.mission;
				}
			}
		}

		// Night maps read boss_hp as a string and use it as both the maximum and the current boss
		// HP.
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			AnalysisSpotAndEnemy(jsonData, false, false);
			GameData.missionAction.bossMaxHP = Convert.ToInt32((string)jsonData["boss_hp"]);
			GameData.missionAction.bossHp = GameData.missionAction.bossMaxHP;
			NDebug.Log("设定BOSS血量" + GameData.missionAction.bossHp);
		}
		CalculateTotalAp();
		if(ConfigData.autoSupply) {
			TriggerSupplyAllEvent();
		}
		TriggerRefreshUIEvent();
		StatisticsController.Instance.MissionBegin(GameData.currentSelectedMissionInfo.MissionIdName);



		CheckOnePoint();
		ViewSummary();
		TriggerRefreshBattleMessageEvent(GameData.currentSelectedMissionInfo.name + Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.战役开始_40));
		TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.进入第_111) + GameData.missionAction.turn + Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.回合_31));
	}

	/// <summary>
	/// Simulation uses a fixed AP. Otherwise each friendly HQ, DTA or TimeDTA spot gives 1 AP and
	/// each friendly team on any spot gives 1 more. For example, a friendly HQ with a team, an
	/// empty friendly DTA and a team on an ordinary spot give 1+1+1+1 = 4. TimeDTA counts here
	/// whether or not it is active.
	/// </summary>
	private void CalculateTotalAp() {
		if(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
			GameData.missionAction.ap = GameData.currentSelectedMissionInfo.fixedAp;
			return;
		} else {
			GameData.missionAction.ap = 0;
		}
		foreach(DeploymentSpotController spot in listSpot) {
			if(spot.belong == Belong.friendly) {
				if(spot.type == SpotType.DTA || spot.type == SpotType.headQuarter || spot.type == SpotType.TimeDTA) {
					GameData.missionAction.ap += 1;
				}
			}
			if(spot.currentTeam is DeploymentFriendlyTeamController) {
				GameData.missionAction.ap += 1;
			}
		}
	}

	/// <summary>
	/// Enemy branch: builds the team from table data. Spot ownership comes from spotAction during a
	/// mission and from spotInfo during deployment, when no spotAction exists yet.
	/// </summary>
	private void CreateTeam(DeploymentSpotController selectedSpot, int teamId, Belong belong, bool grow = false) {
		if(belong == Belong.enemy) {
			EnemyTeamInfo enemyTeamInfo = GameData.listEnemyTeamInfo.GetDataById(teamId);
			string leaderCode = GameData.listEnemyCharacterTypeInfo.GetDataById(enemyTeamInfo.enemyLeaderId).code;
			GameObject go = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentEnemyTeam", ".prefab") as GameObject);

			DeploymentEnemyTeamController enemyTeam = go.GetComponent<DeploymentEnemyTeamController>();
			enemyTeam.enemyTeamInfo = enemyTeamInfo;
			foreach(EnemyInTeamInfo enemyInTeamInfo in GameData.dictTeamIdEnemyTeamInfo[teamId]) {
				if(selectedSpot.spotAction != null) {
					enemyTeam.enemyGuns.Add(new EnemyGun(enemyInTeamInfo).Init(selectedSpot.spotAction.belong, 0, selectedSpot.spotAction));
				} else {
					enemyTeam.enemyGuns.Add(new EnemyGun(enemyInTeamInfo).Init(selectedSpot.spotInfo.belong, 0, null));
				}
			}
			if(selectedSpot.spotAction != null) {
				enemyTeam.ChangeCurrentSpotAction(selectedSpot.spotAction.belong);
			} else {
				enemyTeam.ChangeCurrentSpotAction(selectedSpot.spotInfo.belong);
			}

			enemyTeams.Add(enemyTeam);

			DeploymentTeamController teamController = go.GetComponent<DeploymentTeamController>();
			teamController.name = leaderCode + number;
			number++;
			NDebug.Log("创建敌人数据SpotID"+selectedSpot.spotInfo.id+"-TeamID"+teamId+"Name-"+go.name);
			teamController.transform.SetParent(transformEnemy, false);
			teamController.currentSpot = selectedSpot;
			teamController.teamId = teamId;
			selectedSpot.currentTeam = teamController;

			if(selectedSpot.spotAction != null) {
				selectedSpot.spotAction.enemyTeamId = teamId;
			}
			GameObject spineGameObject = CommonController.GetSpinePrefab(leaderCode);
			GameObject spineGo = Instantiate(spineGameObject);
			spineGo.transform.SetParent(teamController.transform, false);
			// The Spine model sits 90 units below the team anchor; enemies also get a z offset of
			// 100.
			spineGo.transform.localPosition = new Vector3(0, -90, 100);
			teamController.spineHolder = spineGo.transform;
			teamController.skeletonAnimation = spineGo.GetComponent<SkeletonAnimation>();
			// A missing "wait" animation is logged instead of thrown, so one broken asset does not
			// stop the map from building.
			if(teamController.skeletonAnimation.state != null) {
				try {
					teamController.skeletonAnimation.state.SetAnimation(0, "wait", true);
				} catch(Exception) {
					NDebug.LogError(leaderCode + "Spine动画丢失");
				}
			}
			teamController.AlignToSpot();
			if(grow) {
				teamController.Grow();
			}
		} else {

			// A friendly teamId of 0 means "remove the team on this spot", and the cast assumes
			// that team is friendly. On normal maps, a team already on a friendly spot is
			// relocated rather than duplicated, and the method returns early.
			if(belong == Belong.friendly) {
				if(teamId != 0) {
					//战役中重生或者自取床位判断
					//特殊副本中保留全部队伍数据
					if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
						foreach(DeploymentSpotController spot in listSpot) {
							if(spot.currentTeam != null && spot.currentTeam.teamId == teamId && spot.belong == Belong.friendly) {
								spot.currentTeam.currentSpot = selectedSpot;
								spot.currentTeam.AlignToSpot();
								selectedSpot.currentTeam = spot.currentTeam;
								spot.currentTeam = null;
								return;
							}
						}
					}
					NDebug.Log("创建己方数据SpotID"+selectedSpot.spotInfo.id+"-TeamID"+teamId);

					// The leader is the gun with location 1 in the team; its code names the object
					// and picks the Spine prefab together with the current skin.
					string code = GameData.listGun.Find(g => g.teamId == teamId && g.location == 1).info.code;
					GameObject go = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentFriendlyTeam", ".prefab") as GameObject);
					playerTeams.Add(go.GetComponent<DeploymentFriendlyTeamController>());
					DeploymentTeamController friendlyTeam = go.GetComponent<DeploymentTeamController>();
					friendlyTeam.name = code;
					friendlyTeam.transform.SetParent(transformFriendly, false);
					friendlyTeam.currentSpot = selectedSpot;
					friendlyTeam.teamId = teamId;
					selectedSpot.currentTeam = friendlyTeam;

					Gun leaderGun = GameData.listGun.Find(g => (g.location == 1 && g.teamId == teamId));
					GameObject spineGameObject = CommonController.GetSpinePrefab(leaderGun.info.code, leaderGun.currentSkinId);
					GameObject spineGo = Instantiate(spineGameObject);
					spineGo.transform.SetParent(friendlyTeam.transform, false);
					spineGo.transform.localPosition = new Vector3(0, -90, 0);
					friendlyTeam.spineHolder = spineGo.transform;
					friendlyTeam.skeletonAnimation = spineGo.GetComponent<SkeletonAnimation>();

					if(friendlyTeam.skeletonAnimation.state != null) {
						friendlyTeam.skeletonAnimation.state.SetAnimation(0, "wait", true);
					}
					friendlyTeam.AlignToSpot();
				} else {//teamId == 0
					((DeploymentFriendlyTeamController)selectedSpot.currentTeam).DestroySelf();
					selectedSpot.currentTeam = null;
				}
			}
		}
	}

	/// <summary>
	/// Decrements the pending count before creating the team, so WaitForTeamCreated can continue as
	/// soon as the last callback arrives.
	/// </summary>
	public void CreateTeamCallbackHandler(DeploymentSpotController selectedSpot, int teamId, Belong belong, bool grow = false) {
		createTeamFinishCounter--;
		CreateTeam(selectedSpot, teamId, belong, grow);
	}

	/// <summary>
	/// Waits one frame before raising InitEvent, so every subscriber, including InitField, is
	/// registered before initialisation runs.
	/// </summary>
	IEnumerator Start() {
		yield return 0;
		TriggerInitEvent();
	}

	/// <summary>
	/// After all pending teams exist, it resumes the saved state. An engagement jumps to the Battle
	/// scene. A player turn (turnEndTime not 0) refocuses the camera and restarts the timer. An
	/// enemy turn resumes enemy moves, unfinished queue steps, or the next turn. With no mission it
	/// centres on the friendly HQ, falling back to any friendly spot.
	/// </summary>
	public IEnumerator WaitForTeamCreated() {
		while(createTeamFinishCounter > 0) {
			yield return new WaitForSeconds(AsynDownloadManger.s_waitValue);
		}
		if(GameData.missionAction != null) {//战斗中
			if(GameData.CheckEngage()) {
				CommonController.GotoScene("Battle");
				yield break;
			}
			if(GameData.missionAction.turnEndTime != 0) {//梯队回合
				if(GameData.missionResult == null) {
					FocusLastSelectedTeam();
				} else {
					FourceLastSpotAction();
				}
				InvokeRepeating("UpdateTimer", 0.5f, 1f);
			} else {//敌人回合
				if(GameData.missionAction.queueEnemyMove.Count > 0) {
					TriggerSwitchAbovePanelEvent(true);
					Invoke("PlayEnemyMove", 0.5f);
				} else {
					NDebug.Log("未播放完占领动画" + GameData.missionAction.queuePerformanceHandler.Count);
					if(GameData.missionAction.queuePerformanceHandler.Count > 0) {
						AddAndPlayPerformance(null);
					} else {
						AddAndPlayPerformance(TriggerStartTurnEvent);
					}
				}
			}
		} else {//主界面
			DeploymentSpotController spotHQ = listSpot.Find(spot => (spot.belong == Belong.friendly && spot.type == SpotType.headQuarter));
			if(spotHQ == null) {
				spotHQ = listSpot.Find(spot => (spot.belong == Belong.friendly));
			}
			TriggerMoveCameraEvent(spotHQ.transform.localPosition);
			TriggerSwitchAbovePanelEvent(false);
		}
		if(GameData.missionResult != null) {
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			CancelInvoke();
			ViewSummary();
			yield break;
		}
		TriggerRefreshUIEvent();
		ViewSummary();
	}

	/// <summary>
	/// Builds the map in dependency order: spots, then route links, then path lines, then radar
	/// coverage, then teams, then the resumed mission state. Route links need every spot to exist,
	/// and teams need the links.
	/// </summary>
	private void InitField() {
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night && GameData.missionAction == null) {
			objectNightTurn.SetActive(true);
		}

		NDebug.Log("当前地图模式" + GameData.currentSelectedMissionInfo.specialType);
		DeploymentController.InitBGM();
		isDeplyment = GameData.missionAction == null;
		NDebug.Log("当前部署状态" + isDeplyment);
		foreach(SpotInfo spotInfo in GameData.listSpotInfo.FindAll(si => si.missionInfo == GameData.currentSelectedMissionInfo)) {
			listSpotInfo.Add(spotInfo);
		}
		
		foreach(SpotInfo spotInfo in listSpotInfo) {
			GameObject go = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Deployment/DeploymentSpot", ".prefab") as GameObject);
			DeploymentSpotController spot = go.GetComponent<DeploymentSpotController>();
			spot.spotInfo = spotInfo;
			spot.transform.SetParent(transfromSpots);
			spot.name = spotInfo.id.ToString();
			spot.transform.localScale = new Vector3(1f, 1f, 1f);
			spot.transform.localPosition = new Vector3(spotInfo.x, spotInfo.y, 0f);
			spot.type = spotInfo.type;
			spot.belong = spotInfo.belong;



			DeploymentBackgroundController.instance.AnarysicsSpot(spot);
			// During a mission the saved SpotAction's ownership overrides the table default from
			// spotInfo.
			if (GameData.missionAction != null) {
				spot.spotAction = GameData.listSpotAction.Find(sa => sa.spotInfo.id == spotInfo.id);
				if(spot.spotAction == null) {
					NDebug.LogError("spot" + spot.spotInfo.id);
				}
				spot.belong = spot.spotAction.belong;
			}
			spot.UpdateColor();
			spot.Initialize();
			listSpot.Add(spot);
			
			if(spot.type == SpotType.Radar) {
				dengtaSpot.Add(spot);
			}
		}

		// listRoute holds the spots a team may move to, while maplistRoute holds every spot joined
		// by a drawn line; surround and visibility use the latter. routLines is resized only when
		// its length differs from maplistRoute.
		foreach(DeploymentSpotController spot in listSpot) {
			foreach(SpotInfo routeSpotInfo in spot.spotInfo.listRouteSpotInfo) {
				spot.listRoute.Add(listSpot.Find(s => s.spotInfo.id == routeSpotInfo.id));
			}

			foreach(SpotInfo routeSpotInfo in spot.spotInfo.listMapRouteInfo) {
				spot.maplistRoute.Add(listSpot.Find(s => s.spotInfo.id == routeSpotInfo.id));
			}
			if(spot.routLines.Length != spot.maplistRoute.Count) {
				spot.routLines = new DeploymentPathController[spot.maplistRoute.Count];
			}
		}

		Transform lineRoot = GameObject.Find("CanvasMap/Map/Lines").transform;
		// Each line is created once per pair of spots and stored in both spots' arrays, so the
		// later visit from the other side finds it non-null and skips it. A zero control position
		// falls back to 40% of the way along the straight line from that end. For example, spots
		// at (0,0) and (100,0) get controls at (40,0) and (60,0).
		foreach(DeploymentSpotController spot in listSpot) {
			for(int i = 0;i < spot.routLines.Length;i++) {
				if(spot.routLines[i] == null) {
					DeploymentPathController pathController = new GameObject().AddComponent<DeploymentPathController>();
					Vector3 subControlPos0 = spot.spotInfo.controlPos[spot.maplistRoute[i].spotInfo.id];
					if(subControlPos0 == Vector3.zero) {
						subControlPos0 = Vector3.Lerp(spot.transform.localPosition, spot.maplistRoute[i].transform.localPosition, 0.4f);
					}
					Vector3 subControlPos1 = spot.maplistRoute[i].spotInfo.controlPos[spot.spotInfo.id];
					if(subControlPos1 == Vector3.zero) {
						subControlPos1 = Vector3.Lerp(spot.maplistRoute[i].transform.localPosition, spot.transform.localPosition, 0.4f);
					}
					pathController.spot0 = spot;
					pathController.spot1 = spot.maplistRoute[i];
					pathController.Init(spot.transform.localPosition, spot.maplistRoute[i].transform.localPosition, subControlPos0, subControlPos1);
					pathController.transform.SetParent(lineRoot);
					pathController.transform.localPosition = Vector3.zero;
					pathController.transform.localScale = Vector3.one;
					pathController.gameObject.name = (spot.spotInfo.id + "-" + spot.maplistRoute[i].spotInfo.id);
					spot.routLines[i] = pathController;
					//另一个点引用
					int anotherIndex = spot.maplistRoute[i].maplistRoute.IndexOf(spot.maplistRoute[i].maplistRoute.Find(s => s.spotInfo.id == spot.spotInfo.id));
					if(spot.maplistRoute[i].routLines.Length == 0) {
						spot.maplistRoute[i].routLines = new DeploymentPathController[spot.maplistRoute[i].maplistRoute.Count];
					}
					spot.maplistRoute[i].routLines[anotherIndex] = pathController;
				}
			}
		}



		// A radar covers itself and its map neighbours. When the parameter night_radar_range is 2,
		// it also covers their neighbours.
		foreach(DeploymentSpotController spot in dengtaSpot) {
			List<DeploymentSpotController> temp = new List<DeploymentSpotController>();
			if(!temp.Contains(spot)) {
				temp.Add(spot);
			}
			foreach(DeploymentSpotController item in spot.maplistRoute) {
				if(!temp.Contains(item)) {
					temp.Add(item);
				}
				if (Data.dictionaryIntParamter.ContainsKey("night_radar_range") && Data.dictionaryIntParamter["night_radar_range"] == 2) {
					foreach (DeploymentSpotController child in item.maplistRoute) {
						if (!temp.Contains(child)) {
							temp.Add(child);
						}
					}
				}
			}
			dengtaBesidesSpots.Add(spot.name, temp);
		}
		// During deployment, normal maps place the table's enemy teams and night maps place none,
		// since the server supplies them later. Friendly HQ and DTA spots show a deployment
		// notice. During a mission, both friendly and enemy teams are rebuilt from the saved spot
		// actions.
		foreach(SpotInfo spotInfo in listSpotInfo) {
			if(isDeplyment) {
				if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
					EnemyTeamInfo enemyTeamInfo = spotInfo.enemyTeamInfo;
					if(enemyTeamInfo != null) {
						CreateTeam(listSpot.Find(spot => spot.spotInfo.id == spotInfo.id), enemyTeamInfo.id, Belong.enemy);
					}
				} else if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
					EnemyTeamInfo enemyTeamInfo = spotInfo.enemyTeamInfo;
					if(enemyTeamInfo != null) {
						NDebug.Log("夜战填表敌人ID" + enemyTeamInfo.id);
						enemyTeamInfo = null;
					}
				}

				if(spotInfo.belong == Belong.friendly) {
					if(spotInfo.type == SpotType.headQuarter || spotInfo.type == SpotType.DTA) {
						listSpot.Find(spot => spot.spotInfo.id == spotInfo.id).DeploymentHQNotice();
					}
				}

			} else {
				SpotAction spotAction = GameData.listSpotAction.Find(sa => (sa.spotInfo.id == spotInfo.id && sa.friendlyTeamId != 0));
				if(spotAction != null) {
					CreateTeam(listSpot.Find(spot => spot.spotInfo.id == spotInfo.id), spotAction.friendlyTeamId, Belong.friendly);
				}
				spotAction = GameData.listSpotAction.Find(sa => (sa.spotInfo.id == spotInfo.id && sa.enemyTeamId != 0));
				if(spotAction != null) {
					CreateTeam(listSpot.Find(spot => spot.spotInfo.id == spotInfo.id), spotAction.enemyTeamId, Belong.enemy);
				}
			}
		}
		// A pending engagement leaves for the Battle scene before any camera, timer or message
		// work happens.
		if(GameData.missionAction != null) {//检测对战
			if(GameData.CheckEngage()) {
				CommonController.GotoScene("Battle");
				return;
			}
			//回合数据提示
			if(DeploymentUIController.playMessages.Count != 0) {
				_tBaseUIInstance<DeploymentUIController>.Instance.PlayBattleMessage();
			}
			// The resume logic is deferred so that it runs when the loot message box closes, or
			// immediately when there is no loot.
			UnityAction action = delegate {
				if(GameData.missionAction.turnEndTime != 0) {//梯队回合
					if(GameData.missionResult == null) {
						FocusLastSelectedTeam();
					} else {
						FourceLastSpotAction();
					}
					InvokeRepeating("UpdateTimer", 0.5f, 1f);
				} else {//敌人回合
					if(GameData.missionAction.queueEnemyMove.Count > 0) {
						TriggerSwitchAbovePanelEvent(true);
						Invoke("PlayEnemyMove", 0.5f);
					} else {
						NDebug.Log("未播放完占领动画" + GameData.missionAction.queuePerformanceHandler.Count);
						if(GameData.missionAction.queuePerformanceHandler.Count > 0) {
							AddAndPlayPerformance(null);
						} else {
							AddAndPlayPerformance(TriggerStartTurnEvent);
						}
					}
				}
				CheckOnePoint();
				TriggerAVGPointTriggerEvent(lastEngageSpotId);
			};

			// For example, "101-2,205-1" adds two of item 101 and one of item 205 and lists both
			// in the message. On any parse error the message box is skipped and the action runs
			// directly; items added before the error stay added. The field is cleared in both
			// cases.
			if(GetItemMessage != null) {
				try {
					string[] spitItemList = GetItemMessage.Split(',');
					string msgSum = string.Empty;
					for(int i = 0;i < spitItemList.Length;i++) {
						int id = int.Parse(spitItemList[i].Split('-')[0]);
						int number = int.Parse(spitItemList[i].Split('-')[1]);
						ItemInfo itemInfo = GameData.listItemInfo.Find(info => info.itemId == id);
						msgSum += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.获得_135) + itemInfo.name + Data.GetLang(LanguageConfig.ELANS_TYPE_MAIL.道具_15) + number + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.个_118) + " ";
						GameData.SetItem(id, GameData.GetItem(id) + number);
					}
					CommonMessageBoxController.Instance.Init(msgSum, Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.获得_135) + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.战利品_210), action, 0);
				} catch(Exception e) {
					NDebug.LogError(e.Message);
					action();
				}

				GetItemMessage = null;
			} else {
				action();
			}
		} else {//非战斗状态
			DeploymentSpotController spotHQ = listSpot.Find(spot => spot.belong == Belong.friendly && spot.type == SpotType.headQuarter);
			if(spotHQ == null) {
				spotHQ = listSpot.Find(spot => spot.belong == Belong.friendly);
			}
			TriggerMoveCameraEvent(spotHQ.transform.localPosition);
			TriggerSwitchAbovePanelEvent(false);
		}
		TriggerRefreshUIEvent();
		if(GameData.missionResult != null) {
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			CancelInvoke();
			ViewSummary();
		} else {
			ViewSummary();
		}
	}

	private void FourceLastSpotAction() {
		DeploymentSpotController spot = listSpot.Find(s => s.spotInfo.id == lastEngageSpotId);
		if(spot != null) {
			TriggerMoveCameraEvent(spot.transform.localPosition);
		}
	}

	/// <summary>
	/// Prefers the last selected team and falls back to the first friendly team found. The camera
	/// stays put if neither exists.
	/// </summary>
	private void FocusLastSelectedTeam() {
		DeploymentSpotController spot = listSpot.Find(s => s.currentTeam != null && s.currentTeam.teamId == lastSelectedTeamID);
		if(spot == null) {
			spot = listSpot.Find(s => s.currentTeam != null && s.currentTeam is DeploymentFriendlyTeamController);
		}
		if(spot != null) {
			TriggerMoveCameraEvent(spot.transform.localPosition);
		}
	}

	/// <summary>
	/// Simulation settlement applies exp and life to the guns here. Above rank B, base exp is
	/// round(0.5 × expRate / kills), for example 0.5 × 1000 / 5 = 100, and final exp is expRate.
	/// Otherwise base exp is round(gunExp × guns / kills), for example 200 × 4 / 8 = 100, and final
	/// exp is 200 × 4 = 800. Negative base exp is shown as 0.
	/// </summary>
	private void ShowSettlement() {
		NDebug.Log(string.Format("currentMission: {0}", GameData.currentSelectedMissionInfo.expRate));
		GameObject source;
		if(GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
			source = Resources.Load("UICombatSettlement") as GameObject;
		} else {
			source = Resources.Load("UICombatSimulationSettlement") as GameObject;
		}
		CommonCombatSettlementController combatSettlementController = Instantiate(source).GetComponent<CommonCombatSettlementController>();
		combatSettlementController.transform.SetParent(CommonController.MainCanvas.transform, false);
		combatSettlementController.gameObject.SetActive(true);
		combatSettlementController.SetBattleDestoryNum(GameData.missionResult.enemyDieNumber);
		combatSettlementController.SetBattleExpNum(GameData.missionResult.userExp);
		if(GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
			if(GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode) {
				combatSettlementController.SetType5_Score(GameData.missionResult.type5_Score);
			}
			combatSettlementController.SetBattleCasualtiesNum(GameData.missionResult.gunDieNumber);
			combatSettlementController.SetBattlePointTakeNum(GameData.listSpotAction.FindAll(sa => sa.belong == Belong.friendly).Count, GameData.listSpotAction.Count);
			combatSettlementController.SetBattleTimeNum(GameData.missionResult.turn);
			combatSettlementController.SetRank(GameData.missionResult.rank, true);

		} else {
			if(GameData.missionResult.jsonGunsInMission != null) {
				for(int i = 0;i < GameData.missionResult.jsonGunsInMission.Count;i++) {
					Gun gun = GameData.listGun.Find(g => g.id == GameData.missionResult.jsonGunsInMission[i]["id"].Int);
					gun.experience += GameData.missionResult.gunExp;
					gun.life = GameData.missionResult.jsonGunsInMission[i]["life"].Int;
				}
			}
			int baseExp = 0;
			int finalExp = 0;
			if(GameData.missionResult.rank > Rank.B) {
				baseExp = Mathf.RoundToInt(0.5f * GameData.currentSelectedMissionInfo.expRate / GameData.missionResult.enemyDieNumber);
				finalExp = GameData.currentSelectedMissionInfo.expRate;
			} else {
				baseExp = Mathf.RoundToInt((float)GameData.missionResult.gunExp * (float)GameData.missionResult.gunInMissionNum / GameData.missionResult.enemyDieNumber);
				finalExp = GameData.missionResult.gunExp * GameData.missionResult.gunInMissionNum;
			}
			combatSettlementController.SetBaseExpNum(baseExp > 0 ? baseExp : 0 );
			combatSettlementController.SetWinAward(GameData.missionResult.rank > Rank.B);
			combatSettlementController.SetFinalExpNum(finalExp);
			combatSettlementController.SetRank(GameData.missionResult.rank, false);
			}
		// The leader picture comes from the first spot action that still holds a friendly team,
		// falling back to the leader saved from the last battle.
		SpotAction spotActionContainsFriendlyTeam = GameData.listSpotAction.Find(sa => sa.friendlyTeamId != 0);
		Gun leaderGun = null;
		if(spotActionContainsFriendlyTeam == null) {
			leaderGun = lastBattleLeaderGun;
		} else {
			leaderGun = GameData.listGun.Find(g => g.teamId == spotActionContainsFriendlyTeam.friendlyTeamId && g.location == 1);
		}
		combatSettlementController.SetLeaderPic(leaderGun);
		combatSettlementController.SetMissonInfo(GameData.currentSelectedMissionInfo.id.ToString());
		combatSettlementController.SetMissonName(GameData.currentSelectedMissionInfo.name);
		combatSettlementController.SetPlayerLevel(GameData.userInfo.level);
		combatSettlementController.SetPlayerName(GameData.userInfo.name);
		combatSettlementController.getGun = GameData.missionResult.newGun;
		combatSettlementController.getEquip = GameData.missionResult.newEquip;
		combatSettlementController.getCoin = GameData.missionResult.getCoin;
		// A win, or any endless-mode result, plays the win music and records completion. A
		// non-simulation loss empties the supplies of every deployed team.
		if(GameData.missionResult.rank > Rank.B || GameData.currentSelectedMissionInfo.missionWinType == MissionWinType.endlessmode) {
			CommonAudioController.PlayBGM(AudioBGM.BGM_Win);
			StatisticsController.Instance.MissionComplete(GameData.currentSelectedMissionInfo.MissionIdName);
		} else {
			if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
				foreach(SpotAction spotAction in GameData.listSpotAction.FindAll(sa => sa.friendlyTeamId != 0)) {
					foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == spotAction.friendlyTeamId)) {
						gun.ammo = 0;
						gun.mre = 0;
					}
				}
			}
			CommonAudioController.PlayBGM(AudioBGM.BGM_Lose);
		}
	}

	/// <summary>
	/// Skill cooldowns and the timer are cleared at once; the rest runs as queued steps. A
	/// duplicateType of 2 skips the settlement screen: results are applied directly, the best rank
	/// keeps the higher value, and the scene changes.
	/// </summary>
	private void FinishMission() {
		NDebug.Log("调用结算动画");
		SkillUtils.ClearSkillCD();
		CancelInvoke();
		if(ConfigData.aerialViewSpot) {
			AddAndPlayPerformance(delegate {
				DeploymentMapDragController.Instance.ReBackView(delegate {
					AddAndPlayPerformance(null);
				});
			});
		}
		if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 2) {
			AddAndPlayPerformance(delegate() {
				if(GameData.missionResult.jsonGunsInMission != null) {
					for(int i = 0;i < GameData.missionResult.jsonGunsInMission.Count;i++) {
						Gun gun = GameData.listGun.Find(g => g.id == GameData.missionResult.jsonGunsInMission[i]["id"].Int);
						gun.experience += GameData.missionResult.gunExp;
						gun.life = GameData.missionResult.jsonGunsInMission[i]["life"].Int;
					}
				}
				Mission mission = GameData.listMission.Find(m => m.missionInfo.id == GameData.currentSelectedMissionInfo.id);
				mission.bestRank = mission.bestRank > GameData.missionResult.rank ? mission.bestRank : GameData.missionResult.rank;
				// medal1 is set whenever the best rank is not C. medal2 is set when every spot
				// action is friendly.
				if(mission.bestRank != Rank.C) {
					mission.medal1 = true;
				}
				if(GameData.listSpotAction.FindAll(sa => sa.belong == Belong.friendly).Count == GameData.listSpotAction.Count) {
					mission.medal2 = true;
				}
				GameData.ClearMissionActionData();
				GameData.missionResult = null;
				if(GameData.currentSelectedMissionInfo.missionType == MissionType.simulation) {
					CommonController.GotoScene("MissionSelection", 2, GameData.currentSelectedMissionInfo.duplicateType);
				} else {
					CommonController.GotoScene("Home");
				}
			});
		} else {
			AddAndPlayPerformance(ShowSettlement);
		}
	}

	/// <summary>
	/// Passing null clears the selection without updating lastSelectedTeamID, so the camera can
	/// still return to the previous team.
	/// </summary>
	private void SelectTeam(DeploymentFriendlyTeamController team) {
		if(team != null) {
			CommonAudioController.PlayUI(AudioUI.UI_selete);
			lastSelectedTeamID = team.teamId;
		}
		currentSelectedTeam = team;
		TriggerCrossMoveEvent(team == null ? null : team.gameObject);
	}

	/// <summary>
	/// True when a map line joins the team's spot to the target. Unlike CheckTeamCanMove, this
	/// ignores direction. Both methods require a selected team.
	/// </summary>
	public bool CheckSpotConnect(DeploymentSpotController spot) {
		return currentSelectedTeam.currentSpot.maplistRoute.Contains(spot);
	}

	public bool CheckTeamCanMove(DeploymentSpotController spot) {
		return currentSelectedTeam.currentSpot.listRoute.Contains(spot);
	}

	/// <summary>
	/// True only when movement is allowed in both directions between the two spots.
	/// </summary>
	public bool CheckTeamBothCanMove(DeploymentSpotController spot) {
		if(currentSelectedTeam.currentSpot.listRoute.Contains(spot) && spot.listRoute.Contains(currentSelectedTeam.currentSpot)) {
			return true;
		} else {
			return false;
		}
	}

	/// <summary>
	/// Runs only when CommonGuideController.CheckCampaignRank(4, 1, Rank.B, MissionType.normal)
	/// holds. It shows at most one guide per call: the first unseen one among a neighbouring
	/// level-changing enemy, a usable limited supply spot, and a TimeDTA spot occupied by a team.
	/// </summary>
	public void CheckOnePoint() {
		if(CommonGuideController.Instance.CheckCampaignRank(4, 1, Rank.B, MissionType.normal)) {
			//动态敌人
			if(!CommonGuideController.Instance.CheckGuide(GuideType.isDynamicEnemy)) {
				foreach(DeploymentFriendlyTeamController team in playerTeams) {
					foreach(DeploymentSpotController spot in team.currentSpot.maplistRoute) {
						if(spot.currentTeam is DeploymentEnemyTeamController && ((DeploymentEnemyTeamController)spot.currentTeam).enemyTeamInfo.canBelongChangeLevel) {
							//显示引导
							_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
							_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.DynamicEnemy);
							return;
						}
					}
				}
			}
			//补给点
			if(!CommonGuideController.Instance.CheckGuide(GuideType.isOneSupply)) {
				foreach(DeploymentFriendlyTeamController team in playerTeams) {
					if(team.currentSpot.type == SpotType.LimitedSupply && team.currentSpot.spotAction.limitCanSupply) {
						//显示引导
						_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
						_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.OneSupply);
						return;
					}
				}
			}
			//动态机场
			if(!CommonGuideController.Instance.CheckGuide(GuideType.isDynamicAirport)) {
				foreach(DeploymentFriendlyTeamController team in playerTeams) {
					if(team.currentSpot.type == SpotType.TimeDTA) {
						//显示引导
						_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
						_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.DynamicAirport);
						return;
					}
				}
			}
		}
	}

	/// <summary>
	/// With no team selected, a click deploys if CanDeploy allows. With a team selected, a
	/// reachable spot starts a move; any other spot may deploy and always clears the selection. A
	/// null spot during a guide is ignored.
	/// </summary>
	private void SelectSpot(DeploymentSpotController spot) {
		CommonAudioController.PlayUI(AudioUI.UI_selete);
		if(spot == null && GuideManagerController.Instance) {//SPOT null 可能是移动发生失误造成的 引导阶段不考虑
			return;
		}
		if(currentSelectedTeam == null) {
			NDebug.Log("选择队伍");
			if(CanDeploy(spot)) {
				TriggerDeployTeamEvent(spot);
			}
		} else {
			NDebug.Log("队伍已选择");
			if(CheckTeamCanMove(spot)) {
				targetSpot = spot;
				NDebug.Log("targetSpot" + targetSpot.name);
				TriggerMoveTeamEvent();
			} else {
				if(CanDeploy(spot)) {
					TriggerDeployTeamEvent(spot);
				}
				TriggerSelectTeam(null);
			}
		}
	}

	/// <summary>
	/// Runs as a queued step after the server has accepted the move. When a swap is in progress,
	/// the other team animates back along the same path, and the swap reference is cleared.
	/// </summary>
	private void MoveTeam() {
		((DeploymentFriendlyTeamController)currentSelectedTeam).Move(lastSpot, targetSpot);
		if(exchanedSelectedTeam) {
			((DeploymentFriendlyTeamController)exchanedSelectedTeam).Move(targetSpot, lastSpot);
			exchanedSelectedTeam = null;
		}
	}

	/// <summary>
	/// Sends team_id, from_spot_id and to_spot_id. movedTeam is stored after the request is issued,
	/// so the response can restore the selection.
	/// </summary>
	private void RequestMoveTeam() {
		if(CheckExpirationTime()) {
			return;
		}
		TriggerSwitchAbovePanelEvent(true);
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		writer.WriteObjectStart();
		writer.WritePropertyName("team_id");
		writer.Write(currentSelectedTeam.teamId);
		writer.WritePropertyName("from_spot_id");
		writer.Write(currentSelectedTeam.currentSpot.spotAction.spotInfo.id);
		writer.WritePropertyName("to_spot_id");
		writer.Write(targetSpot.spotAction.spotInfo.id);
		writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.MoveTeam, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在移动队伍_19), sb, RequestMoveTeamHandle);
		movedTeam = currentSelectedTeam;
	}

	/// <summary>
	/// Data changes happen before the queued animation. A swap relinks both spots and costs no AP;
	/// a plain move empties the origin and costs 1 AP. The target then keeps an enemy team if one
	/// is there, which marks it ready for battle, and otherwise takes the moving team.
	/// </summary>
	private void RequestMoveTeamHandle(WWW www) {
		if(currentSelectedTeam == null) {
			TriggerSelectTeam(movedTeam as DeploymentFriendlyTeamController);
		}
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			AnalysisSpotAndEnemy(jsonData, false, false);
		}
		
		if(currentSelectedTeam.belong == Belong.friendly) {
			targetSpot.spotAction.friendlyTeamId = currentSelectedTeam.teamId;
		}
		TriggerRefreshUIEvent();
		if(currentSelectedTeam.belong == Belong.enemy) {
			targetSpot.spotAction.enemyTeamId = currentSelectedTeam.teamId;
		}
		if(exchanedSelectedTeam) {
			NDebug.Log("另一队" + exchanedSelectedTeam);
			lastSpot = currentSelectedTeam.currentSpot;
			lastSpot.currentTeam = exchanedSelectedTeam;
			targetSpot.currentTeam = currentSelectedTeam;
			lastSpot.spotAction.friendlyTeamId = exchanedSelectedTeam.teamId;
			exchanedSelectedTeam.currentSpot = lastSpot;
			currentSelectedTeam.currentSpot = targetSpot;
		} else {
			lastSpot = currentSelectedTeam.currentSpot;
			currentSelectedTeam.currentSpot.currentTeam = null;
			currentSelectedTeam.currentSpot.spotAction.friendlyTeamId = 0;
			currentSelectedTeam.currentSpot = targetSpot;
			GameData.missionAction.ap--;
		}
		if(targetSpot.currentTeam == null) {
			targetSpot.currentTeam = currentSelectedTeam;
			targetSpot.isReadyBattle = false;
		} else if(targetSpot.currentTeam is DeploymentEnemyTeamController) {
			targetSpot.isReadyBattle = true;
		} else {
			targetSpot.isReadyBattle = false;
		}
		AddAndPlayPerformance(MoveTeam);
		TriggerCrossMoveEvent(targetSpot.gameObject);
		TriggerRefreshUIEvent();
		ViewSummary();
		// The item reward can combine with one other result. The remaining keys are checked in an
		// else-if chain, so only the first one present (core, then mp, mre, and so on) plays.
		if(jsonData.Count > 0) {
			if(jsonData.Contains("item")) {
				randomEventController.package = new ItemPackage(jsonData["item"].String.Split('-'));
				randomEventController.type = RandomEvent.item;
				AddAndPlayPerformance(randomEventController.Play);
			}
			if(jsonData.Contains("core")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["core"]);
				randomEventController.type = RandomEvent.core;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("mp")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["mp"]);
				randomEventController.type = RandomEvent.mp;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("mre")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["mre"]);
				randomEventController.type = RandomEvent.mre;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("ammo")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["ammo"]);
				randomEventController.type = RandomEvent.ammo;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("part")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["part"]);
				randomEventController.type = RandomEvent.part;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("coin1")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["coin1"]);
				randomEventController.type = RandomEvent.coin1;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("coin2")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["coin2"]);
				randomEventController.type = RandomEvent.coin2;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("coin3")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["coin3"]);
				randomEventController.type = RandomEvent.coin3;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("gun_id")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["gun_id"]);
				randomEventController.parameter0 = Convert.ToInt64((string)jsonData["gun_with_user_id"]);
				randomEventController.type = RandomEvent.gun;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("loseammo")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["loseammo"]);
				randomEventController.type = RandomEvent.loseammo;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("losemre")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["losemre"]);
				randomEventController.type = RandomEvent.losemre;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("if_runaway")) {
				randomEventController.type = RandomEvent.runaway;
				AddAndPlayPerformance(randomEventController.Play);
			} else if(jsonData.Contains("enemy_team_id")) {
				randomEventController.parameter = Convert.ToInt32((string)jsonData["enemy_team_id"]);
				randomEventController.type = RandomEvent.enemy;
				AddAndPlayPerformance(randomEventController.Play);
			}
		}
	}

	/// <summary>
	/// Order of checks: no team selected, then zero AP outside simulation, then a one-way line. The
	/// first one-way case shows the guide and later ones show a message. When movement is allowed,
	/// canNotMove becomes true if any gun in the team has both mre and ammo above zero (always in
	/// simulation), and the move then skips the confirmation box.
	/// </summary>
	private void SelectEnemy(DeploymentEnemyTeamController enemy) {
		if(currentSelectedTeam == null) {
			return;
		}
		if (GameData.missionAction.ap == 0 && GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
			CommonController.MessageBox(Data.GetLang(100040));
			TriggerSelectTeam(null);
			return;
		}
		if(currentSelectedTeam != null && CheckSpotConnect(enemy.currentSpot) && !CheckTeamCanMove(enemy.currentSpot)) {
			if(!CommonGuideController.Instance.CheckGuide(GuideType.isOneWayPoint)) {
				_tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide", null);
				_tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.OneWayPoint);
			} else {
				CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.反向不可移动_85));
			}
			TriggerSelectTeam(null);
			return;
		}

		if(currentSelectedTeam.currentSpot.listRoute.Contains(enemy.currentSpot)) {
			currentSelectedEnemy = enemy;
			bool canNotMove = false;
			if (GameData.currentSelectedMissionInfo.missionType != MissionType.simulation) {
				foreach(Gun gun in GameData.listGun.FindAll(g => g.teamId == currentSelectedTeam.teamId)) {
					if(gun.mre > 0 && gun.ammo > 0) {
						canNotMove = true;
						break;
					}
				}
			} else {
				canNotMove = true;
			}
			
			if(!canNotMove) {
				CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.当前梯队的弹药或口粮已_42), ConfirmMove);
				return;
			}
			ConfirmMove();
		}
	}

	/// <summary>
	/// Aims at the spot of the chosen enemy and starts the same move request used for ordinary
	/// spots.
	/// </summary>
	private void ConfirmMove() {
		targetSpot = currentSelectedEnemy.currentSpot;
		TriggerMoveTeamEvent();
		TriggerCrossMoveEvent(currentSelectedEnemy.currentSpot.gameObject);
		TriggerRefreshUIEvent();
	}

	/// <summary>
	/// Deselects the team, stops the timer and blanks the display before sending. With the aerial
	/// view on, it queues a step that records the current view for later restoration.
	/// </summary>
	public void RequestEndTurn() {
		if (CheckExpirationTime())
			return;
		NDebug.Log("回合结束！！！！！！！！！");
		TriggerSwitchAbovePanelEvent(true);
		TriggerSelectTeam(null);
		CancelInvoke();
		textRestTime.text = "--:--:--";
		barRestTime.fillAmount = 0;
		ConnectionController.CreateConnection(RequestUrls.EndTurn, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.回合结束_20), RequestEndTurnHandle);
		if(ConfigData.aerialViewSpot) {
			AddAndPlayPerformance(delegate {
				DeploymentMapDragController.Instance.RecordView();
				AddAndPlayPerformance(null);
			});
		}
		NDebug.LogError("回合结束！");
	}

	/// <summary>
	/// Releases the queue first, because the end-turn request is not itself a step. A missionAction
	/// of null means the mission already ended. turnEndTime 0 marks the enemy turn, which
	/// WaitForTeamCreated and InitField rely on after a reload. The queued order is: friendly
	/// captures, win check, enemy turn animation, surround captures or the night snapshot, loss
	/// check, growth, enemy moves, next turn.
	/// </summary>
	private void RequestEndTurnHandle(WWW www) {
		AddAndPlayPerformance(null);
		JsonData jsonResult = ConnectionController.DecodeAndMapJson(www.text);
		if(GameData.missionAction == null) {
			//因为点击回合后可能会立即触发已经结束任务
			//此时会重置任务数据，导致此处为空
			return;
		}
		GameData.missionAction.turnEndTime = 0;
		TriggerRefreshUIEvent();
		if(ConfigData.enemyQuickMove && DeploymentMapDragController.Instance.shouldUseLimitScale) {
			DeploymentMapDragController.Instance.ToHighView();
			// Inserts a 1.5 second pause after the camera zooms out, before the capture replay.
			AddAndPlayPerformance(1.5f, null);
		}
		SettleSpotCapture(Belong.friendly);
		AddAndPlayPerformance(PlaySpotTeamCapture);
		if(GameData.AnalysisMissionResult(jsonResult, true)) {
			NDebug.Log("梯队占领胜利");
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			return;
		}

		currentTurnBelong = Belong.enemy;
		AddAndPlayPerformance(TriggerPlayTurnAnimationEvent);
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
			SettleSpotCapture(Belong.enemy, true);
			AddAndPlayPerformance(PlaySpotSurroundCapture);
		} else if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			AnalysisSpotAndEnemy(jsonResult, true, true);
			AddAndPlayPerformance(PlaySpotSurroundCapture);
		}
		if(GameData.AnalysisMissionResult(jsonResult, false)) {
			NDebug.Log("合围占领失败");
			StatisticsController.Instance.MissionFailed(GameData.currentSelectedMissionInfo.MissionIdName, Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.合围占领失败_44));
			AddAndPlayPerformance(TriggerFinishMissionEvent);
			return;
		}

		// Only the enemy team ids are written here; AnalyzeGrowEnemy creates the objects for spots
		// that have an id but no team.
		if(jsonResult.Contains("grow_enemy")) {
			JsonData jsonData = jsonResult["grow_enemy"];
			for(int i = 0;i < jsonData.Count;i++) {
				int spotId = Convert.ToInt32((string)jsonData[i]["spot_id"]);
				int enemyTeamId = Convert.ToInt32((string)jsonData[i]["enemy_team_id"]);
				DeploymentSpotController spot = listSpot.Find(s => s.spotAction.spotInfo.id == spotId);
				spot.spotAction.enemyTeamId = enemyTeamId;
			}
			AnalyzeGrowEnemy();
		}
		// Missing or malformed enemy_move data is swallowed by the catch, so the turn still
		// continues without any enemy move replay.
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Nomarl) {
			try {
				NDebug.Log("endturn: " + jsonResult.ToJson());
				JsonData enemyMove = jsonResult["enemy_move"];
				JsonData defaultInfoData = enemyMove["info"];
				for(int i = 0;i < defaultInfoData.Count;i++) {
					EnemyMoveRecord enemyMoveRecord;
					enemyMoveRecord.teamId = 0;
					enemyMoveRecord.from = GameData.listSpotAction.Find(sa => sa.spotInfo.id == Convert.ToInt32((string)defaultInfoData[i]["from_spot_id"]));
					enemyMoveRecord.to = GameData.listSpotAction.Find(sa => sa.spotInfo.id == Convert.ToInt32((string)defaultInfoData[i]["to_spot_id"]));
					GameData.missionAction.queueEnemyMove.Enqueue(enemyMoveRecord);
				}
				AddAndPlayPerformance(PlayEnemyMove);
			} catch {
				//因为参数敌人数据不会影响继续游戏，所有只做一次对数据校对
			}
		}
		AddAndPlayPerformance(TriggerStartTurnEvent);
		ViewSummary();
	}

	/// <summary>
	/// Spots are sorted by y and then by x, lowest first, so reinforcements appear in a fixed
	/// sweep. growCount marks the first step of the pass.
	/// </summary>
	private void AnalyzeGrowEnemy() {
		growEnemySpot = new List<DeploymentSpotController>(listSpot.FindAll(s => s.currentTeam == null && s.spotAction.enemyTeamId != 0));
		growEnemySpot.Sort(delegate(DeploymentSpotController left, DeploymentSpotController right) {
			if(left.transform.localPosition.y < right.transform.localPosition.y) {
				return -1;
			} else if(left.transform.localPosition.y > right.transform.localPosition.y) {
				return 1;
			}else if(left.transform.localPosition.x < right.transform.localPosition.x) {
				return -1;
			} else if(left.transform.localPosition.x > right.transform.localPosition.x) {
				return 1;
			}
			return 0;
		});
		growCount = growEnemySpot.Count;
		NDebug.Log("增加敌人镜头");
		AddAndPlayPerformance(GrowEnemy);
	}

	/// <summary>
	/// Creates one team per call and reschedules itself with Invoke, after 0.6s with quick moves on
	/// or 1.3s otherwise. With three spots, the first call spans the first and last spot, the
	/// second call leaves the camera alone, and the third call centres on the last one. When the
	/// list is empty, the performance queue advances.
	/// </summary>
	private void GrowEnemy() {
		if(ConfigData.enemyQuickMove && DeploymentMapDragController.Instance.shouldUseLimitScale) {
			if(growEnemySpot.Count > 1 && growEnemySpot.Count == growCount) {
				DeploymentMapDragController.Instance.ToHighView(growEnemySpot[0].transform.localPosition, growEnemySpot[growEnemySpot.Count - 1].transform.localPosition);
			} else if(growEnemySpot.Count == 1) {
				DeploymentMapDragController.Instance.ToHighView(growEnemySpot[0].transform.localPosition);
			}
		}
		if(growEnemySpot.Count > 0) {
			DeploymentSpotController spot = growEnemySpot[0];
			growEnemySpot.Remove(spot);
			if(ConfigData.enemyQuickMove && DeploymentMapDragController.Instance.shouldUseLimitScale) {
				Invoke("GrowEnemy", 0.6f);
			} else {
				TriggerMoveCameraEvent(spot.transform.localPosition);
				Invoke("GrowEnemy", 1.3f);
			}

			CreateTeam(spot, spot.spotAction.enemyTeamId, Belong.enemy, true);
			// Announces stronger reinforcements when the created team's TurnLevelCorrect is
			// positive.
			if(spot.currentTeam != null && ((DeploymentEnemyTeamController)spot.currentTeam).enemyTeamInfo.TurnLevelCorrect > 0) {
				TriggerRefreshBattleMessageEvent(Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.有更强大的敌人进行增援_47), false);
			}
		} else {
			AddAndPlayPerformance(null);
		}
	}

	/// <summary>
	/// Enqueues a step that waits delayTime seconds and then advances the queue. The optional
	/// handler runs after the next step has already been started.
	/// </summary>
	public void AddAndPlayPerformance(float delayTime, Action handler = null) {
		AddAndPlayPerformance(delegate () {
			StartCoroutine(wait(delayTime, handler));
		});
	}

	IEnumerator wait(float time, Action handler = null) {
		NDebug.Log("播放等待" + time);
		yield return new WaitForSeconds(time);
		AddAndPlayPerformance(null);
		if(handler != null) {
			handler();
		}
	}

	/// <summary>
	/// For example, with an idle queue, adding A runs A at once. Adding B while A runs only queues
	/// B. When A calls AddAndPlayPerformance(null), B runs. Once the queue empties, the above panel
	/// is switched off. GameData.missionAction must exist for any call.
	/// </summary>
	public void AddAndPlayPerformance(Action handler) {
		if(handler != null) {
			NDebug.Log("ADD:" + handler.Method.Name);
			GameData.missionAction.queuePerformanceHandler.Enqueue(handler);
			if(isPlayingPerformance) {
				return;
			}
		} else {
			isPlayingPerformance = false;
		}
		if(GameData.missionAction.queuePerformanceHandler.Count == 0) {
			TriggerSwitchAbovePanelEvent(false);
			return;
		}
		isPlayingPerformance = true;
		TriggerSwitchAbovePanelEvent(true);
		Action action = GameData.missionAction.queuePerformanceHandler.Dequeue();
		NDebug.Log("Invoke:" + action.Method.Name);
		action();
	}

	/// <summary>
	/// Removes enemy objects on hidden spots whose spot id is absent from the last static snapshot.
	/// A team id mismatch is only logged. enemyTeams keeps the destroyed reference, which is why
	/// NextViewSummary tests each enemy before using it.
	/// </summary>
	public void DeleteUnUseEnemys() {
		foreach(DeploymentSpotController spot in listSpot) {
			if(spot.currentTeam && spot.currentTeam.belong == Belong.enemy && !spot.show) {
				if(!(enemyTemp.ContainsKey(spot.spotInfo.id))) {
					NDebug.Log("清除点" + spot.spotInfo.id + "敌人" + spot.currentTeam.teamId);
					spot.spotAction.enemyTeamId = 0;
					DestroyImmediate(spot.currentTeam.gameObject);
				} else if(enemyTemp[spot.spotInfo.id] != spot.currentTeam.teamId) {
					NDebug.LogError("当前点" + spot.spotInfo.id+"TeamID不一致！");
				}
			}
		}
	}

	public void NightGrowEnemy() {

	}

	#region 夜战 数据解析
	/// <summary>
	/// With playSpotAnim, spotTemp is rebuilt from night_spots, changes are written to both
	/// GameData and the controllers, and the changes are queued as surround records or applied at
	/// once. Without it, changes are applied silently and merged into spotTemp. Callers that also
	/// queue PlaySpotSurroundCapture get a second replay step that finds an empty queue and only
	/// refocuses and advances.
	/// </summary>
	public void AnalysisSpotAndEnemy(JsonData data, bool playSpotAnim, bool playEnemyMove) {
		if(playSpotAnim) {
			try {
				spotTemp.Clear();
				JsonData jsonNightSpots = data["night_spots"];
				for(int i = 0;i < jsonNightSpots.Count;i++) {
					int spotid = Convert.ToInt32((string)jsonNightSpots[i]["spot_id"]);
					Belong belong = (Belong)Convert.ToInt32((string)jsonNightSpots[i]["belong"]);
					spotTemp.Add(spotid, belong);
				}
				foreach(int spotid in spotTemp.Keys) {
					DeploymentSpotController spotcontroller = listSpot.Find(sp => sp.spotAction.spotInfo.id == spotid);
					if(spotcontroller) {
						if(spotcontroller.spotAction.belong != spotTemp[spotid]) {
							NDebug.Log("无队伍变色" + spotid+"接受数据"+ spotTemp[spotid]+"之前"+ spotcontroller.spotAction.belong);
							GameData.listSpotAction.Find(sa => sa.spotInfo.id == spotid).belong = spotTemp[spotid];
							spotcontroller.spotAction.belong = spotTemp[spotid];
							spotcontroller.belong = spotTemp[spotid];
							if(ConfigData.showDetialCaptureInfo) {
								SpotCaptureRecord spotCaptureRecord = new SpotCaptureRecord();
								spotCaptureRecord.spotAction = spotcontroller.spotAction;
								spotCaptureRecord.toBelong = spotTemp[spotid];
								if(spotCaptureRecord.toBelong == Belong.enemy) {
									// For a spot taken by the enemy that is visible or holds a
									// friendly team, the text says "surrounded" when no enemy team
									// sits on it and "occupied" when one does. Hidden spots always
									// get the "occupied" text.
									if(spotcontroller.Show || spotcontroller.spotAction.friendlyTeamId != 0) {
										if(spotcontroller.spotAction.enemyTeamId == 0) {
											spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被敌方包围占领_48);
										} else {
											spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被敌方占领_36) + "！";
										}
									} else {
										spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被敌方占领_36) + "！";
									}
								} else if(spotCaptureRecord.toBelong == Belong.friendly) {
									spotCaptureRecord.text = Data.GetLang(LanguageConfig.ELANS_TYPE_BATTLE.被己方包围占领_49);
								}
								NDebug.Log("添加变色动画" + spotid+"归属"+ spotCaptureRecord.toBelong);
								ListOfQueue.Enqueue(GameData.missionAction.queueSpotSurroundCapture, spotCaptureRecord);
							} else {
								spotcontroller.UpdateColor();
								if(spotcontroller.currentTeam != null && spotcontroller.currentTeam is DeploymentEnemyTeamController) {
									spotcontroller.currentTeam.ChangeCurrentSpotAction(spotcontroller.spotAction.belong);
								}
							}
						}
					} else {
						NDebug.LogError("服务器返回SpotID数据有误");
					}
				}
				GameData.missionAction.queueSpotSurroundCapture.Sort(delegate (SpotCaptureRecord left, SpotCaptureRecord right) {
					if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y > listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
						return 1;
					else if(listSpot.Find(j => j.spotAction == left.spotAction).transform.localPosition.y  < listSpot.Find(j => j.spotAction == right.spotAction).transform.localPosition.y)
						return -1;
					return 0;
				});
				AddAndPlayPerformance(PlaySpotSurroundCapture);
			} catch(Exception e) {
				NDebug.LogError("Spot动态数据解析失败" + e.Message);
			}
		} else {
			try {
				JsonData jsonNightSpots = data["night_spots"];
				for(int i = 0;i < jsonNightSpots.Count;i++) {
					int spotid = Convert.ToInt32((string)jsonNightSpots[i]["spot_id"]);
					Belong belong = (Belong)Convert.ToInt32((string)jsonNightSpots[i]["belong"]);
					if(!(spotTemp.ContainsKey(spotid))) {
						spotTemp.Add(spotid, belong);
					}else {
						spotTemp[spotid] = belong;
					}
					DeploymentSpotController spotcontroller = listSpot.Find(sp => sp.spotAction.spotInfo.id == spotid);
					if(spotcontroller) {
						if(spotcontroller.spotAction.belong != belong) {
							NDebug.Log("变更归属信息" + spotid+"-"+ belong);
							spotcontroller.spotAction.belong = belong;
							spotcontroller.belong = belong;
							spotcontroller.UpdateColor();
						}
					} else {
						NDebug.LogError("spotid" + spotid + "不在listSpot里");
					}
				}
			} catch(Exception e) {
				NDebug.LogError("Spot数据解析失败" + e.Message);
			}
		}
		// For each enemy record, the origin spot is reconciled first. A visible empty spot only
		// records the team id; a hidden empty spot gets a team object; a different team is
		// replaced. A move is queued only when from differs from to. Growth is queued ahead of the
		// enemy move replay.
		if(playEnemyMove) {
			try {
				JsonData jsonNightEnemy = data["night_enemy"];
				List<int> listMoveSpotId = new List<int>();
				for(int i = 0;i < jsonNightEnemy.Count;i++) {
					int teamid = Convert.ToInt32((string)jsonNightEnemy[i]["enemy_team_id"]);
					int fromSpotID = Convert.ToInt32((string)jsonNightEnemy[i]["from_spot"]);
					int toSpotID = Convert.ToInt32((string)jsonNightEnemy[i]["to_spot"]);
					//设置敌人数据
					DeploymentSpotController fromSpotController = listSpot.Find(sp => sp.spotInfo.id == fromSpotID);
					if(fromSpotController.Show && fromSpotController.currentTeam == null) {
						//历史正在显示，移动后未显示并且地图中没有创建敌人
						NDebug.Log("视野内动态设置敌人" + fromSpotController.spotInfo.id + "TeamID" + teamid);
						fromSpotController.spotAction.enemyTeamId = teamid;
					} else if(!fromSpotController.Show && fromSpotController.currentTeam == null) {
						//	历史未显示，移动后未显示并且地图中没有创建敌人
						NDebug.Log("视野外动态设置敌人" + fromSpotController.spotInfo.id + "TeamID" + teamid);
						CreateTeam(fromSpotController, teamid, Belong.enemy);
					} else if(fromSpotController.currentTeam != null && fromSpotController.spotAction.enemyTeamId != teamid) {
						NDebug.LogWaring(fromSpotID + "该Spot的TeamID与本次接收TeamID不一致存在" + fromSpotController.spotAction.enemyTeamId + "接收" + teamid);
						// The old team's GameObject, model included, is removed before the new
						// team is created.
						DestroyImmediate(fromSpotController.currentTeam.gameObject);
						CreateTeam(fromSpotController, teamid, Belong.enemy);
						fromSpotController.spotAction.enemyTeamId = teamid;
					}
					//设置移动数据
					//当from不等于to时候播放移动动画
					if(fromSpotID != toSpotID) {
						EnemyMoveRecord enemyMoveRecord;
						enemyMoveRecord.from = GameData.listSpotAction.Find(sa => sa.spotInfo.id == fromSpotID);
						enemyMoveRecord.to = GameData.listSpotAction.Find(sa => sa.spotInfo.id == toSpotID);
						enemyMoveRecord.teamId = teamid;
						NDebug.Log("移动敌人数据enemy_team_id" + enemyMoveRecord.teamId+"from_spot"+fromSpotID+"to_spot"+toSpotID);
						GameData.missionAction.queueEnemyMove.Enqueue(enemyMoveRecord);
					}
				}
				AnalyzeGrowEnemy();
				AddAndPlayPerformance(PlayEnemyMove);
			} catch(Exception e) {
				NDebug.LogError("敌人动态移动数据解析失败" + e.Message);
			}
		} else {
			//次数只要设置from数据即可
			try {
				enemyTemp.Clear();
				JsonData jsonNightEnemy = data["night_enemy"];
				for(int i = 0;i < jsonNightEnemy.Count;i++) {
					int fromSpot = Convert.ToInt32((string)jsonNightEnemy[i]["from_spot"]);
					int toSpot = Convert.ToInt32((string)jsonNightEnemy[i]["to_spot"]);
					int teamid = Convert.ToInt32((string)jsonNightEnemy[i]["enemy_team_id"]);
					if(fromSpot != toSpot) {
						NDebug.LogError("当前设置下，不应该移动敌人");
						NDebug.LogError("teamID" + teamid + "fromSpot" + fromSpot + "toSpot" + toSpot);
						continue;
					}
					if(!enemyTemp.ContainsKey(fromSpot)) {
						enemyTemp.Add(fromSpot, teamid);
					}
					NDebug.Log("接收到敌人数据teamID" + teamid+"位置信息"+ fromSpot);
					DeploymentSpotController spot = listSpot.Find(sp => sp.spotInfo.id == fromSpot);
					if(spot.spotAction.enemyTeamId == 0) {
						NDebug.Log("新建敌人" + spot.spotInfo.id+"TeamID" +teamid);
						//判断是新创建的敌人
						//对于历史上由于移动离开显示区域，但没有被摧毁的将不做模型删除处理,对这些敌人进行排除
						if(spot.currentTeam != null && spot.currentTeam is DeploymentEnemyTeamController) {
							DestroyImmediate(spot.currentTeam.gameObject);
						}
						CreateTeam(spot, teamid, Belong.enemy);
						spot.spotAction.enemyTeamId = teamid;
					} else if(spot.spotAction.enemyTeamId != teamid) {
						//对于团队列表中两个矛盾的，进行模型刷新处理，而数据已经在之前处理过了
						NDebug.Log("替换敌人" + spot.spotAction.enemyTeamId + "TeamID" + teamid);
						if(spot.currentTeam != null && spot.currentTeam is DeploymentEnemyTeamController) {
							DestroyImmediate(spot.currentTeam.gameObject);
							CreateTeam(spot, teamid, Belong.enemy);
							spot.spotAction.enemyTeamId = teamid;
						}
					}
				}
			} catch(Exception e) {
				NDebug.LogError("敌人静态位置数据解析失败" + e.Message);
			}
		}
	}
	#endregion

	public void OnApplicationQuit() { }

	#region UI阴影
	/// <summary>
	/// Only night maps compute visibility. It runs one frame later, so that teams created during
	/// this frame are counted.
	/// </summary>
	public void ViewSummary() {
		if(GameData.currentSelectedMissionInfo.specialType == MapSpecialType.Night) {
			StartCoroutine(NextViewSummary());
		}
	}

	/// <summary>
	/// A spot is lit when a friendly radar covers it or it neighbours a spot whose team has a
	/// handgun; neighbours of neighbours are added too when night_hand_gun_range is 2. Spots are
	/// shown only at night and only when lit. Enemy HP and effects follow their spot's Show flag,
	/// and friendly teams follow isNight.
	/// </summary>
	IEnumerator NextViewSummary() {
		yield return 0;
		NDebug.Log("视野统计");
		lightenSpots.Clear();
		foreach(DeploymentSpotController item in dengtaSpot) {
			if(item.belong == Belong.friendly) {
				NDebug.Log("雷达点" + item.name + "影响点数" + dengtaBesidesSpots[item.name].Count);
				foreach(DeploymentSpotController spot in dengtaBesidesSpots[item.name]) {
					if(!(lightenSpots.Contains(spot))) {
						lightenSpots.Add(spot);
						NDebug.Log("雷达影响点" + spot.name);
					}
				}
			}
		}
		foreach(DeploymentSpotController spot in listSpot) {
			if(spot.TeamHasHandgun()) {
				foreach(DeploymentSpotController route in spot.maplistRoute) {
					if(!(lightenSpots.Contains(route))) {
						lightenSpots.Add(route);
						NDebug.Log("手枪影响点" + route.name);
					}
					if (Data.dictionaryIntParamter.ContainsKey("night_hand_gun_range") && Data.dictionaryIntParamter["night_hand_gun_range"] == 2) {
						foreach (DeploymentSpotController child in route.maplistRoute) {
							if (!lightenSpots.Contains(child)) {
								lightenSpots.Add(child);
								NDebug.Log("手枪影响点" + child.name);
							}
						}
					}
				}
			}
		}
		foreach(DeploymentSpotController spot in listSpot) {
			if(isNight) {
				if(lightenSpots.Contains(spot)) {
					spot.Show = true;
				} else {
					spot.Show = false;
				}
			} else {
				spot.Show = false;
			}
		}
		foreach(DeploymentEnemyTeamController enemy in enemyTeams) {
			if(enemy) {

				enemy.SwitchTime(isNight);
				enemy.ShowBlood(enemy.currentSpot.Show, 0.5f, 0);
				enemy.ShowSpecialEffect(enemy.currentSpot.Show);
			}
		}
		foreach(DeploymentFriendlyTeamController team in playerTeams) {
			if(team) {
				team.Show = isNight;
			}
		}
	}
	#endregion

	#region 隔壁玩法
	/// <summary>
	/// A spot allows deployment only when it is friendly and is an HQ, a DTA or an active TimeDTA.
	/// The controller overload reads the type from the controller but the active flag from
	/// spotAction, so a TimeDTA needs a spotAction.
	/// </summary>
	public static bool CanDeploy(DeploymentSpotController spot) {
		if(spot.belong != Belong.friendly) {
			return false;
		}
		if(spot.type == SpotType.headQuarter || spot.type == SpotType.DTA || (spot.type == SpotType.TimeDTA && spot.spotAction.active)) {
			return true;
		}
		return false;
	}

	public static bool CanDeploy(SpotAction spotAction) {
		if(spotAction.belong != Belong.friendly) {
			return false;
		}
		if(spotAction.spotInfo.type == SpotType.headQuarter || spotAction.spotInfo.type == SpotType.DTA || (spotAction.spotInfo.type == SpotType.TimeDTA && spotAction.active)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// A limited supply spot that still has supply and holds a team qualifies whoever owns it. Any
	/// other spot needs friendly ownership, a team, and a deployable type.
	/// </summary>
	public static bool CanSupply(DeploymentSpotController spot) {
		if(spot.type == SpotType.LimitedSupply && spot.spotAction.limitCanSupply && spot.spotAction.friendlyTeamId != 0) {
			return true;
		}
		if(spot.belong != Belong.friendly || spot.spotAction.friendlyTeamId == 0) {
			return false;
		}
		if(spot.type == SpotType.headQuarter || spot.type == SpotType.DTA || (spot.type == SpotType.TimeDTA && spot.spotAction.active)) {
			return true;
		}
		return false;
	}

	public static bool CanSupply(SpotAction spotAction) {
		if(spotAction.spotInfo.type == SpotType.LimitedSupply && spotAction.limitCanSupply && spotAction.friendlyTeamId != 0) {
			return true;
		}
		if(spotAction.belong != Belong.friendly || spotAction.friendlyTeamId == 0) {
			return false;
		}
		if(spotAction.spotInfo.type == SpotType.headQuarter || spotAction.spotInfo.type == SpotType.DTA || (spotAction.spotInfo.type == SpotType.TimeDTA && spotAction.active)) {
			return true;
		}
		return false;
	}

	/// <summary>
	/// Applies only to special-ops campaigns. Outside the window set by
	/// SpecialOPSController.startTime and endTime, it shows a message and returns true so the
	/// caller stops. Closing the message aborts the running mission, or returns home when none is
	/// running.
	/// </summary>
	public bool CheckExpirationTime() {
		if (SpecialOPSController.ContainCampaigns.Contains(GameData.currentSelectedMissionInfo.campaign)) {
			string errorStr = "";
			if (GameData.GetCurrentTimeStamp() > SpecialOPSController.endTime) {
				errorStr = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.当前活动已过期_45);
			} else if (GameData.GetCurrentTimeStamp() < SpecialOPSController.startTime) {
				errorStr = Data.GetLang(LanguageConfig.ELANS_TYPE_DEPLOYMENT.活动还未开始_46);
			} else {
				return false;
			}
			CommonController.MessageBox(errorStr, delegate {
				if (GameData.missionAction != null) {
					RequestAbortMission();
				} else {
					CommonController.GotoScene("Home");
				}
			}, null, 0, 0, false, "MessageBox");
			return true;
		}
		return false;
	}
	#endregion
}
