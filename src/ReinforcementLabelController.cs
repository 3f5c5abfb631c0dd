/*
 * Drives one repair slot card. UpdateInfo redraws it as locked, empty or occupied, showing the
 * gun's level, life, portrait, rank colours and marks, and starts a one-second timer over the
 * slot's FixAction. When the timer passes startTime + duration, it asks the server to finish, and
 * FinishFixHandle clears the gun and redraws. OnClick opens the character list for an empty slot,
 * offers a quick repair for an occupied one, or offers to buy a locked slot, routing each action
 * through ReinforcementController.
 */
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using GF.Battle;

public class ReinforcementLabelController : CommonCharacterLabelControler
{

	/// <summary>
	/// 快速改造中
	/// </summary>
	public GameObject goReinforce;
	/// <summary>
	/// 未被选择状态。
	/// </summary>
	public GameObject goUnselected;
	/// <summary>
	/// 被锁住的状态
	/// </summary>
	public GameObject goLocked;
	/// <summary>
	/// 父节点的控制器，用于访问父节点的选择数据。
	/// </summary>
	private ReinforcementController parentController;
	/// <summary>
	/// 剩余维修时间
	/// </summary>
	public Text textRestTime;
	/// <summary>
	/// Found by slot id in UpdateInfo; UpdateTimer reads its startTime.
	/// </summary>
	public FixAction fixAction;
	/// <summary>
	/// 是否已经修复完成。其实可以由restTime取得，为了方便后面的判断就记录一下了。
	/// </summary>
	private bool isFixFinish;
	/// <summary>
	/// 维修槽ID
	/// </summary>
	public int id;
	/// <summary>
	/// 标定的总改造时间
	/// </summary>
	public int duration;
	/// <summary>
	/// 是否被锁上
	/// </summary>
	public bool isLocked;

    /// <summary>
    /// Cancelling first keeps repeated calls from stacking InvokeRepeating timers.
    /// </summary>
    public void UpdateInfo()
	{
		parentController = _tBaseUIInstance<ReinforcementController>.Instance;
		this.CancelInvoke();
		goLocked.SetActive(isLocked);
		goReinforce.SetActive(!isLocked);
		goUnselected.SetActive(!isLocked);
		if (isLocked)
			return;

		//清楚已经加载的图片
		if (picController != null)
		{
			Destroy(picController.gameObject);
			picController = null;
		}

		if (gun == null)
		{
			goNormal.SetActive(false);
			goEmpty.SetActive(true);
			return;
		}
		else
		{
			goNormal.SetActive(true);
			goEmpty.SetActive(false);
		}
		//获取角色的相关信息
		textName.text = gun.info.name;
		textLevel.text = gun.level.ToString();
		// Level 100 shows a full orange bar; otherwise the fill comes from experience.
		if (gun.level == 100)
		{
			barExp.fillAmount = 1;
			barExp.color = ColorData.orange;
			textLevel.color = ColorData.orange;
		}
		else
		{
			barExp.fillAmount = GameData.GetExpBarFillAmount(gun.experience, gun.level);
			barExp.color = ColorData.green;
			textLevel.color = Color.white;
		}

		//对维修槽进行处理
		textLIFE.text = "<color=#d3e05c>" + gun.life.ToString() + "</color>/" + gun.maxLife.ToString();
		imageLIFE.fillAmount = (float)gun.life / (float)gun.maxLife;
		// Above 20% life the bar is green, otherwise red: 50/250 gives exactly 0.2, which is red.
		if (imageLIFE.fillAmount > 0.2)
		{
			imageLIFE.color = ColorData.green;
		}
		else
		{
			imageLIFE.color = Color.red;
		}
		//调用通用方法读取立绘返回一个头像的对象的控制器，不过这里只能查看不能进行放大的相关操作。
		picController = CommonController.LoadSmallPic(gun, transformPicMask, new Vector2(0, 0), UpdateInfo);
		Data.SetTextGunType(gun.info.type, textType);
		// arrSpriteType is indexed by type minus 1, and the star strip is 27 per rank wide, so
		// rank 5 gives 135.
		imageType.sprite = arrSpriteType[(int)gun.info.type - 1];
		transformRank.sizeDelta = new Vector2(27 * gun.info.rank, 28);
		imageHighRankFrame.gameObject.SetActive(true);
		Color colorByRank = new Color();
		// Ranks 2 and 3 hide the high-rank frame, and ranks 4–6 use frames 0–2. Any other rank
		// keeps the frame visible with its previous sprite, and colorByRank stays new Color(), all
		// zero.
		switch (gun.info.rank)
		{
			case 2:
				imageHighRankFrame.gameObject.SetActive(false);
				colorByRank = Color.white;
				break;
			case 3:
				imageHighRankFrame.gameObject.SetActive(false);
				colorByRank = new Color32(111, 221, 203, 255);
				break;
			case 4:
				imageHighRankFrame.sprite = arrSpriteHighRankFrame[0];
				colorByRank = new Color32(210, 224, 92, 255);
				break;
			case 5:
				imageHighRankFrame.sprite = arrSpriteHighRankFrame[1];
				colorByRank = new Color32(255, 180, 0, 255);
				break;
			case 6:
				imageHighRankFrame.sprite = arrSpriteHighRankFrame[2];
				colorByRank = new Color32(255, 79, 0, 255);
				break;
		}
		imageNameFrame.color = colorByRank;
		imageType.color = colorByRank;
		imageNumber.gameObject.SetActive(true);

		// Number 1 hides the badge, and numbers 2–5 map to sprites 0–3.
		switch (gun.number)
		{
			case 1:
				imageNumber.gameObject.SetActive(false);
				break;
			case 2:
				imageNumber.sprite = arrSpriteNumber[0];
				break;
			case 3:
				imageNumber.sprite = arrSpriteNumber[1];
				break;
			case 4:
				imageNumber.sprite = arrSpriteNumber[2];
				break;
			case 5:
				imageNumber.sprite = arrSpriteNumber[3];
				break;
		}

		isFixFinish = false;
		duration = gun.GetFixDuration();
		fixAction = GameData.listFixAction.Find(fa => fa.slotId == id);

		//显示剩余时间
		InvokeRepeating("UpdateTimer", 0f, 1f);

		//设定是否显示标记
		if (showLove)
			showLove.gameObject.SetActive(false);
		if (showWedding)
			showWedding.gameObject.SetActive(false);
		// Soul bond takes priority over the love mark.
		if (gun.soulBond)
		{
			ShowWedding();
		}
		else if (gun.favor >= gun.currentMaxFavor)
		{
			ShowLove();
		}
	}

