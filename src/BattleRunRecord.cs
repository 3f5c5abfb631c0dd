/*
 * Fetches recorded battles from a web service by zone, user ID and battle ID, and replays them one
 * after another in the Battle scene. Awake keeps a single instance alive across scene loads and
 * seeds six zone keys. Once resources start, it asks the server for the data version, then
 * downloads and reads cached game data before setting load. Zone, UID and battle-ID lists are
 * cached in static dictionaries, so a later lookup at the same level skips the network. Playback
 * drains the UID and battle-ID queues through LoopBattle: FindBattleDetail fetches the record,
 * GoToScene waits for it, and LoadRecord parses it into GameData before the Battle scene loads.
 */
using System;
using System.IO;
using System.Text;

using UnityEngine;
using UnityEngine.UI;

using System.Collections;
using System.Collections.Generic;

using LitJson;
using Ionic.Zlib;
using Ionic.Zip;

using GF;
using GF.Battle;
using System.Linq;

public class BattleRunRecord : MonoBehaviour
{
    public string fileName;
    public Canvas maincanvas;

    /// <summary>
    /// Playback speed read from speedInput in GoToScene. It is static so the value survives scene
    /// reloads and is written back into the field by Awake.
    /// </summary>
    public static float timeScale = 1;

    /// <summary>
    /// Random seed taken from the record's user_rec block in LoadRecord.
    /// </summary>
    public static int seed;

    /// <summary>
    /// Set by LoadData once cached game data has been read. Start waits on it, and when it is
    /// already true Awake skips re-adding zone keys, because Dictionary.Add throws on a duplicate
    /// key.
    /// </summary>
    public static bool load = false;

    public static List<string> result = new List<string>();

    /// <summary>
    /// File paths indexed by order, used by Load and clamped by ReadNextRecord.
    /// </summary>
    public static string[] recordPaths;

    public static string currentPath;

    /// <summary>
    /// Loop count entered in loopTimeInput. GoToScene copies it into loadTime before each battle,
    /// so every battle starts with the full count.
    /// </summary>
    public static int originalLoopTime = 1;
    public static int loadTime = 1;

    public string battleresultRec;

    /// <summary>
    /// JSON text of the battle being replayed, set by LoadRecord from the cached BattleUID record.
    /// </summary>
    public static string battleRecord;

    public static int order;

    public static Queue<string> playBattleID = new Queue<string>();

    /// <summary>
    /// Zone ID to UID to battle IDs. An empty battle-ID list means that UID has not been queried
    /// yet, which FindBattleID and LoopBattle use to decide whether to go to the network.
    /// </summary>
    public static Dictionary<string, Dictionary<string, List<string>>> cid_uid_reccords = new Dictionary<string, Dictionary<string, List<string>>>();

    /// <summary>
    /// Battle ID to its metadata. The record field stays string.Empty until ReceiveBattleDetail
    /// stores the downloaded text.
    /// </summary>
    public static Dictionary<string, BattleUID> battleId_Rec = new Dictionary<string, BattleUID>();

    /// <summary>
    /// Expected outcome parsed from the record; IsDifferentResult compares a replayed result
    /// against it.
    /// </summary>
    public static BattleResult currentResultRec = new BattleResult();


    public Text textField;

    public InputField loopTimeInput;

    public InputField speedInput;

    public Text loadText;

    public Text currentTimeText;
    public Text currentRecText;

    /// <summary>
    /// Metadata for one battle ID: owning zone and user, log time, and the record text, which is
    /// empty until fetched.
    /// </summary>
    public class BattleUID
    {
        public string zid;
        public string uid;
        public string time;
        public string record;
    }

    /// <summary>
    /// Outcome recorded in a battle: data version, whether the enemy died, MVP id, and each gun's
    /// remaining life keyed by gun id.
    /// </summary>
    public class BattleResult
    {
        public int dataVision;
        public bool win;
        public int mvp;
        public Dictionary<int, int> GunLife = new Dictionary<int, int>();
    }

    public Text showText;

    public InputField dataVisionText;
    public InputField clientVisionText;

    public InputField areaTextField;
    public InputField uidTextField;
    public InputField battleTextField;

    /// <summary>
    /// The getter re-reads the input field on every access, so text the user typed overrides the
    /// backing field. The setter writes both, keeping them in step.
    /// </summary>
    public string currentZID
    {
        get
        {
            if (areaTextField != null)
            {
                zid = areaTextField.text;
            }
            return zid;
        }
        set
        {
            zid = value;
            if (areaTextField != null)
            {
                areaTextField.text = zid;
            }
        }
    }

