/*
 * Sell dialog for an owned stack of furniture that is traded back for a gift. Instance builds the
 * prefab under the Canvas on first use, and OnDestroy clears the cache. InitUIElements wires press
 * and release on the add and reduce buttons, along with the cancel and sell buttons. Show resets
 * the amount to 1 and looks up the gift the piece converts to. Holding add or reduce runs a
 * coroutine that steps the amount every 0.1 seconds until release, and Sell hands that many
 * matching pieces to DormUIController.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using UnityEngine.UI;
using UnityEngine.Events;

public class ShowSellFuInfo :_tBaseUIElement<ShowSellFuInfo>
{
    public Sprite[] rankSprite;

    #region  不管
    /// <summary>
    /// Each accessor in this region fetches its element through uiHolder by path on every access.
    /// </summary>
    public Image picImage
    {
        get { return uiHolder.GetUIElement<Image>("Windows/FuImage/Image"); }
    }

    public Image rankImage
    {
        get { return uiHolder.GetUIElement<Image>("Windows/FuImage/Rank"); }
    }

    public Text numText
    {
        get { return uiHolder.GetUIElement<Text>("Windows/FuImage/Num/Text"); }
    }

    public Text nameText
    {
        get { return uiHolder.GetUIElement<Text>("Windows/Name"); }
    }

    public Text showNumAdjust
    {
        get { return uiHolder.GetUIElement<Text>("Windows/NumAdjust/Text"); }
    }

    public Text showSellTip
    {
        get { return uiHolder.GetUIElement<Text>("Windows/NumAdjust/Tip"); }
    }

    public Button btnAdd
    {
        get { return uiHolder.GetUIElement<Button>("Windows/NumAdjust/Add"); }
    }

    public Button btnReduce
    {
        get { return uiHolder.GetUIElement<Button>("Windows/NumAdjust/Reduce"); }
    }

    public Button btnCancel
    {
        get { return uiHolder.GetUIElement<Button>("Windows/Cancel"); }
    }

    public Button btnSell
    {
        get { return uiHolder.GetUIElement<Button>("Windows/Sell"); }
    }

    #endregion


    /// <summary>
    /// Gift name passed to SellFu; only Show sets it, and only when it finds the gift.
    /// </summary>
    private string giftname;
    /// <summary>
    /// Show starts it at 1, and grow cycles it between 1 and the stack count when that count is at
    /// least 1.
    /// </summary>
    public int addNum;
    public FurnitureUnUse fuInfo;

    GiftInfo giftInfo;

    private static ShowSellFuInfo instance;

    //静态单例(仅此场景有效)
    public static ShowSellFuInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/ShowSellFuInfo") as GameObject).GetComponent<ShowSellFuInfo>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }
            return instance;
        }
    }

    protected override void InitUIElements()
    {
        EventTriggerListener.Get(btnAdd.gameObject).onDown += Down;
        EventTriggerListener.Get(btnAdd.gameObject).onUp += Up;
        EventTriggerListener.Get(btnReduce.gameObject).onDown += Down;
        EventTriggerListener.Get(btnReduce.gameObject).onUp += Up;
        btnCancel.onClick.AddListener(Return);
        btnSell.onClick.AddListener(Sell);
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show(FurnitureUnUse fu)
    {
        gameObject.SetActive(true);
        addNum = 1;
        fuInfo = fu;
        numText.text = "x" + fu.num.ToString();
        nameText.text = fu.info.name;

        rankImage.sprite = rankSprite[Mathf.Clamp(fu.info.collection.rank - 2, 0, 3)];
        CommonController.LoadImageIcon(picImage, "Pics/Icons/Furniture/" + fu.info.code + "_icon");
        giftInfo = GameData.listGiftInfo.Find(fo => fo.id == fu.info.giftId);
        // If no gift matches, the method returns before the amount and tip texts are updated, and
        // giftname keeps its previous value.
        if(giftInfo == null)
        {
            NDebug.LogError("当前家具退回兑换的礼物ID" + fu.info.giftId + "找不到");
            return;
        }
        giftname = giftInfo.name;
        showNumAdjust.text = addNum.ToString() + "/" + fuInfo.num.ToString();
        showSellTip.text = Data.GetLang(31056) + giftInfo.name + Data.GetLang(31012) + "X" + addNum.ToString();
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
    }

    public void Sell()
    {
        // An amount of zero sells nothing.
        if(addNum == 0)
        {
            return;
        }
        // Only level-0 pieces of this furniture id count. The first addNum of them are taken in
        // list order, so listFu must hold at least addNum entries.
        List<Furniture> listFu = GameData.listFurniture.FindAll(Fu => Fu.info.id == fuInfo.info.id && Fu.level == 0);
        List<Furniture> list = new List<Furniture>();
        for (int i = 0; i < addNum; i++)
        {
            list.Add(listFu[i]);
        }
        DormUIController.Instance.SellFu(list, giftname);
    }

    public void Return()
    {
        gameObject.SetActive(false);
    }

    /// <summary>
    /// Set true on press and false on release; the grow coroutine repeats while it is true.
    /// </summary>
    bool isUp = false;
    public void Up(GameObject go)
    {
        if (go == btnAdd.gameObject)
        {
            isUp = false;
        }
        else if (go == btnReduce.gameObject)
        {
            isUp = false;
        }
    }

    public void Down(GameObject go)
    {
        if (go == btnAdd.gameObject)
        {
            isUp = true;
            // Each press starts its own coroutine, which steps once immediately and then every 0.1
            // seconds while the flag stays true.
            StartCoroutine(grow(true));
        }
        else if (go == btnReduce.gameObject)
        {
            isUp = true;
            StartCoroutine(grow(false));
        }
    }
    IEnumerator grow(bool add)
    {
        while (isUp)
        {
            if (add)
            {
                addNum++;
                // The amount wraps around: with 4 pieces, adding past 4 returns to 1, and reducing
                // below 1 returns to 4.
                if (addNum == fuInfo.num + 1)
                {
                    addNum = 1;
                }
            }
            else
            {
                addNum--;
                if (addNum == 0)
                {
                    addNum = fuInfo.num;
                }
            }
            // With a stack count of 0, the wrap and clamp leave the amount at 0, which Sell then
            // ignores.
            addNum = Mathf.Clamp(addNum, 0, fuInfo.num);

            showNumAdjust.text = addNum.ToString() + "/" + fuInfo.num.ToString();
            // The tip text is refreshed only when Show found the gift.
            if(giftInfo != null)
            {
                showSellTip.text = Data.GetLang(31056) + giftInfo.name + Data.GetLang(31012) + "X" + addNum.ToString();
            }
            yield return new WaitForSeconds(0.1f);
        }
    }
}
