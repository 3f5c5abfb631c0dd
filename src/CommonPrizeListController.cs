/*
 * Shows a filterable grid of exchangeable prizes, built from either the black-card prize list or
 * one gacha pool, with one holder object per prize. Init sets the pool index and list type, then
 * _RefreshPool filters the GameData lists and ReInitGrid sorts them and rebuilds the grid. Holders
 * don't keep a label of their own: they borrow CommonFurnitureListLabelController objects from
 * queueIdleItem while on screen. OnListMove queues visibility passes, and Update runs them at most
 * once every 0.2 seconds.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System;
/// <summary>
/// 奖池界面
/// 
///     管理 道具池对象列表
///     道具池按需要 放出 GachaPrizeList对象
///     
/// 2016-05-03 03:53:40
/// </summary>

public class CommonPrizeListController : CommonWindowController<CommonPrizeListController>
{
    private Button buttonCancel;
    private Canvas canvas;
    [System.NonSerialized]
    public Transform prizeGridTran;

    private Button typeFliterButton;
    private GameObject typeHolder;
    private Transform typeSelected;
    
    //兑换
    private Transform tfPrizeExchange;
    private Transform tfSkinExchange;
    private Text exChangeCoinCount;
    private Text exChangeSkinCoinCount;
    //类型
    private EPrizeItemType _prizeItemType = EPrizeItemType.All;

    private GameObject prizeItemHolder;
    private GameObject prizeItem;

    /// <summary>
    /// Picks the data source in _RefreshPool (GameData.listBlackCardPrizeInfo for BalckCard, a
    /// gacha pool otherwise) and which exchange-coin panel Init shows.
    /// </summary>
    public EPrizeListType _prizeListType = EPrizeListType.Prize;

    /// <summary>
    /// Shared pool of labels: holders that leave the view enqueue their label here, and holders
    /// that come into view dequeue one before instantiating a new prefab.
    /// </summary>
    public Queue<CommonFurnitureListLabelController> queueIdleItem = new Queue<CommonFurnitureListLabelController>();
    public List<CommonPrizeListLabelHolderController> listHolder = new List<CommonPrizeListLabelHolderController>();

    /// <summary>
    /// 0 selects GameData.listGashaPrizeInfo; any n above 0 selects GameData.listGashaInfo[n - 1],
    /// so the default of 1 reads the first entry.
    /// </summary>
    private int _prizePoolIdx = 1;

    /// <summary>
    /// Pending visibility passes, added by OnListMove and consumed one per Update run.
    /// </summary>
    private int checkTimes;
    private float lastCheckTime;
    /// <summary>
    /// InitMember must run first, because InitBtnEvent and RefreshViewData dereference the buttons,
    /// texts and holders it looks up.
    /// </summary>
    void Awake()
    {
        InitMember();
        InitBtnEvent();
        RefreshViewData();
    }

    public override void Show()
    {
        // Closes the type dropdown so the window always opens with it collapsed.
        typeHolder.SetActive(false);
        RefreshViewData();

        base.Show();
    }

    private void InitMember()
    {
        canvas = GetComponent<Canvas>();
        buttonCancel = transform.Find("Top/ButtonCancel").GetComponent<Button>();
        prizeGridTran = transform.Find("GoodListRoot/Grid");
        typeFliterButton = transform.Find("Right/Background/TypeFliterButton").GetComponent<Button>();
        typeHolder = transform.Find("Right/Background/TypeFliterButton/TypeHolder").gameObject;
        typeSelected = transform.Find("Right/Background/TypeFliterButton/TypeSelected");
        
        tfPrizeExchange = transform.Find("Top/ExChange/PrizeExchange").transform;
        tfSkinExchange = transform.Find("Top/ExChange/SkinExchange").transform;

        exChangeCoinCount = transform.Find("Top/ExChange/PrizeExchange/ExChangeCoinCount").GetComponent<Text>();
        exChangeSkinCoinCount = transform.Find("Top/ExChange/SkinExchange/ExChangeCoinCount").GetComponent<Text>();


        prizeItemHolder = ResManager.GetObjectByPath("UGUIPrefabs/Common/GashaPrizeListLabelHolder", ".prefab") as GameObject;
        prizeItem = ResManager.GetObjectByPath("UGUIPrefabs/Common/FurnitureListLabel", ".prefab") as GameObject;
    }

    void InitBtnEvent()
    {
        buttonCancel.onClick.AddListener(delegate
        {
            Hide();
        });
        typeFliterButton.onClick.AddListener(delegate
        {
            typeHolder.SetActive(!typeHolder.activeSelf);
        });

        // Child i of typeHolder is bound to (EPrizeItemType)i, so the dropdown's child order must
        // match the enum order.
        var prizeCnt = typeHolder.transform.childCount;
        for (int i = 0; i < prizeCnt; i++)
        {
            // Copied into a loop-local variable so each listener captures its own type and not the
            // shared loop index.
            var item = (EPrizeItemType)i;
            typeHolder.transform.GetChild(i).GetComponent<Button>().onClick.AddListener(delegate
            {
                typeHolder.SetActive(false);
                _RefreshPool(item);
            });
        }
    }

    /// <summary>
    /// 物品分类层 针对某个孵蛋器（0表示默认奖池）的EPrizeItemType分类------>给界面赋数据
    /// 刷新
    /// </summary>
    /// <param name="itemType"></param>
    void _RefreshPool(EPrizeItemType itemType)
    {
        _prizeItemType = itemType;
        Debug.Log(_prizePoolIdx + "号奖池//类型：" + itemType);
        // Only the first three selection markers are cleared, so (int)itemType must index one of
        // those three children.
        for (int i = 0; i < 3; i++)
        {
            typeSelected.GetChild(i).gameObject.SetActive(false);
        }
        typeSelected.GetChild((int)itemType).gameObject.SetActive(true);

        var listItem = new List<GashaPrize>();
        // Copies the source list so the RemoveAll calls below leave the GameData lists unchanged.
        if (_prizeListType == EPrizeListType.BalckCard)//商店的货物
        {
            foreach (GashaPrize _prize in GameData.listBlackCardPrizeInfo)
            {
                listItem.Add(_prize);
            }
            listItem.RemoveAll(i => !i.isBlackCardExchange);
        }
        else//奖池货物
        {
            // For example, a pool index of 3 reads GameData.listGashaInfo[2].gashaPrize, and a
            // pool index of 0 reads the default prize list.
            var prizeList = _prizePoolIdx == 0 ? GameData.listGashaPrizeInfo : GameData.listGashaInfo[_prizePoolIdx - 1].gashaPrize;
            foreach (GashaPrize _prize in prizeList)
            {
                listItem.Add(_prize);
            }
            listItem.RemoveAll(i => !i.isExchange);
        }

        // All keeps every item, Furniture and Gift keep items whose integer itemType equals the
        // enum value, and any other type passes without filtering.
        switch (itemType)
        {
            case EPrizeItemType.All:
                break;
            case EPrizeItemType.Furniture:
            case EPrizeItemType.Gift:
                listItem.RemoveAll(i => i.itemType != (int)itemType);
                break;
        }

        ReInitGrid(listItem);
    }

    /// <summary>
    /// Must run before the window is used for a given pool, because it sets the index and list type
    /// that _RefreshPool reads.
    /// </summary>
    public void Init(int poolIdx, EPrizeListType listType, EPrizeItemType itemType = EPrizeItemType.All)
    {
        _prizePoolIdx = poolIdx;
        _prizeListType = listType;
        tfPrizeExchange.gameObject.SetActive(_prizeListType == EPrizeListType.Prize);
        // Reads the active state set on the line above, so exactly one of the two exchange panels
        // is visible.
        tfSkinExchange.gameObject.SetActive(!tfPrizeExchange.gameObject.activeSelf);
        
        _RefreshPool(itemType);
    }

    /// <summary>
    /// Items with itemType 2 come first and items with itemType 1 come after; items of any other
    /// itemType are not placed in the grid.
    /// </summary>
    private void ReInitGrid(List<GashaPrize> gashaPrize)
    {
        queueIdleItem.Clear();
        listHolder.Clear();

        var furnitureList = gashaPrize.FindAll(i => i.itemType == 2);
        // Sorts by Rank, highest first: ranks 3, 5 and 4 end up as 5, 4, 3. Items with equal Rank
        // compare as 0, so their order is not fixed.
        furnitureList.Sort(delegate(GashaPrize left, GashaPrize right)
        {
            if (left.Rank > right.Rank) return -1;
            return left.Rank == right.Rank ? 0 : 1;
        });

        var coinList = gashaPrize.FindAll(i => i.itemType == 1);
        // Sorts by Rank, highest first, then by itemId, highest first. For example, (rank 2, id
        // 7), (rank 2, id 9) and (rank 4, id 1) end up as id 1, then id 9, then id 7.
        coinList.Sort(delegate(GashaPrize left, GashaPrize right)
        {
            if (left.Rank > right.Rank) return -1;
            if (left.Rank < right.Rank) return 1;
            if (left.itemId > right.itemId) return -1;
            if (left.itemId < right.itemId) return 1;
            return 0;
        });

        // Refills the caller's list in place, so count and the indexing below see the sorted
        // order.
        gashaPrize.Clear();
        foreach (var it in furnitureList)
        {
            gashaPrize.Add(it);
        }
        foreach (var it in coinList)
        {
            gashaPrize.Add(it);
        }

        int count = gashaPrize.Count;

        // Removes the holders from the previous build. Unity defers Destroy until the end of the
        // frame, so the new holders coexist with the old ones for that frame.
        for (int count_i = prizeGridTran.childCount - 1; count_i >= 0; count_i--)
        {
            Destroy(prizeGridTran.GetChild(count_i).gameObject);
        }

        var isSkinPool = _prizeListType == EPrizeListType.BalckCard;

        for (int count_i = 0; count_i < count; count_i++)
        {
            // Each holder parents itself under prizeGridTran in its Init, in list order.
            GameObject prize = Instantiate(prizeItemHolder);
            var newPrizeCtrl = prize.GetComponent<CommonPrizeListLabelHolderController>();
            newPrizeCtrl.Init(gashaPrize[count_i], this, isSkinPool);

            listHolder.Add(newPrizeCtrl);
        }

        prizeGridTran.localPosition = new Vector3(-155f, -15000f);
    }

    public void OnListMove()
    {
        // Each call adds a pending pass, but once the count passes 2 it drops back: 0→1→2→3, and
        // then 3→2, so it stays between 0 and 3.
        checkTimes = checkTimes > 2 ? 2 : checkTimes + 1;
    }

    void Update()
    {
        // Runs only when a pass is pending and at least 0.2 s has passed since the last one, so
        // one scroll triggers up to three spaced passes.
        if (checkTimes == 0 || Time.time - lastCheckTime < 0.2f)
        {
            return;
        }
        lastCheckTime = Time.time;

        int count = listHolder.Count;
        for (int count_i = 0; count_i < count; count_i++)
        {
            // Each holder checks its own viewport position and takes or releases a label from
            // queueIdleItem.
            listHolder[count_i].UpdateInfo();
        }

        checkTimes--;
    }

    /// <summary>
    /// Updates both exchange-coin counts every time, but rebuilds the grid only for the BalckCard
    /// list, using the last chosen item type.
    /// </summary>
    public void RefreshViewData()
    {
        exChangeCoinCount.text = GameData.userInfo.exchangeCoin.ToString();
        exChangeSkinCoinCount.text = GameData.userInfo.blackCardExchange.ToString();

        if (_prizeListType == EPrizeListType.BalckCard)
        {
            _RefreshPool(_prizeItemType);
        }
    }
}
