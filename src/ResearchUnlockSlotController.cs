/*
 * Drives one research slot on the training screen. Init binds the slot's zero-based index and
 * owning controller, and restores any ResearchAction already recorded for that index.
 * SetSlotBeginSkillTraining switches the slot to its training view with the unit's spine and
 * picture, starts a once-per-second Count countdown and loops idle animations. When the end time
 * passes, Count asks the action to finish with the controller's SlotAndGunStatusToNormal as
 * callback, after clearing isQuickFinish so that no quick item is used. The quick-finish button
 * goes through a confirm box to the same callback with the flag left true. ResetSlot puts the slot
 * back to its empty choose-a-unit view.
 */
using GF.Battle;
using LitJson;
using UnityEngine.Events;

using UnityEngine;
using UnityEngine.UI;



public class ResearchUnlockSlotController : _tBaseUIElement<ResearchUnlockSlotController>
{
    private ResearchSkillTrainingController researchSkillTrainingController;

    /// <summary>
    /// 研发时间倒计时的text
    /// </summary>
    public Text textRestTime;
    public Text gunCode;
    public Text gunName;

    public GameObject goButtonChooseCharacter;
    public GameObject goImageChooseCharacter;
    public GameObject goSlotBeginTraining;
	public GameObject goButtonSkillTrainingQuicklyFinish;

