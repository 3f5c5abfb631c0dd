/*
 * Talks to the passport server through form-encoded WWW posts, each run as a coroutine on a lazily
 * created, scene-persistent TorrerioSDK. Register, login, guest login and token refresh share one
 * coroutine that wraps the response in RequestResult and, on success, stores token, long token and
 * uid; the SMS request uses its own coroutine and stores nothing. Session values are cached in
 * fields backed by PlayerPrefs. RequestResult calls ClearToken on a connection error or a Failed
 * code, so any request that fails this way signs the user out locally.
 */
using static Request;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Security.Cryptography;
using System.Text;
using LitJson;

namespace Torrerio
{
    /// <summary>
    /// Classifies a finished request as a connection error, the server's Err_No code, or OK when
    /// parsing the body yields null.
    /// </summary>
    public class RequestResult
    {
        public ResultCode resultCode;
        public string errorInfo;
        public string message;

        public RequestResult(WWW www)
        {
            if (www.error != null)
            {
                this.resultCode = ResultCode.wwwError;
                this.errorInfo = "Connection Failed.\n" + www.error;

                // A network failure discards the stored session as well.
                TorrerioSDK.Instance.ClearToken();
                return;
            }

            var json = LitJson.JsonMapper.ToObject(www.text);
            if(json != null)
            {
                // Err_No is converted to ResultCode; codes other than OK and Failed leave
                // errorInfo null and the session untouched.
                this.resultCode = json["Err_No"].ToEnum<ResultCode>();
                switch (this.resultCode)
                {
                    case ResultCode.OK:
                        break;
                    case ResultCode.Failed:
                        // A Failed code also discards the stored session and keeps the server's
                        // Err_Msg in errorInfo.
                        TorrerioSDK.Instance.ClearToken();
                        this.errorInfo = json["Err_Msg"].String;
                        break;
                    default:
                        break;
                }
            }
            else
            {
                this.resultCode = ResultCode.OK;
            }
        }
    }

    public class TorrerioSDK : MonoBehaviour
    {
        public delegate void WWWResultHandler(WWW www);
        public delegate void OnRequestCompleteCB(RequestResult requestInfo);

        public readonly string SERVER_ADDR = "http://203.0.113.10/passport/web/index.php";
        public readonly string SERVER_ADDR_LOCAL = "http://192.168.1.51/server/transit/web/index.php";
        public readonly string CHANNEL_ID = "1";

        static TorrerioSDK instance;
        static Encoding encoding = Encoding.UTF8;

        /// <summary>
        /// Hashes the UTF-8 bytes and writes each byte as two lowercase hex digits, padding single
        /// digits, so 0x0A gives 0a and the result has 32 characters.
        /// </summary>
        public static string MD5(string str)
        {
            byte[] buffer = encoding.GetBytes(str);
            buffer = (new MD5CryptoServiceProvider()).ComputeHash(buffer);
            string rtnStr = string.Empty;
            for (var i = 0; i < buffer.Length; i++)
            {
                rtnStr += buffer[i].ToString("x").PadLeft(2, '0');
            }
            return rtnStr;
        }

        /// <summary>
        /// Creates the component on first access and keeps its GameObject across scenes, since the
        /// coroutines below run on it.
        /// </summary>
        public static TorrerioSDK Instance
        {
            get
            {
                if (instance == null)
                {
                    instance = (new GameObject("TorrerioSDK")).AddComponent<TorrerioSDK>();
                    DontDestroyOnLoad(instance.gameObject);
                }
                return instance;
            }
        }

        string longToken;
        public string LongToken
        {
            get
            {
                // An unset field falls back to PlayerPrefs, which yields an empty string for a
                // missing key. The field then stays empty and is reread on each access until a
                // value is stored.
                if (longToken == null || longToken == string.Empty)
                {
                    longToken = PlayerPrefs.GetString("longToken");
                }
                return longToken;
            }
            set
            {
                longToken = value;
                PlayerPrefs.SetString("longToken", longToken);
            }
        }

        string token;
        public string Token
        {
            get
            {
                if (token == null || token == string.Empty)
                {
                    token = PlayerPrefs.GetString("token");
                }
                return token;
            }
            set
            {
                token = value;
                PlayerPrefs.SetString("token", token);
            }
        }

