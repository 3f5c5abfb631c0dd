/*
 * Builds the defense-trial team selection screen. On creation it attaches itself under the scene
 * canvas and slides its two panels in. A caller must then run InitData, which fills the team
 * toggles, wave counters, enemy types and reward icons from GameData.defenseTrialAction and
 * GameData.listDefenseTrialInfo. The team chosen through SetToggleStateByTeamId is stored in
 * selectedTeamId and sent with start requests. Next and Exit branch on whether nextTrialId equals
 * startTrialId. Server replies either cover this screen and open the loading screen, or open the
 * result screen and close this one.
 */
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using DG.Tweening;
using System;

public class BattleUIDefenseTrialTeamSelectionController : _tBaseUIInstanceDynamic<BattleUIDefenseTrialTeamSelectionController>
{
	#region 变量/引用

	/// <summary>
	/// Maps each shown team id to its toggle label. It is built in InitData, so
	/// SetToggleStateByTeamId must not run before InitData has run.
	/// </summary>
	private Dictionary<int, BattleUIDefenseTrialTeamLabelController> dictTeamLabels;
	/// <summary>
	/// Team id sent with both the mission-start and battle-start requests; it holds whatever id
	/// SetToggleStateByTeamId last received.
	/// </summary>
	private int selectedTeamId;

	#endregion


	#region UI元素

	/// <summary>
	/// Every UI property here calls uiHolder.GetUIElement on each access, with a path relative to
	/// this prefab's root.
	/// </summary>
	private RectTransform transformLeftTop		{ get { return uiHolder.GetUIElement<RectTransform>("LeftTop"); } }
	private RectTransform transformRightBottom	{ get { return uiHolder.GetUIElement<RectTransform>("RightBottom"); } }

	#endregion

	private Text textTopWave			{ get { return uiHolder.GetUIElement<Text>("RightBottom/textTopWave"); } }

	private Text textCurrentWave		{ get { return uiHolder.GetUIElement<Text>("RightBottom/textWave1"); } }
	private Text textNextWave			{ get { return uiHolder.GetUIElement<Text>("RightBottom/textWave2"); } }
	private Text textNextCheckPoint		{ get { return uiHolder.GetUIElement<Text>("RightBottom/textNextCheckPoint"); } }

	private Button btnExit				{ get { return uiHolder.GetUIElement<Button>("RightBottom/btnExit"); } }
	private Button btnNext				{ get { return uiHolder.GetUIElement<Button>("RightBottom/btnNext"); } }
	private Button btnReturn				{ get { return uiHolder.GetUIElement<Button>("RightBottom/btnReturn"); } }

	private Transform transRewardItemParent	{ get { return uiHolder.GetUIElement<Transform>("RightBottom/Reward/scrollView/itemParent"); } }

	public GameObject gobjEmptyGunTemplate		{ get { return uiHolder.GetUIElement<GameObject>("LeftTop/EmptyGun"); } }
	public GameObject gobjStragglerTemplate		{ get { return uiHolder.GetUIElement<GameObject>("LeftTop/Straggler"); } }

	private BattleUIDefenseTrialTeamLabelController GetTeamLabelByIndex( int index )
	{
		return uiHolder.GetUIElement<BattleUIDefenseTrialTeamLabelController>( string.Format("LeftTop/TeamToggle{0}", index) );
	}

	private GameObject gobjDayType		{ get { return uiHolder.GetUIElement<GameObject>("RightBottom/dayType"); } }
	private GameObject gobjNightType	{ get { return uiHolder.GetUIElement<GameObject>("RightBottom/nightType"); } }
	private Text textEnemyType			{ get { return uiHolder.GetUIElement<Text>("RightBottom/textEnemyType"); } }

	private GameObject gobjRibbon		{ get { return uiHolder.GetUIElement<GameObject>("RightBottom/Static/Ribbon"); } }
	private GameObject gobjReward		{ get { return uiHolder.GetUIElement<GameObject>("RightBottom/Reward"); } }
	private GameObject gobjCover		{ get { return uiHolder.GetUIElement<GameObject>("Cover"); } }

	public static void Open() 
	{
		Open ("UGUIPrefabs/Battle/DefenseTrialTeamSelection");
	}


	protected override void InitUIElements()
	{
		InitExTextElement();
		// Passing false keeps the prefab's local layout, so its anchored positions are measured
		// inside the object named "Canvas".
		transform.SetParent(GameObject.Find("Canvas").transform, false);

		// The handlers are named by string here, so renaming OnClickExit or OnClickNext means
		// changing these strings too; Exit and Return share one handler.
		btnExit.onClick.AddListener(RegisterDelegate("OnClickExit").Delegate_Void);
		btnNext.onClick.AddListener(RegisterDelegate("OnClickNext").Delegate_Void);
		btnReturn.onClick.AddListener(RegisterDelegate("OnClickExit").Delegate_Void);

		EnterTween();
	}

	private void EnterTween()
	{
		// From() tweens from the given X back to the current anchored X. The left panel slides in
		// from -1500 over 1 s after a 0.5 s delay; the right panel slides in from 1500 at once.
		transformLeftTop.DOAnchorPosX(-1500, 1).From().SetDelay(0.5f).Play();
		transformRightBottom.DOAnchorPosX(1500, 1).From().Play();
	}

