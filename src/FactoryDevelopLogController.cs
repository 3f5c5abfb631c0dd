/*
 * Shows the factory's build-record list for gun, special-gun or equipment builds. It fetches
 * records from the server when none are cached or the cache is old, and otherwise rebuilds the
 * view from GameData. Init picks the path; the response handlers fill GameData's shared lists,
 * request the collected-record list and build the view. The Create methods filter and sort
 * records, keep one holder per shown record under transSlotParent and destroy the rest. Labels are
 * pooled in queueIdleItem: holders return them when hidden, and Update, driven by OnListMove, lets
 * holders take or release labels a few times after the list moves.
 */
using LitJson;
using System.Collections;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using System;

public class FactoryDevelopLogController : _tBaseUIInstance<FactoryDevelopLogController>
{
    /// <summary>
    /// Fetch stamps are static and shared by every instance. Gun and SpecialGun share one gun
    /// stamp, so fetching either type resets the age check for both.
    /// </summary>
    private static int gunUpdateTime;
    private static int equipUpdateTime;

    public Transform transSlotParent;
    public Transform transDevelopLog;

    public GameObject goHandGun
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("DevelopLog/Top/TypeHolder/HandGun");
        }
    }

    public GameObject goShotGun
    {
        get
        {
            return uiHolder.GetUIElement<GameObject>("DevelopLog/Top/TypeHolder/ShotGun");
        }
    }

    public GameObject goGunType;

    public Text textGunType;

    public CommonToggleGroupController toggleGroupController;

    public ExButton btnCancel
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("DevelopLog/Top/ButtonReturn");
        }
    }

    public Button buttonType;

    protected override void InitUIElements()
    {
    }

    private List<GunDevelopLog> listGunFilteredDevelopLog = new List<GunDevelopLog>(); //临时列表。加入了过滤设置后的经验记录。
    
    private List<EquipDevelopLog> listEquipFilteredDevelopLog = new List<EquipDevelopLog>(); //临时列表。加入了过滤设置后的经验记录。

    /// <summary>
    /// Pool of label views. Holders put labels here in Hide and take them back in their UpdateInfo,
    /// reaching it through Instance.
    /// </summary>
    public Queue<FactoryDevelopLogListLabelController> queueIdleItem = new Queue<FactoryDevelopLogListLabelController>();

    /// <summary>
    /// One holder per shown record, kept across rebuilds so a record already listed keeps its
    /// holder; matched by log reference.
    /// </summary>
    public List<FactoryDevelopLogListLabelHolderController> listHolder = new List<FactoryDevelopLogListLabelHolderController>();

    /// <summary>
    /// Filters last applied, reused when a label's uncollect callback or a gun-type change rebuilds
    /// the list. Rank 0 turns the rank filter off; 5 is the default.
    /// </summary>
    public int currentGunRank = 5;

    public GunType currentGunType = GunType.all;

    public bool isGunCollect = false;

    public EquipRank curretEquipRank = EquipRank.Gold;

    public bool isEquipCollect = false;

    //建造类型
    private DevelopType developType;

    /// <summary>
    /// Registers the return handler and stores the build type the filters compare against, then
    /// either fetches records or builds from memory.
    /// </summary>
    public void Init(DevelopType type)
    {
        btnCancel.AddOnClickBack(OnClickReturn, AudioUI.UI_cancel);
        developType = type;
        //试图查看是否已读取
        switch (type)
        {
            case DevelopType.Gun:
            case DevelopType.SpecialGun:
                textGunType.text = TextData.arrGunTypeName[0];
                // Only logs of the requested build type count, so special-gun logs in memory do
                // not stop a gun fetch.
                if (GameData.listGunDevelopLog.FindAll(log => log.devType == type).Count <= 0)
                {
                    RequestGunDevelopLog(type);
                }
                else if (GameData.GetCurrentTimeStamp() - gunUpdateTime >= 3600)
                {
                    RequestGunDevelopLog(type);
                }
                else
                {
                    CreateGunDevelopLogList();
                }
                break;
            case DevelopType.Equipment:
                //试图查看是否已读取
                if (GameData.listEquipDevelopLog.Count <= 0)
                {
                    RequestEquipDevelopLog();
                }
                else if (GameData.GetCurrentTimeStamp() - equipUpdateTime >= 3600)
                {
                    RequestEquipDevelopLog();
                }
                else
                {
                    CreateEquipDevelopLogList();
                }
                break;
        }

    }

    //创建记录列表
    public void CreateGunDevelopLogList(int rank = 5, GunType type = GunType.all, bool isCollect = false)
    {
        transDevelopLog.gameObject.SetActive(true);
        // Only the default rank refreshes the toggle at index 3; other ranks leave the toggle
        // group as the click left it.
        if(rank == 5)
        {
            toggleGroupController.listToggle[3].UpdateGroupAppearance();
        }
        currentGunRank = rank;
        currentGunType = type;
        isGunCollect = isCollect;
        goGunType.SetActive(true);

        //筛选条件
        Predicate<GunDevelopLog> condition = (gunLog) =>
        {
            //若非查看收藏且品质不符合
            if (gunLog.gunInfo.rank != rank && rank != 0 && !isCollect)
            {
                return false;
            }
            if (type != GunType.all && gunLog.gunInfo.type != type) //若类别不符合
            {
                return false;
            }
            if(gunLog.devType != developType)
            {
                return false;
            }
            return true;
        };

        // The collected view ignores the rank and gun-type filters and keeps only logs of the
        // current build type.
        if (isCollect)
        {
            listGunFilteredDevelopLog = GameData.userInfo.listCollectedGunDevelopLog.FindAll(log => log.devType == developType);
        }
        else
        {
            listGunFilteredDevelopLog = GameData.listGunDevelopLog.FindAll(condition);
        }
        //按照时间排序ID顺序重排
        GameData.Sort(listGunFilteredDevelopLog, isCollect);

        //创建记录项
        foreach (GunDevelopLog gunLog in listGunFilteredDevelopLog)
        {
            // Holders are matched by reference, so a record object replaced by a refetch gets a
            // new holder, and the old holder is destroyed below.
            if (!listHolder.Exists(i => i.gunLog == gunLog))
            {
                var temp = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/DevelopLogHolder", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelHolderController>();
                temp.Init(gunLog, gunLog.devType);
                listHolder.Add(temp);
            }
        }

        

        //隐藏前部多余列表
        for (int i = 0; i < listHolder.Count; i++)
        {
            if (listHolder[i].gunLog == null || !listGunFilteredDevelopLog.Contains(listHolder[i].gunLog))
            {
                // The holder's label is its child, so it is destroyed with the holder instead of
                // going back to the pool.
                listHolder[i].currentLabel = null;
                GameObject.Destroy(listHolder[i].gameObject);
                listHolder.Remove(listHolder[i]);
                i--;
            }
            else
            {
                listHolder[i].Hide();
                if (listGunFilteredDevelopLog.Contains(listHolder[i].gunLog))
                {
                    listHolder[i].gameObject.SetActive(true);
                }
                else
                {
                    listHolder[i].gameObject.SetActive(false);
                }
            }
        }

        // Sibling positions start at 1, leaving slot 0 under the slot parent untouched, and follow
        // the sorted order. Find has a match for every record because each filtered record got a
        // holder above.
        int num = 1;
        foreach (var gunLog in listGunFilteredDevelopLog)
        {
            var item = listHolder.Find(i => i.gunLog == gunLog);
            item.transform.SetSiblingIndex(num);
            num++;
        }

        transSlotParent.localPosition = new Vector3(0, -15000);

    }


    //创建记录列表
    public void CreateEquipDevelopLogList(EquipRank rank = EquipRank.Gold, bool isCollect = false)
    {
        transDevelopLog.gameObject.SetActive(true);
        if(rank == EquipRank.Gold)
        {
            toggleGroupController.listToggle[3].UpdateGroupAppearance();
        }
        curretEquipRank = rank;
        isEquipCollect = isCollect;
        goGunType.SetActive(false);
        //筛选条件
        Predicate<EquipDevelopLog> condition = (equipLog) =>
        {

            //若非查看收藏且品质不符合
            if (equipLog.equipInfo.rank != rank && rank != 0 && !isCollect)
            {
                return false;
            }
            if (isCollect && !equipLog.isCollect)
            {
                return false;
            }
            return true;
        };

        if (isEquipCollect)
        {
            // The collected view takes the user's collected list object itself, with no build-type
            // or rank filter.
            listEquipFilteredDevelopLog = GameData.userInfo.listCollectedEquipDevelopLog;
        }
        else
        {
            listEquipFilteredDevelopLog = GameData.listEquipDevelopLog.FindAll(condition);
        }
        //按照时间排序ID顺序重排
        GameData.Sort(listEquipFilteredDevelopLog, isCollect);

        //创建记录项
        foreach (EquipDevelopLog equipLog in listEquipFilteredDevelopLog)
        {
            // Matched by equipLog reference, as in the gun path.
            if (!listHolder.Exists(i => i.equipLog == equipLog))
            {
                var temp = (GameObject.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Factory/DevelopLogHolder", ".prefab")) as GameObject).GetComponent<FactoryDevelopLogListLabelHolderController>();
                temp.Init(equipLog, DevelopType.Equipment);
                listHolder.Add(temp);
            }
        }

        //隐藏前部多余列表
        for (int i = 0; i < listHolder.Count; i++)
        {
            if (listHolder[i].equipLog == null || !listEquipFilteredDevelopLog.Contains(listHolder[i].equipLog))
            {
                listHolder[i].currentLabel = null;
                GameObject.Destroy(listHolder[i].gameObject);
                listHolder.Remove(listHolder[i]);
                i--;
            }
            else
            {
                listHolder[i].Hide();
                if (listEquipFilteredDevelopLog.Contains(listHolder[i].equipLog))
                {
                    listHolder[i].gameObject.SetActive(true);
                }
                else
                {
                    listHolder[i].gameObject.SetActive(false);
                }
            }
        }

        int num = 1;
        foreach (var equipLog in listEquipFilteredDevelopLog)
        {
            var item = listHolder.Find(i => i.equipLog == equipLog);
            item.transform.SetSiblingIndex(num);
            num++;
        }

        transSlotParent.localPosition = new Vector3(0, -15000);

    }

    //检查次数
    private int checkTimes = 0;

    /// <summary>
    /// Called when the list moves. checkTimes goes 0, 1, 2, 3 and then alternates between 3 and 2
    /// while calls continue, so at most three refresh passes stay pending.
    /// </summary>
    public void OnListMove()
    {
        checkTimes = checkTimes > 2 ? 2 : checkTimes + 1;
    }

    private float lastCheckTime;

    /// <summary>
    /// Runs at most once per 0.2 seconds of Time.time while passes are pending. Each pass lets
    /// every holder take or release a label by its position, then uses up one pass. Example: three
    /// pending passes run at about t, t+0.2 and t+0.4.
    /// </summary>
    private void Update()
    {
        if (checkTimes == 0 || Time.time - lastCheckTime < 0.2f)
        {
            return;
        }
        lastCheckTime = Time.time;
        for (int i = 0, count = listHolder.Count; i < count; i++)
        {
            listHolder[i].UpdateInfo();
        }
        checkTimes--;
    }

    /// <summary>
    /// Sends a JSON object whose dev_type is the build type's int value; RequestGunDevelopLogHandle
    /// handles the reply.
    /// </summary>
    public void RequestGunDevelopLog(DevelopType type)
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("dev_type");
        jw.Write((int)type);
        jw.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.GetDevelopGunLog, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取建造日志_25), sb, RequestGunDevelopLogHandle);
    }

    /// <summary>
    /// Stamps the fetch time, replaces the shared gun list with the reply's log_list, sorts it
    /// newest first, asks for the collected list, then builds the view with the default filters
    /// rather than the previous ones.
    /// </summary>
    private void RequestGunDevelopLogHandle(WWW www)
    {
        gunUpdateTime = GameData.GetCurrentTimeStamp();
        GameData.listGunDevelopLog.Clear();
        JsonData rec = ConnectionController.DecodeAndMapJson(www.text)["log_list"];
        for (int i = 0; i < rec.Count; i++)
        {
            GunDevelopLog gunLog = new GunDevelopLog(rec[i]);
            GameData.listGunDevelopLog.Add(gunLog);
        }

        // Descending logTime: with left 100 and right 250 the result is 150, which is positive, so
        // 250 is placed first.
        GameData.listGunDevelopLog.Sort((left, right) => right.logTime - left.logTime);

        RequestGunCollectionList();
        CreateGunDevelopLogList();
    }

    //刷新收藏人形装备
    public void RequestGunCollectionList()
    {
        ConnectionController.CreateConnection(RequestUrls.GetDevelopGunCollectList, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取收藏日志_26), RequestGunCollectionListHandle);
    }

    //刷新收藏人形装备回调
    private void RequestGunCollectionListHandle(WWW www)
    {
        GameData.userInfo.listCollectedGunDevelopLog.Clear();
        JsonData rec = ConnectionController.DecodeAndMapJson(www.text)["log_list"];
        for (int i = 0; i < rec.Count; i++)
        {
            GunDevelopLog temp = new GunDevelopLog(rec[i]);
            GameData.userInfo.listCollectedGunDevelopLog.Add(temp);
        }

        // Nested scan, so the cost grows with the shared count times the collected count.
        foreach (GunDevelopLog gunLog1 in GameData.listGunDevelopLog)
        {
            foreach (GunDevelopLog gunLog2 in GameData.userInfo.listCollectedGunDevelopLog)
            {
                if (gunLog2.logId == gunLog1.id)
                {
                    gunLog1.logId = gunLog2.logId;
                    gunLog1.collectTime = gunLog2.collectTime;
                }
            }
        }
    }

    public void RequestEquipDevelopLog()
    {
        ConnectionController.CreateConnection(RequestUrls.GetDevelopEquipLog, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取装备建造日志_27), RequestEquipDevelopLogHandle);
    }

    /// <summary>
    /// Same steps as the gun handler, but it does no sort and builds the equipment view with its
    /// default filters.
    /// </summary>
    private void RequestEquipDevelopLogHandle(WWW www)
    {
        equipUpdateTime = GameData.GetCurrentTimeStamp();
        GameData.listEquipDevelopLog.Clear();
        JsonData rec = ConnectionController.DecodeAndMapJson(www.text)["log_list"];
        for (int i = 0; i < rec.Count; i++)
        {
            EquipDevelopLog equipLog = new EquipDevelopLog(rec[i]);
            GameData.listEquipDevelopLog.Add(equipLog);
        }
        RequestEquipCollectionList();
        CreateEquipDevelopLogList();
    }

    //刷新收藏人形装备
    public void RequestEquipCollectionList()
    {
        ConnectionController.CreateConnection(RequestUrls.GetDevelopEquipCollectList, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取装备收藏日志_28), RequestEquipCollectionListHandle);
    }

    //刷新收藏人形装备回调
    private void RequestEquipCollectionListHandle(WWW www)
    {
        GameData.userInfo.listCollectedEquipDevelopLog.Clear();
        JsonData rec = ConnectionController.DecodeAndMapJson(www.text)["log_list"];
        for (int i = 0; i < rec.Count; i++)
        {
            EquipDevelopLog temp = new EquipDevelopLog(rec[i]);
            GameData.userInfo.listCollectedEquipDevelopLog.Add(temp);
        }

        foreach (EquipDevelopLog equipLog1 in GameData.listEquipDevelopLog)
        {
            foreach (EquipDevelopLog equipLog2 in GameData.userInfo.listCollectedEquipDevelopLog)
            {
                if (equipLog2.logId == equipLog1.id)
                {
                    equipLog1.logId = equipLog2.logId;
                    equipLog1.collectTime = equipLog2.collectTime;
                }
            }
        }
    }

    /// <summary>
    /// Whether the gun-type dropdown is open. OnClickShowGunType toggles it, and the collected
    /// filter and OnClickReturn close it.
    /// </summary>
    private bool isShowGunType = false;

    public Transform transTypeHolder;

    /// <summary>
    /// Flips the dropdown and shows only the entry for the current build type: HandGun for Gun,
    /// ShotGun for SpecialGun.
    /// </summary>
    public void OnClickShowGunType()
    {
        isShowGunType = !isShowGunType;
        transTypeHolder.gameObject.SetActive(isShowGunType);
        goHandGun.SetActive(developType == DevelopType.Gun);
        goShotGun.SetActive(developType == DevelopType.SpecialGun);
    }

    /// <summary>
    /// type indexes both the type-name table and the GunType enum. Rank and collected state are
    /// kept, and the final toggle closes the dropdown when it was open.
    /// </summary>
    public void OnClickChangeGunType(int type)
    {
        GunType tempType = (GunType)type;
        textGunType.text = TextData.arrGunTypeName[type];
        CreateGunDevelopLogList(currentGunRank, tempType, isGunCollect);
        OnClickShowGunType();
    }

    //点击改变装备筛选条件
    public void OnClickChangeFilter(int type)
    {
        buttonType.gameObject.SetActive(true);
        switch(type)
        {
            case 1:
                switch(developType)
                {
                    case DevelopType.Gun:
                    case DevelopType.SpecialGun:
                        CreateGunDevelopLogList(0, GunType.all, true);
                        break;
                    case DevelopType.Equipment:
                        CreateEquipDevelopLogList(EquipRank.All, true);
                        break;
                }
                // The collected view has no gun-type filter, so the type button is hidden and the
                // dropdown is closed.
                buttonType.gameObject.SetActive(false);
                isShowGunType = false;
                transTypeHolder.gameObject.SetActive(isShowGunType);
                break;
            case 2:
                switch (developType)
                {
                    case DevelopType.Gun:
                    case DevelopType.SpecialGun:
                        CreateGunDevelopLogList(0, currentGunType, false);
                        break;
                    case DevelopType.Equipment:
                        CreateEquipDevelopLogList(EquipRank.All, false);
                        break;
                }
                break;
            case 3:
                switch (developType)
                {
                    case DevelopType.Gun:
                    case DevelopType.SpecialGun:
                        CreateGunDevelopLogList(4, currentGunType, false);
                        break;
                    case DevelopType.Equipment:
                        CreateEquipDevelopLogList(EquipRank.Green, false);
                        break;
                }
                
                break;
            case 4:
                switch (developType)
                {
                    case DevelopType.Gun:
                    case DevelopType.SpecialGun:
                        CreateGunDevelopLogList(5, currentGunType, false);
                        break;
                    case DevelopType.Equipment:
                        CreateEquipDevelopLogList(EquipRank.Gold, false);
                        break;
                }
                break;
        }
    }

    /// <summary>
    /// Hides the panel and closes the dropdown if it is open, so it starts closed the next time.
    /// </summary>
    public void OnClickReturn()
    {
        transDevelopLog.gameObject.SetActive(false);
        if(isShowGunType == true)
        {
            OnClickShowGunType();
        }
    }
}
