/*
 * Drives one logistics-operation slot in the mission selection screen. UpdateData picks the
 * operation by campaign and slot id, fills its texts and reward icons, and sets the slot's state
 * from any matching action. SetState switches between standby, inactive and complete. While
 * inactive, a one-second Counting repeat runs the countdown until completion asks the server to
 * finish. Clicks open team selection in standby or offer an abort while inactive.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class MissionSelectionOperationBarController : MonoBehaviour,IPointerClickHandler
{
    public Sprite[] arrSpriteIcon;

	public int id;
    public GameObject Self;

    public Text textMissionName;
	public Text textMissionID;
 	public Text textMissionState;
	public Text textMissionTimeState;
	public Text textDescription;

	public Image imageTimeBar;
	public Text textMissionTime;

	public GameObject ButtonBack;
	public GameObject ButtonSend;

    public Text textMP;
	public Text textAmmo;
	public Text textMre;
	public Text textPart;

    public OperationStatus status;
	public OperationInfo operationInfo;
	public OperationAction operationAction;
	public MissionSelectionController parentController;

    public Image[] arrImageIconHolder;
    
	public int campaignId;

    /// <summary>
    /// Clears the reward holders first. An unknown operation id returns early, which leaves texts
    /// and state from the previous call.
    /// </summary>
    internal void UpdateData(int campaignId)
    {
        this.campaignId = campaignId;
        foreach (Image image in arrImageIconHolder)
        {
            image.enabled = false;
            if (image.transform.childCount > 0)
            {
                for (int i = 0; i < image.transform.childCount; i++)
                {
                    GameObject.Destroy(image.transform.GetChild(0).gameObject);
                }
                
            }
        }
        // Each campaign owns four consecutive ids: campaignId 2 with slot id 3 gives 11.
        operationInfo = GameData.listOperationTypeInfo.Find((OperationInfo oi) => oi.id == campaignId * 4 + this.id);
        if (operationInfo == null)
        {
            return;
        }

        textMissionName.text = operationInfo.name;
        textMissionID.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.代号_233) + operationInfo.id;
        textDescription.text = operationInfo.description;
        textMP.text = operationInfo.mp.ToString();
        textMre.text = operationInfo.mre.ToString();
        textAmmo.text = operationInfo.ammo.ToString();
        textPart.text = operationInfo.part.ToString();

        // Entries are comma separated, and each position i goes into arrImageIconHolder[i]. An
        // entry of "0" means that slot stays empty.
        String[] arrItemPool = operationInfo.stringItemPool.Split(new Char[] { ',' });

        foreach (Image iconHolder in arrImageIconHolder)
        {
            iconHolder.enabled = false;
        }

        for (int i = 0; i < arrItemPool.Length; i++)
        {
            if (arrItemPool[i].Equals("0"))
            {
                continue;
            }
            GameObject moreEventIcon = CommonController.InstantiateItemIcon(GameData.listItemInfo.Find((ItemInfo item) => item.itemId == Convert.ToInt32(arrItemPool[i])), 1, false);
            moreEventIcon.transform.SetParent(arrImageIconHolder[i].transform, false);
        }


        operationAction = GameData.listOperationAction.Find((OperationAction oa) => oa.operationInfo.id == operationInfo.id);
        if (operationAction == null)
        {
            SetState(OperationStatus.standby);
            return;
        }


        // The operation counts as done only once its end time is strictly earlier than now. At
        // exactly the end time it enters inactive, and the first Counting tick then completes it.
        if (operationAction.startTime + operationAction.operationInfo.duration < GameData.GetCurrentTimeStamp())
        {
            SetState(OperationStatus.complete);
        }
        else
        {
            SetState(OperationStatus.inactive);
        }
    }

	/// <summary>
	/// Start 1000 with duration 3600 at time 2000 leaves 2600 timestamp units. At 0 or below it
	/// completes and stops repeating.
	/// </summary>
	private void Counting()
	{
		int remainTime = operationAction.startTime + operationAction.operationInfo.duration - GameData.GetCurrentTimeStamp();
		textMissionTime.text = GameData.FormatLongToTimeStr(remainTime, false);
		if (remainTime <= 0)
		{
			SetState(OperationStatus.complete);
			CancelInvoke("Counting");
		}
	}

	/// <summary>
	/// Callback for the finish request. It frees the slot and refreshes the resources and the team
	/// count.
	/// </summary>
	private void RequestFinishOperationHandle()
	{
		operationAction = null;
		SetState(OperationStatus.standby);
        CommonTopController.TriggerRefershResourceEvent();
        parentController.teamInfo.UpdateAvailableTeam(0);
	}

    /// <summary>
    /// CancelInvoke first stops any running Counting repeat, so re-entering a state never leaves
    /// two countdowns running. Complete and inactive both require operationAction to be set.
    /// </summary>
    public void SetState(OperationStatus status)
    {
        CancelInvoke();
        this.status = status;
        switch (status)
        {
            case OperationStatus.complete:
                this.operationAction.RequestFinishOperation(RequestFinishOperationHandle);
                break;
            case OperationStatus.inactive:
                {
                    // The team id is cast to ChineseNumber so it prints as a numeral name inside
                    // the status text.
                    ChineseNumber teamIdName = (ChineseNumber)this.operationAction.teamId;
                    InvokeRepeating("Counting", 0f, 1f);
                    textMissionTimeState.text = Data.GetLang(40066);
                    textMissionState.text = Data.GetLang(1003) + teamIdName + Data.GetLang(1004);
                    textMissionState.color = ColorData.orange;
                    textMissionTime.color = ColorData.orange;
                    ButtonBack.SetActive(true);
                    ButtonSend.SetActive(false);
                }
                break;
            case OperationStatus.standby:
                {
                    textMissionTimeState.text = Data.GetLang(40067);
                    textMissionTime.text = GameData.FormatLongToTimeStr(this.operationInfo.duration, false);
                    textMissionState.text = Data.GetLang(40068);
                    textMissionState.color = Color.white;
                    textMissionTime.color = Color.white;
                    ButtonBack.SetActive(false);
                    ButtonSend.SetActive(true);
                }
                break;
        }
    }

	/// <summary>
	/// Complete has no branch, so a click in that state only plays the sound. The guide
	/// notification fires in standby whether or not a team was available.
	/// </summary>
	public void OnPointerClick(PointerEventData eventData)
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        switch (status)
        {
            case OperationStatus.standby:
                {
                    if (GameData.CheckAvailableTeam())
                    {
                        parentController.teamInfo.UpdateAvailableTeam(0);
                        parentController.teamInfo.Show(operationInfo);
                    }
                    else
                    {
                        CommonController.MessageBox(Data.GetLang(100046));
                    }

                    if(GuideManagerController.Instance){
                        GuideManagerController.Instance.OnClickTargetButton();
                    }
                }
                return;
            case OperationStatus.inactive:
                CommonController.ConfirmBox(Data.GetLang(100047), AbortOperation, null, false);
                return;
        }
    }

	/// <summary>
	/// Delegates the abort to the parent by operation id once the confirm box is accepted.
	/// </summary>
	private void AbortOperation()
	{
		parentController.AbortOperation(this.operationAction.operationInfo.id);
	}

}
