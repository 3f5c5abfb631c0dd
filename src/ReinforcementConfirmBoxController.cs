/*
 * Shows a repair-cost confirmation dialog that works in two modes. Init(Gun) sets it up for one
 * gun during a mission: the cost is doubled when a spot action belongs to the gun's team, quick
 * repair is locked on, and confirming sends RequestMissionFix, whose handler deducts the cost and
 * one quick-repair item and restores the gun's life. Init(Action) sets it up for the base repair
 * screen: it sums costs over ReinforcementController's selected guns, takes the longest duration,
 * and OnClickOk invokes the callback it was given. Both paths first check mp and part against the
 * user's stock and offer a purchase package whose confirm retries the same handler. The
 * allGunRequire totals are also read by ReinforcementController after its own request succeeds.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using GF.Battle;
using UnityEngine.Events;

public class ReinforcementConfirmBoxController : _tBaseUIInstance<ReinforcementConfirmBoxController>
{
	#region Unity支持显示设置
	public Text textRequireMp;
	public Text textRequireMre;
	public Text textRequireAmmo;
	public Text textRequirePart;
	public Text textTime;
	
	/// <summary>
	/// Longest fix duration among the selected guns; in mission mode, the single gun's duration.
	/// </summary>
	public int allGunFixTime;
	/// <summary>
	/// Total mp and part cost, deducted locally only after the server accepts, here in
	/// MissionFixHandle or in ReinforcementController.RequestStartFixHandle.
	/// </summary>
	public int allGunRequireMp;
	public int allGunRequirePart;
	/// <summary>
	/// True means the repair finishes instantly using quick-repair items; RequestStartFix sends it
	/// as if_quick, 0 or 1.
	/// </summary>
	public bool isOpenQuicklyReinforcement = false;
	public Text textCostCountTips;

    /// <summary>
    /// These properties look up their element through uiHolder by path on every access and are not
    /// cached.
    /// </summary>
    public Text textQuickHint { get { return uiHolder.GetUIElement<Text>("background/TextQuickFixHint"); } }
    public Text textMedalHint { get { return uiHolder.GetUIElement<Text>("background/TextMedalHint"); } }
    public Text textDoubleCost { get { return uiHolder.GetUIElement<Text>("background/TextDoubleCost"); } }
    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("background/ButtonNo"); } }
    public GameObject OpenQuicklyReinforcement { get { return uiHolder.GetUIElement<GameObject>("background/QuicfFixOn"); } }
    public GameObject CloseQuicklyReinforcement { get { return uiHolder.GetUIElement<GameObject>("background/QuickFixOff"); } }
    #endregion

    /// <summary>
    /// Set only by Init(Gun) and used by the mission repair path.
    /// </summary>
    Gun gun;
	/// <summary>
	/// OnClickOk calls this once resources suffice: OnClickMissionFix in mission mode, otherwise
	/// the caller's callback.
	/// </summary>
	Action RequestFix;

    protected override void InitUIElements()
    {
        
    }

    internal void Init(Gun gun)
    {
        this.gun = gun;
        bool spot = false;
        // A spot action owned by the gun's team doubles the cost: mp 30 and part 5 become totals
        // of 60 and 10, and the labels read "30x2" and "5x2".
        spot = GameData.listSpotAction.Exists(sa => sa.friendlyTeamId == gun.teamId);
        // The toggle is held in the quick state for a mission repair, so the player cannot switch
        // it off.
        CloseQuicklyReinforcement.GetComponent<Button>().interactable = false;
        OpenQuicklyReinforcement.SetActive(false);
        isOpenQuicklyReinforcement = true;

		allGunFixTime = gun.GetFixDuration();
		int mp, part;
		gun.GetFixInformation(out mp, out part);
		allGunRequireMp += mp * (spot ? 2 : 1);
		allGunRequirePart += part * (spot ? 2 : 1);
		// Time reads zero because a mission repair completes at once.
		textTime.text = "00:00:00";
		textRequireMp.text = mp.ToString() + (spot ? "x2" : string.Empty);
        textRequireAmmo.text = "0";
        textRequireMre.text = "0";
		textRequirePart.text = part.ToString() + (spot ? "x2" : string.Empty);

        textCostCountTips.text = Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.将会消耗个快速修复契约_11);
        textQuickHint.text = Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.紧急修复必须使用快修契_12);
		textDoubleCost.gameObject.SetActive(spot);
		// The medal hint appears only outside night missions when the team has a spot action;
		// RequestMissionFix then carries that spot's id.
		if (GameData.currentSelectedMissionInfo.missionType != MissionType.Night && GameData.listSpotAction.Exists(sa => sa.friendlyTeamId == gun.teamId))
		{
			textMedalHint.gameObject.SetActive(true);
		}
		RequestFix = OnClickMissionFix;
	}

	private void OnClickMissionFix()
	{
		// If mp or part falls short, this offers a package for the whole cost, and confirming
		// re-enters this method so every check runs again.
		if (allGunRequireMp > GameData.userInfo.mp || allGunRequirePart > GameData.userInfo.part)
		{
			OneClickBuyPackage bp = new OneClickBuyPackage(
				allGunRequireMp,
				0,
				0,
				allGunRequirePart
				);
			CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.没有足够的资源进行修复_13), OnClickMissionFix, bp);
		}
		else
		{
			// A single-gun repair needs one quick-repair item; without one, a gem purchase of one
			// item is offered and confirming retries.
			if (GameData.userInfo.quickReinforce < 1)
			{
				OneClickBuyPackage bp = new OneClickBuyPackage(
					GoodType.gemToItem,
					4,
					1,
					1,
					10);
				CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.指挥官您的快速修复契约_14), OnClickMissionFix, bp);
			}
			else
			{
				// 0 is sent when the team has no spot action.
				int medalId = 0;
				SpotAction sa = GameData.listSpotAction.Find(a => a.friendlyTeamId == gun.teamId);
				if (sa != null)
				{
					medalId = sa.spotInfo.id;
				}
				ConnectionController.CreateConnection(
					new RequestMissionFix(gun, medalId),
					this.MissionFixHanlde);
			}
		}
	}

	private void MissionFixHanlde(RequestMissionFix result)
	{
		// The local deductions mirror the totals computed in Init(Gun), including the spot
		// doubling, and happen only in the server callback.
		GameData.userInfo.mp -= allGunRequireMp;
		GameData.userInfo.part -= allGunRequirePart;
		GameData.userInfo.quickReinforce -= 1;
		gun.life = gun.maxLife;

		// This refreshes the gun's row, the team label, the resource bar and the deployment UI so
		// they show full life and the new stock.
		DeploymentTeamInfoController.Instance.
					listCharacterInfoController.
					Find(cic => cic.gun == gun).
					UpdateInfo();
		DeploymentTeamInfoController.Instance.RefreshLabel();
		CommonTopController.TriggerRefershResourceEvent();
		DeploymentController.TriggerRefreshUIEvent();
	}

	/// <summary>
	/// 初始化能够进行修复的确认框
	/// </summary>
	/// <param name="RequestFix"> 成功修复时的发送的发送请求 </param>
	public void Init(Action RequestFix)
	{
		// Listeners are cleared because SelectGun reuses the same dialog instance; without this,
		// every Init would add another cancel handler.
		btnReturn.onClick.RemoveAllListeners();
		btnReturn.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
		// Base-screen mode starts with quick repair off and the "on" button visible.
		isOpenQuicklyReinforcement = false;
		OpenQuicklyReinforcement.SetActive(true);
		CloseQuicklyReinforcement.SetActive(false);
		allGunFixTime = 0;
		allGunRequireMp = 0;
		allGunRequirePart = 0;
        int mp, part;
        // Costs add up across guns while time takes the maximum: guns needing 600 and 900 give
        // allGunFixTime 900.
        foreach (var g in _tBaseUIInstance<ReinforcementController>.
             Instance.listCurrentSelectFixGun)
		{
			if (g.GetFixDuration() > allGunFixTime)
			{
				allGunFixTime = g.GetFixDuration();
			}
			g.GetFixInformation(out mp, out part);
			allGunRequireMp += mp;
			allGunRequirePart += part;
		}
		textTime.text = GameData.FormatLongToTimeStr(allGunFixTime, true);
		textRequireMp.text = allGunRequireMp.ToString();
		textRequireAmmo.text = "0";
		textRequireMre.text = "0";
		textRequirePart.text = allGunRequirePart.ToString();
		this.RequestFix = RequestFix;
        // The count shown is the number of selected guns, matching one quick-repair item per gun
        // in OnClickOpenQuicklyReinforcement.
        textCostCountTips.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.将会消耗个快速修复契约_15), _tBaseUIInstance<ReinforcementController>.
            Instance.listCurrentSelectFixGun.Count);
	}

	/// <summary>
	/// 点击确定按键，执行返回 true。删除自身。 
	/// </summary>
	public void OnClickOk()
	{
		CommonAudioController.PlayUI(AudioUI.UI_OK);
		// The resource check runs before RequestFix; confirming the purchase calls OnClickOk
		// again.
		if (allGunRequireMp > GameData.userInfo.mp || allGunRequirePart > GameData.userInfo.part)
		{
			OneClickBuyPackage bp = new OneClickBuyPackage(
				allGunRequireMp,
				0,
				0,
				allGunRequirePart
				);
			CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.没有足够的资源进行修复_13), OnClickOk, bp);
		}
		else
		{
			// The dialog is hidden after sending, and the fix bar is shown again only if the
			// repair screen still exists.
			RequestFix();
			OnClickCancel();
			if (_tBaseUIInstance<ReinforcementController>.Instance)
				_tBaseUIInstance<ReinforcementController>.
				Instance.imageFixBar.gameObject.SetActive(true);
		}
	}

	/// <summary>
	/// 点击取消修复。
	/// </summary>
	public void OnClickCancel()
	{
		CommonAudioController.PlayUI(AudioUI.UI_cancel);
		gameObject.SetActive(false);
	}


	/// <summary>
	/// 点击开始快速修理
	/// </summary>
	public void OnClickOpenQuicklyReinforcement()
	{
		// Quick mode needs one item per selected gun. With 3 guns and 1 item in stock, buying 2 is
		// offered; after purchase the callback re-runs this method to turn quick mode on, then
		// confirms straight away through OnClickOk.
		if (GameData.userInfo.quickReinforce < _tBaseUIInstance<ReinforcementController>.Instance.listCurrentSelectFixGun.Count)
		{
			OneClickBuyPackage bp = new OneClickBuyPackage(
					GoodType.gemToItem,
					4,
					_tBaseUIInstance<ReinforcementController>.Instance.listCurrentSelectFixGun.Count - GameData.userInfo.quickReinforce,
					1,
					10);
			CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.指挥官您的快速修复契约_14), () =>
			{
				OnClickOpenQuicklyReinforcement();
				OnClickOk();
			}, bp);
		}
		else
		{
			CommonAudioController.PlayUI(AudioUI.UI_OK);
			isOpenQuicklyReinforcement = true;
			OpenQuicklyReinforcement.SetActive(false);
			CloseQuicklyReinforcement.SetActive(true);
		}
	}


	/// <summary>
	/// 点击结束快速修理
	/// </summary>
	public void OnClickCloseQuicklyReinforcement()
	{
		CommonAudioController.PlayUI(AudioUI.UI_cancel);
		// Turning quick mode off restores the "on" button so the normal timed repair is sent.
		isOpenQuicklyReinforcement = false;
		OpenQuicklyReinforcement.SetActive(true);
		CloseQuicklyReinforcement.SetActive(false);
	}

}
