/*
 * ShareInfo holds one share entry parsed from JSON, and ShareController runs the share popup. Init
 * records the caller's button and info and shows only the content cards whose type matches. A
 * platform click hides the popup and starts a coroutine that captures the screen to
 * PrintScreen.png, waits for the file and opens the ShareSDK editor. The SDK result handler
 * restores the popup and reports success, failure or cancel, while regaining app focus after a
 * share, or a pointer press on this element, asks the server for the weekly share reward when one
 * is still due.
 */
using System;
using UnityEngine;
using System.Collections;
using LitJson;
using UnityEngine.UI;
using UnityEngine.EventSystems;
using cn.sharesdk.unity3d;

using System.IO;

public class ShareInfo : tBaseData
{
    public int id;
    public ShareController.ShareType type;
    public PlatformType platform;
    public string title;
    public string content;
    
    /// <summary>
    /// Reads id, type, platform, title and content from the JSON object; type and platform are
    /// converted to their enums.
    /// </summary>
    public ShareInfo(JsonData jsonData)
    {
        this.id = jsonData["id"].Int;
        this.type = jsonData["type"].ToEnum<ShareController.ShareType>();
        this.platform = jsonData["platform"].ToEnum<PlatformType>();
        this.title = jsonData["title"].String;
        this.content = jsonData["content"].String;
    }

    /// <summary>
    /// Widens the int id to long.
    /// </summary>
    public long GetID()
    {
        return id;
    }
}

public class ShareController : _tBaseUIElement<ShareController>, IPointerDownHandler, IPointerUpHandler
{
    /// <summary>
    /// Matched against the type field of share entries and of the content and button controllers.
    /// </summary>
    public enum ShareType : int
    {
        gunState = 0,
        gasha = 1,
        userInfo = 2,
        newGun = 3,
        dorm = 4,
    }

    /// <summary>
    /// Set through SetOnShareSuccess and invoked without a null check on a successful share, so it
    /// must be set before a share can succeed.
    /// </summary>
    UnityEngine.Events.UnityAction onShareSuccess;
    ShareButtonController button;
    ShareInfo info;

    Text txSharePrize
    {
        get { return uiHolder.GetUIElement<Text>("Frame/txSharePrize"); }
    }

    Image imageChecked
    {
        get { return uiHolder.GetUIElement<Image>("Frame/imgToggleChecked"); }
    }

    ExButton btnSina
    {
        get { return uiHolder.GetUIElement<ExButton>("Frame/PlatformButtonHolder/btnSina"); }
    }
    ExButton btnWeChat
    {
        get { return uiHolder.GetUIElement<ExButton>("Frame/PlatformButtonHolder/btnWeChat"); }
    }
    ExButton btnCancel
    {
        get { return uiHolder.GetUIElement<ExButton>("Frame/Title/btnCancel"); }
    }
    GameObject goFrame
    {
        get { return uiHolder.GetUIElement<GameObject>("Frame"); }
    }
    Transform holderShareModel
    {
        get { return uiHolder.GetUIElement<Transform>("ShareModel"); }
    }
    Image imageBlock
    {
        get { return uiHolder.GetUIElement<Image>("block"); }
    }

    public void SetOnShareSuccess(UnityEngine.Events.UnityAction onShareSuccess)
    {
        this.onShareSuccess = onShareSuccess;
    }

    /// <summary>
    /// Must run before a platform click, since OnCLickShare and the result handler use button and
    /// info; resetting shareClicked makes focus changes from an earlier share do nothing.
    /// </summary>
    public void Init(ShareButtonController button, ShareInfo info)
    {
        shareClicked = false;
        this.button = button;
        this.info = info;
        holderShareModel.gameObject.SetActive(true);
        goFrame.SetActive(true);
        // Passing true includes inactive children, so cards hidden by an earlier Init are still
        // found and switched.
        foreach (var shareContent in holderShareModel.GetComponentsInChildren<ShareContentController>(true))
        {
            if (shareContent.type == info.type)
            {
                shareContent.gameObject.SetActive(true);
            } else
            {
                shareContent.gameObject.SetActive(false);
            }
        }

    }

    protected override void InitUIElements()
    {
        btnSina.AddOnClick(OnCLickShare, PlatformType.SinaWeibo);
        btnWeChat.AddOnClick(OnCLickShare, PlatformType.WeChatMoments);
        btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);

        // The SDK instance is cached here, and its shareHandler is set to OnShareResultHandler at
        // the end of this method.
        ssdk = ShareSDK.instance;


