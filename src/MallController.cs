/*
 * Builds the shop screen. Start decides whether the goods cached in GameData.listMallGood are
 * stale and requests the paid-product list, the gem-priced list, or both. Each reply calls
 * CheckAndCreateGood, which counts replies in checkCount and builds the rows once two have
 * arrived. CreateGood sorts the list and instantiates one MallGoodItem prefab per good; each row's
 * MallGoodController then parents itself under the panel for its type. CreateGood finally opens
 * the panel chosen by the static initType that JumpToMall set. OnPayFinished is the static step
 * that credits a finished real-money purchase into GameData.
 */
using DG.Tweening;
using LitJson;
using System;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class MallController : _tBaseUIInstance<MallController>
{
    internal static bool showPayceo;
    /// <summary>
    /// Counts finished list requests; CheckAndCreateGood builds only at 2 or more. Start
    /// pre-increments it when only one request is sent, so that single reply reaches the threshold.
    /// </summary>
    private int checkCount;
    /// <summary>
    /// Read by MallGoodController at fixed indexes 11 to 15 for paid gem goods and monthly cards,
    /// so the array must hold at least 16 sprites.
    /// </summary>
    public Sprite[] arrSpriteGoodIcon;

    #region UI Elements

    public GameObject goGem;
    public GameObject goResource;
    public GameObject goContract;
    public GameObject goInf;
    public GameObject goPackage;
    public GameObject goPoint;
    public GameObject goPackageToggle;

    public ScrollRect scrollRect;

    public GameObject LeftButtonToggleGroup;

    #endregion UI Elements

    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Top/Return"); } }

    protected override void InitUIElements()
    {
    }

    private readonly int[] arrMoneyAmount = new int[]{ 0, 6, 60, 120, 360, 720, 1280, 3000, 5000, 8000, 12000 };


    /// <summary>
    /// Selects the panel CreateGood opens after building (the cases of its switch). It is static so
    /// the value survives the scene load, and it is reset to 0 once used.
    /// </summary>
    private static int initType = 0;

    /// <summary>
    /// Assigning isFirstOpened stores today's day of year whatever value is given, so its getter
    /// returns false for the rest of the day.
    /// </summary>
    public static void JumpToMall(int type)
    {
        isFirstOpened = false;

        initType = type;
        CommonController.GotoScene("Mall",type);
    }

    #region Button Callback Events

    public void OnClickGem() { SwitchMainPanel(goGem); }
    public void OnClickResource() { SwitchMainPanel(goResource); }
    public void OnClickContract() { SwitchMainPanel(goContract); }
    public void OnClickGiftPackage() { SwitchMainPanel(goPackage); }
    public void OnClickInf() { SwitchMainPanel(goInf); }
    public void OnClickPoint() { SwitchMainPanel(goPoint); }

    #endregion Button Callback Events

    #region Create GUI Interface helper methods

    // Dynamically create record lines
    private void CreateGood()
    {
        // Orders by sort ascending, then by rmbId compared as integers. For example, two goods
        // with sort 1 and rmbIds "20" and "100" order as 20 then 100, not as text. Convert.ToInt32
        // throws a FormatException on a non-numeric rmbId.
        GameData.listMallGood.Sort(delegate (MallGood left, MallGood right)
        {
            if (left.sort > right.sort)
            {
                return 1;
            }
            else if (left.sort == right.sort)
            {
                if (Convert.ToInt32(left.rmbId) > Convert.ToInt32(right.rmbId))
                {
                    return 1;
                }
                else if (Convert.ToInt32(left.rmbId) == Convert.ToInt32(right.rmbId))
                {
                    return 0;
                }
                else
                {
                    return -1;
                }
            }
            else
            {
                return -1;
            }
        });

        // Construction and BP goods are skipped here because InitConstructionGoods and InitBPGoods
        // below create those rows after clearing their panels.
        foreach (MallGood good in GameData.listMallGood
            .FindAll(mg => mg.type != GoodType.gemToConstruction && mg.type != GoodType.gemToBp))
        {
            // The new row has no parent yet; controller.Init moves it under the panel that matches
            // the good's type.
            GameObject goNewItem = Instantiate(
                (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/UI/MallGoodItem")
            );
            MallGoodController controller = goNewItem.GetComponent<MallGoodController>();
            controller.Init(good);
        }

        InitConstructionGoods();


        InitBPGoods();

        // The gift-package tab appears only if a gift-bag or seven-type good exists. A request for
        // that tab (4) while it is hidden falls back to panel 0.
        bool showPackageTag = GameData.listMallGood
            .Exists(mg => mg.type == GoodType.gemToGiftbag || mg.type == GoodType.gemToSeven );

        goPackageToggle.SetActive(showPackageTag);

        if (!showPackageTag && initType == 4) initType = 0;

        // Each case also refreshes the left toggle group through the child with the given name, so
        // the highlighted toggle matches the panel opened here. Those strings must equal child
        // names under LeftButtonToggleGroup.
        switch (initType)
        {
            case 0:
                OnClickResource();
                ChangeLeftButtonImage("资源购买");
                break;
            case 1:
                OnClickContract();
                ChangeLeftButtonImage("契约购买");
                break;
            case 2:
                OnClickInf();
                ChangeLeftButtonImage("基建购买");
                break;
            case 3:
                OnClickGem();
                ChangeLeftButtonImage("钻石购买");
                break;
            case 4:
                OnClickGiftPackage();
                ChangeLeftButtonImage("礼包购买");
                break;
            case 5:
                OnClickPoint();
                ChangeLeftButtonImage("体力购买");
                break;
        }
        initType = 0;
    }

    #endregion Create GUI Interface helper methods

    /// <summary>
    /// Indexing dictionaryPointMall throws KeyNotFoundException when the numeric rmbId has no
    /// entry. This happens before anything is credited.
    /// </summary>
    public static void OnPayFinished(MallGood good)
    {
        PointMall pointMallInfo = GameData.dictionaryPointMall[Convert.ToInt32(good.rmbId)];

        GameData.userRecord.spendPoint += good.gemValue;

        // 是否为首次购买珠好
        bool firstBuy = !GameData.userRecord.listGemMallIds.Contains(good.rmbId);

        if (good.type == GoodType.payToMonthly)
        {
            // A giftName containing both markers extends both cards.
            if (good.giftName.Contains("钻石"))
            {
                // An expired card restarts at now plus 29 days; a card that is still active gains
                // 30 days on top of its expiry. For example, expiry 1,000,000 with now 900,000
                // gives 1,000,000 + 2,592,000 = 3,592,000.
                GameData.userInfo.monthlyCardExpirationGem = (GameData.userInfo.monthlyCardExpirationGem < GameData.GetCurrentTimeStamp())
                    ? (GameData.GetCurrentTimeStamp() + 29 * 24 * 3600) : (GameData.userInfo.monthlyCardExpirationGem + 30 * 24 * 3600);
            }
            if (good.giftName.Contains("资源"))
            {
                GameData.userInfo.monthlyCardExpirationRes = (GameData.userInfo.monthlyCardExpirationRes < GameData.GetCurrentTimeStamp())
                    ? (GameData.GetCurrentTimeStamp() + 29 * 24 * 3600) : (GameData.userInfo.monthlyCardExpirationRes + 30 * 24 * 3600);
            }
        }
        else
        {
            // The first purchase of a given rmbId credits doubleGem; later purchases credit gem.
            if (firstBuy)
            {
                GameData.userInfo.gem += pointMallInfo.doubleGem;
            }
            else
            {
                GameData.userInfo.gem += pointMallInfo.gem;
            }
        }
        if (firstBuy)
        {
            GameData.userRecord.listGemMallIds.Add(good.rmbId);
        }
    }

    void Start()
    {
        // 初始化UI返回事件
        btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);

        // These debug controls are removed as soon as the screen starts.
        Destroy(buttonPay.gameObject);
        Destroy(inputFieldProduct.gameObject);
        Destroy(inputFieldPoint.gameObject);

        Data.UpdateDailyData();

        // An endTime of -1 means no time limit. An empty cache, or any good whose end has passed,
        // refetches both lists. Otherwise only the paid list is fetched, and checkCount is bumped
        // so its one reply reaches 2.
        if (GameData.listMallGood.Count == 0 ||
            GameData.listMallGood.Exists(i => i.endTime < GameData.GetCurrentTimeStamp() && i.endTime != -1))
        {
            RequestList(true, true);
        }
        else
        {
            checkCount++;
            RequestList(true, false);
        }
    }

    private void RequestList(bool Rmb, bool Gem)
    {
        if (Rmb)
        {
            NDebug.Log("更新Rmb物品");
            // Cached paid-gem and monthly-card goods are dropped before ServerInfo fetches the
            // product list. CheckAndCreateGood and OnIAPValidateComplete are passed in as its
            // callbacks.
            GameData.listMallGood.RemoveAll(i => i.type == GoodType.payToGem || i.type == GoodType.payToMonthly);
            ServerInfo.Instance.RequestProductList(CheckAndCreateGood, OnIAPValidateComplete);
        }
        if (Gem)
        {
            // The lambda ignores its context and just funnels this reply into the same counter.
            MallGoodResController.Instance.RefreshMallGood(() => { CheckAndCreateGood(); });
        }
    }

    private void CheckAndCreateGood()
    {
        checkCount++;
        // The first of two replies only prints a waiting message. Any call with the count at 2 or
        // more closes the console and runs CreateGood again.
        if (checkCount >= 2)
        {
            ConnectionController.CloseConsole();
            CreateGood();

            // isGetMallList makes sure the validation timeout is scheduled only once per screen.
            if (!isGetMallList)
            {
                // validate item timeout
                isGetMallList = true;
                WaitingForValidate();
            }

        }
        else
        {
            ConnectionController.print(Data.GetLang(71017));
        }
    }

    private void WaitingForValidate()
    {
        ConnectionController.print(Data.GetLang(71018));
        // If validation still hasn't finished after the delay, the console is closed anyway so the
        // screen is not left blocked.
        CommonController.Invoke(() =>
        {
            if (isGetMallList && !isIAPValidate)
                ConnectionController.CloseConsole();
        }, 10, this);
    }

    private void OnIAPValidateComplete()
    {
        isIAPValidate = true;
        // The true argument includes inactive rows, so paid goods redraw even when the gem panel
        // is hidden.
        foreach (MallGoodController item in goGem.GetComponentsInChildren<MallGoodController>(true))
        {
            if (item.good != null)
                item.Init(item.good);
        }
        ConnectionController.CloseConsole();
    }

    private bool isGetMallList;
    private bool isIAPValidate;

    /// <summary>
    /// Only active BP rows under goPoint are destroyed, because no includeInactive flag is passed.
    /// Item goods that share goPoint are kept. New BP rows are then created from the cache.
    /// </summary>
    public void InitBPGoods()
    {
        // init bpList
        foreach (MallGoodController childView in goPoint.GetComponentsInChildren<MallGoodController>())
        {
            if (childView.good.type == GoodType.gemToBp)
                Destroy(childView.gameObject);
        }

        foreach (MallGood good in GameData.listMallGood
            .FindAll(mg => mg.type == GoodType.gemToBp))
        {
            GameObject goNewItem = GameObject.Instantiate(
                ResManager.GetObjectByPath("UGUIPrefabs/UI/MallGoodItem") as GameObject
            );
            MallGoodController controller = goNewItem.GetComponent<MallGoodController>();
            controller.Init(good);
        }
    }

    public void InitConstructionGoods()
    {
        // Every row under goInf is cleared before MallGood.InitConstructionGoodsData prepares the
        // construction goods. MallGoodController calls this method again after a construction
        // purchase.
        foreach (MallGoodController childView in goInf.GetComponentsInChildren<MallGoodController>())
        {
            Destroy(childView.gameObject);
        }

        MallGood.InitConstructionGoodsData();

        foreach (MallGood good in GameData.listMallGood
            .FindAll(mg => mg.type == GoodType.gemToConstruction))
        {
            GameObject goNewItem = Instantiate(
                ResManager.GetObjectByPath("UGUIPrefabs/UI/MallGoodItem") as GameObject
            );
            MallGoodController controller = goNewItem.GetComponent<MallGoodController>();

            // Each ConstructionType picks its icon code and language description. A good with an
            // unmatched consType gets a row that is never initialised or parented.
            switch (good.consType)
            {
                case MallGood.ConstructionType.maxGun:
                    controller.Init(good, "Construction_Beds", Data.GetLang(71000));
                    break;
                case MallGood.ConstructionType.maxBuildSlot:
                    controller.Init(good, "Construction_Develop", Data.GetLang(71001));
                    break;
                case MallGood.ConstructionType.maxFixSlot:
                    controller.Init(good, "Construction_Reinforce", Data.GetLang(71002));
                    break;
                case MallGood.ConstructionType.maxTeam:
                    controller.Init(good, "Construction_Echelon", Data.GetLang(71003));
                    break;
                case MallGood.ConstructionType.maxEquipBuildSlot:
                    controller.Init(good, "Construction_Equip_Develop", Data.GetLang(71004));
                    break;
                case MallGood.ConstructionType.maxDorm:
                    controller.Init(good, "Construction_Dormitory", Data.GetLang(71005));
                    break;
                case MallGood.ConstructionType.maxEquip:
                    controller.Init(good, "Construction_EquipmentBeds", Data.GetLang(71006));
                    break;
                default:
                    break;
            }
        }

        // MonoBehaviour.Invoke looks the method up by name after 0.1 s, so renaming RefreshUI
        // breaks this call.
        Invoke("RefreshUI", 0.1f);
    }

    private enum ConsGoodType
    {
        team
    }

    private void RefreshUI()
    {
        transform.GetComponent<Canvas>().planeDistance++;
    }

    public static bool isFirstOpened
    {
        get
        {
            // Only the day of year is stored, so the same date in another year also reads as
            // already opened.
            if (!PlayerPrefs.HasKey("MallTipTime"))
            {
                return true;
            }
            else if (PlayerPrefs.GetInt("MallTipTime") - DateTime.Now.DayOfYear == 0)
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        set
        {
            PlayerPrefs.SetInt("MallTipTime", DateTime.Now.DayOfYear);
        }
    }

    private void SwitchMainPanel(GameObject go)
    {
        // All six panels are hidden first, so exactly one is visible afterwards, and the scroll
        // view is pointed at its RectTransform.
        goPackage.SetActive(false);
        goGem.SetActive(false);
        goResource.SetActive(false);
        goContract.SetActive(false);
        goInf.SetActive(false);
        goPoint.SetActive(false);

        go.SetActive(true);
        scrollRect.content = go.GetComponent<RectTransform>();
    }

    #region UI Elements
    public GameObject[] goSmallHeart;

    public Button buttonPay;
    public InputField inputFieldProduct;
    public InputField inputFieldPoint;

    public MallPaymentSelectionController paymentSelection;
    #endregion UI Elements

    public int moneyExp;

    private void ChangeLeftButtonImage(string typeid)
    {
        // FindChild returns null for an unknown name, and the GetComponent call then throws.
        LeftButtonToggleGroup.transform.FindChild(typeid).GetComponent<ExToggle>()
            .UpdateGroupAppearance();
    }
}
