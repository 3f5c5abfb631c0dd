/*
 * Models development results that a player can bookmark, for guns and for equipment, and keeps the
 * player's bookmark lists in GameData.userInfo in step with the server. The base constructor reads
 * the fields both kinds share from a JSON record, and each subclass adds its own fields and builds
 * its own request bodies. A bookmark request sends the record to the server, and only when the
 * reply passes ConnectionController.CheckONE does the handler set isCollect, which updates
 * collectTime, logId and the shared list. Removal follows the same path and then runs the callback
 * given with the request.
 */
using UnityEngine;
using LitJson;

/// <summary>
/// Holds the fields common to gun and equipment records; id is this record's own id, while logId,
/// once set, is the id of the record a bookmark entry stands for.
/// </summary>
public abstract class DevelopLog
{
    public long id;
    public long userId;
    public long logId;
    public string userName;
    public int userLevel;
    public int mp;
    public int ammo;
    public int mre;
    public int part;
    /// <summary>
    /// logTime is read from dev_time and sent back under that key in bookmark requests; collectTime
    /// is the moment the record was bookmarked, and 0 when it is not.
    /// </summary>
    public int logTime;
    public int collectTime;


    /// <summary>
    /// Each subclass pairs a request method with a handler that ConnectionController calls with the
    /// server reply; the handler changes local state only when the reply passes CheckONE.
    /// </summary>
    public abstract void RequestCollect();
    protected abstract void RequestCollectHandle(WWW www);
    public abstract void RequestDelCollect(System.Action action);
    protected abstract void RequestDelCollectHandle(WWW www);

    public DevelopLog(JsonData jsonData)
    {
        id = jsonData["id"].Long;
        userId = jsonData["user_id"].Long;
		// log_id and collect_time are optional in the JSON; when either is absent the matching
		// field stays 0.
		if (jsonData.Contains ("log_id")) {
			logId = jsonData["log_id"].Long;
		}
        userName = jsonData["dev_uname"].String;
        userLevel = jsonData["dev_lv"].Int;
        mp = jsonData["mp"].Int;
        ammo = jsonData["ammo"].Int;
        mre = jsonData["mre"].Int;
        part = jsonData["part"].Int;
        logTime = jsonData["dev_time"].Int;
		if (jsonData.Contains("collect_time")) {
			collectTime = jsonData["collect_time"].Int;
		}
    }
}

/// <summary>
/// Gun record: adds the gun id, its GunInfo and the development inputs (type, contract count, core,
/// input level), all of which are sent back in the bookmark request.
/// </summary>
public class GunDevelopLog : DevelopLog
{
    public int gunId;
    public GunInfo gunInfo;

    public DevelopType devType;
    public int gunContract;
    public int core;
    public int inputLevel;

    /// <summary>
    /// True when any entry in the collected gun list either is this object or has a logId equal to
    /// this record's id, so a separate copy of a bookmarked record also counts as bookmarked.
    /// </summary>
    public bool isCollect{
        get{
            foreach (GunDevelopLog log in GameData.userInfo.listCollectedGunDevelopLog) 
            {
                if(this.id== log.logId)
                    return true;
                else if(this==log)
                    return true;
            }
            return false;
        }
        set
        {
            // Clearing zeroes collectTime and logId before removal; the RemoveAll fallback matches
            // on this.id, so it still finds entries that point at this record after its own logId
            // is reset.
            if (!value) 
            {
                this.collectTime = 0;
                this.logId = 0;
                if(GameData.userInfo.listCollectedGunDevelopLog.Contains(this))
                    GameData.userInfo.listCollectedGunDevelopLog.Remove(this);
                else
                    GameData.userInfo.listCollectedGunDevelopLog.RemoveAll(log => log.logId == this.id);
            }
            else
            {
                // Setting stamps the current time and points logId at the record's own id, which
                // the getter and later delete requests rely on.
                this.collectTime = GameData.GetCurrentTimeStamp();
                this.logId = this.id;
                GameData.userInfo.listCollectedGunDevelopLog.Add(this);
                // Keeps the list newest first: right minus left places a collectTime of 200 ahead
                // of one of 100.
                GameData.userInfo.listCollectedGunDevelopLog.Sort((left, right) => 
                    {
                        return right.collectTime - left.collectTime;
                    });
            } 
        }
    }

