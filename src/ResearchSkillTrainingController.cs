/*
 * Runs the skill research screen: it builds one ResearchUnlockSlotController per unlocked slot,
 * opens the unit list for a chosen slot, and shows ResearchSkillChoosePanle for the picked unit.
 * RequestBeginTraining sends skill number, quick flag, unit id and one-based slot to the server,
 * and keeps the skill number and quick flag in fields for RequestBeginTrainingHandle. On success,
 * normal training records a ResearchAction with an end time and starts the slot's countdown, while
 * quick training finishes at once. Both paths deduct coins with UpdateCoin.
 * SlotAndGunStatusToNormal is the shared finish step that slots call back into; it frees the slot,
 * restores the unit and raises the trained skill's level.
 */
using System;
using System.Collections.Generic;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using System.Text;

/// <summary>
/// Groups a request type, slot, skill number and unit describing one finished training.
/// </summary>
public class SkillTrainingFinishInfo
{
    public RequestType requestType;
    public int slotId;
    public int skillType;
    public Gun gun;
}

public class ResearchSkillTrainingController : _tBaseUIInstance<ResearchSkillTrainingController>
{
    public Transform transformItems;
    public GameObject prefabsResearchUnlockSlot;
    public GameObject prefabsResearchLockSlot;
    public GameObject goScrollRect;

    public ResearchSkillChoosePanle researchSkillChoosePanle;
    public GameObject goLeft;
    public List<ResearchUnlockSlotController> listResearchUnlockSlot = new List<ResearchUnlockSlotController>();
    public List<FactorySmallGunItemController> listSelectedGunItem = new List<FactorySmallGunItemController>();
	public CommonCharacterListController characterListController;
    private SkillTrainingFinishInfo currentSkillTrainingFinishInfo;
    /// <summary>
    /// Zero-based slot index set when a slot opens the unit list. It is sent to the server as
    /// currentSlotId + 1.
    /// </summary>
    private int currentSlotId;
    public Gun currentSelectGun;
    /// <summary>
    /// Quick flag as 0 or 1, kept because RequestBeginTrainingHandle only receives the server
    /// response.
    /// </summary>
    private int intIfQuick;
    /// <summary>
    /// Skill number (1 or 2) of the last training request. It picks the skill used by UpdateCoin,
    /// SkillTrainingEndTime and the finish fallback.
    /// </summary>
    private int currentSelectSkillNum;

    public static readonly int MaxSlotCount = 2;

    /// <summary>
    /// Number of slots to build, copied from the user's maxResearchSlot in InstantiateResearchBar.
    /// </summary>
    private int UnlockedSlotCount;

    #region UI ELEMENTS
    public Text textCoin1
    {
        get
        {
            // Each of these properties looks up its element by path under the coin bar every time
            // it is read.
            return uiHolder.GetUIElement<Text>("研发契约栏/代币1");
        }
    }

