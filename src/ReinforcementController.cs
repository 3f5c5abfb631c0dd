/*
 * Runs the repair screen: eight slot labels, each locked, empty, or holding a gun under repair
 * taken from GameData.listFixAction. The player picks guns from the shared character list through
 * ListFixAddOrRemoveGun, SelectGun opens ReinforcementConfirmBoxController, and its OK calls back
 * RequestStartFix. RequestStartFix pairs the selected guns with empty unlocked slots in order and
 * posts them. On success, guns are either healed at once in quick mode or given new FixActions
 * shown on their labels, and the costs are taken from the confirm box totals. Separately, QuickFix
 * finishes one running slot using one quick-repair item.
 */
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Text;
using LitJson;
using GF.Battle;


public class ReinforcementController : _tBaseUIInstance<ReinforcementController>
{
	/// <summary>
	/// 所有合格的标签信息，包括锁住的和空闲标签
	/// </summary>
	public List<ReinforcementLabelController> listLabel;
	/// <summary>
	/// 角色标签，用于标定存储角色标签的游戏物体位置
	/// </summary>
	public Transform holderLabel;

	/// <summary>
	/// 当前正在进行快速修理的标签编号
	/// </summary>
	public int currentFixSlotId;
	/// <summary>
	/// 当前选中要进行补给的标签编号
	/// </summary>
	public int currentSelectSlotId;
	/// <summary>
	/// 当前选中的角色
	/// </summary>
	public Gun currentSelectedGun;
	/// <summary>
	/// This bar is hidden while the character list is open and shown again after confirming.
	/// </summary>
	public Image imageFixBar;

    /// <summary>
    /// Recomputed from listLabel on every read.
    /// </summary>
    public int currentEmptySlotCount { get { return listLabel.FindAll(label => label.gun == null && !label.isLocked).Count; } }
    /// <summary>
    /// 当前需要进行维修（改造）的角色列表，等待 确认修理后发送请求进行查看。
    /// </summary>
    public List<Gun> listCurrentSelectFixGun = new List<Gun>();
	/// <summary>
	/// 当前能够进行修复的空标签列表
	/// </summary>
	private List<ReinforcementLabelController> listCurrentEmptyLabel;
	/// <summary>
	/// 总共需要的资源量
	/// </summary>
	private int requireAllMp, requireAllMre, requireAllAmmo, requireAllPart;

	/// <summary>
	/// 当前选择的职员队的同时，是否改变角色列表的颜色 
	/// 由于左侧列表只有在选择空标签的时候才会显示。
	/// 这就区分了两种情况。
	/// </summary>
	public bool isCurrentLabelBlack = false;

    public ExButton btnReturn { get { return CommonController.MainCanvas.transform.FindChild("Top/Return").GetComponent<ExButton>(); } }

    protected override void InitUIElements()
    {
        
    }

    /// <summary>
    /// Init builds the labels before the shared Return button is hooked up and shown.
    /// </summary>
    void Start()
	{
		Init();
		btnReturn.AddOnClickBack();
        btnReturn.gameObject.SetActive(true);
	}

	public void Init()
	{
		//初始化标签数量
		if (listLabel.Count == 0)
		{
			for (int i = 0; i < 8; i++)
			{
				ReinforcementLabelController label = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Reinforcement/ReinforcementCharacterLabel", ".prefab", null) as GameObject).GetComponent<ReinforcementLabelController>();
				label.id = i + 1;
				label.transform.SetParent(holderLabel, false);
				//判断是否锁住
				if (i >= GameData.userInfo.maxFixSlot)
				{
					label.isLocked = true;
				}
				else
				{
					// An open slot whose id has a FixAction shows that gun.
					FixAction fa = GameData.listFixAction.Find(ra => ra.slotId == label.id);
					//判断是否存在角色
					if (fa != null)
					{
						label.gun = fa.Gun;
					}
				}
				label.UpdateInfo();
				listLabel.Add(label);
			}
		}
		else
		{
			// Indexes 0–7 match the eight labels created above.
			for (int i = 0; i < 8; i++)
			{
				listLabel[i].isLocked = listLabel[i].id > GameData.userInfo.maxFixSlot;
				listLabel[i].UpdateInfo();
			}
		}
	}



	/// <summary>
	/// 选择完角色之后的请求
	/// </summary>
	public void SelectGun()
	{
		// An empty selection does nothing. The dialog is created once under the same parent at
		// sibling index 2 and reused after that.
		if (listCurrentSelectFixGun.Count != 0)
		{
			if (_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance == null)
			{
				_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance = Prefab.CreateReinforcementBox(this.transform.parent);
				_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.transform.SetSiblingIndex(2);
			}
			_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.gameObject.SetActive(true);
			_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.Init(RequestStartFix);
		}
	}