    public string currentUID
    {
        get
        {
            if (uidTextField != null)
            {
                uid = uidTextField.text;
            }
            return uid;
        }
        set
        {
            uid = value;
            if (uidTextField != null)
            {
                uidTextField.text = uid;
            }
        }
    }

    public string currentBattleID
    {
        get
        {
            if (battleTextField != null)
            {
                battleid = battleTextField.text;
            }
            return battleid;
        }
        set
        {
            battleid = value;
            if (battleTextField != null)
            {
                battleTextField.text = battleid;
            }
        }
    }

    public RectTransform AreaField;
    public RectTransform UIDField;
    public RectTransform RecordField;

    public static RecordItemData.Type currentType;

    public static string currentitem;

    private int fixedFrameId;

    /// <summary>
    /// Latest battle-detail request, kept so GoToScene can tell when it has finished.
    /// </summary>
    private WWW detailWWW;

    /// <summary>
    /// zid is static and shared by every instance, while uid and battleid belong to each instance.
    /// </summary>
    static string zid;
    string uid;
    string battleid;

    public static BattleRunRecord instance;

    public delegate void HandleFinishDownload(WWW www);

    public static string currentBattleRecordDetail;

    public static int currentVision;

    public string test;

    /// <summary>
    /// Player actions parsed from the record in file order, rebuilt by each LoadRecord call.
    /// </summary>
    public LinkedList<BattleRecordAction> listRecord = new LinkedList<BattleRecordAction>();

    /// <summary>
    /// Battle IDs still to replay; LoopBattle drains this queue before taking the next UID.
    /// </summary>
    public Queue<string> playBattleIDs = new Queue<string>();
    public Queue<string> playUIDs = new Queue<string>();

    /// <summary>
    /// Copied into ConfigData as text at the start of Awake.
    /// </summary>
    public int clientVersion = 53;

    private void Awake()
    {
        ConfigData.clientVersion = clientVersion.ToString();
        // A second copy, for example one created when the BattleRecord scene reloads, destroys
        // itself. Only the first instance and its UI references persist.
        if (instance != null)
        {
            DestroyImmediate(gameObject);
            return;
        }
        instance = this;
        DontDestroyOnLoad(gameObject);
        if (!load)
        {
            // Dictionary.Add throws on a duplicate key, so these keys are added only on the first,
            // not-yet-loaded run.
            cid_uid_reccords.Add("1001", new Dictionary<string, List<string>>());
            cid_uid_reccords.Add("1002", new Dictionary<string, List<string>>());
            cid_uid_reccords.Add("1003", new Dictionary<string, List<string>>());
            cid_uid_reccords.Add("1004", new Dictionary<string, List<string>>());
            cid_uid_reccords.Add("1005", new Dictionary<string, List<string>>());
            cid_uid_reccords.Add("1006", new Dictionary<string, List<string>>());
            // The version request waits until ResCenter has started.
            ResCenter.instance.StartBegin(() =>
            {
                RequestGetNBVersion();
            });
        }

        // Shows the static settings so values chosen earlier reappear after a scene reload.
        loopTimeInput.text = originalLoopTime.ToString();
        speedInput.text = timeScale.ToString();

        ConfigData.bulletTime = false;
    }

    private IEnumerator Start()
    {
        Application.targetFrameRate = 30;

        // Yields each frame until LoadData has finished reading cached game data.
        while (!load)
        {
            yield return 0;
        }

        ShowArea();

        // Clears any previous selection through the setters, which also blanks the input fields.
        currentZID = string.Empty;
        currentUID = string.Empty;
        currentBattleID = string.Empty;
    }

    public void RunZIDData() //查询战斗列表
    {
        if (!cid_uid_reccords.ContainsKey(currentZID))
        {
            NDebug.LogError("大区ZID输入错误");
            return;
        }

        // CollectAllUID runs only after the UID list exists. That happens immediately when it is
        // cached, or after ReceiveUID when fetched. If the request fails, WaitForResult skips the
        // callback.
        FindUID(CollectAllUID);
    }

    public void CollectAllUID()
    {
        foreach (var uid in cid_uid_reccords[currentZID].Keys)
        {
            // Queues every UID of the zone; LoopBattle then plays each UID's battles in turn.
            playUIDs.Enqueue(uid);
        }
        LoopBattle();
    }