	/// <summary>
	/// A defaultTeamId of 0 means select the first team in teamIds.
	/// </summary>
	public void InitData( int defaultTeamId = 0 )
	{
		dictTeamLabels = new Dictionary<int, BattleUIDefenseTrialTeamLabelController>();

		// There are four toggle slots. Slots past teamIds.Length are hidden and left out of
		// dictTeamLabels; with two teams, TeamToggle2 and TeamToggle3 are hidden.
		for(int index = 0; index < 4; index++ )
		{
			if( index >= GameData.defenseTrialAction.teamIds.Length )
			{
				GetTeamLabelByIndex(index).gameObject.SetActive(false);
			}
			else
			{
				// The last argument is true while currentTrialId < startTrialId, the same test
				// used below for the not-started layout.
				GetTeamLabelByIndex(index).InitData(index, GameData.defenseTrialAction.teamIds[index], GameData.defenseTrialAction.currentTrialId < GameData.defenseTrialAction.startTrialId);
				// Keyed by team id, not slot; Dictionary.Add throws if the same team id appears
				// twice.
				dictTeamLabels.Add( GameData.defenseTrialAction.teamIds[index], GetTeamLabelByIndex(index) );
			}
		}

		if( defaultTeamId == 0 )
		{
			// Reads teamIds[0], so this path needs at least one team.
			defaultTeamId = GameData.defenseTrialAction.teamIds[0];
		}

		SetToggleStateByTeamId(defaultTeamId);

		textTopWave.text = string.Format (Data.GetLang (LanguageConfig.ELANS_TYPE_BATTLE.最高纪录_34) + "{0}" + Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.波_184), GameData.defenseTrialAction.topTrialId);

		textCurrentWave.text = GameData.defenseTrialAction.currentTrialId.ToString();
		textNextWave.text = GameData.defenseTrialAction.nextTrialId.ToString();

		// Counts the waves left to the next checkpoint and adds 10 until the result is positive.
		// With current 23 and a returned checkpoint of 20, -3 becomes 7.
		int nextCheckpoint = Data.GetDefenseTrialNextCheckPoint(GameData.defenseTrialAction.currentTrialId) - GameData.defenseTrialAction.currentTrialId;
		while(nextCheckpoint <= 0) nextCheckpoint += 10;

