/*
 * Runs the sign-in screen. The player first signs in to the account service with an account and
 * password, as a guest, or by registering with an SMS code, then picks a game server and enters
 * the game. Entering the game sends the account uid and token to the chosen server; the reply,
 * decoded with that token, sets the session uid, the sign and the server clock. The static tables
 * are then read through CatchDataController, which retries once after deleting its kept file. Next
 * the user info is requested, decoded with the session sign, and HotUpdateController.GotoHome
 * takes over.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using AC;
using Torrerio;

/// <summary>
/// Scene "Login". The player signs in to the account server (account and password, guest, or a
/// new account from the register panel) and picks a server from the list; "enter game" then
/// logs in to that game server, which gives the session uid and sign, reads the static tables
/// (CatchDataController) and the player's data, and goes on to Home or the tutorial.
/// </summary>
public class LoginController : _tBaseUIInstance<LoginController>
{
    /// <summary>
    /// PlayerPrefs key for the worldId of the server chosen last; ShowServerList reads it to
    /// preselect a server and SwitchServer writes it on every switch.
    /// </summary>
    private const string PREFS_LAST_SERVER = "lastServerWorldId";
    /// <summary>
    /// Resource path of the row prefab, which is instantiated once for each server every time the
    /// list is rebuilt.
    /// </summary>
    private const string SERVER_ROW_PREFAB = "UGUIPrefabs/Login/ServerChoose";

    /// <summary>
    /// Server-condition marks of the server rows, indexed by ServerCondition value.
    /// </summary>
    public Sprite[] arrSpriteServerCondition;

    /// <summary>
    /// Server that "enter game" logs in to. It stays null until SwitchServer runs, and
    /// OnClickEnterGame does nothing while it is null.
    /// </summary>
    private Server currentServer;
    /// <summary>
    /// Lets ReadCatchDataHandle fetch the tables again only once per game login;
    /// RequestGameLoginHandle clears it before each first read.
    /// </summary>
    private bool catchDataRetried = false;

    /// <summary>
    /// Each getter calls uiHolder.GetUIElement on every use, so these paths must match the panel
    /// hierarchy under the holder.
    /// </summary>
    private GameObject goSignIn { get { return uiHolder.GetUIElement<GameObject>("Login"); } }
    private InputField inputAccount { get { return uiHolder.GetUIElement<InputField>("Login/InputAccount"); } }
    private InputField inputPassword { get { return uiHolder.GetUIElement<InputField>("Login/InputPassword"); } }
    private ExButton btnLogin { get { return uiHolder.GetUIElement<ExButton>("Login/LoginButton"); } }
    private ExButton btnGuest { get { return uiHolder.GetUIElement<ExButton>("Login/GuestButton"); } }
    private ExButton btnRegister { get { return uiHolder.GetUIElement<ExButton>("Login/RegisterButton"); } }

    private GameObject goEnterGame { get { return uiHolder.GetUIElement<GameObject>("EnterGame"); } }
    private Text textAccount { get { return uiHolder.GetUIElement<Text>("EnterGame/Account"); } }
    private Text textServerName { get { return uiHolder.GetUIElement<Text>("EnterGame/ServerName"); } }
    private ExButton btnEnterGame { get { return uiHolder.GetUIElement<ExButton>("EnterGame/EnterButton"); } }
    private ExButton btnChangeServer { get { return uiHolder.GetUIElement<ExButton>("EnterGame/ChangeServerButton"); } }
    private ExButton btnSwitchAccount { get { return uiHolder.GetUIElement<ExButton>("EnterGame/SwitchAccountButton"); } }

    private GameObject goServerList { get { return uiHolder.GetUIElement<GameObject>("ServerList"); } }
    private Transform holderServer { get { return uiHolder.GetUIElement<Transform>("ServerList/Content"); } }
    private ExButton btnCloseServerList { get { return uiHolder.GetUIElement<ExButton>("ServerList/CloseButton"); } }

    private LoginRegisterController loginRegister { get { return uiHolder.GetUIElement<LoginRegisterController>("Register"); } }
    private ExButton btnGetSMSCode { get { return uiHolder.GetUIElement<ExButton>("Register/GetCodeButton"); } }
    private ExButton btnConfirmRegister { get { return uiHolder.GetUIElement<ExButton>("Register/ConfirmButton"); } }

    protected override void InitUIElements()
    {
        btnLogin.AddOnClick(OnClickLogin);
        btnGuest.AddOnClick(OnClickGuestLogin);
        btnRegister.AddOnClick(OnClickRegister);
        btnEnterGame.AddOnClick(OnClickEnterGame);
        // Both server-list buttons share one handler with a bool argument: true opens the list
        // here, false closes it at 507.
        btnChangeServer.AddOnClick(OnClickOpenOrCloseChangeServer, true);
        btnSwitchAccount.AddOnClick(OnClickSwitchAccount);
        btnCloseServerList.AddOnClick(OnClickOpenOrCloseChangeServer, false);
        btnGetSMSCode.AddOnClick(OnClickGetSMSCode);
        btnConfirmRegister.AddOnClick(OnClickConfirmRegister);
    }

    void Start()
    {
        // Requests are sent through the connection object; it normally comes from the start
        // scene and is kept across scenes.
        if (ConnectionController.instance == null)
        {
            new GameObject("ConnectionController").AddComponent<ConnectionController>();
        }
        goServerList.SetActive(false);
        loginRegister.gameObject.SetActive(false);

        // A server list fetched earlier is shown at once; otherwise it is requested, and
        // ShowServerList runs as the callback.
        if (ServerInfo.listServer.Count > 0)
        {
            ShowServerList(ServerInfo.listServer);
        }
        else
        {
            ServerInfo.Instance.RequestServerList(ShowServerList);
        }

        // A token kept from an earlier sign-in lets the player go straight to "enter game".
        if (string.IsNullOrEmpty(TorrerioSDK.Instance.Token))
        {
            ShowSignIn();
        }
        else
        {
            ShowEnterGame();
        }
    }

    #region Servers

    void ShowServerList(List<Server> list)
    {
        ConnectionController.listServer = list;
        // Old rows are destroyed from the last child back, so a rebuild never leaves rows from an
        // earlier list.
        for (int i = holderServer.childCount - 1; i >= 0; i--)
        {
            Destroy(holderServer.GetChild(i).gameObject);
        }
        foreach (Server server in list)
        {
            GameObject row = Instantiate(ResManager.GetObjectByPath(SERVER_ROW_PREFAB) as GameObject);
            row.name = server.worldId;
            row.transform.SetParent(holderServer, false);
            row.GetComponent<PrefabServerChoose>().Init(server);
        }
        // With an empty list nothing is chosen, so currentServer keeps its old value and "enter
        // game" stays inert if it was null.
        if (list.Count == 0)
        {
            return;
        }

        // The server used last time, else a recommended one, else the first.
        string lastWorldId = PlayerPrefs.GetString(PREFS_LAST_SERVER, string.Empty);
        Server chosen = list.Find(s => s.worldId == lastWorldId);
        if (chosen == null)
        {
            chosen = list.Find(s => s.recommended);
        }
        // If the saved worldId matches no server and none is recommended, the first server in the
        // list is used.
        SwitchServer(chosen != null ? chosen : list[0]);
    }

    public void OnClickOpenOrCloseChangeServer(bool open)
    {
        goServerList.SetActive(open);
    }

    /// <summary>
    /// Public so that a server row can call it. It keeps this controller and ConnectionController
    /// on the same server and remembers the choice for the next visit.
    /// </summary>
    public void SwitchServer(Server server)
    {
        currentServer = server;
        ConnectionController.currentServer = server;
        textServerName.text = server.name;
        PlayerPrefs.SetString(PREFS_LAST_SERVER, server.worldId);
    }

    #endregion

    #region Sign in (account server)

    void ShowSignIn()
    {
        goSignIn.SetActive(true);
        goEnterGame.SetActive(false);
        // The account field is refilled from the SDK, but the password must be typed again.
        inputAccount.text = TorrerioSDK.Instance.Account;
        inputPassword.text = string.Empty;
    }

    void ShowEnterGame()
    {
        goSignIn.SetActive(false);
        goEnterGame.SetActive(true);
        // A guest account shows a localized guest label instead of an account name.
        textAccount.text = TorrerioSDK.Instance.IsGuest ? Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.游客模式_17) : TorrerioSDK.Instance.Account;
    }

    public void OnClickLogin()
    {
        string account = inputAccount.text;
        string password = inputPassword.text;
        if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.账号名号不能为空_59));
            return;
        }
        // ConnectionController.print shows the waiting message; OnSignInComplete closes it with
        // CloseConsole.
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在登陆中_27));
        TorrerioSDK.Instance.RequestLogin(account, password, OnSignInComplete);
    }

    public void OnClickGuestLogin()
    {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在进行游客登录_66));
        TorrerioSDK.Instance.RequestGuestLogin(OnSignInComplete);
    }

    public void OnClickSwitchAccount()
    {
        // With the token cleared, the next Start also opens the sign-in panel instead of "enter
        // game".
        TorrerioSDK.Instance.ClearToken();
        ShowSignIn();
    }

    /// <summary>
    /// Shared callback for account and guest sign-in; on failure the service's error text is shown
    /// on a second line of the message.
    /// </summary>
    void OnSignInComplete(Torrerio.RequestResult result)
    {
        ConnectionController.CloseConsole();
        if (result.resultCode == Request.ResultCode.OK)
        {
            ShowEnterGame();
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.登录失败_43) + "\n" + result.errorInfo);
        }
    }

    #endregion

    #region Register

    public void OnClickRegister()
    {
        // The register panel is handed this controller; its code and confirm buttons are wired in
        // InitUIElements to the two handlers below.
        loginRegister.Init(this);
    }

    public void OnClickGetSMSCode()
    {
        string account = loginRegister.inputAccount.text;
        if (string.IsNullOrEmpty(account))
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.账号名号不能为空_59));
            return;
        }
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.请求短信验证码_63));
        TorrerioSDK.Instance.RequestSMSCode(account, (Torrerio.RequestResult result) =>
        {
            // The panel is told whether the code was sent, and the message shows either the
            // success text or the service's error.
            bool isSuccess = result.resultCode == Request.ResultCode.OK;
            loginRegister.RequestSMSCodeHandle(isSuccess);
            CommonController.MessageBox(isSuccess ? Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.发送成功_64) : result.errorInfo);
        });
    }

    public void OnClickConfirmRegister()
    {
        // The panel is held in a local variable so the register callback works on the same panel
        // that was checked.
        LoginRegisterController panel = loginRegister;
        string account = panel.inputAccount.text;
        string password = panel.inputPassword.text;
        string code = panel.inputInputSMSCode.text;
        // The checks run in order and only the first failure is reported: for example, a
        // mismatched repeat password together with an empty code reports only the mismatch.
        string error = null;
        // The disagree button is shown exactly while the user agreement is accepted.
        if (!panel.buttonDisagree.activeSelf)
        {
            error = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.指挥官您需要确认并同意_8);
        }
        else if (string.IsNullOrEmpty(account) || string.IsNullOrEmpty(password))
        {
            error = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.账户名或密码不能为空_6);
        }
        else if (password.Contains(" "))
        {
            error = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.密码中不能包含空字符_2);
        }
        else if (password != panel.inputRepeatPassword.text)
        {
            error = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.两次输入的密码不一致指_7);
        }
        else if (string.IsNullOrEmpty(code))
        {
            error = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.验证码不能为空_60);
        }
        if (error != null)
        {
            CommonController.MessageBox(error);
            return;
        }
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在注册_62));
        // The SMS code is passed as the last argument, after the callback.
        TorrerioSDK.Instance.RequestRegister(account, password, (Torrerio.RequestResult result) =>
        {
            ConnectionController.CloseConsole();
            if (result.resultCode == Request.ResultCode.OK)
            {
                // On success the register panel closes and the "enter game" panel shows.
                panel.gameObject.SetActive(false);
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.注册成功_5));
                ShowEnterGame();
            }
            else
            {
                CommonController.MessageBox(result.errorInfo);
            }
        }, code);
    }

    #endregion

    #region Game login

    public void OnClickEnterGame()
    {
        if (currentServer == null)
        {
            return;
        }
        // The maintenance window includes its start and excludes its end: with a window from 1000
        // to 2000, a time of 1999 is blocked and 2000 may log in.
        int now = GameData.GetCurrentTimeStamp();
        if (now >= currentServer.updateStartTime && now < currentServer.updateEndTime)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.该服务器正在维护中_46));
            return;
        }
        // A cleared token, for example after switching accounts, sends the player back to sign-in
        // instead of sending a request.
        if (string.IsNullOrEmpty(TorrerioSDK.Instance.Token))
        {
            ShowSignIn();
            return;
        }
        ConnectionController.currentServer = currentServer;
        // Sent as a dictionary so that a queued login can be sent again (Request rebuilds the form
        // from it).
        Dictionary<string, string> form = new Dictionary<string, string>();
        form.Add("openid", TorrerioSDK.Instance.Uid);
        form.Add("access_token", TorrerioSDK.Instance.Token);
        form.Add("app_id", TorrerioSDK.Instance.CHANNEL_ID);
        form.Add("check_version", ConfigData.clientVersion);
        // RequestGameLoginHandle gets the reply.
        ConnectionController.CreateConnection(RequestUrls.GetUid, Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在登陆_28), form, RequestGameLoginHandle);
    }

    /// <summary>
    /// The reply is encoded with the account token (the session sign is not known yet).
    /// </summary>
    void RequestGameLoginHandle(WWW www)
    {
        string text = AuthCode.Decode(www.text, TorrerioSDK.Instance.Token);
        JsonData jsonData = text != string.Empty ? JsonMapper.ToObject(text) : null;
        // A reply that decodes to empty text or has no "sign" counts as a failed login. The token
        // is dropped, the server's "error" field or else the raw reply is shown, and sign-in opens
        // again.
        if (jsonData == null || !jsonData.Contains("sign"))
        {
            string reason = jsonData != null && jsonData.Contains("error") ? jsonData["error"].String : www.text;
            TorrerioSDK.Instance.ClearToken();
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.token验证失败请检_44) + "\n" + reason);
            ShowSignIn();
            return;
        }
        // Every later request depends on the uid and sign stored here; RequestUserInfoHandle
        // decodes its reply with this sign.
        ConnectionController.uid = jsonData["uid"].String;
        ConnectionController.sign = jsonData["sign"].String;
        // GameData.GetCurrentTimeStamp is the server's time: its time at login plus the time
        // passed since.
        GameData.loginTime = jsonData["time"].Int;
        // Device time in Unix seconds at the moment of login, counted from the UTC epoch.
        GameData.realtimeSinceLogin = Convert.ToInt32((DateTime.UtcNow - new DateTime(1970, 1, 1, 0, 0, 0, 0)).TotalSeconds);
        ConfigData.dataVersion = ServerInfo.Instance.dataVersion;

        catchDataRetried = false;
        // Reading starts only after the uid and sign are set, and the read result goes to
        // ReadCatchDataHandle.
        CatchDataController.Instance.SearchReadData(true, ReadCatchDataHandle);
    }

    void ReadCatchDataHandle(JsonData jsonData)
    {
        // Release runs on every callback, before the retry as well as before the success path.
        CatchDataController.Release();
        if (jsonData == null)
        {
            // The kept file is unreadable: it is dropped and fetched once more.
            if (!catchDataRetried)
            {
                catchDataRetried = true;
                // The kept file is deleted before the second request so that it is fetched again
                // rather than read again.
                File.Delete(CatchDataController.FilePath);
                NDebug.Log(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.本地缓存解析失败重新获_49));
                CatchDataController.Instance.SearchReadData(true, ReadCatchDataHandle);
            }
            else
            {
                // A second unreadable result shows a message whose confirm action runs
                // ConnectionController.ReLogin.
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.当前数据版本已过期请重_25), ConnectionController.ReLogin);
            }
            return;
        }
        // The tables are read first, and only then is the user info requested.
        GameData.ReadCatchData(jsonData);
        ConnectionController.CreateConnection(RequestUrls.GetUserInfo, Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.正在登陆_33), RequestUserInfoHandle);
    }

    void RequestUserInfoHandle(WWW www)
    {
        // Decoding with the session sign means this handler depends on RequestGameLoginHandle
        // having run; empty text means the data could not be read, so the player is sent to
        // ReLogin.
        string text = AuthCode.Decode(www.text, ConnectionController.sign);
        if (text == string.Empty)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.非常抱歉您的账号数据异_80), ConnectionController.ReLogin);
            return;
        }
        GameData.ReadUserInfo(text);
        // Built after ReadUserInfo, from CommonGuideController's status array.
        GameData.stringGuideJson = GuideJson(CommonGuideController.Instance.arrGuideStatus);
        ConnectionController.CloseConsole();
        NDebug.Log(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.获取用户信息成功_47));
        // Statistics are reported only when a StatisticsController exists.
        if (StatisticsController.Instance != null)
        {
            StatisticsController.Instance.Login(ConnectionController.uid, GameData.userInfo.level);
        }
        HotUpdateController.instance.GotoHome();
    }

    /// <summary>
    /// The guide steps done, as {"0":true,"1":false,...}: GotoHome reads step "0" (the first
    /// login's tutorial) and CommonGuideController.GetGuideInfo reads the steps in order.
    /// </summary>
    static string GuideJson(bool[] arrGuideStatus)
    {
        // Example: the array {true, false} gives {"0":true,"1":false}, and an empty array gives
        // {}. The keys are array indexes, written in order.
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        for (int i = 0; i < arrGuideStatus.Length; i++)
        {
            writer.WritePropertyName(i.ToString());
            writer.Write(arrGuideStatus[i]);
        }
        writer.WriteObjectEnd();
        return sb.ToString();
    }

    #endregion
}
