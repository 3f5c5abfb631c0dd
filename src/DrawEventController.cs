/*
 * Shows the current draw event: remaining time, the held draw item count placed at the event's
 * coordinates, and a background loaded by resource name. The single and ten-draw buttons check the
 * local item count before sending a request. The handler refreshes the count and shows the
 * rewards, and for ten draws the reward box also gets a share callback that sends a further
 * request and invokes the callback once it returns.
 */
using DG.Tweening;
using GF.Battle;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class DrawEventController : _tBaseUIInstance<DrawEventController>
{
    private DrawEventInfo info;
    private int itemAmount;

    private Text txAmount
    {
        get { return uiHolder.GetUIElement<Text>("txAmount"); }
    }
    private Text txRestTime
    {
        get { return uiHolder.GetUIElement<Text>("txRestTime"); }
    }
    private Image imgContent
    {
        get { return uiHolder.GetUIElement<Image>("imgContent"); }
    }
    private ExButton btnDraw1
    {
        get { return uiHolder.GetUIElement<ExButton>("btnDraw1"); }
    }
    private ExButton btnDraw10
    {
        get { return uiHolder.GetUIElement<ExButton>("btnDraw10"); }
    }

    protected override void InitUIElements()
    {
        info = Data.GetCurrentDrawEvent();
        // With no current event nothing is set up, including the buttons.
        if (info == null)
            return;
        // Seconds left are split into days, hours and minutes, each clamped; e.g. 90061 gives 1
        // day, 1 hour and 1 minute, and a past end time clamps all three to 0.
        int time = info.endTime - GameData.GetCurrentTimeStamp();
        int day = Mathf.Clamp(time / 86400, 0, 99);
        int hour = Mathf.Clamp((time % 86400) / 3600, 0, 23);
        int minute = Mathf.Clamp((time % 86400 % 3600) / 60, 0, 59);
        // Days and hours are shown while a day or more remains, hours and minutes otherwise.
        if (day > 0)
        {
            txRestTime.text = string.Format((Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剩余_119)) + "{0}" + (Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122)) + "{1}" + (Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121)), day, hour);
        }
        else
        {
            txRestTime.text = string.Format((Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剩余_119)) + "{0}" + (Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.小时_121)) + "{1}" + (Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.分钟_120)), hour, minute);
        }
        itemAmount = Data.GetDrawEventItemAmount();
        txAmount.text = itemAmount.ToString();
        txAmount.transform.localPosition = info.amountCoordinate;
        // The count stays hidden until the background sprite arrives, so it never shows over an
        // empty image.
        txAmount.gameObject.SetActive(false);
        btnDraw1.AddOnClick(OnClickDraw1, AudioUI.UI_default);
        btnDraw10.AddOnClick(OnClickDraw10, AudioUI.UI_default);
        CommonPictureFileController.instance.GetSprite("activity/" + info.bgRes, (sprite) =>
        {
            imgContent.sprite = sprite;
            txAmount.gameObject.SetActive(true);
        });
    }

    private void OnClickDraw1()
    {
        if (Data.GetDrawEventItemAmount() < 1)
        {
            CommonController.MessageBox((Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.抽奖道具不足_80)));
            return;
        }
        ConnectionController.CreateConnection(new RequestDraw(1), DrawHandler);
    }

    private void OnClickDraw10()
    {
        if (Data.GetDrawEventItemAmount() < 10)
        {
            CommonController.MessageBox((Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.抽奖道具不足_80)));
            return;
        }
        ConnectionController.CreateConnection(new RequestDraw(10), DrawHandler);
    }

    private void DrawHandler(RequestDraw result)
    {
        txAmount.text = Data.GetDrawEventItemAmount().ToString();
        // Only ten-draw results pass RequestSharePrize, so only they offer the share prize.
        if (result.type == 1)
        {
            CommonController.MessageBox(result.listPackage, (UnityAction<UnityAction>)null, AdjustEvents.transfer_num1);
        }
        else
        {
            CommonController.MessageBox(result.listPackage, RequestSharePrize, AdjustEvents.transfer_num1);
        }
        CommonTopController.TriggerRefershResourceEvent();
    }

    private void RequestSharePrize(UnityAction ShareCallBack)
    {
        ConnectionController.CreateConnection(new ReqeustDrawSharePrize(ShareCallBack), RequestSharePrizeHandle);
    }
    private void RequestSharePrizeHandle(ReqeustDrawSharePrize result)
    {
        // The callback handed in by the message box runs after the server replies, then the count
        // is refreshed.
        result.GetDrawSharePrizeCallBack.Invoke();
        txAmount.text = Data.GetDrawEventItemAmount().ToString();
    }
}