    public void RunUIDData()
    {
        if (!cid_uid_reccords.ContainsKey(currentZID))
        {
            NDebug.LogError("大区ZID输入错误");
            return;
        }

        if (!cid_uid_reccords[currentZID].ContainsKey(currentUID))
        {
            NDebug.LogError("UID输入错误");
            return;
        }

        // CollectAllBattleID runs once the battle IDs of this UID are known, from cache or after
        // ReceiveBattleID.
        FindBattleID(CollectAllBattleID);
    }

    public void CollectAllBattleID()
    {
        foreach (var battleID in cid_uid_reccords[currentZID][currentUID])
        {
            playBattleIDs.Enqueue(battleID);
        }

        LoopBattle();
    }

    public void RunBattleIDData()
    {
        // battleId_Rec is filled only by ReceiveBattleID, so the UID's battle list must have been
        // queried first.
        if (!battleId_Rec.ContainsKey(currentBattleID))
        {
            NDebug.LogError("没有该BattleID数据，请确保CID跟UID");
            return;
        }
        playBattleIDs.Enqueue(currentBattleID);
        LoopBattle();
    }

    public void LoopBattle()
    {
        // Queued battle IDs take priority, so all battles of one UID play before the next UID is
        // dequeued. For example, with UIDs A and B queued and A holding two battles, A is
        // dequeued, its two IDs are queued, and both play before B.
        if (playBattleIDs.Count > 0)
        {
            currentBattleID = playBattleIDs.Dequeue();
            FindBattleDetail();
            StartCoroutine(GoToScene());
        }
        else if (playUIDs.Count > 0)
        {
            currentUID = playUIDs.Dequeue();
            // An empty list means this UID has not been queried yet, so it is fetched first and
            // CollectUID_BattleIDs runs as the callback.
            if (cid_uid_reccords[currentZID][currentUID].Count == 0)
            {
                FindBattleID(CollectUID_BattleIDs);
            }
            else
            {
                CollectUID_BattleIDs();
            }
        }
        else
        {
            NDebug.Log(currentZID + "所有战斗记录播放完毕");
            // Both queues are empty, so the tool returns to the list scene and re-enables clicks
            // on the canvas.
            Application.LoadLevel("BattleRecord");
            maincanvas.gameObject.SetActive(true);
            maincanvas.GetComponent<GraphicRaycaster>().enabled = true;
        }
    }

    public void CollectUID_BattleIDs()
    {
        foreach (var battleID in cid_uid_reccords[currentZID][currentUID])
        {
            playBattleIDs.Enqueue(battleID);
        }

        LoopBattle();
    }

    IEnumerator GoToScene()
    {
        // The record is filled in asynchronously by ReceiveBattleDetail. Until then it stays
        // string.Empty, so this waits one frame at a time. If the detail request fails or returns
        // no text, the record stays empty and the battle is skipped.
        while (battleId_Rec[currentBattleID].record == string.Empty && detailWWW != null && !detailWWW.isDone)
        {
            yield return 0;
        }
        // WaitForResult may deliver the response after this coroutine resumes in the same frame,
        // so one more frame gives ReceiveBattleDetail time to store the record.
        if (battleId_Rec[currentBattleID].record == string.Empty)
        {
            yield return 0;
        }
        if (battleId_Rec[currentBattleID].record == string.Empty)
        {
            NDebug.LogError("BattleDetail获取失败" + currentBattleID);
            // Moves on to the next queued battle instead of stopping the whole run.
            LoopBattle();
            yield break;
        }
        showText.text = "当前ZID" + battleId_Rec[currentBattleID].zid + "/当前UID" + battleId_Rec[currentBattleID].uid + "/当前BattleID" + currentBattleID + "/记录时间" + battleId_Rec[currentBattleID].time;
        NDebug.Log("战斗记录" + battleId_Rec[currentBattleID]);
        LoadRecord();

        if (loopTimeInput != null)
        {
            originalLoopTime = int.Parse(loopTimeInput.text);
        }
        // Resets the remaining loop count to the full value for this battle.
        loadTime = originalLoopTime;

        if (speedInput != null)
        {
            timeScale = float.Parse(speedInput.text);
        }

        // A record made under another data version is not replayed. Both versions are shown, and
        // the loop moves to the next battle.
        if (currentResultRec.dataVision != currentVision)
        {
            showText.text = "设定数据版本" + currentVision + "战斗记录数据版本" + currentResultRec.dataVision;
            LoopBattle();
        }
        else
        {
            Debug.Log("总共循环次数");
            Application.LoadLevel("Battle");
        }
    }