	/// <summary>
	/// 对服务器请求开始修复
	/// </summary>
	public void RequestStartFix()
	{
		// Hides the character list and moves this screen back to the origin, since a label's
		// OnClick moved it off-screen.
		CommonCharacterListController.Instance.gameObject.SetActive(false);
		transform.localPosition = Vector3.zero;
		//构造只需要的资源
		listCurrentEmptyLabel = listLabel.FindAll(label => label.gun == null && !label.isLocked);
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		// Guns 101 and 205 with empty slots 2 and 5 in normal mode produce
		// {"if_quick":0,"fix_guns":{"101":2,"205":5}}.
		writer.WriteObjectStart();
		writer.WritePropertyName("if_quick");
		writer.Write(Convert.ToInt32(_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.isOpenQuicklyReinforcement));
		writer.WritePropertyName("fix_guns");
		int i = 0;//计数器
		writer.WriteObjectStart();
		// The i-th selected gun pairs with the i-th empty slot, stopping when either list runs out
		// or a null gun appears.
		foreach (ReinforcementLabelController label in listCurrentEmptyLabel)
		{
			if (i >= listCurrentSelectFixGun.Count)
				break;
			Gun gun = listCurrentSelectFixGun[i];
			if (gun == null)
				break;
			writer.WritePropertyName(gun.id.ToString());
			writer.Write(label.id);
			i++;
		}
		writer.WriteObjectEnd();
		writer.WriteObjectEnd();
		ConnectionController.CreateConnection(
			RequestUrls.FixGun,
			Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.开始修复_48),
			sb,
			this.RequestStartFixHandle);
	}

	/// <summary>
	/// 请求开始修理足以后的回调处理函数
	/// </summary>
	/// <param name="www"></param>
	private void RequestStartFixHandle(WWW www)
	{
		// CheckONE on the response text gates every local change.
		if (ConnectionController.CheckONE(www.text))
		{
			// Quick mode heals every selected gun and spends one item per gun; the slots stay
			// empty.
			if (_tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.isOpenQuicklyReinforcement)
			{
				foreach (var gun in listCurrentSelectFixGun)
				{
					gun.life = gun.maxLife;
				}
				GameData.userInfo.quickReinforce -= listCurrentSelectFixGun.Count;
				CommonController.MessageBox("\n   " + Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.修复完成_16), null, Data.GetLang(LanguageConfig.ELANS_TYPE_REINFORCEMENT.修复完成_16));
			}
			else
			{
				// Normal mode repeats the request's pairing so each gun lands in the slot the
				// server was told.
				int i = 0;
				foreach (ReinforcementLabelController label in listCurrentEmptyLabel)
				{
					if (i >= listCurrentSelectFixGun.Count)
						break;
					Gun gun = listCurrentSelectFixGun[i];
					if (gun == null)
						break;
					FixAction fa = new FixAction(gun.id, label.id);
					GameData.listFixAction.Add(fa);
					label.gun = gun;
					label.UpdateInfo();
					gun.UpdateStatus();
					i++;
				}
			}
			GameData.userInfo.mp -= _tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.allGunRequireMp;
			GameData.userInfo.part -= _tBaseUIInstance<ReinforcementConfirmBoxController>.Instance.allGunRequirePart;
			CommonTopController.TriggerRefershResourceEvent();
			// Plays the repair voice of one randomly chosen selected gun; Range(0, Count) excludes
			// Count.
			CommonAudioController.PlayCharacterVoice(listCurrentSelectFixGun[UnityEngine.Random.Range(0, listCurrentSelectFixGun.Count)].info.code, VoiceType._FIX_);
			CommonCharacterListController.Instance.Reset();
		}
	}

	/// <summary>
	/// Posts {"fix_slot":id} for currentSelectSlotId and stops that slot's timer at once; labels
	/// are indexed by id − 1.
	/// </summary>
	private void RequestQuickFix()
	{
		StringBuilder sb = new StringBuilder();
		JsonWriter writer = new JsonWriter(sb);
		writer.WriteObjectStart();
		writer.WritePropertyName("fix_slot");
		writer.Write(currentSelectSlotId);
		writer.WriteObjectEnd();
		ConnectionController.CreateConnection(
			RequestUrls.QuickFix,
			Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求快速修复_49),
			sb,
			this.RequestQuickFixHandle);
		listLabel[currentSelectSlotId - 1].CancelInvoke();
	}

	private void RequestQuickFixHandle(WWW www)
	{
		//判断是否可以进行快速修复
		if (ConnectionController.CheckONE(www.text))
		{
			// On success, the slot's notification is cancelled and startTime is set to 0, then
			// finishing is requested and the label's FinishFixHandle empties the slot.
			FixAction fa = GameData.listFixAction.Find(fri => fri.slotId == currentSelectSlotId);
			fa.CancelLocalNotification();
			fa.startTime = 0;
			GameData.userInfo.quickReinforce--;
			StatisticsController.Instance.UseContract(GoodItem.快速修复契约, 1);
			CommonTopController.TriggerRefershResourceEvent();
			fa.RequestFinishFix(listLabel[currentSelectSlotId - 1].FinishFixHandle);

		}
	}

	public void QuickFix(int id)
	{
		currentSelectSlotId = id;
		RequestQuickFix();
	}

	/// <summary>
	/// Toggles the gun in the selection. Once the selection reaches the free slot count, for
	/// example a second gun with 2 free slots, the list turns black and isCurrentLabelBlack records
	/// it. The next toggle calls ChangeListLabelToBlack again and clears the flag.
	/// </summary>
	public void ListFixAddOrRemoveGun(Gun gun)
    {
		//	当前是正在选择的时候，需要切回选择的背景
		if (isCurrentLabelBlack)
		{
			CommonCharacterListController.Instance.ChangeListLabelToBlack();
			isCurrentLabelBlack = false;
		}

        if (listCurrentSelectFixGun.Contains(gun))
        {
            listCurrentSelectFixGun.Remove(gun);
        }
        else
        {
            listCurrentSelectFixGun.Add(gun);
        }
		//当前需要修复的数量大于能够修复的数量
		if (listCurrentSelectFixGun.Count >= currentEmptySlotCount)
		{
			CommonCharacterListController.Instance.ChangeListLabelToBlack();
			isCurrentLabelBlack = true;
		}
    }
}
