/*
 * Drives the settings screen: Awake loads the stored configuration and shows the client version,
 * and Start paints every toggle from ConfigData, wires the back button and the per-category
 * notification buttons, and copies stored volumes into the three sliders. Inspector-bound handlers
 * write each choice straight into ConfigData fields. Slider changes only adjust live audio until
 * OnClickBackHome copies them into ConfigData and calls SetSetting. OnClickNotification keeps
 * local notifications for operations, bp, the auto mission and fix actions in line with each
 * toggle, and the all-notifications toggle also enables or disables the other category buttons.
 * Clearing data, logout and quitting each go through a confirmation box first.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
public class SettingController : _tBaseUIInstance<SettingController>
{
    /// <summary>
    /// Voice language chosen by the two voice buttons and read by OnClickDownloadVoice; it starts
    /// as JP.
    /// </summary>
    public VoiceLanguageType langToDownload = VoiceLanguageType.JP;
    public Text textClientVersion;
    public GameObject goBGMOpen;
    public GameObject goBGMClose;
    public GameObject goSEOpen;
    public GameObject goSEClose;
    public GameObject goVoiceOpen;
    public GameObject goVoiceClose;
    public GameObject goBulletTimeOpen;
    public GameObject goBulletTimeClose;
    public GameObject goSkillPerformanceOpen;
    public GameObject goSkillPerformanceClose;
    public GameObject goBreakGunProtectOpen;
    public GameObject goBreakGunProtectClose;
    public GameObject goBattleMessageOpen;
    public GameObject goBattleMessageClose;
    /// <summary>
    /// Indexed by the int value of ConfigData.NotificationSetting, so both arrays need at least as
    /// many entries as ConfigData._arrLocalNotification, which bounds every loop over them here.
    /// </summary>
    public GameObject[] arrGoLocalNotificationOpen;
    public GameObject[] arrGoLocalNotificationClose;
    public Slider sliderBGM;
    public Slider sliderSE;
    public Slider sliderVoice;
    public GameObject goNotReplayButton;
    public GameObject goReplayButton;
    public GameObject goAudioFeedButton;
    public GameObject goNotAudioFeedButton;
    public GameObject goGusetRegister;
    public GameObject goExitButton;
    public GameObject goAuthentication;
    public GameObject goILike;
    public GameObject goGameMain;
    public GameObject goMusicMain;
    public GameObject goNotifiMain;
    public GameObject goAutoLockOpen;
    public GameObject goAutoLockClose;
    public GameObject goTestableFunctionOpen;
    public GameObject goTestableFunctionClose;
    public GameObject goLiveButton;

    private static Dictionary<string, int> bfw;
    

    /// <summary>
    /// Looked up through uiHolder on every access rather than cached.
    /// </summary>
    ExButton btnReturn
    {
        get { return uiHolder.GetUIElement<ExButton>("Top/Return"); }
    }

    protected override void InitUIElements()
    {

    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }
    
    public override void Awake()
    {
        base.Awake();
        // Runs in Awake so ConfigData holds the stored values before Start reads them, since Unity
        // calls Awake before Start.
        ConfigData.GetSetting();
        // Shows the localized label, a line break, then Application.version.
        textClientVersion.text = Data.GetLang(LanguageConfig.ELANS_TYPE_SETTING.当前客户端版本_23) + "\n" + Application.version;
    }

    void Start()
    {
        goGusetRegister.SetActive(false);
        goAuthentication.SetActive(false);
        goILike.SetActive(true);

        // Saves the slider volumes and calls SetSetting before switching to the Home scene;
        // AudioUI.UI_cancel is passed along with the handler.
        btnReturn.AddOnClickBack(() =>
        {
            OnClickBackHome();
            CommonController.GotoScene("Home");
        }, AudioUI.UI_cancel);

        // The live button is hidden only when broadcasting is unsupported; otherwise it keeps its
        // scene state.
        if (!LiveBroadcastController.instance.IsSuppoortBroadcast())
        {
            goLiveButton.SetActive(false);
        }
        SetButtonImage(goBulletTimeOpen, goBulletTimeClose, ConfigData.bulletTime);
        SetButtonImage(goAutoLockOpen, goAutoLockClose, ConfigData.autoLock);
        SetButtonImage(goSkillPerformanceOpen, goSkillPerformanceClose, ConfigData.skillPerformance);
        SetButtonImage(goReplayButton, goNotReplayButton, ConfigData.playReplay);
        SetButtonImage(goAudioFeedButton, goNotAudioFeedButton, ConfigData.autoSupply);
        SetButtonImage(goBreakGunProtectOpen, goBreakGunProtectClose, ConfigData.gunBreakProtect);
        SetButtonImage(goBattleMessageOpen, goBattleMessageClose, ConfigData.showBattleMessage);
        // i serves both as the NotificationSetting value and as the index into both button arrays.
        for (int i = 0; i < ConfigData._arrLocalNotification.Length; i++)
        {
            // set is declared inside the loop body, so each pair of listeners captures its own
            // category rather than the final value of i.
            ConfigData.NotificationSetting set = (ConfigData.NotificationSetting)i;
            SetButtonImage(arrGoLocalNotificationOpen[i], arrGoLocalNotificationClose[i], ConfigData.GetLocalNotification(set));
            arrGoLocalNotificationOpen[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickNotification(set, true);
            });
            arrGoLocalNotificationClose[i].GetComponent<Button>().onClick.AddListener(() =>
            {
                OnClickNotification(set, false);
            });
        }
        // Reapplies the stored all-notifications state once every button is wired, which sets the
        // other category buttons' interactable flags and schedules or cancels every reminder to
        // match.
        OnClickNotification(ConfigData.NotificationSetting.notifiAll, ConfigData.GetLocalNotification(ConfigData.NotificationSetting.notifiAll));


        // Only the Close objects are switched here, from the stored playBGM, playEffect and
        // playVoice flags; the Open objects keep their scene state until the matching OnClick
        // handler runs.
        goBGMClose.SetActive(!ConfigData.playBGM);
        goSEClose.SetActive(!ConfigData.playEffect);
        goVoiceClose.SetActive(!ConfigData.playVoice);
        // Cast to float for the Slider API.
        sliderBGM.value = (float)ConfigData.BGMValue;
        sliderSE.value = (float)ConfigData.EffectValue;
        sliderVoice.value = (float)ConfigData.VoiceValue;
    }

    /// <summary>
    /// Stores the flag through SetLocalNotification first, then schedules or cancels the reminders
    /// for the chosen category; notifiDnd only stores the flag.
    /// </summary>
    public void OnClickNotification(ConfigData.NotificationSetting set, bool value)
    {
        ConfigData.SetLocalNotification(set, value);
        switch (set)
        {
            case ConfigData.NotificationSetting.notifiAll:
                // Starts at index 1, so the buttons at index 0 stay interactable while all others
                // follow value; with value false every per-category button is locked.
                for (int i = 1; i < ConfigData._arrLocalNotification.Length; i++)
                {
                    arrGoLocalNotificationClose[i].GetComponent<Button>().interactable = value;
                    arrGoLocalNotificationOpen[i].GetComponent<Button>().interactable = value;
                }
                foreach (var opAction in GameData.listOperationAction)
                {
                    if (value)
                    {
                        opAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        opAction.CancelLocalNotification();
                    }
                }
                if (value)
                {
                    // Assigning bp its own value leaves the number unchanged; if bp is a property,
                    // its setter runs again here.
                    GameData.userInfo.bp = GameData.userInfo.bp;
                }
                else if (GameData.userInfo.bp < UserInfo.BP_MAX)
                {
                    // Under notifiAll the bp reminder is cancelled only while bp is below
                    // UserInfo.BP_MAX; under notifiBp it is cancelled regardless.
                    NotificationController.CancelLocalNotification(NotificationController.NotifiType.bp, 0);
                }
                // autoMissionAction may be null, in which case there is nothing to schedule or
                // cancel.
                if (GameData.autoMissionAction != null)
                {
                    if (value)
                    {
                        GameData.autoMissionAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        GameData.autoMissionAction.CancelLocalNotification();
                    }
                }
                // Each fix action is scheduled or cancelled on its own, the same way as the
                // operation actions above.
                foreach (var fixAction in GameData.listFixAction)
                {
                    if (value)
                    {
                        fixAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        fixAction.CancelLocalNotification();
                    }
                }



                break;

            // The single-category cases repeat the matching part of notifiAll for just that
            // category and leave the buttons' interactable state alone.
            case ConfigData.NotificationSetting.notifiOperation:
                foreach (var opAction in GameData.listOperationAction)
                {
                    if (value)
                    {
                        opAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        opAction.CancelLocalNotification();
                    }
                }
                break;
            case ConfigData.NotificationSetting.notifiBp:
                if (value)
                {
                    // Same self-assignment as under notifiAll.
                    GameData.userInfo.bp = GameData.userInfo.bp;
                }
                else
                {
                    NotificationController.CancelLocalNotification(NotificationController.NotifiType.bp, 0);
                }
                break;
            case ConfigData.NotificationSetting.notifiAutoMission:
                if (GameData.autoMissionAction != null)
                {
                    if (value)
                    {
                        GameData.autoMissionAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        GameData.autoMissionAction.CancelLocalNotification();
                    }
                }
                break;
            case ConfigData.NotificationSetting.notifiFix:
                foreach (var fixAction in GameData.listFixAction)
                {
                    if (value)
                    {
                        fixAction.ScheduleLocalNotification();
                    }
                    else
                    {
                        fixAction.CancelLocalNotification();
                    }
                }
                break;
            case ConfigData.NotificationSetting.notifiDnd:
                break;
        }
    }

    /// <summary>
    /// Calls UpdateGroupAppearance on the on object's ExToggle when set is true and on the off
    /// object's otherwise; both objects need an ExToggle component.
    /// </summary>
    public void SetButtonImage(GameObject goButtonOn, GameObject goButtonOff, bool set)
    {
        if (set)
        {
            goButtonOn.GetComponent<ExToggle>().UpdateGroupAppearance();
        }
        else
        {
            goButtonOff.GetComponent<ExToggle>().UpdateGroupAppearance();
        }
    }

    /// <summary>
    /// The three volume handlers only change live audio; the slider values reach ConfigData in
    /// OnClickBackHome.
    /// </summary>
    public void OnSoundVolumeChanged()
    {
        CommonAudioController.SetSoundVolume(sliderSE.value);
    }

    public void OnBGMVolumeChanged()
    {
        CommonAudioController.SetBGMSoundVolume(sliderBGM.value);
    }
    public void OnVoiceVolumeChanged()
    {
        CommonAudioController.SetVoiceSoundVolueme(sliderVoice.value);
    }

    /// <summary>
    /// Copies the three slider values into ConfigData before calling SetSetting; in this file
    /// SetSetting runs only here, so it also covers the toggle changes made on this screen.
    /// </summary>
    public void OnClickBackHome()
    {
        ConfigData.BGMValue = sliderBGM.value;
        ConfigData.EffectValue = sliderSE.value;
        ConfigData.VoiceValue = sliderVoice.value;
        ConfigData.SetSetting();
    }

    public void OnClickBGM(bool isBGMOpen)
    {
        // ConfigData.playBGM is updated before PlayBGM runs, and PlayBGM is called with the home
        // track whether music was turned on or off.
        ConfigData.playBGM = isBGMOpen;
        goBGMOpen.SetActive(isBGMOpen);
        goBGMClose.SetActive(!isBGMOpen);
        CommonAudioController.PlayBGM(AudioBGM.BGM_Home);
    }

    public void OnClickSE(bool isSEOpen)
    {
        ConfigData.playEffect = isSEOpen;
        goSEOpen.SetActive(isSEOpen);
        goSEClose.SetActive(!isSEOpen);
        // The OK sound plays only when effects are switched on, after playEffect is already true.
        if (isSEOpen)
        {
            CommonAudioController.PlayUI(AudioUI.UI_OK);
        }
    }

    public void OnClickVoice(bool isVoiceOpen)
    {
        ConfigData.playVoice = isVoiceOpen;
        goVoiceOpen.SetActive(isVoiceOpen);
        goVoiceClose.SetActive(!isVoiceOpen);
    }

    public void OnClickReplayOnceOrRepeat(bool isRepeat)
    {
        ConfigData.playReplay = isRepeat;
    }
    
    public void OnClickAutoSupply(bool autoSupply)
    {
        ConfigData.autoSupply = autoSupply;
    }

    /// <summary>
    /// button is matched against "Music", "Game" and "Notification"; any other string changes
    /// nothing. Each case shows its own panel and hides the other two.
    /// </summary>
    public void OnClickLeftButton(string button)
    {
        switch (button)
        {
            case "Music":
                goGameMain.SetActive(false);
                goNotifiMain.SetActive(false);
                goMusicMain.SetActive(true);
                break;

            case "Game":
                goGameMain.SetActive(true);
                // Opening the Game panel also resets the local positions of the Switchs/Items and
                // FunctionButtons/Items children every time.
                goGameMain.transform.FindChild("Switchs/Items").localPosition = new Vector2(-128, -10000);
                goGameMain.transform.FindChild("FunctionButtons/Items").localPosition = new Vector2(0, -10000);
                goNotifiMain.SetActive(false);
                goMusicMain.SetActive(false);
                break;

            case "Notification":
                goGameMain.SetActive(false);
                goNotifiMain.SetActive(true);
                goMusicMain.SetActive(false);
                break;
        }
    }

    public void OnClickClearPlayerPrefs()
    {
        // ClearAndReLogin is passed as the ConfirmBox callback, with localized text 100023.
        CommonController.ConfirmBox(Data.GetLang(100023), ClearAndReLogin);
    }
    public void OnClickUserCenter() 
    {
        // Passes the current server's worldId, the player name and ConfigData.clientVersion to the
        // user-center helper.
        MelvofenAndroidUserCenter.OpenUserCenter(ConnectionController.currentServer.worldId, GameData.userInfo.name, ConfigData.clientVersion);
    }
    public void OnClickReLogin()
    {
        // ConnectionController.Logout is passed as the ConfirmBox callback.
        CommonController.ConfirmBox(Data.GetLang(100024), ConnectionController.Logout);
    }
    public void OnClickServerCenter()
    {
        MelvofenAndroidUserCenter.OpenCustomer(ConnectionController.currentServer.worldId, GameData.userInfo.name, ConfigData.clientVersion);
    }

    public void OnClickTestableFunction(bool isOpen)
    {
    }

    public void OnClickPerformance(bool isOpen)
    {
        ConfigData.skillPerformance = isOpen;
    }

    public void OnClickGunBreakProtect(bool isOpen)
    {
        ConfigData.gunBreakProtect = isOpen;        
    }

    public void OnClickShowBattleMessage(bool isOpen)
    {
        ConfigData.showBattleMessage = isOpen;
    }

    public void OnClickAutoLock(bool isOpen)
    {
        ConfigData.autoLock = isOpen;
    }

    public void OnClickBulletTime(bool isOpen)
    {
        ConfigData.bulletTime = isOpen;
    }

    public void OnClickChineseVoice()
    {
        langToDownload = VoiceLanguageType.CN;
    }

    public void OnClickJapaneseVoice()
    {
        langToDownload = VoiceLanguageType.JP;
    }

    public void OnClickDownloadVoice()
    {
        // Downloads start only when ResCenter is using the External resource path; otherwise the
        // click is ignored without a message.
        if (ResCenter.instance.currentUsePath != ResCenter.ResVersionControlPath.External)
            return;
        NDebug.Log("语音类型" + langToDownload);
        // The CN choice only shows a localized message; JP starts DownLoadJPVoice.
        if (langToDownload == VoiceLanguageType.CN) {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_SETTING.中文语音尚未实装敬请期_13));
        } else {
            ResCenter.instance.DownLoadJPVoice();
        }
    }

    public void OnClickAuthentication()
    {

    }

    public void OnClickILike()
    {
        // Sends the current server's worldId and the player name to the user-center gift call.
        MelvofenAndroidUserCenter.GetGiftWithServerIDAndPlayerName(ConnectionController.currentServer.worldId, GameData.userInfo.name);
    }

    public void OnClickStartLive()
    {
        LiveFloatingBarController.RequestStartLive();
    }

    void StartDownloadVoice()
    {

    }

    void ClearAndReLogin()
    {
        // The two voice-continue flags are read before PlayerPrefs.DeleteAll and written back
        // after it, so these two values survive the wipe before ReLogin.
        bool jpContinue = ResCenter.instance.ContineJPVoice;
        bool cnContinue = ResCenter.instance.ContineCNVoice;

        PlayerPrefs.DeleteAll();

        ResCenter.instance.ContineJPVoice = jpContinue;
        ResCenter.instance.ContineCNVoice = cnContinue;

        ConnectionController.ReLogin();
    }

    public void OnClickExitGame()
    {
        // Quit is passed as the ConfirmBox callback, so Application.Quit runs only through it.
        CommonController.ConfirmBox(Data.GetLang(100012), Quit);
    }

    void Quit()
    {
        Application.Quit();
    }
}