    void ShowBattleResult()
    {
        string info = string.Empty;
        for (int i = 0; i < result.Count; i++)
        {
            // Joins the stored result lines with newlines for the text field.
            info += result[i] + '\n';
        }
        textField.text = info;
    }

    public void ReadLastRecord()
    {
        order--;
        // Clamps at the first record.
        order = Mathf.Max(0, order);
        battleRecord = null;
        LoadRecord();
    }

    public void ReadNextRecord()
    {
        order++;
        // Clamps at the last path index.
        order = Mathf.Min(order, recordPaths.Length - 1);

        battleRecord = null;
        LoadRecord();
    }

    public void LoadRecord()
    {
        battleRecord = battleId_Rec[currentBattleID].record;
        if (currentRecText != null)
        {
            currentRecText.text = battleRecord;
        }
        // Fresh result and action list, so nothing from the previous battle carries over.
        currentResultRec = new BattleResult();
        listRecord = new LinkedList<BattleRecordAction>();

        Debug.Log("初始化己方数据" + battleRecord.Length);
        Debug.Log("初始化敌方数据");

        var json = JsonMapper.ToObject(battleRecord);
        var battleRecJson = json["battle_rec"];

        var spot = GameData.engagedSpot;
        Debug.Log("spot_id" + battleRecJson["spot_id"].Int);
        // Builds a new spot from the record: enemy team and boss HP from the JSON, road map type,
        // and friendly team 10, matching the teamId given to every gun below.
        spot = new SpotAction();
        spot.enemyTeamId = json["enemy_team_id"].Int;
        spot.friendlyTeamId = 10;
        spot.spotInfo.mapType = MapType.road;
        spot.bossHp = json["boss_hp"].Int;
        GameData.listSpotAction.Add(spot);
        GameData.missionAction = new MissionAction();
        GameData.missionAction.turn = json["turn"].Int;

        Debug.Log("初始化战斗种子数据");

        // GoToScene compares this data version with currentVision to decide whether to replay.
        currentResultRec.dataVision = json["version"]["data_version"].Int;

        currentResultRec.win = battleRecJson["if_enemy_die"].Bool;

        currentResultRec.mvp = battleRecJson["mvp"].Int;

        var jsonGuns = battleRecJson["guns"];
        for (int i = 0; i < jsonGuns.Count; i++)
        {
            // Keyed by gun id. Dictionary.Add throws if a gun id appears twice in the record.
            currentResultRec.GunLife.Add(jsonGuns[i]["id"].Int, jsonGuns[i]["life"].Int);

        }

        // If user_rec is missing or malformed, the error is logged and the remaining actions are
        // dropped, but the guns below are still loaded.
        try
        {
            var userRecJson = battleRecJson["user_rec"];

            seed = userRecJson["seed"].Int;
            Debug.Log("seed" + seed);

            var recordJson = userRecJson["record"];
            Debug.Log("jsonRecord长度" + recordJson.Count);

            for (int i = 0; i < recordJson.Count; i++)
            {
                // Each entry is "frame,gunId,type,targetPos". For example, "120,5,2,3" gives frame
                // 120, gun 5, action type 2 and target position 3.
                var array = ((string)recordJson[i]).Split(',');

                BattleRecordAction action = new BattleRecordAction();
                action.fixedFrameId = Convert.ToInt32(array[0]);
                action.gunId = Convert.ToInt64(array[1]);
                action.type = (RecordActionType)Convert.ToInt64(array[2]);
                action.targetPosId = Convert.ToInt32(array[3]);
                listRecord.AddLast(action);
            }
        }
        catch (Exception e)
        {
            Debug.LogError(e.Message);
        }

        // Removes guns left from the previous battle before adding this record's team.
        GameData.listGun.Clear();

        var jsonBattleGunsJson = json["battle_guns"];
        Debug.Log("枪数量" + jsonBattleGunsJson.Count);
        for (int i = 0; i < jsonBattleGunsJson.Count; i++)
        {
            Gun gun = new Gun(jsonBattleGunsJson[i]);
            gun.teamId = 10;
            GameData.listGun.Add(gun);
        }

        ConnectionController.CloseConsole();
    }

    public void CompareResult(BattleResult result, string sb)
    {
        var isDifferent = IsDifferentResult(result);
        if (isDifferent)
        {
        }
    }