	/// <summary>
	/// 点击标签之后的操作。根据当前选择的角色进行下一步的操作。
	/// </summary>
	public void OnClick()
	{
		CommonAudioController.PlayUI(AudioUI.UI_selete);
		if (!isLocked)
		{
			//能够进行改造的情况
			if (gun == null)
			{
				//判断是否存在能够维修或者改造的角色
				if (!GameData.listGun.Exists(g => g.life < g.maxLife && g.status != GunStatus.fix))
				{
					CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.没有需要修复的角色_17));
					return;
				}
				parentController.currentSelectSlotId = id;
				CommonCharacterListController.Instance.CreateList(ListType.fix, parentController.gameObject);
				_tBaseUIInstance<ReinforcementController>.Instance.transform.localPosition = new Vector3(0, 10000, 0);
				_tBaseUIInstance<ReinforcementController>.Instance.imageFixBar.gameObject.SetActive(false);
			}
			else
			{
				//维修完成的话就不执行
				if (isFixFinish)
					return;

				// With no items, a gem package for one item is attached; both paths call QuickFix
				// for this slot.
				if (GameData.userInfo.quickReinforce == 0)
				{
					OneClickBuyPackage bp = new OneClickBuyPackage(
					GoodType.gemToItem,
					4,
					1,
					1,
					10);
					CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.使用该服务需支付快速修_18), InvokeParentQuickFix, bp);
				}
				else
				{
					CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.欢迎使用极速修复服务服_19), InvokeParentQuickFix);
				}
			}
		}
		else
		{
			// A locked slot offers an unlock purchase; on confirm, parent Init recomputes locks
			// from the new maxFixSlot.
			OneClickBuyPackage bp = new OneClickBuyPackage(MallGood.ConstructionType.maxFixSlot);
			CommonController.ConfirmBox(
				string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.指挥官是否花费钻石解锁_20), bp.costConstruction),
				() =>
				{
					parentController.Init();
					CommonTopController.TriggerRefershResourceEvent();
				}, bp);
		}
	}

	private void InvokeParentQuickFix()
	{
		parentController.QuickFix(id);
	}

	/// <summary>
	/// 更新倒计时的进度。
	/// </summary>
	private void UpdateTimer()
	{
		int currentTime = GameData.GetCurrentTimeStamp();
		// Remaining equals startTime + duration − now: start 1000, duration 600 and now 1300 show
		// 300. At zero, the finish request is sent and the timer stops.
		textRestTime.text = GameData.FormatLongToTimeStr(fixAction.startTime + duration - currentTime);
		if (currentTime >= fixAction.startTime + duration)
		{
			isFixFinish = true;
			fixAction.RequestFinishFix(FinishFixHandle);
            CancelInvoke();
		}
	}

	/// <summary>
	/// 点击快速修复或者修复的时候，点击回调。用于修复完成的请求处理，避免角色丢失。
	/// </summary>
	public void FinishFixHandle()
	{
		//先清空数据
		gun = null;
		UpdateInfo();
	}
}