        string uid;
        public string Uid
        {
            get
            {
                if (uid == null || uid == string.Empty)
                {
                    uid = PlayerPrefs.GetString("uid");
                }
                return uid;
            }
            set
            {
                uid = value;
                PlayerPrefs.SetString("uid", uid);
            }
        }

        string account;
        public string Account
        {
            get
            {
                if (account == null || account == string.Empty)
                {
                    account = PlayerPrefs.GetString("account");
                }
                return account;
            }
            set
            {
                account = value;
                PlayerPrefs.SetString("account", account);
            }
        }

        int passwordLength;
        public int PasswordLength
        {
            get
            {
                // Zero counts as unset, so a stored length of zero is reread from PlayerPrefs
                // every time.
                if (passwordLength == 0)
                {
                    passwordLength = PlayerPrefs.GetInt("passwordLength");
                }
                return passwordLength;
            }
            set
            {
                passwordLength = value;
                PlayerPrefs.SetInt("passwordLength", passwordLength);
            }
        }

        bool isGuest = false;
        public bool IsGuest
        {
            get
            {
                // Only false triggers a reread, so once true the flag stays true in memory until
                // the setter or ClearToken changes it.
                if (isGuest == false)
                {
                    isGuest = System.Convert.ToBoolean(PlayerPrefs.GetInt("isGuest"));
                }
                return isGuest;
            }
            set
            {
                isGuest = value;
                PlayerPrefs.SetInt("isGuest", value ? 1 : 0);
            }
        }

        #region Refresh Token & Clear Token
        /// <summary>
        /// 手动清除本地缓存的登录状态
        /// the refreshToken will be invalid only when clearToken is called.
        /// </summary>
        public void ClearToken()
        {
            // Fields are nulled so the getters reread PlayerPrefs, where the keys are then
            // deleted. IsGuest goes through its setter, writing 0 before its key is deleted, and
            // Uid is cleared in neither place.
            longToken = null;
            token = null;
            account = null;
            IsGuest = false;
            passwordLength = 0;
            PlayerPrefs.DeleteKey("isGuest");
            PlayerPrefs.DeleteKey("longToken");
            PlayerPrefs.DeleteKey("token");
            PlayerPrefs.DeleteKey("account");
            PlayerPrefs.DeleteKey("passwordLength");
        }
        #endregion

        #region REGISTER
        /// <summary>
        /// 注册
        /// </summary>
        public void RequestRegister(string account, string password, TorrerioSDK.OnRequestCompleteCB resultHandler, string SMSCode)
        {
            var form = new WWWForm();
            form.AddField("c", "user");
            form.AddField("a", "reg");
            form.AddField("verfiy_code", SMSCode);
            form.AddField("user_account", account);
            // Only the MD5 hex of the password is sent; its plain length is kept in
            // PasswordLength.
            form.AddField("user_passwd", MD5(password));

            // Account and PasswordLength are stored before the reply arrives and stay unless a
            // failure makes RequestResult clear them.
            Account = account;
            PasswordLength = password.Length;

            var www = new WWW(SERVER_ADDR, form);
            // The reply is handled by WaitForLoginOrRegisterResult, which saves the returned
            // tokens on success.
            StartCoroutine(WaitForLoginOrRegisterResult(www, resultHandler));
        }
        #endregion

        #region LOGIN
        /// <summary>
        /// 登录
        /// </summary>
        /// UID & Account & Token & Longtoken
        public void RequestLogin(string account, string password, TorrerioSDK.OnRequestCompleteCB resultHandler)
        {
            var form = new WWWForm();
            form.AddField("c", "user");
            form.AddField("a", "login");
            form.AddField("user_account", account);
            form.AddField("user_passwd", MD5(password));

            Account = account;
            PasswordLength = password.Length;

            // Enable test API switching
            if (!QueueTestTool.IsTestQueueAPI())
            {
                // When IsTestQueueAPI returns true, the same form goes to SERVER_ADDR_LOCAL
                // instead.
                var www = new WWW(SERVER_ADDR, form);
                StartCoroutine(WaitForLoginOrRegisterResult(www, resultHandler));
            }
            else
            {
                var www2 = new WWW(SERVER_ADDR_LOCAL, form);
                StartCoroutine(WaitForLoginOrRegisterResult(www2, resultHandler));
            }
        }
        #endregion