    private bool IsDifferentResult(BattleResult result)
    {
        // A win mismatch returns at once, without checking gun life or MVP.
        if (result.win != currentResultRec.win)
        {
            NDebug.LogError("实际结果" + result.win + "记录结果" + currentResultRec.win);
            return true;
        }

        foreach (var key in currentResultRec.GunLife.Keys)
        {
            // Gun-life differences are logged but do not on their own make the result count as
            // different.
            if (currentResultRec.GunLife[key] != result.GunLife[key])
            {
                NDebug.LogError(key + "实际Life" + currentResultRec.GunLife[key] + "记录Life" + result.GunLife[key]);
            }
        }
        if (result.mvp != currentResultRec.mvp)
        {
            NDebug.LogError("实际MVP" + result.mvp + "记录MVP" + currentResultRec.mvp);
            return true;
        }
        return false;
    }

    void RequestGetNBVersion()
    {
        NDebug.Log("获取服务器数据");
        // Posts a fixed request id to the version endpoint. RequestGetNBVersionHandle receives the
        // response through WaitForResult.
        var wwwForm = new WWWForm();
        var url = "http://203.0.113.20/GFServer/web/index.php/11/Index/version";
        wwwForm.AddField("req_id", (int)1467194156);
        var www = new WWW(url, wwwForm);
        StartCoroutine(WaitForResult(www, RequestGetNBVersionHandle));
    }

    void RequestGetNBVersionHandle(WWW www)
    {
        NDebug.Log(www.text);
        var jsonData = JsonMapper.ToObject(www.text);
        // Fills both version fields. GetDataVision then reads the data version back from its
        // field, so a version the user edits later is used when GetDataVision is invoked again.
        dataVisionText.text = jsonData["data_version"].String;
        clientVisionText.text = jsonData["client_version"].String;
        NDebug.Log("服务器当前版本" + ConfigData.dataVersion);
        GetDataVision();
    }

    public void GetDataVision()
    {
        currentVision = int.Parse(dataVisionText.text);
        // Downloads game data for that version, then LoadData reads it.
        CatchDataController.Instance.StartDownloadData(currentVision.ToString(), LoadData);
    }

    void LoadData()
    {
        CatchDataController.Instance.StartReadData(true, (data) =>
        {
            // The controller is released before GameData parses the data. Setting load then lets
            // Start continue.
            CatchDataController.Release();
            GameData.ReadCatchData(data);
            load = true;
            maincanvas.GetComponent<GraphicRaycaster>().enabled = true;
        });
    }

    void OnGUI()
    {

    }

    /// <summary>
    /// 读取文件到变量
    /// </summary>
    /// <returns></returns>
    public string Load()
    {
        // order selects which local file is read.
        currentPath = recordPaths[order];
        string writeData = string.Empty;
        try
        {
            byte[] data = new byte[1024];
            StringBuilder buffer = new StringBuilder();

            using (Stream input = new FileStream(currentPath, FileMode.Open))
            {
                using (Stream zip = new GZipStream(input, CompressionMode.Decompress, true))
                {
                    // Read and unpack data in a loop
                    int readSize = -1;
                    // Decompresses in 1024-byte chunks until Read returns 0.
                    while ((readSize = zip.Read(data, 0, data.Length)) > 0)
                    {
                        buffer.Append(Encoding.UTF8.GetString(data, 0, readSize));
                    }

                    zip.Close();

                }
                input.Close();
            }

            // Strips backslashes and unwraps JSON that was embedded as a quoted string. For
            // example, {"a":"{\"b\":1}"} becomes {"a":"{"b":1}"}, then {"a":{"b":1}"}, then
            // {"a":{"b":1}}.
            writeData = buffer.ToString().Replace("\\", string.Empty).Replace(":\"{", ":{").Replace("}\"}", "}}");
        }
        catch (Exception)
        {
            // On any failure the method returns an empty string.
            NDebug.Log("获取本地战斗记录文件失败");
        }

        return writeData;
    }