		textNextCheckPoint.text = string.Format (Data.GetLang (LanguageConfig.ELANS_TYPE_BATTLE.距离下一检查点还有_35) + "{0}" + Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.波_184), nextCheckpoint);

		// nextTrial is null when nextTrialId has no table entry; then both day and night markers
		// are hidden and the enemy text is emptied.
		DefenseTrialInfo nextTrial = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.nextTrialId);

		gobjDayType.SetActive(nextTrial != null && nextTrial.isNight == false);
		gobjNightType.SetActive(nextTrial != null && nextTrial.isNight == true);

		if (nextTrial == null)
		{
			textEnemyType.text = string.Empty;
		}
		else
		{
			textEnemyType.text = GetEnemyTypeString(nextTrial.enemyType);
		}

		// 演习还未开始
		if (GameData.defenseTrialAction.currentTrialId < GameData.defenseTrialAction.startTrialId)
		{
			gobjReward.SetActive(false);
			btnExit.gameObject.SetActive(false);
			btnReturn.gameObject.SetActive(true);
		}
		else
		{
			gobjReward.SetActive(true);
			btnExit.gameObject.SetActive(true);
			btnReturn.gameObject.SetActive(false);

			// The ribbon is shown when the current wave itself is a checkpoint.
			if (GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId).isCheckPoint)
			{
				gobjRibbon.SetActive(true);
			}

			// Reward icons are listed in this order: a voucher package first, if the current trial
			// has rewardVoucher > 0, then the reward package of each checkpoint from startTrialId
			// through currentTrialId. The loop stops at the first id missing from the table.
			List<Package> listPackage = new List<Package>();
			DefenseTrialInfo currentDefenseTrial = GameData.listDefenseTrialInfo.GetDataById(GameData.defenseTrialAction.currentTrialId);
			if (currentDefenseTrial != null && currentDefenseTrial.rewardVoucher > 0)
			{
				// The item is built from a two-string array whose second element is the voucher
				// amount.
				ItemPackage item = new ItemPackage(new string[] { "44", currentDefenseTrial.rewardVoucher.ToString() });
				Package package = new Package();
				package.listItemPackage.Add(item);

				listPackage.Add(package);
			}

			for (int trialId = GameData.defenseTrialAction.startTrialId; trialId <= GameData.defenseTrialAction.currentTrialId; trialId++)
			{
				var data = GameData.listDefenseTrialInfo.GetDataById(trialId);
				if (data == null)
					break;

				if (data.isCheckPoint)
				{
					listPackage.Add(data.rewardPackage);
				}
			}

			for (int i = 0, max = listPackage.Count; i < max; i++)
			{
				// GetIconBuilder gets true only for the first icon. Each built icon is moved into
				// the scroll view with its local layout kept.
				listPackage[i].GetIconBuilder(i == 0).SetTipOrder(11).Build().transform.SetParent(transRewardItemParent, false);
			}
		}
	}

	/// <summary>
	/// Splits a comma-separated list of codes and skips parts that are not integers. A space is
	/// added after a name unless it is the last element. For example, "2,x,5" gives name(2) + " " +
	/// name(5).
	/// </summary>
	private string GetEnemyTypeString(string type)
	{
		StringBuilder sb = new StringBuilder();

		string[] arrType = type.Split(',');
		for (int index = 0; index < arrType.Length; index++ )
		{
			int t;
			if (int.TryParse(arrType[index], out t))
			{
				sb.Append(GetEnemyTypeName(t));
				if (index < arrType.Length - 1)
				{
					sb.Append(" ");
				}
			}
		}
		return sb.ToString();
	}

	/// <summary>
	/// Code 1 returns fixed red rich text, codes 2 to 10 each look up a language entry, and any
	/// other code returns a placeholder string.
	/// </summary>
	private string GetEnemyTypeName(int type)
	{
		switch(type)
		{
			case 1:
				return "<color=#ff0000>WARNING</color>";
			case 2:
				return Data.GetLang(10057);
			case 3:
				return Data.GetLang(10058);
			case 4:
				return Data.GetLang(10059);
			case 5:
				return Data.GetLang(10060);
			case 6:
				return Data.GetLang(10061);
			case 7:
				return Data.GetLang(10062);
			case 8:
				return Data.GetLang(10063);
			case 9:
				return Data.GetLang(10064);
			case 10:
				return Data.GetLang(10065);
			default:
				return "???? ????";
		}
	}

	/// <summary>
	/// Turns on only the label whose key matches. An unknown id turns every label off but is still
	/// stored as selectedTeamId.
	/// </summary>
	public void SetToggleStateByTeamId(int id)
	{
		foreach(var iter in dictTeamLabels)
		{
			iter.Value.SetState(iter.Key == id);
		}

		selectedTeamId = id;
	}


	private void OnClickExit()
	{
		CommonAudioController.PlayUI(AudioUI.UI_cancel);

		// When nextTrialId equals startTrialId, leaving just returns to mission selection and
		// clears the selected mission. Otherwise an abort request is sent, and its reply carries
		// listReward for the result screen.
		if( GameData.defenseTrialAction.nextTrialId == GameData.defenseTrialAction.startTrialId )
		{
			CommonController.GotoScene("MissionSelection", 2, 4);

			GameData.currentSelectedMissionInfo = null;
		}
		else
		{
			AbortDefenseTrialMission();
		}
	}

	private void OnClickNext()
	{
		CommonAudioController.PlayUI(AudioUI.UI_battle);

		if( GameData.defenseTrialAction.nextTrialId == GameData.defenseTrialAction.startTrialId )
		{
			// At the start, the player must accept a confirmation box before
			// StartDefenseTrialMission sends a mission-start request; later waves send a
			// battle-start request for selectedTeamId right away.
			CommonController.ConfirmBox(
				Data.GetLang( LanguageConfig.ELANS_TYPE_MISSIONSELECTION.即将进入防御演习并扣除_83 ),
				RegisterDelegate("StartDefenseTrialMission").Delegate_Void
			);
		}
		else
		{
			ConnectionController.CreateConnection<RequestDefenseTrialBattleStart>(
				new RequestDefenseTrialBattleStart(selectedTeamId),
				RequestDefenseTrialBattleStartHandler
			);
		}
	}

	private void StartDefenseTrialMission()
	{
		ConnectionController.CreateConnection<RequestDefenseTrialMissionStart>(
			new RequestDefenseTrialMissionStart(selectedTeamId),
			RequestDefenseTrialMissionStartHandler
		);
	}

	private void AbortDefenseTrialMission()
	{
		ConnectionController.CreateConnection<RequestDefenseTrialAbort>(
			new RequestDefenseTrialAbort(),
			RequestDefenseTrialAbortHandler
		);
	}

	/// <summary>
	/// Both start replies show gobjCover and open the loading screen for currentTrialId; this
	/// screen is not closed here.
	/// </summary>
	private void RequestDefenseTrialMissionStartHandler(RequestDefenseTrialMissionStart request)
	{
		gobjCover.SetActive(true);

		BattleUIDefenseTrialLoadingController.Open(GameData.defenseTrialAction.currentTrialId);
	}

	private void RequestDefenseTrialBattleStartHandler(RequestDefenseTrialBattleStart request)
	{
		gobjCover.SetActive(true);

		BattleUIDefenseTrialLoadingController.Open(GameData.defenseTrialAction.currentTrialId);
	}

	/// <summary>
	/// Open runs before Instance.SetReward so the result screen exists when the rewards are passed
	/// in; only then does this screen close.
	/// </summary>
	private void RequestDefenseTrialAbortHandler(RequestDefenseTrialAbort request)
	{
		BattleUIDefenseTrialResultController.Open();
		BattleUIDefenseTrialResultController.Instance.SetReward(request.listReward);

		Close();
	}
}