    /// <summary>
    /// 精灵放置的位置
    /// </summary>
    private UnityEngine.Transform holderSpine
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("Training/holderSpine");
        }
    }

    private Text txSlotId
    {
        get
        {
            return uiHolder.GetUIElement<Text>("ID/txSlotId");
        }
    }

    public Transform transformSmallPicPosition;

    protected override void InitUIElements()
    {
       
    }

    /// <summary>
    /// 栏位序号
    /// </summary>
    public int slotId;
    /// <summary>
    /// Unix-style end timestamp compared in Count. It has to be set before
    /// SetSlotBeginSkillTraining starts the countdown. A value of 0 would finish on the first tick.
    /// </summary>
    public int currentTrainingEndTime;

    /// <summary>
    /// True while a training is shown. SkillTrainingQuickFininsh refuses to act when it is false.
    /// </summary>
    public bool isSlotStatusResearching;

    private ResearchAction currentResearchAction;

    /// <summary>
    /// Spine animation instance of the training unit. It is checked before every scheduled
    /// animation because ResetSlot can destroy it.
    /// </summary>
    private SkeletonAnimation spine;

    public void Init(int i, ResearchSkillTrainingController researchListController)
    {
        slotId = i;
        researchSkillTrainingController = researchListController;
        // Slot numbers are shown one-based, so index 0 displays as "1".
        txSlotId.text = (slotId + 1).ToString();
        
        //初始化已经在训练中的谍报
        currentResearchAction = GameData.listResearchAction.Find(ra => ra.slotId == slotId);
        if (currentResearchAction != null)
        {
            currentTrainingEndTime = currentResearchAction.endTime;
            SetSlotBeginSkillTraining(currentResearchAction.Gun);
        }
    }
    public void ResetSlot(Gun gun = null)
    {
        // Removes the unit's spine so that pending animation callbacks find it gone and stop.
        if (spine != null)
        {
            Destroy(spine.gameObject);
            spine = null;
        }
        //生成slot
        isSlotStatusResearching = false;
        txSlotId.text = (slotId + 1).ToString();
        txSlotId.gameObject.SetActive(true);
        goSlotBeginTraining.gameObject.SetActive(false);
        goButtonChooseCharacter.SetActive(true);
        goImageChooseCharacter.SetActive(true);
    }

    public void OnClick(int i)
    {
        // Button 1 opens the unit list for this slot. Any other value is the quick-finish button.
        if (i == 1)
        {
            researchSkillTrainingController.OnClickInstantiateCharacterList(slotId);
            researchSkillTrainingController.goLeft.gameObject.SetActive(false);
        }
        else
        {
            if (GameData.userInfo.quickSkillTraining >= 1)
            {
                CommonController.ConfirmBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.快速训练需要消耗个快速_22) + GameData.userInfo.quickSkillTraining + Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.个是否确认支付_23), SkillTrainingQuickFininsh);
            }
            else
            {
                OneClickBuyPackage package = new OneClickBuyPackage(GoodType.gemToItem, 8, 1, 1, 5);
                CommonController.ConfirmBox(Data.GetLang((int)LanguageConfig.ELANS_TYPE_RESEARCH.您当前快速训练契约不足_24), SkillTrainingQuickFininsh, package);
            }
        }
    }

    private void SkillTrainingQuickFininsh()
    {
        // Stops a confirm that arrives after the slot has already been reset.
        if (!isSlotStatusResearching)
        {
            return;
        }
        // isQuickFinish is left unchanged here, so the finish callback consumes one quick-training
        // item.
        GameData.listResearchAction.Find(re => re.slotId == slotId).RequestSkillTrainingQuickFinish(researchSkillTrainingController.SlotAndGunStatusToNormal);
    }

    private Gun gun;
    /// <summary>
    /// 当slot中状态为training
    /// 1、开始倒计时，可以选择快速完成训练，此时需要Confirm
    /// 2、倒计时完成或快递完成恢复normal状态，并显示解锁界面
    /// </summary>
    /// <param name="gun"></param>
    public void SetSlotBeginSkillTraining(Gun gun)
    {
        this.gun = gun;
        // Clears the previous small picture and spine. The empty catch lets the first call, when
        // neither exists yet, continue.
        try
        {
            Destroy(transformSmallPicPosition.GetChild(0).gameObject);
            Destroy(this.spine.gameObject);
        }
        catch
        {
               
        }
        txSlotId.gameObject.SetActive(false);

        goSlotBeginTraining.SetActive(true);
        gunCode.text = gun.info.code;
        gunName.text = gun.info.name;
        goButtonChooseCharacter.SetActive(false);
        goImageChooseCharacter.SetActive(false);

        spine = Instantiate(CommonController.GetSpinePrefab(gun.info.code, gun.currentSkinId)).GetComponent<SkeletonAnimation>();
        spine.transform.SetParent(holderSpine, false);
        spine.transform.localPosition = new Vector3(0, 0, 0);
        // Spine units are tiny in UI space, so they are scaled by 120 to fit the slot.
        spine.transform.localScale = new Vector3(120, 120);        
        spine.transform.GetComponent<SkeletonAnimation>().state.SetAnimation(0, "wait", true);
        CommonPicController commonPic = CommonController.LoadSmallPic(gun, transformSmallPicPosition, new Vector2(0, -242));

        isSlotStatusResearching = true;
        // Count runs at once and then every second to update the remaining time.
        InvokeRepeating("Count", 0, 1f);

        SpinePerformanceLoop();
    }


    /// <summary>
    /// 精灵表现
    /// </summary>
    private void SpinePerformanceLoop()
    {
		if (!spine)
		{
			return;
		}
        // Timeline: "wait" at 0 s, "move" at 2 s and "attack" at 4 s. Other unit types then
        // restart at 7 s.
        float delay = 0;
		CommonController.Invoke(()=>
		{
			if (spine)
			{
				spine.state.SetAnimation(0, "wait", true);
			}
		},delay, this, false);
		delay += 2;
		CommonController.Invoke(()=>
        	{
				if (spine)
				{
			    	spine.state.SetAnimation(0, "move", true);
				}
        	}, delay, this, false);
        delay += 2;
		CommonController.Invoke(()=>
        	{
				if (spine)
				{
					spine.state.SetAnimation(0, "attack", true);
				}
        	}, delay, this, false);
        delay += 3;

        // Machine guns add "reload" at 7 s and "attack" again at 12 s, and the loop restarts at 15
        // s.
        if (gun.info.type == GunType.machinegun)
        {
            CommonController.Invoke(() =>
            {
				if (spine)
				{
					spine.state.SetAnimation(0, "reload", true);
				}
            }, delay, this, false);
            delay += 5;

            CommonController.Invoke(() =>
            {
				if (spine)
				{
					spine.state.SetAnimation(0, "attack", true);
				}
            }, delay, this, false);
            delay += 3;
        }

        // Schedules the next pass. The early return at the top ends the loop once the spine is
        // gone.
        CommonController.Invoke(SpinePerformanceLoop, delay, this, false);
    }

    void OnEnable()
    {
        // Restarts the animation loop when the slot is shown again while a training recorded at
        // Init or by Count is present.
        if(currentResearchAction != null)
            SpinePerformanceLoop();
    }


    private Gun m_gun;
    public void SetSlotBeginSkillTrainingCallbackHandler()
    {
        // Re-reads the action for this slot and redraws the training view only if one exists.
        ResearchAction researchAction = GameData.listResearchAction.Find(ra => ra.slotId == slotId);
        m_gun = researchAction != null ? researchAction.Gun : null;
        if (m_gun != null)
        {
            SetSlotBeginSkillTraining(m_gun);
        }
    }

    private void Count()
    {
        // Finishes only once the timestamp is strictly past the end time. At exactly the end time
        // it still shows the remaining time.
        if (GameData.GetCurrentTimeStamp() > currentTrainingEndTime)
        {
            CancelInvoke("Count");
            textRestTime.text = "00:00:00";
            currentResearchAction = GameData.listResearchAction.Find(ra => ra.slotId == slotId);
            if (currentResearchAction != null)
            {
                // Clearing the flag makes SlotAndGunStatusToNormal skip the quick-training item
                // deduction for a natural finish. That method sets the flag back to true
                // afterwards.
                researchSkillTrainingController.isQuickFinish = false;
                currentResearchAction.RequestSkillTrainingFinish(researchSkillTrainingController.SlotAndGunStatusToNormal);
            }
        }
        else
        {
            // Shows the seconds left, for example 3725 seconds before formatting.
            textRestTime.text = GameData.FormatLongToTimeStr(currentTrainingEndTime - GameData.GetCurrentTimeStamp(), false);
        }
    }
}