    string UnpackFiles(Stream input, string path)
    {
        string writeData = string.Empty;

        ZipInputStream s = new ZipInputStream(input);
        Debug.Log("111");
        ZipEntry theEntry;

        while ((theEntry = s.GetNextEntry()) != null)
        {
            Debug.Log("文件夹" + theEntry.FileName);

            // Path.GetFileName returns an empty string for an entry that ends in a separator.
            // Directory entries are therefore skipped, and only file entries are written under
            // path.
            string directoryName = Path.GetFileName(theEntry.FileName);

            if (directoryName != string.Empty)
            {
                FileStream streamWriter = File.Create(path + theEntry.FileName);

                int size = 1024;
                byte[] data = new byte[1024];

                while (true)
                {
                    size = s.Read(data, 0, data.Length);
                    if (size > 0)
                    {
                        streamWriter.Write(data, 0, size);
                    }
                    else
                    {
                        break;
                    }
                }
                BinaryReader buffer = new BinaryReader(streamWriter, UTF8Encoding.UTF8);
                writeData = buffer.ReadString();
                buffer.Close();
                streamWriter.Close();
            }
        }

        s.Close();

        return writeData;
    }

    public void Refresh()
    {
        // Applies the item clicked in a list according to its level, then loads the next level
        // down. A zone loads UIDs, a UID loads battle IDs, and a battle loads its detail.
        switch (currentType)
        {
            case RecordItemData.Type.Area:
                currentZID = currentitem;
                FindUID();
                break;
            case RecordItemData.Type.UID:
                currentUID = currentitem;
                FindBattleID();

                break;
            case RecordItemData.Type.BattleRecord:
                currentBattleID = currentitem;
                FindBattleDetail();
                break;
        }
    }

    /// <summary>
    /// 显示战斗记录
    /// </summary>
    public void ShowArea()
    {
        if (AreaField == null)
        {
            return;
        }
        // Zones appear in the dictionary's key order.
        List<string> zidlist = new List<string>(cid_uid_reccords.Keys);

        NDebug.Log("区数量" + zidlist.Count);

        for (int i = 0; i < zidlist.Count; i++)
        {
            // Existing children are reused. Extra rows are cloned from the first child, so
            // AreaField needs at least one child as a template.
            if (i < AreaField.childCount)
            {
                var child = AreaField.GetChild(i);
                child.GetComponent<RecordItem>().showItem = zidlist[i];
                child.GetComponent<RecordItem>().currentType = RecordItemData.Type.Area;
                continue;
            }

            GameObject obj = Instantiate(AreaField.GetChild(0).gameObject);
            obj.transform.SetParent(AreaField);
            obj.transform.localScale = Vector3.one;
            RecordItem item = obj.GetComponent<RecordItem>();
            if (item == null)
            {
                item = obj.AddComponent<RecordItem>();
            }
            item.GetComponent<Toggle>().isOn = false;
            item.GetComponent<Toggle>().group = AreaField.GetComponent<ToggleGroup>();
            item.showItem = zidlist[i];
            item.currentType = RecordItemData.Type.Area;
        }
    }

    public void FindUID(Action handle = null) //查询UID
    {
        NDebug.Log("查询UID");
        // Hides the lower lists, so stale UIDs or battles from another zone are not shown while
        // loading.
        UIDField.gameObject.SetActive(false);
        RecordField.gameObject.SetActive(false);

        // Cache hit: the handle runs synchronously, with no request.
        if (cid_uid_reccords[currentZID].Keys.Count != 0)
        {
            ShowUID();
            if (handle != null)
            {
                handle();
            }
            return;
        }

        CommonConnectionLogController.Instance.gameObject.SetActive(true);
        CommonConnectionLogController.Instance.ShowText("查询UID");

        Debug.Log("查询" + currentZID);
        string uidurl = "http://203.0.113.10:12080/index.php/Home/api/battleUidReturn";
        var wwwdata = new WWWForm();
        wwwdata.AddField("zid", currentZID);

        var uidwww = new WWW(uidurl, wwwdata);
        StartCoroutine(WaitForResult(uidwww, ReceiveUID, handle));
    }

    public void ReceiveUID(WWW www)
    {
        if (www.text == null)
        {
            Debug.LogError("未查询到相关UID数据");
            return;
        }
        // Expects an array of quoted numbers. For example, ["3","10","2"] is stripped to 3,10,2
        // and parsed, then sorted numerically to 2,3,10, so 10 does not sort before 2 as text
        // would.
        string data = www.text.Replace("\"", string.Empty).Trim(new char[] { '[', ']' });
        string[] list = data.Split(',');
        var lStringList = new List<string>(list);
        var lList = new List<int>();
        for (int i = 0, max = lStringList.Count; i < max; i++)
        {
            lList.Add(int.Parse(lStringList[i]));
        }
        lList.Sort();
        for (int i = 0; i < lList.Count; i++)
        {
            // Only new UIDs are added, so battle lists already fetched for existing UIDs are kept.
            if (!cid_uid_reccords[currentZID].ContainsKey(lList[i].ToString()))
            {
                cid_uid_reccords[currentZID].Add(lList[i].ToString(), new List<string>());
            }
        }
        ShowUID();
        Debug.Log("获取uids数量" + list.Length);
    }