        txSharePrize.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.每周首次分享可获得_103), Data.GetWeeklySharePrize().ToString());
        // When the weekly prize can no longer be claimed, the checked mark shows and the prize
        // text turns gray from the start.
        if (!Data.CanGatSharePrize())
        {
            imageChecked.gameObject.SetActive(true);
            txSharePrize.color = Color.gray;
        }
        ssdk.shareHandler = OnShareResultHandler;
    }

    void OnClickCancel()
    {
        // The share button is shown again before this popup is destroyed.
        if (button != null)
        {
            button.gameObject.SetActive(true);
        }
        Utility.Destroy(gameObject);
    }

    void OnCLickShare(PlatformType platformType)
    {
        // The popup frame and the share button are hidden before the coroutine captures the
        // screen.
        goFrame.SetActive(false);
        button.gameObject.SetActive(false);
        string imagePath = Application.persistentDataPath;
        imagePath += "/PrintScreen.png";
        // Deleting the previous capture first means the File.Exists poll in Share only succeeds on
        // the new file; File.Delete does not throw when the file is absent.
        File.Delete(imagePath);
        StartCoroutine(Share(platformType));
    }

    /// <summary>
    /// Set once the share editor opens; the next focus gain or pointer press consumes it exactly
    /// once.
    /// </summary>
    bool shareClicked = false;
    void OnApplicationFocus(bool isFocus)
    {
        if (isFocus && shareClicked)
        {
            shareClicked = false;
            if (button != null)
            {
                button.gameObject.SetActive(true);
            }
            if (Data.CanGatSharePrize())
            {
                // The reward is requested only if Data.CanGatSharePrize allows it, and the local
                // next share time moves 7*24*60*60 = 604800 seconds, one week, ahead.
                ConnectionController.CreateConnection<RequestShareReward>(new RequestShareReward(), RequestShareRewardHandle);
                GameData.userInfo.nextShareTime = GameData.GetCurrentTimeStamp() + 7 * 24 * 60 * 60;    //分享后，改变客户端下次能够分享时间
            }
            imageBlock.gameObject.SetActive(false);
        }
    }

    void RequestShareRewardHandle(RequestShareReward result)
    {
        // On the reward response the prize is marked as claimed with the checked image and gray
        // text.
        imageChecked.gameObject.SetActive(true);
        txSharePrize.color = Color.gray;
    }

    private cn.sharesdk.unity3d.ShareSDK ssdk = null;

    IEnumerator Share(PlatformType platformType)
    {

        string imagePath = Application.persistentDataPath;
        imagePath += "/PrintScreen.png";
        yield return new WaitForEndOfFrame();
        // The file name is relative; the poll below expects it under
        // Application.persistentDataPath.
        Application.CaptureScreenshot("PrintScreen.png");

        yield return new WaitForEndOfFrame();
        int w = 0;
        // Checks the file every 0.5 s: the sixth failed check (w = 6) shows the failure box and
        // destroys the popup, after about 2.5 s of waiting past the second end of frame.
        while (!File.Exists(imagePath))
        {
            w++;
            if (w > 5)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.截图失败_265), OnClickCancel);
                holderShareModel.gameObject.SetActive(false);
                GameObject.Destroy(gameObject);
                yield break;
            }
            yield return new WaitForSeconds(0.5f);
        }
        // The share cards are hidden once the capture exists, then a 0.5 s wait follows before the
        // editor opens.
        holderShareModel.gameObject.SetActive(false);
        yield return new WaitForSeconds(0.5f);

        ShareContent content = new ShareContent();
        // Title and text are set only for Sina Weibo; every platform gets the screenshot path as
        // an Image share.
        if (platformType == PlatformType.SinaWeibo)
        {
            content.SetText(info.content);
            content.SetTitle(info.title);
        }
        content.SetImagePath(imagePath);
        content.SetShareType((int)cn.sharesdk.unity3d.ShareType.Image);
        ssdk.ShowShareContentEditor(platformType, content);
        shareClicked = true;
    }
    void OnShareResultHandler(int reqID, ResponseState state, PlatformType type, Hashtable result)
    {
        // Any result restores the frame and the share button; states other than Success, Fail and
        // Cancel show no message.
        goFrame.SetActive(true);
        button.gameObject.SetActive(true);
        if (state == ResponseState.Success)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.分享成功_104));
            onShareSuccess.Invoke();
        } else if (state == ResponseState.Fail)
        {
            NDebug.Log("授权失败" + result["error_code"] + "Error_message:" + result["error_msg"]);
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.分享失败_105));
        } else if (state == ResponseState.Cancel)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.分享取消_106));
        }
    }

    public void OnPointerDown(PointerEventData eventData)
    {
        // A press on this element runs the same path as regaining focus, which only acts while
        // shareClicked is set.
        OnApplicationFocus(true);
    }

    public void OnPointerUp(PointerEventData eventData)
    {

    }
}
