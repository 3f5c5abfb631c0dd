/*
 * Browses and replays battle records that are fetched from a remote HTTP API and arranged as zone
 * (zid), then uid, then battle ID. Awake sets up a single persistent instance and starts a
 * cached-data load, and Start waits for that load before listing the zones. The Find methods
 * either reuse what the static dictionaries already hold or post a form and wait in WaitForResult,
 * which hands the reply to a Receive method and then runs an optional continuation. The Run
 * methods fill queues that LoopBattle drains one battle per call. For each battle, GoToScene waits
 * for the detail text, LoadRecord parses it into static game state, and the Battle scene is
 * loaded; when the queues are empty the BattleRecord scene is loaded and the results are shown.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System.Collections;
using System.IO;
using System.Text;
using System;
using Ionic.Zlib;
using Ionic.Zip;
using LitJson;
using DG.Tweening;
using GF.Battle;

public class BattleMoni : MonoBehaviour
{
    /// <summary>
    /// Callback that receives a finished request; WaitForResult invokes it once the request reports
    /// isDone.
    /// </summary>
    public delegate void HandleFinishDownload(WWW www);

    public string fileName;

    public Canvas maincanvas;

    public static BattleMoni instance;

    /// <summary>
    /// Parsed from speedInput in GoToScene each time a battle starts; Awake writes the current
    /// value back into the field.
    /// </summary>
    public static float timeScale = 1f;

    /// <summary>
    /// Set to true only by the LoadData callback; Start polls it, and Awake skips starting the load
    /// when it is already true.
    /// </summary>
    public static bool load = false;

    /// <summary>
    /// ShowBattleResult prints these entries, one per line, when every queued battle has been
    /// played.
    /// </summary>
    public static List<string> result = new List<string>();

    /// <summary>
    /// Rebuilt by LoadRecord, with one gun for each element of the record's battle_guns array.
    /// </summary>
    public static List<Gun> guns = new List<Gun>();

    /// <summary>
    /// Parsed from loopTimeInput in GoToScene; loadTime is reset to this value for each battle.
    /// </summary>
    public static int originalLoopTime = 1;

    public static int loadTime = 1;

    private int fixedFrameId;

    /// <summary>
    /// Request for the most recent battle detail; GoToScene polls it to know when to stop waiting.
    /// </summary>
    private WWW detailWWW;

    /// <summary>
    /// Read from user_rec.seed by LoadRecord, and reset to 0 first, so a record whose user_rec
    /// cannot be read leaves it at 0.
    /// </summary>
    public static int seed;

    /// <summary>
    /// Local record files read by Load; order indexes them and is clamped to their range by
    /// ReadLastRecord and ReadNextRecord.
    /// </summary>
    public static string[] recordPaths;

    public static string currentPath;

    public string battleresultRec;

    /// <summary>
    /// JSON text of the battle currently loaded, copied from battleId_Rec by LoadRecord.
    /// </summary>
    public static string battleRecord;

    public static int order;

    public Text textField;

    public InputField loopTimeInput;

    public InputField speedInput;

    public Text loadText;

    public Text currentTimeText;

    public Text currentRecText;

    public Text showText;

    public InputField areaTextField;

    public InputField uidTextField;

    public InputField battleTextField;

    public RectTransform AreaField;

    public RectTransform UIDField;

    public RectTransform RecordField;

    /// <summary>
    /// Read together with currentitem by Refresh to decide which level (zone, uid or battle) is
    /// being selected.
    /// </summary>
    public static RecordItemData.Type currentType;

    public static string currentitem;

    public static Queue<string> playBattleID = new Queue<string>();

    /// <summary>
    /// Battle IDs waiting to be played; LoopBattle always drains this queue before it takes the
    /// next uid from playUIDs.
    /// </summary>
    public Queue<string> playBattleIDs = new Queue<string>();

    public Queue<string> playUIDs = new Queue<string>();

    private static string zid;

    private string uid;

    private string battleid;

    /// <summary>
    /// Zone to uid to battle IDs. An empty inner dictionary or list means that level has not been
    /// fetched yet, which is how FindUID, FindBattleID and LoopBattle decide whether to query the
    /// server.
    /// </summary>
    public static Dictionary<string, Dictionary<string, List<string>>> cid_uid_reccords = new Dictionary<string, Dictionary<string, List<string>>>();

    /// <summary>
    /// Battle ID to its zone, uid, log time and detail text; the text stays an empty string until
    /// ReceiveBattleDetail fills it.
    /// </summary>
    public static Dictionary<string, BattleUID> battleId_Rec = new Dictionary<string, BattleUID>();

    /// <summary>
    /// Replay actions built by LoadRecord, in the order they appear in user_rec.record.
    /// </summary>
    public LinkedList<BattleRecordAction> listRecord = new LinkedList<BattleRecordAction>();

    public static string currentBattleRecordDetail;

    /// <summary>
    /// The getter re-reads the input field each time, so the value follows whatever the user typed;
    /// the setter updates both the backing field and the input field. currentUID and
    /// currentBattleID below work the same way.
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

    public string test;

    /// <summary>
    /// Keeps a single instance: any later copy destroys itself at once and returns before touching
    /// the static state. DontDestroyOnLoad keeps the first one alive across the Battle and
    /// BattleRecord scene loads.
    /// </summary>
    void Awake()
    {
        if (instance != null)
        {
            DestroyImmediate(this.gameObject);
            return;
        }

        instance = this;

        DontDestroyOnLoad(gameObject);

        if (!load)
        {
            ResCenter.instance.StartBegin(LoadData);
        }


        loopTimeInput.text = originalLoopTime.ToString();
        speedInput.text = timeScale.ToString();

        ConfigData.bulletTime = false;
    }
    /// <summary>
    /// Runs as a coroutine, waiting one frame at a time until LoadData's callback sets load. It
    /// then lists the zones and clears all three inputs; the setters clear the backing fields as
    /// well.
    /// </summary>
    IEnumerator Start()
    {
        Application.targetFrameRate = 30;

        while (!load)
        {
            yield return 0;
        }

        ShowArea();

        currentZID = string.Empty;
        currentUID = string.Empty;
        currentBattleID = string.Empty;
    }
//==============================================播放

    public void RunZIDData()
    {
        // Only the zone keys seeded in LoadData are accepted. FindUID runs CollectAllUID at once
        // when the uids are cached, or after the server replies.
        if (!cid_uid_reccords.ContainsKey(currentZID))
        {
            NDebug.LogError("大区ZID输入错误");
            return;
        }

        FindUID(CollectAllUID);
    }


    /// <summary>
    /// If ReceiveUID found nothing, WaitForResult still calls this continuation, so no uids are
    /// queued and LoopBattle goes straight to its finishing branch.
    /// </summary>
    public void CollectAllUID()
    {
        foreach (string uid in cid_uid_reccords[currentZID].Keys)
        {
            playUIDs.Enqueue(uid);
        }

        LoopBattle();
    }

    /// <summary>
    /// Both the zone and the uid must already be keys, so the uid list must have been fetched
    /// before playing by uid.
    /// </summary>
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

        FindBattleID(CollectAllBattleID);
    }


    public void CollectAllBattleID()
    {
        foreach (string battleID in cid_uid_reccords[currentZID][currentUID])
        {
            playBattleIDs.Enqueue(battleID);
        }

        LoopBattle();
    }

    /// <summary>
    /// An entry exists only after ReceiveBattleID has run for this battle's uid, so the battle IDs
    /// must have been listed first.
    /// </summary>
    public void RunBattleIDData()
    {
        if (!battleId_Rec.ContainsKey(currentBattleID))
        {
            NDebug.LogError("没有该BattleID数据，请确保CID跟UID");
            return;
        }

        playBattleIDs.Enqueue(currentBattleID);

        LoopBattle();
    }

    /// <summary>
    /// Order of work: a queued battle first, then the next uid, and otherwise finish. Example: with
    /// uids A (two battles) and B queued, the first call dequeues A and queues its two battles, and
    /// that nested call plays A's first battle.
    /// </summary>
    public void LoopBattle()
    {
        if (playBattleIDs.Count != 0)
        {
            currentBattleID = playBattleIDs.Dequeue();

            // Starts the detail request, or shows the cached text; GoToScene waits for that
            // request.
            FindBattleDetail();

            StartCoroutine(GoToScene());
        }
        else if (playUIDs.Count != 0)
        {
            currentUID = playUIDs.Dequeue();

            // An empty list means this uid's battles have not been fetched, so they are queried
            // first and then collected.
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
            // All queues are empty, so the browser scene is loaded again and its canvas and input
            // are restored.
            Application.LoadLevel("BattleRecord");

            maincanvas.gameObject.SetActive(true);
            maincanvas.GetComponent<GraphicRaycaster>().enabled = true;
            ShowBattleResult();
        }

    }

    public void CollectUID_BattleIDs()
    {
        foreach (string battleID in cid_uid_reccords[currentZID][currentUID])
        {
            playBattleIDs.Enqueue(battleID);
        }

        LoopBattle();
    }

    IEnumerator GoToScene()
    {
        // Spins one frame at a time until ReceiveBattleDetail fills the record; the entry starts
        // as an empty string in ReceiveBattleID. If the detail request fails or returns null text,
        // record stays empty and the battle is skipped.
        while (battleId_Rec[currentBattleID].record == string.Empty && detailWWW != null && !detailWWW.isDone)
        {
            yield return 0;
        }
        // One more frame lets the handler in WaitForResult write the record when this loop sees
        // isDone before ReceiveBattleDetail has run.
        if (battleId_Rec[currentBattleID].record == string.Empty)
        {
            yield return 0;
        }
        // If the record is still empty, the battle is logged and skipped by moving straight on to
        // the next entry.
        if (battleId_Rec[currentBattleID].record == string.Empty)
        {
            NDebug.LogError("BattleDetail获取失败" + currentBattleID);
            LoopBattle();
            yield break;
        }

        showText.text = "当前ZID" + battleId_Rec[currentBattleID].zid + "/当前UID" + battleId_Rec[currentBattleID].uid + "/当前BattleID" + currentBattleID + "/记录时间" + battleId_Rec[currentBattleID].time;

        NDebug.Log("战斗记录" + battleId_Rec[currentBattleID]);

        // Parses the record before the scene load so that guns, listRecord and GameData are ready
        // when Battle starts.
        LoadRecord();

        if (loopTimeInput != null)
        {
            // int.Parse throws on non-numeric text, which ends this coroutine before the scene is
            // loaded.
            originalLoopTime = int.Parse(loopTimeInput.text);
        }

        loadTime = originalLoopTime;

        if (speedInput != null)
        {
            timeScale = float.Parse(speedInput.text);
        }

        Debug.Log("总共循环次数");
        Application.LoadLevel("Battle");

        //播放界面菜单等
        maincanvas.gameObject.SetActive(false);
    }

    private void ShowBattleResult()
    {
        string info = string.Empty;

        for (int i = 0; i < result.Count; i++)
        {
            info += result[i] + '\n';
        }
        textField.text = info;
    }

    /// <summary>
    /// Steps order back but not below 0; LoadRecord itself still reads the record of
    /// currentBattleID.
    /// </summary>
    public void ReadLastRecord()
    {
        order = order - 1;
        order = Mathf.Max(0, order);
        battleRecord = null;
        LoadRecord();
    }

    public void ReadNextRecord()
    {
        order = order + 1;
        // The upper bound is the last index of recordPaths.
        order = Mathf.Min(order, recordPaths.Length - 1);
        battleRecord = null;
        LoadRecord();
    }

    /// <summary>
    /// Parses battleRecord once for each top-level key it reads: battle_rec (spot_id, if_enemy_die,
    /// user_rec with seed and record), enemy_team_id, boss_hp, turn and battle_guns. It appends a
    /// new SpotAction and replaces GameData.missionAction, so each call adds one more entry to
    /// GameData.listSpotAction.
    /// </summary>
    public void LoadRecord()
    {
        battleRecord = battleId_Rec[currentBattleID].record;

        if (currentRecText != null)
        {
            currentRecText.text = battleRecord;
        }

        guns = new List<Gun>();
        listRecord = new LinkedList<BattleRecordAction>();

        Debug.Log("初始化己方数据" + battleRecord.Length);
        Debug.Log("初始化敌方数据");

        JsonData battleData = JsonMapper.ToObject(battleRecord)["battle_rec"];

        SpotAction defult = GameData.engagedSpot;
        Debug.Log("spot_id" + battleData["spot_id"].Int);
        // The SpotAction that is stored is built fresh from the record rather than taken from
        // GameData.engagedSpot.
        defult = new SpotAction();

        defult.enemyTeamId = JsonMapper.ToObject(battleRecord)["enemy_team_id"].Int;
        defult.friendlyTeamId = 10;
        defult.spotInfo = new SpotInfo();
        defult.spotInfo.mapType = MapType.road;
        defult.bossHp = JsonMapper.ToObject(battleRecord)["boss_hp"].Int;
        GameData.listSpotAction.Add(defult);

        GameData.missionAction = new MissionAction();
        GameData.missionAction.turn = JsonMapper.ToObject(battleRecord)["turn"].Int;

        Debug.Log("初始化战斗种子数据");

        int ifEnemyDie = battleData["if_enemy_die"].Int;

        seed = 0;
        // A missing user_rec or a bad action is logged, and any actions already added stay in
        // listRecord; the guns are still parsed after it.
        try
        {
            JsonData moveRec = battleData["user_rec"];

            seed = moveRec["seed"].Int;
            Debug.Log("seed" + seed);

            JsonData jsonRecord = moveRec["record"];

            Debug.Log("jsonRecord长度" + jsonRecord.Count);
            for (int i = 0; i < jsonRecord.Count; i++)
            {
                // Each element of the record array is a string, and each becomes one
                // BattleRecordAction.
                BattleRecordAction action = new BattleRecordAction(jsonRecord[i].String);
                listRecord.AddLast(action);
            }
        }
        catch (Exception e)
        {
			Debug.LogError (e.Message);
        }

        JsonData jsonGuns = JsonMapper.ToObject(battleRecord)["battle_guns"];
        Debug.Log("枪数量" + jsonGuns.Count);
        for (int i = 0; i < jsonGuns.Count; i++)
        {
            Gun gun = new ExGun(jsonGuns[i]);
            guns.Add(gun);
        }
        ConnectionController.CloseConsole();
    }

    /// <summary>
    /// The callback releases the data controller, hands the data to GameData, sets load, re-enables
    /// input and seeds the fixed list of zone keys, each with an empty uid map.
    /// </summary>
    void LoadData()
    {
        CatchDataController.Instance.StartReadData(true, (JsonData data) =>
            {
                CatchDataController.Release();

                GameData.ReadCatchData(data);
                load = true;
				
				maincanvas.GetComponent<GraphicRaycaster>().enabled = true;

                cid_uid_reccords.Add("1001", new Dictionary<string, List<string>>());
                cid_uid_reccords.Add("1002", new Dictionary<string, List<string>>());
                cid_uid_reccords.Add("1003", new Dictionary<string, List<string>>());
                cid_uid_reccords.Add("1004", new Dictionary<string, List<string>>());
                cid_uid_reccords.Add("1005", new Dictionary<string, List<string>>());
                cid_uid_reccords.Add("1006", new Dictionary<string, List<string>>());
            });
    }


    void OnGUI()
    {
    }

    /// <summary>
    /// Reads the gzip file at recordPaths[order] in 1024-byte chunks and decodes each chunk as
    /// UTF-8. Any exception is logged and an empty string is returned, because record is only
    /// assigned after the whole file has been read.
    /// </summary>
    public string Load()
    {
        currentPath = recordPaths[order];

        string record = string.Empty;

        try
        {
            byte[] copyByte = new byte[1024];
            StringBuilder sb = new StringBuilder();

            using (Stream stream = new FileStream(currentPath, FileMode.Open))
            using (Stream zipStream = new GZipStream(stream, CompressionMode.Decompress, true))
            {
                int readSize = 0;
                while ((readSize = zipStream.Read(copyByte, 0, copyByte.Length)) > 0)
                {
                    sb.Append(Encoding.UTF8.GetString(copyByte, 0, readSize));
                }
                zipStream.Close();
                stream.Close();
            }

            record = sb.ToString();
            // Un-nests embedded JSON strings: "a":"{\"b\":1}"} loses its backslashes, then :"{
            // becomes :{ and }"} becomes }}, giving "a":{"b":1}}. Every backslash in the text is
            // removed, not only those in nested objects.
            record = record.Replace("\\", string.Empty).Replace(":\"{", ":{").Replace("}\"}", "}}");

        }
        catch (Exception)
        {
            NDebug.Log("获取本地战斗记录文件失败");
        }

        return record;
    }


    private string UnpackFiles(Stream input, string path)
    {
        string configInfo = string.Empty;

        ZipInputStream s = new ZipInputStream(input);
        Debug.Log("111");
        ZipEntry theEntry;
        while ((theEntry = s.GetNextEntry()) != null)
        {
            Debug.Log("文件夹" + theEntry.FileName);
            string fileName = Path.GetFileName(theEntry.FileName);

            // Entries whose names end in a folder separator give an empty file name and are
            // skipped.
            if (fileName != string.Empty)
            {
                // The entry name is appended directly to path, so path must end with a separator.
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

                BinaryReader reader = new BinaryReader(streamWriter, Encoding.UTF8);
                configInfo = reader.ReadString();
                reader.Close();

                streamWriter.Close();
            }
        }

        s.Close();
        return configInfo;
    }

    /// <summary>
    /// Each level stores the selected item into its field and then fetches the level below it; a
    /// battle selection only fetches or shows the detail.
    /// </summary>
    public void Refresh()
    {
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
    /// Reuses existing children and clones the first child for any extra zones, so AreaField needs
    /// at least one template child. Surplus children are not hidden here.
    /// </summary>
    public void ShowArea()
    {
        if (AreaField == null)
        {
            return;
        }

        List<string> Areas = new List<string>(cid_uid_reccords.Keys);
        NDebug.Log("区数量" + Areas.Count);
        for (int i = 0; i < Areas.Count; i++)
        {
            if (i < AreaField.childCount)
            {
                Transform areaTransform = AreaField.GetChild(i);
                areaTransform.GetComponent<RecordItem>().showItem = Areas[i];
                areaTransform.GetComponent<RecordItem>().currentType = RecordItemData.Type.Area;
            }
            else
            {
                GameObject areaItem = Instantiate(AreaField.GetChild(0).gameObject);
                areaItem.transform.SetParent(AreaField);
                areaItem.transform.localScale = Vector3.one;
                RecordItem item = areaItem.GetComponent<RecordItem>();

                if (item == null)
                {
                    item = areaItem.AddComponent<RecordItem>();
                }

                item.GetComponent<Toggle>().isOn = false;
                item.GetComponent<Toggle>().group = AreaField.GetComponent<ToggleGroup>();
                item.showItem = Areas[i];
                item.currentType = RecordItemData.Type.Area;
            }
        }
    }

    /// <summary>
    /// Hides the uid and record panels first. When the zone already has uids they are shown and
    /// handle runs at once; otherwise handle runs after the server reply.
    /// </summary>
    public void FindUID(System.Action handle = null)
    {
        NDebug.Log("查询UID");

        UIDField.gameObject.SetActive(false);
        RecordField.gameObject.SetActive(false);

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
        string url = "http://203.0.113.10:12080/index.php/Home/api/battleUidReturn";
        WWWForm form = new WWWForm();
        form.AddField("zid", currentZID);

        WWW www = new WWW(url, form);

        StartCoroutine(WaitForResult(www, ReceiveUID, handle));
    }

    /// <summary>
    /// An empty or "[]" reply is logged and ignored, but the continuation from WaitForResult still
    /// runs. The uids are parsed as integers, so a non-numeric item throws, and they are sorted
    /// before they are added. Example: "12,5" gives 5 and then 12.
    /// </summary>
    public void ReceiveUID(WWW www)
    {
        if (www.text == null || www.text == "[]")
        {
            Debug.LogError("未查询到相关UID数据");
            return;
        }

        Debug.Log(www.text);
        // Expects a JSON array of numbers such as ["12","5"], which becomes "12,5".
        string uidsStr = www.text.Replace("\"", string.Empty).Trim(new char[2] { '[', ']' });

        string[] strUIDs = uidsStr.Split(',');

        List<string> uids = new List<string>(strUIDs);

        List<int> sportUid = new List<int>();
        for (int i = 0, imax = uids.Count; i < imax; i++)
        {
            sportUid.Add(int.Parse(uids[i]));
        }

        sportUid.Sort();

        for (int i = 0; i < sportUid.Count; i++)
        {
            // Only uids missing from the zone are added, so a repeated reply leaves existing
            // battle lists untouched.
            if (!cid_uid_reccords[currentZID].ContainsKey(sportUid[i].ToString()))
            {
                cid_uid_reccords[currentZID].Add(sportUid[i].ToString(), new List<string>());
            }
        }

        ShowUID();

        Debug.Log("获取uids数量" + uids.Count);
    }

    /// <summary>
    /// Clears the uid, the battle ID and the detail text, fills the children in order, and hides
    /// any children left over from a longer previous list.
    /// </summary>
    public void ShowUID()
    {
        if (UIDField == null)
        {
            return;
        }

        UIDField.gameObject.SetActive(true);
        currentUID = string.Empty;
        currentBattleID = string.Empty;
        ShowRecord(string.Empty, string.Empty);

        List<string> uids = new List<string>(cid_uid_reccords[currentZID].Keys);

        for (int i = 0, imax = uids.Count; i < imax; i++)
        {
            if (i < UIDField.childCount)
            {
                Transform uidTransform = UIDField.GetChild(i);
                uidTransform.GetComponent<RecordItem>().showItem = uids[i];
                uidTransform.GetComponent<RecordItem>().currentType = RecordItemData.Type.UID;
                uidTransform.GetComponent<RecordItem>().Select();
                uidTransform.gameObject.SetActive(true);
            }
            else
            {
                GameObject uidItem = Instantiate(UIDField.GetChild(0).gameObject);

                uidItem.transform.SetParent(UIDField);
                uidItem.transform.localScale = Vector3.one;
                RecordItem item = uidItem.GetComponent<RecordItem>();
                if (item == null)
                {
                    item = uidItem.AddComponent<RecordItem>();
                }

                item.GetComponent<Toggle>().isOn = false;
                item.GetComponent<Toggle>().group = UIDField.GetComponent<ToggleGroup>();
                item.showItem = uids[i];
                item.currentType = RecordItemData.Type.UID;
                item.gameObject.SetActive(true);
            }
        }

        for (int i = uids.Count, imax = UIDField.childCount; i < imax; i++)
        {
            Transform uidTransform = UIDField.GetChild(i);
            uidTransform.gameObject.SetActive(false);
        }
    }


    /// <summary>
    /// A non-empty battle list for the uid is treated as cached, so the server is queried only the
    /// first time.
    /// </summary>
    public void FindBattleID(System.Action handle = null)
    {
        NDebug.Log("查询BattleID");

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

        string url = "http://203.0.113.10:12080/index.php/Home/api/battleRecReturn";
        Debug.Log("zid" + currentZID);
        Debug.Log("uid" + currentUID);
        WWWForm form = new WWWForm();
        form.AddField("zid", currentZID);
        form.AddField("uid", currentUID);

        WWW www = new WWW(url, form);

        StartCoroutine(WaitForResult(www, ReceiveBattleID, handle));
    }

    /// <summary>
    /// Expects a JSON array whose elements have battle_rec_id and log_time. Each one is added to
    /// the uid's list if absent and gets a BattleUID entry whose record is empty until its detail
    /// arrives.
    /// </summary>
    public void ReceiveBattleID(WWW www)
    {
        if (www.text == null)
        {
            Debug.LogError("未查询到相关BattleID数据");
            return;
        }

        Debug.Log(www.text);
        JsonData updateJson0 = JsonMapper.ToObject(www.text);

        for (int i = 0; i < updateJson0.Count; i++)
        {
            string battleID = Convert.ToString(updateJson0[i]["battle_rec_id"]);
            string battleTime = Convert.ToString(updateJson0[i]["log_time"]);

            if (!cid_uid_reccords[currentZID][currentUID].Contains(battleID))
            {
                cid_uid_reccords[currentZID][currentUID].Add(battleID);
            }

            BattleUID battle = new BattleUID();
            battle.zid = currentZID;
            battle.uid = currentUID;
            battle.time = battleTime;
            battle.record = string.Empty;
            battleId_Rec.Add(battleID, battle);
        }

        ShowBattleID();
    }

    /// <summary>
    /// Clears the selected battle and the detail text, reuses or clones children, and hides the
    /// surplus, as ShowUID does.
    /// </summary>
    public void ShowBattleID()
    {
        if (RecordField == null)
        {
            return;
        }

        currentBattleID = string.Empty;
        ShowRecord(string.Empty, string.Empty);

        RecordField.gameObject.SetActive(true);

        List<string> battleIDs = cid_uid_reccords[currentZID][currentUID];

        Debug.Log("数量" + battleIDs.Count);
        for (int i = 0, imax = battleIDs.Count; i < imax; i++)
        {
            if (i < RecordField.childCount)
            {
                Transform recordTransform = RecordField.GetChild(i);
                Debug.Log(battleIDs[i]);

                recordTransform.GetComponent<RecordItem>().showItem = battleIDs[i];
                recordTransform.GetComponent<RecordItem>().currentType = RecordItemData.Type.BattleRecord;
                recordTransform.GetComponent<RecordItem>().Select();
                recordTransform.gameObject.SetActive(true);
            }
            else
            {
                GameObject recordItem = Instantiate(RecordField.GetChild(0).gameObject);
                recordItem.transform.SetParent(RecordField);
                recordItem.transform.localScale = Vector3.one;

                RecordItem item = recordItem.GetComponent<RecordItem>();
                if (item == null)
                {
                    item = recordItem.AddComponent<RecordItem>();
                }

                item.GetComponent<Toggle>().group = RecordField.GetComponent<ToggleGroup>();
                item.showItem = battleIDs[i];
                item.currentType = RecordItemData.Type.BattleRecord;
                item.gameObject.SetActive(true);
            }
        }

        for (int i = battleIDs.Count, imax = RecordField.childCount; i < imax; i++)
        {
            Transform uidTransform = RecordField.GetChild(i);
            uidTransform.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Needs the battle's entry from ReceiveBattleID. A non-empty record is shown without a
    /// request; otherwise the request is stored in detailWWW so GoToScene can wait on it.
    /// </summary>
    public void FindBattleDetail()
    {
        if (!battleId_Rec.ContainsKey(currentBattleID))
        {
            Debug.LogError("还未查询BattleID数据记录");
            return;
        }

        if (battleId_Rec[currentBattleID].record != string.Empty)
        {
            ShowRecord(battleId_Rec[currentBattleID].time, battleId_Rec[currentBattleID].record);
            return;
        }

        CommonConnectionLogController.Instance.gameObject.SetActive(true);
        CommonConnectionLogController.Instance.ShowText("查询BattleDetail");

        string url = "http://203.0.113.10:12080/index.php/Home/api/recContentReturn";
        WWWForm form = new WWWForm();
        Debug.Log(currentZID);
        Debug.Log(currentUID);
        Debug.Log(currentBattleID);
        form.AddField("zid", currentZID);
        form.AddField("uid", currentUID);
        form.AddField("battle_rec_id", currentBattleID);

        WWW www = new WWW(url, form);
        detailWWW = www;

        StartCoroutine(WaitForResult(www, ReceiveBattleDetail));
    }

    /// <summary>
    /// The reply is stored under whatever currentBattleID is when it arrives, so that value must
    /// not change while the request is pending. It uses the same un-nesting replacements as Load.
    /// </summary>
    public void ReceiveBattleDetail(WWW www)
    {
        if (www.text == null)
        {
            Debug.LogError("未查询到相关BattleRecord数据");
            return;
        }

        string detail = www.text;

        Debug.Log(detail);
        battleId_Rec[currentBattleID].record = detail.Replace("\\", string.Empty).Replace(":\"{", ":{").Replace("}\"}", "}}");

        ShowRecord(battleId_Rec[currentBattleID].time, battleId_Rec[currentBattleID].record);
    }

    /// <summary>
    /// Called with no arguments, it clears both text fields.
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


    /// <summary>
    /// Blocks UI input while the request is pending. Once it is done it restores input, hides the
    /// connection log and calls handle and then otherHandle, so the continuation runs even when
    /// handle returned early.
    /// </summary>
    public IEnumerator WaitForResult(WWW www, HandleFinishDownload handle = null, System.Action otherHandle = null)
    {
        maincanvas.GetComponent<GraphicRaycaster>().enabled = false;

        while (!www.isDone)
        {
            yield return 0;
        }

        maincanvas.GetComponent<GraphicRaycaster>().enabled = true;

        CommonConnectionLogController.Instance.gameObject.SetActive(false);

        if (handle != null)
        {
            handle(www);
        }

        if (otherHandle != null)
        {
            otherHandle();
        }
    }

    /// <summary>
    /// Record text is an empty string until ReceiveBattleDetail fills it, and GoToScene and
    /// FindBattleDetail use that to tell whether the detail is fetched.
    /// </summary>
    public class BattleUID
    {
        public string zid;
        public string uid;
        public string time;
        public string record;
    }
}