    public void ShowUID()
    {
        if (UIDField == null)
        {
            return;
        }
        UIDField.gameObject.SetActive(true);
        // A new UID list invalidates the chosen UID and battle, and the detail panel is blanked.
        currentUID = string.Empty;
        currentBattleID = string.Empty;
        ShowRecord();

        List<string> uidlist = new List<string>(cid_uid_reccords[currentZID].Keys);
        for (int i = 0, j = uidlist.Count; i < j; i++)
        {
            if (i < UIDField.childCount)
            {
                var child = UIDField.GetChild(i);
                child.GetComponent<RecordItem>().showItem = uidlist[i];
                child.GetComponent<RecordItem>().currentType = RecordItemData.Type.UID;
                child.GetComponent<RecordItem>().Select(false);
                child.gameObject.SetActive(true);
                continue;
            }

            GameObject obj = Instantiate(UIDField.GetChild(0).gameObject);
            obj.transform.SetParent(UIDField);
            obj.transform.localScale = Vector3.one;
            RecordItem item = obj.GetComponent<RecordItem>();
            if (item == null)
            {
                item = obj.AddComponent<RecordItem>();
            }
            item.GetComponent<Toggle>().isOn = false;
            item.GetComponent<Toggle>().group = UIDField.GetComponent<ToggleGroup>();
            item.showItem = uidlist[i];
            item.currentType = RecordItemData.Type.UID;
            obj.SetActive(true);
        }

        // Hides leftover rows from a longer earlier list instead of destroying them.
        for (int i = uidlist.Count, j = UIDField.childCount; i < j; i++)
        {
            var child = UIDField.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    public void FindBattleID(Action handle = null) //查询
    {
        NDebug.Log("查询BattleID");
        // A non-empty list counts as already fetched, so no request is made and the handle runs at
        // once.
        if (cid_uid_reccords[currentZID][currentUID].Count != 0)
        {
            ShowBattleID();
            if (handle != null)
            {
                handle();
            }
            return;
        }

        CommonConnectionLogController.Instance.gameObject.SetActive(true);
        CommonConnectionLogController.Instance.ShowText("查询BattleID");

        string uidurl = "http://203.0.113.10:12080/index.php/Home/api/battleRecReturn";

        Debug.Log("zid" + currentZID);
        Debug.Log("uid" + currentUID);

        var wwwdata = new WWWForm();
        wwwdata.AddField("zid", currentZID);
        wwwdata.AddField("uid", currentUID);

        var uidwww = new WWW(uidurl, wwwdata);
        StartCoroutine(WaitForResult(uidwww, ReceiveBattleID, handle));
    }

    public void ReceiveBattleID(WWW www)
    {
        if (www.text == null)
        {
            Debug.LogError("未查询到相关BattleID数据");
            return;
        }
        Debug.Log(www.text);

        var jsonData = JsonMapper.ToObject(www.text);

        for (int i = 0, j = jsonData.Count; i < j; i++)
        {
            // Expects an array of objects carrying battle_rec_id and log_time.
            string id = Convert.ToString(jsonData[i]["battle_rec_id"]);
            string time = Convert.ToString(jsonData[i]["log_time"]);
            if (!cid_uid_reccords[currentZID][currentUID].Contains(id))
            {
                cid_uid_reccords[currentZID][currentUID].Add(id);
            }

            var b = new BattleUID();
            b.zid = currentZID;
            b.uid = currentUID;
            b.time = time;
            // An empty record marks the detail as not yet downloaded, for FindBattleDetail and
            // GoToScene.
            b.record = string.Empty;
            battleId_Rec.Add(id, b);
        }

        ShowBattleID();
    }

    public void ShowBattleID()
    {
        if (RecordField == null)
        {
            return;
        }
        // A new battle list invalidates the selected battle and blanks the detail panel.
        currentBattleID = string.Empty;
        ShowRecord();
        RecordField.gameObject.SetActive(true);
        var currentList = cid_uid_reccords[currentZID][currentUID];
        Debug.Log("数量" + currentList.Count);
        for (int i = 0, j = currentList.Count; i < j; i++)
        {
            if (i < RecordField.childCount)
            {
                var child = RecordField.GetChild(i);
                Debug.Log(currentList[i]);
                child.GetComponent<RecordItem>().showItem = currentList[i];
                child.GetComponent<RecordItem>().currentType = RecordItemData.Type.BattleRecord;
                child.GetComponent<RecordItem>().Select(false);
                child.gameObject.SetActive(true);
                continue;
            }

            GameObject obj = Instantiate(RecordField.GetChild(0).gameObject);
            obj.transform.SetParent(RecordField);
            obj.transform.localScale = Vector3.one;
            RecordItem item = obj.GetComponent<RecordItem>();
            if (item == null)
            {
                item = obj.AddComponent<RecordItem>();
            }
            item.GetComponent<Toggle>().group = RecordField.GetComponent<ToggleGroup>();
            item.showItem = currentList[i];
            item.currentType = RecordItemData.Type.BattleRecord;
            obj.SetActive(true);
        }
        // Hides rows left over from a longer previous list.
        for (int i = currentList.Count, j = RecordField.childCount; i < j; i++)
        {
            var child = RecordField.GetChild(i);
            child.gameObject.SetActive(false);
        }
    }

    public void FindBattleDetail()
    {
        if (!battleId_Rec.ContainsKey(currentBattleID))
        {
            Debug.LogError("还未查询BattleID数据记录");
            return;
        }

        // A cached record is shown directly, with no request.
        if (battleId_Rec[currentBattleID].record != string.Empty)
        {
            ShowRecord(battleId_Rec[currentBattleID].time, battleId_Rec[currentBattleID].record);
            return;
        }

        CommonConnectionLogController.Instance.gameObject.SetActive(true);
        CommonConnectionLogController.Instance.ShowText("查询BattleDetail");
        string uidurl = "http://203.0.113.10:12080/index.php/Home/api/recContentReturn";
        var wwwdata = new WWWForm();
        Debug.Log(currentZID);
        Debug.Log(currentUID);
        Debug.Log(currentBattleID);
        wwwdata.AddField("zid", currentZID);
        wwwdata.AddField("uid", currentUID);
        wwwdata.AddField("battle_rec_id", currentBattleID);
        var uidwww = new WWW(uidurl, wwwdata);
        // Stored so GoToScene can poll this request's isDone while waiting.
        detailWWW = uidwww;
        StartCoroutine(WaitForResult(uidwww, ReceiveBattleDetail));
    }

    public void ReceiveBattleDetail(WWW www)
    {
        if (www.text == null)
        {
            Debug.LogError("未查询到相关BattleRecord数据");
            return;
        }
        string writeData = www.text;
        Debug.Log(writeData);
        // Applies the same unwrapping as Load. The text is stored under whatever currentBattleID
        // is when the response arrives.
        battleId_Rec[currentBattleID].record = writeData.Replace("\\", string.Empty).Replace(":\"{", ":{").Replace("}\"}", "}}");
        ShowRecord(battleId_Rec[currentBattleID].time, battleId_Rec[currentBattleID].record);
    }

    /// <summary>
    /// With no arguments it blanks both detail fields; ShowUID and ShowBattleID use it that way.
    /// </summary>
    public void ShowRecord(string time = "", string record = "")
    {
        if (currentTimeText != null)
        {
            currentTimeText.text = time;
        }
        if (currentRecText != null)
        {
            currentRecText.text = record;
        }
    }

    public IEnumerator WaitForResult(WWW www, HandleFinishDownload handle = null, Action otherHandle = null)
    {
        // Blocks clicks on the canvas while the request is pending, so the selection cannot change
        // mid-request.
        maincanvas.GetComponent<GraphicRaycaster>().enabled = false;
        while (!www.isDone)
        {
            yield return 0;
        }

        // On error neither callback runs, and the canvas and log panel are restored.
        if (www.error != null)
        {
            showText.text = "查询数据失败！";
            maincanvas.GetComponent<GraphicRaycaster>().enabled = true;
            CommonConnectionLogController.Instance.gameObject.SetActive(false);
            yield break;
        }

        maincanvas.GetComponent<GraphicRaycaster>().enabled = true;
        CommonConnectionLogController.Instance.gameObject.SetActive(false);
        // handle runs before otherHandle, so the response is cached before the follow-up callback
        // reads the dictionaries.
        if (handle != null)
        {
            handle(www);
        }
        if (otherHandle != null)
        {
            otherHandle();
        }
    }
}