    /// <summary>
    /// Callback from the latest RequestDelCollect call, run by the handler after a successful
    /// delete; a second call made before the reply arrives replaces it.
    /// </summary>
    private System.Action gunDelCollectCallBack;
	public GunDevelopLog(JsonData jsonData) : base(jsonData)
    {
        gunId = jsonData["gun_id"].Int;
        // gunInfo is looked up once, when the record is built, from the gun id in the JSON.
        gunInfo = GameData.listGunInfo.GetDataById(this.gunId);
        devType = (DevelopType)jsonData["dev_type"].Int;
        gunContract = jsonData["item1_num"].Int;
        core = jsonData["core"].Int;
        inputLevel = jsonData["input_level"].Int;
    }
    /// <summary>
    /// The body holds dev_uid, log_id set to this record's id, and a nested log_info object that
    /// repeats the record's fields under the same keys the constructors read; RequestCollectHandle
    /// receives the reply.
    /// </summary>
    public override void RequestCollect ()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("dev_uid");
        writer.Write(userId);
        writer.WritePropertyName("log_id");
        writer.Write(id);
        writer.WritePropertyName("log_info");
        writer.WriteObjectStart();
        writer.WritePropertyName("dev_type");
        writer.Write((int)devType);
        writer.WritePropertyName("item1_num");
        writer.Write(gunContract);
        writer.WritePropertyName("core");
        writer.Write(core);
        writer.WritePropertyName("input_level");
        writer.Write(inputLevel);
        writer.WritePropertyName("dev_uname");
        writer.Write(userName);
        writer.WritePropertyName("dev_lv");
        writer.Write(userLevel);
        writer.WritePropertyName("gun_id");
        writer.Write(gunId);
        writer.WritePropertyName("mp");
        writer.Write(mp);
        writer.WritePropertyName("ammo");
        writer.Write(ammo);
        writer.WritePropertyName("mre");
        writer.Write(mre);
        writer.WritePropertyName("part");
        writer.Write(part);
        writer.WritePropertyName("dev_time");
        writer.Write(logTime);
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.CollectDevelopGunLog, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.收藏中_5), stringBuilder, new ConnectionController.WWWResultHandler(RequestCollectHandle), null, false);
    }
    protected override void RequestCollectHandle(WWW www)
    {
        // A reply that fails CheckONE leaves the bookmark state unchanged.
        if(ConnectionController.CheckONE(www.text))
        {
            this.isCollect = true;
        }

    }
    public override void RequestDelCollect (System.Action callBack)
    {
        this.gunDelCollectCallBack = callBack;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("log_id");
        // Sends logId (or id when logId is unset), so the server removes the bookmark entry this record points to.
        writer.Write(logId != 0 ? logId : id);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.DelDevelopGunCollect, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.删除中_6), stringBuilder, new ConnectionController.WWWResultHandler(RequestDelCollectHandle), null, false);
    }
    protected override void RequestDelCollectHandle(WWW www)
    {
        // isCollect is cleared before the callback runs, so the callback already sees the
        // collected list without this record.
        if(ConnectionController.CheckONE(www.text))
        {
            this.isCollect = false;
            gunDelCollectCallBack.Invoke();
        }
    }
}

/// <summary>
/// Equipment record: the same bookmark flow as guns, with the equipment id and its EquipInfo in
/// place of the gun fields.
/// </summary>
public class EquipDevelopLog : DevelopLog
{
    public EquipInfo equipInfo;
    public int equipId;

    public bool isCollect{
        get{
            foreach (EquipDevelopLog log in GameData.userInfo.listCollectedEquipDevelopLog) 
            {
                if(this.id== log.logId)
                    return true;
                else if(this==log)
                    return true;
            }
            return false;
        }
        set
        {
            if (!value) 
            {
                this.collectTime = 0;
                this.logId = 0;
                // Removes either this exact object or any entry whose logId matches this id.
                if(GameData.userInfo.listCollectedEquipDevelopLog.Contains(this))
                    GameData.userInfo.listCollectedEquipDevelopLog.Remove(this);
                else
                    GameData.userInfo.listCollectedEquipDevelopLog.RemoveAll(log => log.logId == this.id);
            }
            else
            {
                // Unlike the gun setter, this one appends to the list without sorting it.
                this.collectTime = GameData.GetCurrentTimeStamp();
                this.logId = this.id;
                GameData.userInfo.listCollectedEquipDevelopLog.Add(this);
            } 
        }
    }

    private System.Action equipDelCollectCallBack;

    public EquipDevelopLog(JsonData jsonData) : base(jsonData)
    {
        equipId = jsonData["equip_id"].Int;
        // Finds the EquipInfo whose id equals equipId, once, when the record is built.
        equipInfo = GameData.listEquipInfo.Find(id => id.id == equipId);
    }

    /// <summary>
    /// log_info carries only the fields an equipment record has, with none of the gun inputs, and
    /// the finished body is written to NDebug.Log before it is posted.
    /// </summary>
    public override void RequestCollect ()
    {
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("dev_uid");
        writer.Write(userId);
        writer.WritePropertyName("log_id");
        writer.Write(id);
        writer.WritePropertyName("log_info");
        writer.WriteObjectStart();
        writer.WritePropertyName("dev_uname");
        writer.Write(userName);
        writer.WritePropertyName("dev_lv");
        writer.Write(userLevel);
        writer.WritePropertyName("equip_id");
        writer.Write(equipId);
        writer.WritePropertyName("mp");
        writer.Write(mp);
        writer.WritePropertyName("ammo");
        writer.Write(ammo);
        writer.WritePropertyName("mre");
        writer.Write(mre);
        writer.WritePropertyName("part");
        writer.Write(part);
        writer.WritePropertyName("dev_time");
        writer.Write(logTime);
        writer.WriteObjectEnd();
        writer.WriteObjectEnd();
        NDebug.Log(stringBuilder);
		ConnectionController.CreateConnection(RequestUrls.CollectDevelopEquipLog, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.收藏中_7), stringBuilder, new ConnectionController.WWWResultHandler(RequestCollectHandle), null, false);
    }
    protected override void RequestCollectHandle(WWW www)
    {
        if(ConnectionController.CheckONE(www.text))
        {
            this.isCollect = true;
        }
        
        
    }
    public override void RequestDelCollect (System.Action callBack)
    {
        // Stores the callback for RequestDelCollectHandle and, as in the gun version, sends logId
        // or, when that is 0, id.
        this.equipDelCollectCallBack = callBack;
        System.Text.StringBuilder stringBuilder = new System.Text.StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("log_id");
        writer.Write(logId != 0 ? logId : id);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.DelDevelopEquipCollect, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.删除中_6), stringBuilder, new ConnectionController.WWWResultHandler(RequestDelCollectHandle), null, false);
    }
    protected override void RequestDelCollectHandle(WWW www)
    {
        // As with guns, the callback runs only after a successful delete and after the local list
        // has been updated.
        if(ConnectionController.CheckONE(www.text))
        {
            this.isCollect = false;
            equipDelCollectCallBack.Invoke();
        }
    }
}