        #region Mobile Login

        /// <summary>
        /// 游客登录——替代直接游戏版本
        /// </summary>
        /// <param name="onGuestLoginCompleteCB"></param>
        internal void RequestGuestLogin(TorrerioSDK.OnRequestCompleteCB onGuestLoginCompleteCB)
        {
            var form = new WWWForm();
            form.AddField("c", "user");
            form.AddField("a", "guest");
            // The guest flag is set before the reply arrives; a failure clears it through
            // ClearToken.
            IsGuest = true;

            var www = new WWW(SERVER_ADDR, form);
            StartCoroutine(WaitForLoginOrRegisterResult(www, onGuestLoginCompleteCB));
        }

        /// <summary>
        /// Shared by register, login, guest login and RefreshToken. The callback is called without
        /// a null check, so it must not be null.
        /// </summary>
        IEnumerator WaitForLoginOrRegisterResult(WWW www, TorrerioSDK.OnRequestCompleteCB onLoginCompleteCB)
        {
            yield return www;

            var requestInfo = new RequestResult(www);
            // On OK the body is parsed again; token is always read, while long_token and uid
            // replace stored values only when present.
            if (requestInfo.resultCode == ResultCode.OK)
            {
                var json = LitJson.JsonMapper.ToObject(www.text);
                this.Token = json["token"].String;
                if (json.Contains("long_token")) { this.LongToken = json["long_token"].String; }
                if (json.Contains("uid")) { this.Uid = json["uid"].String; }
            }
            onLoginCompleteCB(requestInfo);
        }
        #endregion

        #region RequestSMSCode
        /// <summary>
        /// 请求短信验证码
        /// </summary>
        public void RequestSMSCode(string account, TorrerioSDK.OnRequestCompleteCB onRequestSMSCodeComplete)
        {
            var form = new WWWForm();
            form.AddField("c", "user");
            form.AddField("a", "mobileVerfiy");
            form.AddField("mobile_num", account);

            var www = new WWW(SERVER_ADDR, form);
            StartCoroutine(WaitForSMSCode(www, onRequestSMSCodeComplete));
        }

        IEnumerator WaitForSMSCode(WWW www, TorrerioSDK.OnRequestCompleteCB onRequestSMSCodeComplete)
        {
            yield return www;

            // Built only for its result code and error text, though a failure still clears the
            // session through the constructor.
            var requestInfo = new RequestResult(www);


            yield return www;
            onRequestSMSCodeComplete(requestInfo);

        }
        #endregion
        #region Refresh Token
        /// <summary>
        /// 令牌刷新
        /// refresh token
        /// </summary>
        public void RefreshToken(TorrerioSDK.OnRequestCompleteCB onRefreshTokenCompleteCB)
        {
            var form = new WWWForm();
            form.AddField("c", "user");
            form.AddField("a", "refreshToken");
            // Sends the stored LongToken; a successful reply replaces Token, and long_token and
            // uid when present, through the shared result coroutine.
            form.AddField("long_token", this.LongToken);

            var www = new WWW(SERVER_ADDR, form);
            StartCoroutine(WaitForLoginOrRegisterResult(www, onRefreshTokenCompleteCB));
        }
        #endregion

        #region WWW
        /// <summary>
        /// 发起一个WWW请求.
        /// </summary>
        /// <param name="www"></param>
        /// <param name="response"></param>
        public void RequestWWW(WWW www, System.Action<WWW> response)
        {
            // General request path: waits until the WWW finishes and passes it to response, which
            // may be null, with no result parsing or session handling.
            StartCoroutine(RequestWWWCoroutine(www, response));
        }

        IEnumerator RequestWWWCoroutine(WWW www, System.Action<WWW> response)
        {
            yield return www;
            if (response != null)
            {
                response(www);
            }
        }
        #endregion
    }
}
