/*
 * Sends HTTP form requests to the current game server one at a time and handles their replies,
 * retries and server-side queueing. The CreateConnection overloads build a WWWForm, wrap it in a
 * Request and pass it to EnqueueAndRequest, which starts the next queued Request only while no
 * visible request is in flight. Each Request posts through a coroutine on the ConnectionController
 * singleton, classifies the reply in CheckWWWError, then calls its completion handler, schedules a
 * resend, or waits and resends while the server reports a queue. The controller also keeps a
 * rolling log of sent requests for upload, reports repeated clicks on one screen spot, and resets
 * account state on logout and relogin.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using AC;
using System;


/// <summary>
/// One outgoing call: the form to post, its handlers, and the counters that control resending.
/// </summary>
public class Request
{
    public int id = -1;
    /// <summary>
    /// Shared across all requests; each constructor increments it and takes the new value as its
    /// id, so ids start at 1.
    /// </summary>
    public static int requestIdAccount;
    public string functionName;
    public string message;
    public string content;

    public WWWForm wwwForm;
    public ConnectionController.WWWResultHandler complateHandler;
    public ConnectionController.WWWResultHandler failedHandler;

    /// <summary>
    /// Silent requests add no req_id, never set existsRequest, do not open the connection console,
    /// and stop instead of retrying on transport errors.
    /// </summary>
    public bool slient = false; // 是否静默联网

    /// <summary>
    /// Starts at 1 and is also the multiplier for the retry delay.
    /// </summary>
    private int retryCounter = 1; // 重试计数

    public int queueWaitInterval = 1; // 排队重试等待时间，单位秒
    public int queueRetryCounter; // 排队重试计数
    public int queueMaxRetryTime = 999; // 排队最多重试次数

    public bool isQueueAbort = false; // 是否放弃排队重试

    public enum ResultCode
    {
        OK = 100,
        Failed = 101,
        wwwError = 0xffff,
    }

    // 重试和排队重试用到的已发出的数据备份，再次己发出时，查询这些数据改为null，就可以实现删除该数据的操作了
    public Dictionary<string, string> wwwFormDic;

    /// <summary>
    /// Handlers are added with += to null delegate fields, so a null handler argument leaves the
    /// field null.
    /// </summary>
    public Request(string functionName, string message, WWWForm wwwForm, ConnectionController.WWWResultHandler complateHandler, ConnectionController.WWWResultHandler failedHandler, bool slient = false)
    {
        requestIdAccount++;
        id = requestIdAccount;
        this.slient = slient;
        this.functionName = functionName;
        this.wwwForm = wwwForm;
        this.complateHandler += complateHandler;
        this.failedHandler += failedHandler;
        this.message = message;
    }

    /// <summary>
    /// The URL is the server address followed by functionName, so functionName must be a path
    /// relative to that address.
    /// </summary>
    internal void CreateRequset()
    {
        // 发送请求
        string url = ConnectionController.currentServer.addr + functionName;
        if (!slient)
        {
            // The field is added to the current form each time this runs, including resends of the
            // same form.
            wwwForm.AddField("req_id", this.id);
            NDebug.LogOrange("req_id" + this.id);
        }
        WWW www = new WWW(url, wwwForm);
        // The coroutine runs on ConnectionController.instance, which Awake sets, so the controller
        // must exist before any request is sent; the log entry takes the form
        // id_Func_function_content, where content stays null except for the StringBuilder
        // overload.
        ConnectionController.instance.StartCoroutine(WaitForResult(www));
        // 添加日志
        ConnectionController.AddLog(string.Format("{0}_Func_{1}_{2};", id, functionName, content));
    }

    /// <summary>
    /// The yield waits for the download to finish, and the result of CheckWWWError selects success,
    /// a delayed resend, or a queue wait. A relogin result matches no case, so the coroutine ends
    /// without calling either handler and the message box opened in CheckWWWError takes over.
    /// </summary>
    public IEnumerator WaitForResult(WWW www)
    {
        yield return www;
        string errorMessage = string.Empty;
        switch (CheckWWWError(www, slient, out errorMessage))
        {
            case ErrorType.success:
                if (!slient)
                {
                    // Only non-silent requests set existsRequest, so only they release it here,
                    // and the console and input block opened by print are undone.
                    ConnectionController.existsRequest = false;
                    ConnectionController.CloseConsole();
                }
                // Starts the next queued request, if any; this call is what drains the queue one
                // request after another.
                ConnectionController.EnqueueAndRequest(null);
                CommonController.CloseQueueMessageBox();
                if (this.complateHandler != null)
                {
                    this.complateHandler(www);
                    if (CommonGuideController.Instance != null)
                    {
                        // Lets the guide react to which server function just succeeded, after the
                        // handler has applied the result.
                        CommonGuideController.Instance.ChangeGuideStatus(this.functionName);
                    }
                }
                else
                {
                    NDebug.Log("网络接口回调未设置" + this.functionName);
                }
                break;
            case ErrorType.retry:
                // A silent request gives up on a failed transport without any notice.
                if (slient)
                {
                    yield break;
                }
                // 重发网络请求
                NDebug.Log(string.Format("第{0}次重试", retryCounter));

                // The delay grows by five seconds per attempt: 5, 10, 15 and 20 seconds before the
                // first four resends, and the fifth failure (counter 5) shows the error with a
                // relogin callback instead. existsRequest stays true in that case, so the queue
                // stays blocked until ResetAccount clears it.
                if (retryCounter > 4)
                {
                    CommonController.MessageBox(errorMessage, new UnityEngine.Events.UnityAction(ConnectionController.ReLogin));
                    yield break;
                }

                yield return new WaitForSeconds(retryCounter++ * 5); //设置等待时长，按1进行比例递进
                // Disposes the finished WWW before posting the same form again under the same id.
                www.Dispose();
                this.CreateRequset();
                break;
            case ErrorType.queuing: // 排队重试
                // Set by QueueAbortHandler, for example from the queue dialog, so a pending wait
                // ends quietly.
                if (isQueueAbort)
                {
                    yield break;
                }
                queueRetryCounter++;
                // After 999 queued replies the attempt is abandoned: the user is told, the request
                // is marked aborted, and the next queued request is started.
                if (queueRetryCounter > queueMaxRetryTime)
                {
                    CommonController.CloseQueueMessageBox();
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.尝试登陆失败_41));
                    QueueAbortHandler();
                    ConnectionController.EnqueueAndRequest(null);
                    yield break;
                }
                // 确定重试等待时间
                if (queueRetryCounter > 50)
                {
                    queueWaitInterval = 20;
                }
                else if (queueRetryCounter > 20)
                {
                    queueWaitInterval = 10;
                }
                else if (queueRetryCounter > 5)
                {
                    queueWaitInterval = 5;       
                }
                else
                {
                    queueWaitInterval = 1;
                }

                // Wait schedule by attempt: 1 to 5 wait 1 second, 6 to 20 wait 5, 21 to 50 wait
                // 10, and 51 onward wait 20; for example the 21st queued reply waits 10 seconds.
                yield return new WaitForSeconds(queueWaitInterval);
                // Checked again because the user may cancel during the wait.
                if (isQueueAbort)
                {
                    yield break;
                }
                NDebug.Log(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.第_3) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_LOGIN.次排队重试_42), queueRetryCounter));

                www.Dispose();
                // The new form is rebuilt from wwwFormDic when the request was made from a
                // dictionary; otherwise the previous form is sent again. The req_id is also not re-added.
                id++; // 排队重试发出新协议前，重新制定请求ID，防止延时问题导致角色被顶下线

                requestIdAccount++;
                WWWForm newWWWForm = new WWWForm();
                // A form rebuilt this way has no earlier req_id field, so CreateRequset adds only
                // the new id; null values are skipped as in the dictionary overload.
                if (wwwFormDic != null)
                {
                    foreach (string key in wwwFormDic.Keys)
                    {
                        if (wwwFormDic[key] != null)
                        {
                            newWWWForm.AddField(key, wwwFormDic[key]);
                        }
                    }
                    wwwForm = newWWWForm;
                }
                this.CreateRequset();
                break;
        }
    }

    /// <summary>
    /// Transport errors on non-silent requests become retry at once, while a silent request with a
    /// transport error is judged by its body instead. Bodies "error:10" and "error:108" show a
    /// message and then fall through to success, so the completion handler still runs. An empty or
    /// null body means retry, and any body containing "error:102" means the server has queued the
    /// call.
    /// </summary>
    private ErrorType CheckWWWError(WWW www, bool silent, out string message)
    {
        message = string.Empty;
        if (www.error != null && !silent)
        {
            message = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.网络连接失败请重新登录_70) + "\n" + www.error;
            return ErrorType.retry;
        }
        else
        {
            NDebug.Log(string.Format("Function：{1}\tReceive: {0}", www.text, this.functionName));
            switch (www.text)
            {
                case "error:0":
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.用户签名过期或客户端与_71), () => ConnectionController.Logout());
                    return ErrorType.relogin;
                case "error:1":
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.已断开与服务器的链接_72), () => ConnectionController.ReLogin());
                    return ErrorType.relogin;
                case "error:2":
                    // Releases the in-flight flag and uploads the request log before the relogin
                    // prompt.
                    ConnectionController.existsRequest = false;
                    ConnectionController.SendLog();
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.非法操作请重新登录_73), () => ConnectionController.ReLogin());
                    return ErrorType.relogin;
                case "error:10":
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.月卡类商品只能在过期前_74));
                    break;
                case "error:108":
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.连接超时_75));
                    break;
                case "error:3":
                    message = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.连接失败请重新登录_77);
                    return ErrorType.retry;
                case null:
                case "":
                    message = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.连接失败请重新登录_77); ;
                    return ErrorType.retry;
                case "error:7":
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.客户端与服务端时间不符_76), () => ConnectionController.ReLogin());
                    return ErrorType.relogin;
            }
            if (www.text.Contains("error:102"))
            {
                // Once aborted, further queued replies are still classed as queuing so
                // WaitForResult stops without showing the dialog.
                if (isQueueAbort)
                {
                    return ErrorType.queuing;
                }
                // The part after the first '-' is split on '#' and its first two fields go to the
                // queue dialog. The counter is raised only after this check, so the dialog first
                // appears on the fifth queued reply (counter 4), with QueueAbortHandler as its
                // callback.
                string[] words = www.text.Split('-')[1].Split('#');
                if (queueRetryCounter > 3)
                {
                    CommonController.QueueMessageBox(ConnectionController.currentServer.name, words[0], words[1], QueueAbortHandler);
                }
                return ErrorType.queuing;
            }
        }
        return ErrorType.success;
    }

    /// <summary>
    /// Releases the queue slot and console and marks this request aborted, so a pending wait in
    /// WaitForResult sees the flag and ends. It does not start the next request itself; the
    /// max-retry path calls EnqueueAndRequest after it.
    /// </summary>
    public void QueueAbortHandler()
    {
        ConnectionController.existsRequest = false;
        ConnectionController.CloseConsole();
        this.isQueueAbort = true;
    }

    /// <summary>
    /// Parses a reply body as JSON and reads Err_No into resultCode, reading Err_Msg only for
    /// Failed. A null parse result counts as OK, and a transport error gives wwwError with the
    /// error text.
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
                errorInfo = "Connection Failed.\n" + www.error;
            }
            else
            {
                LitJson.JsonData jsonData = LitJson.JsonMapper.ToObject(www.text);
                if (jsonData != null)
                {
                    ResultCode s = jsonData["Err_No"].ToEnum<ResultCode>();
                    this.resultCode = s;
                    switch (s)
                    {
                        case ResultCode.OK:
                            break;
                        case ResultCode.Failed:
                            errorInfo = jsonData["Err_Msg"].String;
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
    }
}

/// <summary>
/// Persistent singleton that holds the session (uid, sign, current server), the static request
/// queue and the request log.
/// </summary>
public class ConnectionController: MonoBehaviour
{
    public static ConnectionController instance;

    public static System.Action guideAction;
    public delegate void WWWResultHandler(WWW www);
    public delegate void FailedHandler();

    public static string sign;
    public static string uid;
    public static Server currentServer;

    /// <summary>
    /// Counts accepted presses per exact screen position for the click report in Update.
    /// </summary>
    private Dictionary<Vector3, int> dictPoint = new Dictionary<Vector3, int>();
    /// <summary>
    /// Rolling log of at most 100 request entries, created on first AddLog and emptied by SendLog.
    /// </summary>
    private static List<string> listLogText;

    private int clickCount = 0;
    private Vector3 lastClickPos;
    private float lastClickTime = 0f;

    public ConnectionController()
    {

    }

    /// <summary>
    /// Together with existsRequest, which is true while a non-silent request is in flight, this
    /// keeps non-silent requests strictly one at a time.
    /// </summary>
    public static Queue<Request> queueRequest = new Queue<Request>();
    public static bool existsRequest = false;

    public static List<Server> listServer = new List<Server>();

    /// <summary>
    /// Keeps the object across scene loads, including the HotUpdate load in ReLogin, and publishes
    /// it for Request coroutines.
    /// </summary>
    void Awake()
    {
        DontDestroyOnLoad(gameObject);
        instance = this;
    }

    /// <summary>
    /// 重置账号数据
    /// </summary>
    internal static void ResetAccount()
    {
        if (GameData.listMallGood != null)
        {
            GameData.listMallGood.Clear();
        }
        CommonGuideController.ResetGuide();
        NotificationController.Reset();
        MissionSelectionController.currentSelectedCampaignId = 1;

        FactoryResourceController.costHumanAmmo = 30;
        FactoryResourceController.costHumanMp = 30;
        FactoryResourceController.costHumanMre = 30;
        FactoryResourceController.costHumanPart = 30;

        FactoryResourceController.costEquipAmmo = 10;
        FactoryResourceController.costEquipMp = 10;
        FactoryResourceController.costEquipMre = 10;
        FactoryResourceController.costEquipPart = 10;

        FactoryResourceController.costSpDevAmmo = 1000;
        FactoryResourceController.costSpDevMp = 1000;
        FactoryResourceController.costSpDevMre = 1000;
        FactoryResourceController.costSpDevPart = 1000;

        DormController.currentFloor = 1;

        // Dropping pending requests and releasing the in-flight flag lets the next login send at
        // once; uid and sign are cleared below, so forms built afterwards carry empty values until
        // they are set again.
        queueRequest.Clear();
        existsRequest = false;

        uid = string.Empty;
        sign = string.Empty;
    }

    /// <summary>
    /// Decodes the reply with the session sign as key and parses the JSON. Any exception shows the
    /// error with a relogin callback and returns null, so callers must handle null.
    /// </summary>
    public static LitJson.JsonData DecodeAndMapJson(string wwwText)
    {
        try
        {
            string decodeContent = AuthCode.Decode(wwwText, sign);
            NDebug.Log(string.Format("Decode: {0}", decodeContent));
            return LitJson.JsonMapper.ToObject(decodeContent);
        }
        catch (Exception e)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.程序运行错误请重新登录_78) + e.ToString(), ConnectionController.ReLogin);
            return null;
        }
    }

    /// <summary>
    /// 避免解码出来的结果错误
    /// </summary>
    /// <param name="wwwText"></param>
    /// <returns></returns>
    public static bool CheckONE(string wwwText)
    {
        // Accepts replies whose raw text is "1" or whose decoded text is "[]"; anything else shows
        // an error with the raw text and a relogin callback and returns false.
        string decodeContent = AuthCode.Decode(wwwText, sign);
        if (wwwText == "1" || decodeContent == "[]")
        {
            return true;
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.程序运行错误请重新登录_78) + wwwText, ReLogin);
            return false;
        }
    }

    /// <summary>
    /// Drops the oldest entry once 100 are held, so the log keeps the latest 100 requests.
    /// </summary>
    public static void AddLog(string message)
    {
        if (listLogText == null)
        {
            listLogText = new List<string>();
        }
        if (listLogText.Count >= 100)
        {
            listLogText.RemoveAt(0);
        }
        listLogText.Add(message);
    }

    /// <summary>
    /// Shows the request message in the connection log window and disables the main canvas
    /// raycaster, blocking UI input until CloseConsole turns it back on.
    /// </summary>
    public static void print(string message)
    {
        NDebug.Log(message);
        CommonConnectionLogController.Instance.SetText(message);

        if (CommonController.MainCanvas != null)
        {
            CommonController.MainCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = false;
        }
    }

    /// <summary>
    /// Posts only uid and signcode, which is the session sign encoded with itself as key.
    /// </summary>
    public static void CreateConnection(string functionName, string message, WWWResultHandler complateHandler, WWWResultHandler failedHandler = null, bool isSlient = false)
    {
        NDebug.Log(string.Format("Enqueue: {0}\n", functionName));
        WWWForm withoutDataForm = new WWWForm();
        withoutDataForm.AddField("uid", uid);
        string signcode = AuthCode.Encode(sign, sign);
        withoutDataForm.AddField("signcode", signcode);
        Request newReq = new Request(functionName, message, withoutDataForm, complateHandler, failedHandler, isSlient);
        EnqueueAndRequest(newReq);
    }

    /// <summary>
    /// The request object sends itself; this overload only attaches the typed callback before
    /// calling its Request method.
    /// </summary>
    public static void CreateConnection<T>(T request, Action<T> handler) where T : tBaseRquest<T>
    {
        request.callback = handler;
        request.Request();
    }

    /// <summary>
    /// 加密数据 消息传送在后台是GET方式，长度限制1k，建议大数据采用POST方式发送
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="message"></param>
    /// <param name="sb"></param>
    /// <param name="complateHandler"></param>
    /// <param name="handler"></param>
    /// <param name="isSlient"></param>
    public static void CreateConnection(string functionName, string message, StringBuilder sb, WWWResultHandler complateHandler, WWWResultHandler handler = null, bool isSlient = false)
    {
        NDebug.Log(string.Format("Enqueue: {0}\n{1}", functionName, sb));
        // The whole builder text is encoded with sign and posted as outdatacode, and the plain
        // text is kept in content for the request log.
        string encodeData = AuthCode.Encode(sb.ToString(), sign);
        WWWForm wwwForm = new WWWForm();
        wwwForm.AddField("uid", uid);
        wwwForm.AddField("outdatacode", encodeData);
        Request newReq = new Request(functionName, message, wwwForm, complateHandler, handler, isSlient);
        newReq.content = sb.ToString();
        EnqueueAndRequest(newReq);
    }

    /// <summary>
    /// 不加密数据 消息传送在后台是GET方式，长度限制1k，建议大数据采用POST方式发送
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="message"></param>
    /// <param name="wwwForm"></param>
    /// <param name="complateHandler"></param>
    /// <param name="handler"></param>
    /// <param name="isSlient"></param>
    public static void CreateConnection(string functionName, string message, WWWForm wwwForm, WWWResultHandler complateHandler, WWWResultHandler handler = null, bool isSlient = false)
    {
        NDebug.Log(string.Format("Enqueue: {0}\n{1}", functionName, currentServer.addr));
        // The form is posted as given, with req_id added for non-silent requests.
        Request newReq = new Request(functionName, message, wwwForm, complateHandler, handler, isSlient);
        EnqueueAndRequest(newReq);
    }

    /// <summary>
    /// 加密数据且使用POST发送数据 不限制数据大小
    /// </summary>
    /// <param name="functionName"></param>
    /// <param name="message"></param>
    /// <param name="wwwFormDic"></param>
    /// <param name="complateHandler"></param>
    /// <param name="handler"></param>
    /// <param name="isSlient"></param>
    public static void CreateConnection(string functionName, string message, Dictionary<string, string> wwwFormDic, WWWResultHandler complateHandler, WWWResultHandler handler = null, bool isSlient = false)
    {
        NDebug.Log(string.Format("Enqueue: {0}\n{1}", functionName, currentServer.addr));
        WWWForm wwwForm = new WWWForm();
        // Null values are left out of the form; the dictionary is kept on the request so a queue
        // retry can rebuild a fresh form from it.
        foreach (string key in wwwFormDic.Keys)
        {
            if (wwwFormDic[key] != null)
            {
                wwwForm.AddField(key, wwwFormDic[key]);
            }
        }
        Request newReq = new Request(functionName, message, wwwForm, complateHandler, handler, isSlient);
        newReq.wwwFormDic = wwwFormDic;
        EnqueueAndRequest(newReq);
    }

    /// <summary>
    /// Passing null only tries to start the next request, and at most one is dequeued per call,
    /// only while no non-silent request is in flight. Example: with A running, enqueueing B leaves
    /// B waiting until A succeeds and calls this with null. A silent request never sets
    /// existsRequest, so the next call may start another request straight away.
    /// </summary>
    public static void EnqueueAndRequest(Request request = null)
    {
        if (request != null)
        {
            queueRequest.Enqueue(request);
        }
        if (!existsRequest && queueRequest.Count > 0)
        {
            Request req = queueRequest.Dequeue();
            // CreateRequset only starts a coroutine that first yields on the download, so setting
            // existsRequest after it still happens before any reply is handled.
            req.CreateRequset();
            NDebug.Log(string.Format("Dequeue: {0}\n", req.functionName));

            if (req.slient == false)
            {
                existsRequest = true;
                print(req.message);
            }
        }
    }

    /// <summary>
    /// Reports repeated presses on one screen spot while a user is logged in.
    /// </summary>
    void Update()
    {
        if (GameData.userInfo == null)
        {
            return;
        }

        if (Input.GetMouseButtonDown(0) || (Input.touchCount > 0 && Input.GetTouch(0).phase == TouchPhase.Began))
        {
            // A press counts only when at least five seconds have passed since the last counted
            // press and the pointer has moved, so rapid presses are ignored.
            if (Time.time - lastClickTime < 5f)
            {
                return;
            }
            if (lastClickPos == Input.mousePosition)
            {
                return;
            }
            lastClickTime = Time.time;
            lastClickPos = Input.mousePosition;

            Vector3 pos = Input.mousePosition;
            if (!dictPoint.ContainsKey(pos))
            {
                dictPoint.Add(pos, 1);
            }
            else
            {
                dictPoint[pos]++;
            }

            ++clickCount;
            // Thresholds come from config: once counted presses exceed clickCount, every position
            // hit more than clickLimit times is listed, and the counters start over whether or not
            // anything was listed.
            if (clickCount > Data.GetInt("clickCount"))
            {
                StringBuilder sb = new StringBuilder();
                foreach (var item in dictPoint)
                {
                    if (item.Value > Data.GetInt("clickLimit"))
                    {
                        // Each entry is the KeyValuePair's text form followed by ';'.
                        sb.Append(item + ";");
                    }
                }

                dictPoint.Clear();
                clickCount = 0;

                if (sb.ToString() != string.Empty)
                {
                    StringBuilder stringBuilder = new StringBuilder();
                    LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
                    jsonWriter.WriteObjectStart();
                    
                    jsonWriter.WritePropertyName("type");
                    jsonWriter.Write(1);

                    jsonWriter.WritePropertyName("data");
                    jsonWriter.Write(sb.ToString());
                    jsonWriter.WriteObjectEnd();
                    // Sent silently and encrypted as {"type":1,"data":"..."} with no handlers.
                    CreateConnection("Index/cheat", string.Empty, stringBuilder, null, null, true);
                }
            }
        }
    }

    /// <summary>
    /// Undoes print: closes the log window and re-enables input on the main canvas.
    /// </summary>
    public static void CloseConsole()
    {
        CommonConnectionLogController.Instance.Close();
        if (CommonController.MainCanvas)
        {
            CommonController.MainCanvas.GetComponent<UnityEngine.UI.GraphicRaycaster>().enabled = true;
        }
    }

    // ‘退出登录’使用
    public static void Logout()
    {
        // Clears the account, signs out through MelvofenAndroidUserCenter and
        // StatisticsController, then runs ReLogin, which resets the account again and loads the
        // HotUpdate scene.
        ResetAccount();

        HomeController.isLogin = true;
        MelvofenAndroidUserCenter.SignOut();
		StatisticsController.Instance.Logout();
        CommonGuideController.ResetGuide();
        ReLogin();
    }

    public static void ReLogin()
    {
        // Resets the session and guide data and clears loaded resources only on the local assembly
        // path before the scene load; the statistics logout is guarded because the instance may be
        // absent.
        ResetAccount();
        GameData.stringGuideJson = string.Empty;

		if (ResCenter.instance.currentUsePath == ResCenter.UPDATE_WAY.LOCAL_ASSEMBLY)
        {
            ResManager.DataClear();
        }
        Application.LoadLevel("HotUpdate");
        HomeController.isLogin = true;

		if (StatisticsController.Instance)
			StatisticsController.Instance.Logout();
    }

    public static void SendLog()
    {
        // Nothing is sent when no log entries are held.
        if (ConnectionController.listLogText == null || ConnectionController.listLogText.Count == 0)
        {
            return;
        }
        StringBuilder enbuilder = new StringBuilder();
        if (ConnectionController.listLogText.Count > 0)
        {
            // Entries are written newest first, each followed by '|'; once the text reaches 10240
            // characters it is cut to 10239 and older entries are dropped.
            for (int i = ConnectionController.listLogText.Count - 1; i >= 0; i--)
            {
                enbuilder.Append(ConnectionController.listLogText[i]);
                enbuilder.Append('|');
                if (enbuilder.Length >= 10 * 1024)
                {
                    enbuilder.Length = 10 * 1024 - 1;
                    break;
                }
            }
        }
        // Straight quotes become typographic ones before the text goes into the JSON content
        // field.
        enbuilder.Replace('"', '“');
        enbuilder.Replace('\'', '‘');
        StringBuilder stringBuilder = new StringBuilder();
        LitJson.JsonWriter jsonWriter = new LitJson.JsonWriter(stringBuilder);
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("content");
        jsonWriter.Write(enbuilder.ToString());
        jsonWriter.WriteObjectEnd();
        // The log is cleared before the upload is queued, and the upload itself then adds a fresh
        // entry through CreateRequset.
        ConnectionController.listLogText.Clear();
        ConnectionController.CreateConnection(RequestUrls.UploadUserLog, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.发送错误日志_72), stringBuilder, null, null, true);
    }
}