    public Text textCoin2
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/代币2");
        }
    }

    public Text textCoin3
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/代币3");
        }
    }
    public Text textQuickSkillTraning
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/快速训练契约");
        }
    }

    public Text textUnlockSlotCount
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/研发栏位解锁");
        }
    }

    public Text textMaxSlotCount
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/maxSlotCount");
        }
    }

    public Text unlockSlotCountDescript
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/unlockSlotCountDescript");
        }
    }

    public Text quickTrainDescript
    {
        get
        {
            return uiHolder.GetUIElement<Text>("研发契约栏/quickTrainDescript");
        }
    }


    public GameObject goCoinBar
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("研发契约栏");
        }
    }
    #endregion

    public void InstantiateResearchBar()
    {
        //初始化Bar
        ShowResearchCoinBar();

        //解锁栏位数量
        UnlockedSlotCount = GameData.userInfo.maxResearchSlot;

        // UnlockedSlotCount has to be set before this call, since the slot loop reads it.
        InstantiateSkillResearchSlot();
    }

    /// <summary>
    /// 初始化训练界面左上角的*个slot
    /// </summary>
    public void InstantiateSkillResearchSlot()
    {
        goScrollRect.gameObject.SetActive(true);
        foreach (ResearchUnlockSlotController item in listResearchUnlockSlot)
        {
            // DestroyImmediate removes the old slots at once, so they are gone before the new ones
            // are parented under transformItems.
            DestroyImmediate(item.gameObject);
        }
        listResearchUnlockSlot.Clear();
        int i = 0;
        for (; i < UnlockedSlotCount; i++)
        {
            GameObject go = Instantiate(prefabsResearchUnlockSlot);
            ResearchUnlockSlotController researchSlotController = go.GetComponent<ResearchUnlockSlotController>();
            researchSlotController.transform.SetParent(transformItems, false);
            listResearchUnlockSlot.Add(researchSlotController);
            // Each slot gets its zero-based index, which it also uses to find any ResearchAction
            // already running for it.
            researchSlotController.Init(i, this);
        }
        //再初始化完毕后，将位置归位（原因是iTween执行中也就是Start中将位置右移并显示精度条）
        transformItems.transform.localPosition = new Vector2(transformItems.transform.localPosition.x, -5000);
    }

    public void OnClickInstantiateCharacterList(int id)
    {
        goCoinBar.SetActive(false);
        CommonAudioController.PlayUI(AudioUI.UI_default);
		currentSlotId = id;
        characterListController.listCheckedGun = new List<Gun>();
        // Units whose skill 1 is already level 10 are left out of the list, because they cannot be
        // trained further.
        characterListController.listCustomIgnoreGun = GameData.listGun.FindAll(g => g.GetSkill(GF.Battle.enumSkill.eSkill1).level == 10);
		characterListController.CreateList(ListType.research, gameObject);
        goScrollRect.gameObject.SetActive(false);
    }

    public void DisplaySkillChoosePanel(Gun gun)
    {
        currentSelectGun = gun;
        researchSkillChoosePanle.gameObject.SetActive(true);
        // The panel is activated before Init so that its UI element lookups run on an active
        // object.
        researchSkillChoosePanle.Init(gun);
    }

    /// <summary>
    /// Adds the training time for the skill's current level, converted from hours to seconds, to
    /// the current timestamp. For example, 2 hours adds 7200 seconds.
    /// </summary>
    public int SkillTrainingEndTime(Gun gun)
    {
        int secondsToAdd;
        if (currentSelectSkillNum == 1)
        {
			secondsToAdd = ((int)Ratio.GetValue(gun.GetSkill(GF.Battle.enumSkill.eSkill1).level, Ratio.arrCostTime) * 60 * 60);
        }
        else
        {
            secondsToAdd = ((int)(Ratio.arrCostTime[gun.GetSkill(GF.Battle.enumSkill.eSkill2).level] * 60f * 60f));
        }
        return GameData.GetCurrentTimeStamp() + secondsToAdd;
    }

    public void RequestBeginTraining(int currentSelectSkill, bool ifQuick)
    {
        ConnectionController.print(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.开始训练_26));
        // Stored so that RequestBeginTrainingHandle knows which path to take and which skill was
        // trained.
        intIfQuick = Convert.ToInt32(ifQuick);
        currentSelectSkillNum = currentSelectSkill;
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("skill");
        jw.Write(currentSelectSkill);

        jw.WritePropertyName("if_quick");
        jw.Write(Convert.ToInt32(ifQuick));

        jw.WritePropertyName("gun_with_user_id");
        jw.Write(currentSelectGun.id);

        jw.WritePropertyName("upgrade_slot");
        // Slots are zero-based on screen but one-based in the request.
        jw.Write(currentSlotId + 1);
        jw.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.SkillBeginTraining, Data.GetLang((int)LanguageConfig.ELANS_TYPE_CONNECTION.开始训练_70), sb, RequestBeginTrainingHandle);
    }

    private void RequestBeginTrainingHandle(WWW www)
    {
        // Nothing changes locally unless CheckONE accepts the response.
        if (ConnectionController.CheckONE(www.text))
        {
            //跳回到显示界面
            characterListController.gameObject.SetActive(false);
            transformItems.gameObject.SetActive(true);
            goLeft.SetActive(true);
            // Normal mode marks the unit as researching, records a ResearchAction, and starts the
            // countdown of the slot whose slotId matches currentSlotId.
            if (!Convert.ToBoolean(intIfQuick))
            {
                //普通模式
                goScrollRect.gameObject.SetActive(true);
                currentSelectGun.status = GunStatus.research;
                ResearchAction researchAction = new ResearchAction();
                researchAction.gunId = currentSelectGun.id;
                researchAction.skillNum = currentSelectSkillNum;
                researchAction.slotId = currentSlotId;
                researchAction.endTime = SkillTrainingEndTime(currentSelectGun);
                GameData.listResearchAction.Add(researchAction);
                ResearchUnlockSlotController researchUnlockSlot = listResearchUnlockSlot.Find(uS => uS.slotId == currentSlotId);
                researchUnlockSlot.currentTrainingEndTime = SkillTrainingEndTime(currentSelectGun);
                researchUnlockSlot.SetSlotBeginSkillTraining(currentSelectGun);
                // Coins are deducted by the level the skill has now. The level is raised only when
                // the training finishes.
                UpdateCoin();
            }
            else
            {
                // UpdateCoin runs before SlotAndGunStatusToNormal because that call raises the
                // skill level, which would change the price that UpdateCoin looks up.
                UpdateCoin();
                SlotAndGunStatusToNormal(currentSelectGun);
            }
            ShowResearchCoinBar();
        }
    }

    public bool isQuickFinish = true;
    /// <summary>
    /// Finishes training for a unit: it frees the slot, sets the unit back to normal and raises
    /// the trained skill by one level. The quick-training item is used up only when isQuickFinish is true;
    /// the flag is then set back to true for the next call.
    /// </summary>
    public void SlotAndGunStatusToNormal(Gun gun)
    {
        goScrollRect.gameObject.SetActive(true);
        if(isQuickFinish==true)
        {
            GameData.userInfo.quickSkillTraining--;
        }
        isQuickFinish = true;
        StatisticsController.Instance.UseContract(GoodItem.快速训练契约, 1);
        //返回UnlockSlot列表并且清除牌属性
        ResearchAction researchAction = GameData.listResearchAction.Find(ra => ra.Gun == gun);
        if (researchAction != null)
        {
            listResearchUnlockSlot.Find(us => us.slotId == researchAction.slotId).ResetSlot();
        }

        //枪牌属性
        gun.status = GunStatus.normal;
        // Uses the skill number from the action when there is one, and otherwise the last
        // requested skill. Any value other than 2 is treated as skill 1.
        int trainedSkillNum = researchAction != null ? researchAction.skillNum : currentSelectSkillNum;
        Skill skill = gun.GetSkill(trainedSkillNum == 2 ? enumSkill.eSkill2 : enumSkill.eSkill1);
        // The level is raised locally by one. For example, level 3 becomes 4, and the message
        // shows "Lv.4".
        skill.level++;
        if (skill.info != null)
        {
            CommonController.MessageBox(gun.info.name +
                " <color=#ffb400>" + skill.info.name + "</color> " + Data.GetLang(1181) + "Lv." + skill.level + " \r\n" + Data.GetLang(1182),
                null,
                "     " + Data.GetLang(1182)
                + "！");
        }
        ShowResearchCoinBar();
    }

    /// <summary>
    /// Subtracts the price for the selected skill's current level from the coin given by the type
    /// table. A type outside 1 to 3, or a skill number other than 1 or 2, leaves all coins
    /// unchanged.
    /// </summary>
    private void UpdateCoin()
    {
		int price = 0;
        int type = 0;
        if (currentSelectSkillNum == 1)
        {
			price = Ratio.GetValue(currentSelectGun.GetSkill(enumSkill.eSkill1).level, Ratio.arrCoin_num);
			type = Ratio.GetValue(currentSelectGun.GetSkill (enumSkill.eSkill1).level, Ratio.arrCoin_type);
        }
        else if(currentSelectSkillNum == 2)
        {
			price = Ratio.GetValue(currentSelectGun.GetSkill(enumSkill.eSkill2).level, Ratio.arrCoin_num);
			type = Ratio.GetValue(currentSelectGun.GetSkill (enumSkill.eSkill2).level, Ratio.arrCoin_type);
        }
		switch(type)
		{
			case 1:
				    GameData.userInfo.coin1 -= price;
			        break;
			case 2:
		            GameData.userInfo.coin2 -= price;
			        break;
			case 3:
		            GameData.userInfo.coin3 -= price;
			        break;
			default:
				    break;
		}
    }

    /// <summary>
    /// Refreshes the coin bar from GameData.userInfo. It is called after every spend and finish so
    /// that the counts shown match local data.
    /// </summary>
    public void ShowResearchCoinBar()
    {
        goCoinBar.SetActive(true);
        textUnlockSlotCount.text = GameData.userInfo.maxResearchSlot.ToString();
        textCoin1.text = GameData.userInfo.coin1.ToString();
        textCoin2.text = GameData.userInfo.coin2.ToString();
        textCoin3.text = GameData.userInfo.coin3.ToString();
        unlockSlotCountDescript.text = Data.GetLang(51005);
        quickTrainDescript.text = Data.GetLang(51031);
        textQuickSkillTraning.text = GameData.userInfo.quickSkillTraining.ToString();
    }

    protected override void InitUIElements()
    {

    }

}
