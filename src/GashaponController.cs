/*
 * Runs a timed prize-draw screen. Activity and prize data comes from GameData, or from a server
 * request when that list is empty. One selector button is built per activity, and a poster slides
 * between activities when a button, an arrow or a drag is used. Draws and both kinds of exchange
 * are sent to the server, and their handlers adjust the local coin balances and add the won items
 * to GameData through GetReward. Most methods share gashaTypeIdx and gashaMinLimitIdx, which
 * together index listGashaInfo and enumBtnTrans. They also share clickAble, which locks input
 * while a poster switch animates, and a timer closes the screen when the earliest activity ends.
 */
using DG.Tweening;
using LitJson;
using static LanguageConfig;
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.Events;
using UnityEngine.UI;

public class GashaponController : _tBaseUIInstanceDynamic<GashaponController>
{
    private const string DOWNLOAD_URL = "http://cdn.example/activity/";

    private const string TIME_REMAIN_FORMAT = "剩余{0}天{1}小时";

    public GameObject furniturePerformanceObj;

    /// <summary>
    /// Lowest activity type. Subtracting it from gashaTypeIdx gives the list index, so types are
    /// treated as consecutive values starting here, in listGashaInfo order. It starts at 100 and
    /// StartDateTimeDown lowers it to the smallest type found.
    /// </summary>
    private int gashaMinLimitIdx = 100;

    /// <summary>
    /// Type value (not list index) of the selected activity. It is also sent as "type" in draw and
    /// exchange requests.
    /// </summary>
    private int gashaTypeIdx = 1;

    /// <summary>
    /// Cleared when a poster switch starts and set again 0.5 s after the new poster begins sliding.
    /// While it is false, RefreshView and SwitchPoster ignore input.
    /// </summary>
    private bool clickAble = true;

    /// <summary>
    /// Selector button transforms in listGashaInfo order, so entry gashaTypeIdx - gashaMinLimitIdx
    /// belongs to the selected activity.
    /// </summary>
    private List<Transform> enumBtnTrans = new List<Transform>();

    public static Dictionary<string, Sprite> dicPoster = new Dictionary<string, Sprite>();

    private Gasha currentSelectGasha;

    /// <summary>
    /// Previously highlighted selector, greyed and stripped of its shadows on the next switch.
    /// </summary>
    private Transform lastBtnTran;

    /// <summary>
    /// Cached by the savePath getter on first use.
    /// </summary>
    private static string _savePath;

    /// <summary>
    /// Kept between the click, the server reply and ClosePerformance, which all branch on 1 versus
    /// 10.
    /// </summary>
    private int drawCount;

    /// <summary>
    /// Maps the user-side item id to the prize id for the last draw reply. Keys and Values are read
    /// in matching order, so index i of each list forms one pair.
    /// </summary>
    private Dictionary<int, int> prizeIdDic;

    /// <summary>
    /// Set when an exchange is confirmed and read by the matching response handler, so only one
    /// exchange should be in flight at a time.
    /// </summary>
    private GashaPrize exchangePrize;

    /// <summary>
    /// Pending jump requested by OpenWithJumpType. It is -1 when there is none, and only 2 is acted
    /// on by JumpTo.
    /// </summary>
    private static int jumpType = -1;

    /// <summary>
    /// Static, so the black-card list is requested only once per process however often the screen
    /// is reopened.
    /// </summary>
    private static bool _sBlackCardInited;

    /// <summary>
    /// Each UI property below fetches its element through uiHolder.GetUIElement by hierarchy path
    /// on every access, and nothing is stored in this class.
    /// </summary>
    private ExButton closeBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<ExButton>("Top/CloseBtn");
        }
    }

    private Transform SelectionToggleGroup
    {
        get
        {
            return this.uiHolder.GetUIElement<Transform>("Top/TitleMask/SelectionToggleGroup");
        }
    }

    private Transform PosterRoot
    {
        get
        {
            return this.uiHolder.GetUIElement<Transform>("MainCotentRoot/PosterRoot");
        }
    }

    private Button buttonInfo
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("Top/ButtonInfo");
        }
    }

    private Button leftSwitchPrivewBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("MainCotentRoot/LeftSwitchPrivewBtn");
        }
    }

    private Button rightSwitchPrivewBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("MainCotentRoot/RightSwitchPrivewBtn");
        }
    }

    private Button prizePoolPrivewBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("MainCotentRoot/PrizePoolPrivewBtn");
        }
    }

    private Button prizeExchangeBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("Bottom/PrizeExchangeBtn");
        }
    }

    private Button skinExchangeBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("Bottom/SkinExchangeBtn");
        }
    }

    private Button prizeDrawOneBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("Bottom/PrizeDrawOneBtn");
        }
    }

    private Button prizeDrawTenBtn
    {
        get
        {
            return this.uiHolder.GetUIElement<Button>("Bottom/PrizeDrawTenBtn");
        }
    }

    private Text textTimeRemain
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("MainCotentRoot/TimeRoot/TimeBackground/TextTimeRemain");
        }
    }

    private Text textTimeRemain2
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Bottom/PrizeExchangeBtn/TextTimeRemain2");
        }
    }

    private Text exchangeMValueText
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Top/ExchangeMValueText");
        }
    }

    private Text purchaseCoinValueText
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Top/PurchaseCoinValueText");
        }
    }

    private Text exchangeCoinValueText
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Top/ExchangeCoinValueText");
        }
    }

    private Text Prize_1_Text
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Bottom/PrizeDrawOneBtn/Prize_1_Text");
        }
    }

    private Text Prize_10_Text
    {
        get
        {
            return this.uiHolder.GetUIElement<Text>("Bottom/PrizeDrawTenBtn/Prize_10_Text");
        }
    }

    private RectMask2D BottomLineMask
    {
        get
        {
            return this.uiHolder.GetUIElement<RectMask2D>("Top/BottomLine");
        }
    }

    private GameObject messageBox
    {
        get
        {
            return this.uiHolder.GetUIElement<GameObject>("MessageBox");
        }
    }

    private GameObject SelectionObj
    {
        get
        {
            return this.uiHolder.GetUIElement<GameObject>("Prefab/SelectionObj");
        }
    }

    /// <summary>
    /// Same path as PosterRoot: drag events on the poster area switch activities.
    /// </summary>
    private CommonDragController commonDragController
    {
        get
        {
            return this.uiHolder.GetUIElement<CommonDragController>("MainCotentRoot/PosterRoot");
        }
    }

    /// <summary>
    /// Built lazily as a file URL under Application.persistentDataPath with a GashaPoster
    /// subfolder.
    /// </summary>
    private static string savePath
    {
        get
        {
            if (GashaponController._savePath == null)
            {
                GashaponController._savePath = string.Format("file:///{0}/GashaPoster/", Application.persistentDataPath);
            }
            return GashaponController._savePath;
        }
    }

    private static string savePathDirect
    {
        get
        {
            return GashaponController.savePath.Remove(0, 8);
        }
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    /// <summary>
    /// Opens the screen and optionally jumps to the black-card prize list. InsatnatiePrefab runs
    /// first because it resets jumpType to -1. If the black-card list is already loaded, the jump
    /// happens at once. Otherwise the type is stored and RequestBlackCardListHandle performs the
    /// jump when that request returns.
    /// </summary>
    public static void OpenWithJumpType(string prefabName, int _jumpType)
    {
        GashaponController.InsatnatiePrefab(prefabName);
        if (GashaponController._sBlackCardInited)
        {
            _tBaseUIInstance<GashaponController>.Instance.OnClickSkinExchangeReward();
        }
        else
        {
            GashaponController.jumpType = _jumpType;
        }
    }

    public static void InsatnatiePrefab(string prefabName)
    {
        GashaponController.jumpType = -1;
        _tBaseUIInstanceDynamic<GashaponController>.Open(prefabName, null);
    }

    /// <summary>
    /// Hides the dorm UI before building anything; CloseWindow reverses this with Combine(false).
    /// </summary>
    private void Start()
    {
        this.Combine(true);
        this.InitBtnEvent();
        this.InitGashaData();
    }

    private void JumpTo()
    {
        // Only the value 2 (skin exchange) does anything; any other value is ignored.
        int gpJumpType = GashaponController.jumpType;
        if (gpJumpType == 2)
        {
            this.OnClickSkinExchangeReward();
            return;
        }
    }

    /// <summary>
    /// Uses cached activity data when present and otherwise requests it, with
    /// RequestGashaDataHandle building the view. The black-card list is requested separately, at
    /// most once per process.
    /// </summary>
    private void InitGashaData()
    {
        if (GameData.listGashaInfo == null || GameData.listGashaInfo.Count == 0)
        {
            ConnectionController.CreateConnection(RequestUrls.GetGashaInfo, Data.GetLang(ELANS_TYPE_CONNECTION.获取采购信息_34), new ConnectionController.WWWResultHandler(this.RequestGashaDataHandle), null, false);
        }
        else
        {
            // If any cached activity has already ended, TimeEnd clears the data and closes the
            // screen. The return also skips the black-card request below.
            int i = 0;
            int count = GameData.listGashaInfo.Count;
            while (i < count)
            {
                if (GameData.listGashaInfo[i].endTime - (int)GameData.GetCurrentTimeStamp() <= 0)
                {
                    this.TimeEnd();
                    return;
                }
                i++;
            }
            this.InitView();
        }
        if (Data.IsBlackCardOpen() && !GashaponController._sBlackCardInited)
        {
            ConnectionController.CreateConnection<RequestBlackCardList>(new RequestBlackCardList(), new Action<RequestBlackCardList>(this.RequestBlackCardListHandle));
        }
    }

    /// <summary>
    /// Appends the parsed activities and prizes to GameData. BindToGasha runs on each prize before
    /// it is stored. Stale poster files are then deleted against the new activity list, and the
    /// view is built.
    /// </summary>
    private void RequestGashaDataHandle(WWW www)
    {
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        Debug.Log(jsonData.ToJson());
        if (jsonData.Keys.Contains("activity_list"))
        {
            JsonData activity_list = jsonData["activity_list"];
            for (int i = 0; i < activity_list.Count; i++)
            {
                Gasha item = new Gasha(activity_list[i]);
                GameData.listGashaInfo.Add(item);
            }
        }
        if (jsonData.Keys.Contains("reward_list"))
        {
            JsonData reward_list = jsonData["reward_list"];
            for (int j = 0; j < reward_list.Count; j++)
            {
                GashaPrize gashaPrize = new GashaPrize(reward_list[j]);
                gashaPrize.BindToGasha();
                GameData.listGashaPrizeInfo.Add(gashaPrize);
            }
        }
        this.DeleteOldGashaponPics();
        this.InitView();
    }

    /// <summary>
    /// Marks the list as loaded so later OpenWithJumpType calls can jump directly, and performs any
    /// jump that was waiting for this reply.
    /// </summary>
    private void RequestBlackCardListHandle(RequestBlackCardList cmd)
    {
        GashaponController._sBlackCardInited = true;
        if (GashaponController.jumpType >= 0)
        {
            this.JumpTo();
        }
    }

    /// <summary>
    /// Shows or hides the dorm UI opposite to this screen: open = true hides it.
    /// </summary>
    private void Combine(bool open)
    {
        _tBaseUIInstance<DormUIController>.Instance.gameObject.SetActive(!open);
    }

    private void InitBtnEvent()
    {
        this.closeBtn.AddOnClickBack(new UnityAction(this.CloseWindow), AudioUI.UI_cancel);
        this.leftSwitchPrivewBtn.onClick.AddListener(delegate
        {
            this.SwitchPoster(-1f, false, 0);
        });
        this.rightSwitchPrivewBtn.onClick.AddListener(delegate
        {
            this.SwitchPoster(1f, false, 0);
        });
        this.buttonInfo.onClick.AddListener(delegate
        {
            CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.每一次抽限定卡池都会获_12), null, Data.GetLang(ELANS_TYPE_GASHAPON.规则说明_13), 0f, 0, true, "InfoMessageBox");
        });
        // Passes a 1-based pool number. With gashaMinLimitIdx 1 and type 2 selected, this is 2 - 1
        // + 1 = 2.
        this.prizePoolPrivewBtn.onClick.AddListener(delegate
        {
            this.OpenPrizePool(this.gashaTypeIdx - this.gashaMinLimitIdx + 1);
        });
        // Dragging is routed to the PointerEventData overload, which turns the drag direction into
        // a step of ±1.
        this.commonDragController.AddDragEvent(new Action<PointerEventData>(this.SwitchPoster));
        this.skinExchangeBtn.onClick.AddListener(delegate
        {
            this.OnClickSkinExchangeReward();
        });
        this.prizeExchangeBtn.onClick.AddListener(delegate
        {
            this.OnClickExchangeReward();
        });
        this.prizeDrawOneBtn.onClick.AddListener(delegate
        {
            this.OnClickDrawReward(1);
        });
        this.prizeDrawTenBtn.onClick.AddListener(delegate
        {
            this.OnClickDrawReward(10);
        });
    }

    /// <summary>
    /// Finds the smallest remaining time across all activities and schedules TimeEnd for then. For
    /// example, with 3600 s and 7200 s remaining it fires after 3600 s. The same pass lowers
    /// gashaMinLimitIdx to the smallest type, which InitView needs before it calls RefreshView.
    /// </summary>
    private void StartDateTimeDown()
    {
        // int.MaxValue as the starting minimum, so the first activity always replaces it.
        int num = 2147483647;
        int i = 0;
        int count = GameData.listGashaInfo.Count;
        while (i < count)
        {
            num = ((GameData.listGashaInfo[i].endTime - (int)GameData.GetCurrentTimeStamp() <= num) ? (GameData.listGashaInfo[i].endTime - (int)GameData.GetCurrentTimeStamp()) : num);
            this.gashaMinLimitIdx = ((this.gashaMinLimitIdx <= GameData.listGashaInfo[i].type) ? this.gashaMinLimitIdx : GameData.listGashaInfo[i].type);
            i++;
        }
        CommonController.Invoke(delegate
        {
            this.TimeEnd();
            // Cancels every other pending invoke owned by this controller, such as text swaps and
            // the clickAble unlock, as the screen is closing.
            CommonController.CancelInvoke(this, null);
        }, (float)num, this, false);
    }

    /// <summary>
    /// Clears both GameData lists so the next opening requests fresh data. Leftover exchange coins
    /// become purchase coins at the Coin_Convert_propotion rate: with 5 exchange coins and a rate
    /// of 10, purchaseCoin rises by 50 and exchangeCoin drops to 0. Confirming the message closes
    /// the window.
    /// </summary>
    private void TimeEnd()
    {
        GameData.listGashaInfo.Clear();
        GameData.listGashaPrizeInfo.Clear();
        string message = string.Empty;
        message = "该活动已结束!";
        GameData.userInfo.purchaseCoin += GameData.userInfo.exchangeCoin * Data.GetInt("Coin_Convert_propotion");
        GameData.userInfo.exchangeCoin = 0;
        CommonController.MessageBox(message, new UnityAction(this.CloseWindow), null, 0f, 0, false, "MessageBox");
    }

    private void RefreshTitle()
    {
        this.purchaseCoinValueText.text = GameData.userInfo.purchaseCoin.ToString();
        this.exchangeCoinValueText.text = GameData.userInfo.exchangeCoin.ToString();
        this.exchangeMValueText.text = GameData.userInfo.blackCardExchange.ToString();
    }

    /// <summary>
    /// Rebuilds the activity selector from GameData.listGashaInfo and then selects the activity
    /// that is last in the list.
    /// </summary>
    private void InitView()
    {
        if (GameData.listGashaInfo.Count == 0)
        {
            CommonController.MessageBox("该活动已结束!", new UnityAction(this.CloseWindow), null, 0f, 0, false, "MessageBox");
            return;
        }
        // Must run before RefreshView so that gashaMinLimitIdx holds the smallest type when list
        // indexes are computed.
        this.StartDateTimeDown();
        this.RefreshTitle();
        // Object.Destroy is deferred to the end of the frame, so childCount stays the same while
        // this loop runs.
        for (int i = 0; i < this.SelectionToggleGroup.transform.childCount; i++)
        {
            GameObject gameObject = this.SelectionToggleGroup.transform.GetChild(i).gameObject;
            global::UnityEngine.Object.Destroy(gameObject);
        }
        this.SelectionToggleGroup.GetComponent<CommonToggleGroupController>().listToggle.Clear();
        this.enumBtnTrans.Clear();
        using (List<Gasha>.Enumerator enumerator = GameData.listGashaInfo.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                Gasha gasha = enumerator.Current;
                GameObject gameObject2 = global::UnityEngine.Object.Instantiate<GameObject>(this.SelectionObj);
                gameObject2.SetActive(true);
                gameObject2.transform.FindChild("Desc").GetComponent<Text>().text = gasha.name;
                // Copied into a local so each button's delegate keeps its own activity's type.
                int gashaTypeInt = gasha.type;
                gameObject2.transform.FindChild("SelectionBtn").GetComponent<Button>().onClick.AddListener(delegate
                {
                    this.RefreshView(gashaTypeInt);
                });
                gameObject2.transform.SetParent(this.SelectionToggleGroup);
                // Each new button goes first, so the visual order is the reverse of listGashaInfo,
                // while enumBtnTrans keeps list order.
                gameObject2.transform.SetAsFirstSibling();
                gameObject2.transform.localRotation = Quaternion.identity;
                gameObject2.transform.localPosition = Vector3.zero;
                gameObject2.transform.localScale = Vector3.one;
                this.enumBtnTrans.Add(gameObject2.transform);
                ExToggle component = gameObject2.transform.FindChild("SelectionBtn").GetComponent<ExToggle>();
                component.toggleGroup = this.SelectionToggleGroup.GetComponent<CommonToggleGroupController>();
                this.SelectionToggleGroup.GetComponent<CommonToggleGroupController>().listToggle.Add(component);
            }
        }
        // With a single activity, an empty RectTransform child is inserted first so the group
        // holds two children.
        if (GameData.listGashaInfo.Count == 1)
        {
            GameObject gameObject3 = new GameObject();
            gameObject3.AddComponent<RectTransform>();
            gameObject3.transform.SetParent(this.SelectionToggleGroup);
            gameObject3.transform.localScale = Vector3.one;
            gameObject3.transform.SetAsFirstSibling();
        }
        // Set to -1 so RefreshView's "same type" check never matches here. Since any real type is
        // greater than -1, the first poster slides with xValue -1.
        this.gashaTypeIdx = -1;
        // This indexes Count - 1. An empty listGashaInfo, for example after a reply with no
        // activity_list, is handled at the start of InitView.
        this.RefreshView(GameData.listGashaInfo[GameData.listGashaInfo.Count - 1].type);
        // Greys every selector except the chosen one; SwitchPoster has already set the chosen one
        // to white.
        for (int j = 0; j < this.enumBtnTrans.Count; j++)
        {
            if (j != this.gashaTypeIdx - this.gashaMinLimitIdx)
            {
                Transform transform = this.enumBtnTrans[j];
                transform.FindChild("SelectionBtn").GetComponent<Image>().color = Color.gray;
            }
        }
    }

    /// <summary>
    /// Switches to the given activity type. Input is ignored while an animation runs or when that
    /// type is already selected. A higher type slides the poster with -1 and a lower type with +1.
    /// </summary>
    private void RefreshView(int typeIdx)
    {
        if (!this.clickAble)
        {
            return;
        }
        if (this.gashaTypeIdx == typeIdx)
        {
            return;
        }
        this.SwitchPoster((float)((typeIdx > this.gashaTypeIdx) ? -1 : 1), true, typeIdx);
    }

    private void SwitchPoster(PointerEventData Value)
    {
        // A drag to the right (positive delta) steps back one activity; a leftward or zero drag
        // steps forward.
        float xValue = (Value.delta.x > 0f) ? -1f : 1f;
        this.SwitchPoster(xValue, false, 0);
    }

    /// <summary>
    /// Selects either a given type (selected = true) or the neighbour at gashaTypeIdx + xValue,
    /// wrapping at both ends. With gashaMinLimitIdx 1 and three activities, stepping +1 from 3
    /// gives 4, which wraps to 1, and stepping -1 from 1 gives 0, which wraps to 3. It then updates
    /// prices, selector highlights and shadows, and slides the poster.
    /// </summary>
    private void SwitchPoster(float xValue, bool selected, int typeIndx)
    {
        if (!this.clickAble)
        {
            return;
        }
        if (selected)
        {
            this.gashaTypeIdx = typeIndx;
        }
        else
        {
            int num = this.gashaTypeIdx + (int)xValue;
            if (num < this.gashaMinLimitIdx)
            {
                this.gashaTypeIdx = GameData.listGashaInfo.Count - 1 + this.gashaMinLimitIdx;
            }
            else if (num > GameData.listGashaInfo.Count - 1 + this.gashaMinLimitIdx)
            {
                this.gashaTypeIdx = this.gashaMinLimitIdx;
            }
            else
            {
                this.gashaTypeIdx = num;
            }
        }
        // Locked until 0.5 s after the sprite callback, matching the 0.5 s slide tweens.
        this.clickAble = false;
        NDebug.Log("gashaTypeIdx == " + this.gashaTypeIdx, string.Empty);
        this.Prize_1_Text.text = GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_1.ToString();
        this.Prize_10_Text.text = GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_10.ToString();
        if (this.lastBtnTran != null)
        {
            this.lastBtnTran.FindChild("LeftShadow").GetComponent<Image>().enabled = false;
            this.lastBtnTran.FindChild("RightShadow").GetComponent<Image>().enabled = false;
            this.lastBtnTran.FindChild("SelectionBtn").GetComponent<Image>().color = Color.gray;
        }
        // Compares against the type value 1, not a list index.
        this.prizeExchangeBtn.gameObject.SetActive(this.gashaTypeIdx != 1);
        this.textTimeRemain.transform.parent.gameObject.SetActive(this.gashaTypeIdx != 1);
        Transform transform = this.enumBtnTrans[this.gashaTypeIdx - this.gashaMinLimitIdx];
        transform.FindChild("SelectionBtn").GetComponent<ExToggle>().UpdateGroupAppearance();
        // RightShadow is hidden on the first type and LeftShadow on the last type, so the end
        // selectors show a shadow only on their inner side.
        transform.FindChild("RightShadow").GetComponent<Image>().enabled = ((this.gashaTypeIdx == this.gashaMinLimitIdx) ? false : true);
        transform.FindChild("LeftShadow").GetComponent<Image>().enabled = ((this.gashaTypeIdx == GameData.listGashaInfo.Count - 1 + this.gashaMinLimitIdx) ? false : true);
        transform.FindChild("SelectionBtn").GetComponent<Image>().color = Color.white;
        this.BottomLineMask.enabled = (this.gashaTypeIdx != this.gashaMinLimitIdx);
        // Raising the selector to the top is scheduled through CommonController.Invoke with zero
        // delay rather than done immediately.
        CommonController.Invoke(delegate
        {
            transform.SetAsLastSibling();
        }, 0f, this, false);
        this.lastBtnTran = transform;
        this.currentSelectGasha = GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx];
        // PosterRoot needs two children. Child 1 receives the new sprite, starts 1820 units off to
        // the side given by xValue and slides to 0, while child 0 slides out the opposite way.
        // Child 1 then becomes child 0, so the outgoing poster is reused as the incoming one next
        // time. If no sprite comes back, the reused image keeps its old sprite.
        CommonPictureFileController.instance.GetSprite("activity/" + this.currentSelectGasha.banner, delegate(Sprite sp)
        {
            if (sp != null)
            {
                Image component = this.PosterRoot.GetChild(1).GetComponent<Image>();
                component.sprite = sp;
            }
            this.PosterRoot.GetChild(1).localPosition = new Vector3(1820f * xValue, 0f, 0f);
            this.PosterRoot.GetChild(1).GetComponent<RectTransform>().DOLocalMoveX(0f, 0.5f, false).SetEase(Ease.OutQuad).Play<Tweener>();
            this.PosterRoot.GetChild(0).GetComponent<RectTransform>().DOLocalMoveX(-1820f * xValue, 0.5f, false).SetEase(Ease.OutQuad).Play<Tweener>();
            this.PosterRoot.GetChild(1).SetAsFirstSibling();
            // Converts remaining seconds to days and hours with days capped at 99. For example,
            // 200000 s is 55 hours, shown as 2 days and 7 hours. From 99 days (2376 hours) up,
            // both values show 99.
            int max = this.currentSelectGasha.endTime - (int)GameData.GetCurrentTimeStamp();
            int num2 = max / 3600;
            int num3 = Mathf.Clamp(num2 / 24, 0, 99);
            int num4 = (num3 == 99) ? 99 : (num2 % 24);
            string strTimeRemain = string.Format(Data.GetLang(ELANS_TYPE_COMMON.剩余_119) + "{0}" + Data.GetLang(ELANS_TYPE_COMMON.天_122) + "{1}" + Data.GetLang(ELANS_TYPE_COMMON.小时_121), num3, num4);
            // The text fades out over 0.2 s, is replaced at 0.2 s, then fades back in over 0.2 s.
            this.textTimeRemain.DOFade(0f, 0.2f).Play<Tweener>();
            this.textTimeRemain.DOFade(1f, 0.2f).SetDelay(0.2f).Play<Tweener>();
            CommonController.Invoke(delegate
            {
                this.textTimeRemain.text = strTimeRemain;
                this.textTimeRemain2.text = strTimeRemain;
            }, 0.2f, this, false);
            CommonController.Invoke(delegate
            {
                this.clickAble = true;
            }, 0.5f, this, false);
        });
    }

    /// <summary>
    /// Checks storage space and the purchase coin balance, then sends the draw request. drawCount
    /// is kept in a field for the reply handler and ClosePerformance.
    /// </summary>
    private void OnClickDrawReward(int _drawCount)
    {
        this.drawCount = _drawCount;
        NDebug.Log("当前家具数目" + GameData.listFurniture.Count, string.Empty);
        // A ten-draw is checked as needing 11 free furniture slots. With 290 furniture and a limit
        // of 300, 290 + 11 = 301 blocks it.
        if (GameData.listFurniture.Count + ((this.drawCount == 1) ? 1 : 11) > Data.GetInt("storage_limit"))
        {
            CommonController.MessageBox(string.Concat(new object[]
            {
                Data.GetLang(70000),
                GameData.listFurniture.Count,
                "/",
                Data.GetInt("storage_limit"),
                Data.GetLang(70001)
            }));
            return;
        }
        // Counts other than 1 or 10 skip the coin check with flag still true.
        bool flag = true;
        if (this.drawCount == 1)
        {
            flag = (GameData.userInfo.purchaseCoin >= GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_1);
        }
        else if (this.drawCount == 10)
        {
            flag = (GameData.userInfo.purchaseCoin >= GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_10);
        }
        // When coins are short, a confirm box offers a one-click purchase. Its success callback
        // only refreshes the balances and shows a message, and the draw has to be clicked again.
        if (!flag)
        {
            OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(GoodType.gemToItem, 41, 1, 10, 100);
            CommonController.ConfirmBox(Data.GetLang(ELANS_TYPE_GASHAPON.采购币不足无法完成采购_14), delegate
            {
                this.RefreshTitle();
                CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.购买成功_15));
            }, oneClickBuyPackage, null);
            return;
        }
        // Request body: {"type": selected activity type, "draw_type": 1 or 10}.
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(stringBuilder);
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("type");
        jsonWriter.Write(this.gashaTypeIdx);
        jsonWriter.WritePropertyName("draw_type");
        jsonWriter.Write(this.drawCount);
        jsonWriter.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.DrawGashaPrize, Data.GetLang(ELANS_TYPE_DORM.采购_2), stringBuilder, new ConnectionController.WWWResultHandler(this.RequestDrawRewardHandle), null, false);
    }

    /// <summary>
    /// Reuses an existing prize-list window or opens a new one, and then initialises it with the
    /// normal prize list.
    /// </summary>
    private void OnClickExchangeReward()
    {
        if (CommonWindowController<CommonPrizeListController>.isExist)
        {
            CommonWindowController<CommonPrizeListController>.Instance.Show();
        }
        else
        {
            CommonWindowController<CommonPrizeListController>.Open("CommonPrizeListController");
        }
        CommonWindowController<CommonPrizeListController>.Instance.Init(0, EPrizeListType.Prize, EPrizeItemType.All);
    }

    /// <summary>
    /// Same as OnClickExchangeReward but with the black-card list, and only when black-card support
    /// is enabled.
    /// </summary>
    private void OnClickSkinExchangeReward()
    {
        if (!Data.IsBlackCardOpen())
        {
            CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.该功能在之后的版本开放_16));
            return;
        }
        if (CommonWindowController<CommonPrizeListController>.isExist)
        {
            CommonWindowController<CommonPrizeListController>.Instance.Show();
        }
        else
        {
            CommonWindowController<CommonPrizeListController>.Open("CommonPrizeListController");
        }
        CommonWindowController<CommonPrizeListController>.Instance.Init(0, EPrizeListType.BalckCard, EPrizeItemType.All);
    }

    /// <summary>
    /// Deducts the draw price from the local balance once the reply arrives. The reply is then
    /// parsed as an array of won prizes, paired with user-side ids in prizeIdDic, and both are
    /// handed to GetReward and the reveal animation.
    /// </summary>
    private void RequestDrawRewardHandle(WWW www)
    {
        if (this.drawCount == 1)
        {
            GameData.userInfo.purchaseCoin -= GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_1;
        }
        else if (this.drawCount == 10)
        {
            GameData.userInfo.purchaseCoin -= GameData.listGashaInfo[this.gashaTypeIdx - this.gashaMinLimitIdx].price_10;
        }
        this.RefreshTitle();
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        this.prizeIdDic = new Dictionary<int, int>();
        int i = 0;
        int count = jsonData.Count;
        while (i < count)
        {
            int num = 0;
            int key = 0;
            // An entry without "id" is recorded with prize id 0, which GetReward finds no prize
            // for and skips.
            if (jsonData[i].Contains("id"))
            {
                num = jsonData[i]["id"].Int;
            }
            if (jsonData[i].Contains("dorm_with_user_id"))
            {
                key = jsonData[i]["dorm_with_user_id"].Int;
                // Dictionary.Add throws if the same dorm_with_user_id appears twice in one reply.
                this.prizeIdDic.Add(key, num);
            }
            else
            {
                // Entries without a user-side id get a key that is not already used: 0 first,
                // otherwise a random value from 0 to 999 until a free one is found.
                while (this.prizeIdDic.ContainsKey(key))
                {
                    key = UnityEngine.Random.Range(0, 1000);
                }
                this.prizeIdDic.Add(key, num);
            }
            i++;
        }
        this.GetReward(new List<int>(this.prizeIdDic.Values), new List<int>(this.prizeIdDic.Keys));
        GameObject gameObject = global::UnityEngine.Object.Instantiate<GameObject>(this.furniturePerformanceObj);
        // The reveal animation calls ClosePerformance when it finishes.
        gameObject.GetComponent<FurniturePerformanceController>().Show(new Action(this.ClosePerformance), new List<int>(this.prizeIdDic.Values));
    }

    /// <summary>
    /// Shows the reward summary for the same prize ids and then destroys the animation object. In
    /// the summary's callback, drawing from type 2 grants exchange coins: 1 for a single draw and
    /// 11 for a ten-draw.
    /// </summary>
    private void ClosePerformance()
    {
        GashaponRewardController.Instance.Show(new List<int>(this.prizeIdDic.Values), delegate
        {
            if (this.gashaTypeIdx == 2)
            {
                int num = 0;
                if (this.drawCount == 1)
                {
                    num = 1;
                }
                else if (this.drawCount == 10)
                {
                    num = 11;
                }
                GameData.userInfo.exchangeCoin += num;
                this.messageBox.SetActive(true);
                this.messageBox.transform.FindChild("CoinCountValue").GetComponent<Text>().text = Data.GetLang(70004) + "x" + num;
                // A listener is added every time this branch runs; each added one only hides the
                // box.
                this.messageBox.transform.FindChild("Button").GetComponent<Button>().onClick.AddListener(delegate
                {
                    this.messageBox.SetActive(false);
                });
                this.RefreshTitle();
            }
        });
        Utility.Destroy(FurniturePerformanceController.Instance.gameObject);
    }

    private void OpenPrizePool(int poolIdx)
    {
        CommonWindowController<GashaponRewardPoolController>.Open("GashaponRewardPool");
        CommonWindowController<GashaponRewardPoolController>.Instance.Init(poolIdx);
    }

    /// <summary>
    /// Deletes cached poster files that no current activity uses. A file is kept only when the path
    /// string returned by Directory.GetFiles equals some activity's banner value. Nothing happens
    /// if the folder does not exist.
    /// </summary>
    public void DeleteOldGashaponPics()
    {
        if (!Directory.Exists(GashaponController.savePathDirect))
        {
            return;
        }
        List<string> list = new List<string>(Directory.GetFiles(GashaponController.savePathDirect));
        int i = 0;
        int count = GameData.listGashaInfo.Count;
        while (i < count)
        {
            // RemoveAll runs at once, so the lambda reads i while it still holds this iteration's
            // value.
            list.RemoveAll((string x) => x.Equals(GameData.listGashaInfo[i].banner));
            i++;
        }
        using (List<string>.Enumerator enumerator = list.GetEnumerator())
        {
            while (enumerator.MoveNext())
            {
                string path = enumerator.Current;
                File.Delete(path);
            }
        }
    }

    /// <summary>
    /// Cancels this controller's pending timers, including the activity-end timer, closes any open
    /// prize list, shows the dorm UI again and closes the screen.
    /// </summary>
    private void CloseWindow()
    {
        CommonController.CancelInvoke(this, null);
        if (CommonWindowController<CommonPrizeListController>.isExist)
        {
            CommonWindowController<CommonPrizeListController>.Instance.Close();
        }
        this.Combine(false);
        base.Close();
    }

    /// <summary>
    /// For prizes exchangeable with exchange coins. After the user confirms, storage space (one
    /// slot) and the coin balance are checked before the request is sent. exchangePrize is stored
    /// inside the confirm delegate, so the handler sees the prize that was actually confirmed.
    /// </summary>
    public void RequestExchange(GashaPrize gashaPrize)
    {
        if (!gashaPrize.isExchange)
        {
            return;
        }
        CommonController.ConfirmBox(string.Format(Data.GetLang(70005) + "{0}" + Data.GetLang(70006) + Data.GetLang(70004) + "</color>，\r\n" + Data.GetLang(70007), gashaPrize.exchangeCost), delegate
        {
            this.exchangePrize = gashaPrize;
            if (GameData.listFurniture.Count + 1 > Data.GetInt("storage_limit"))
            {
                CommonController.MessageBox(string.Concat(new object[]
                {
                    Data.GetLang(70000),
                    GameData.listFurniture.Count,
                    "/",
                    Data.GetInt("storage_limit"),
                    Data.GetLang(70001)
                }));
            }
            else if (GameData.userInfo.exchangeCoin < gashaPrize.exchangeCost)
            {
                CommonController.MessageBox(Data.GetLang(70025));
            }
            else
            {
                StringBuilder stringBuilder = new StringBuilder();
                JsonWriter jsonWriter = new JsonWriter(stringBuilder);
                jsonWriter.WriteObjectStart();
                jsonWriter.WritePropertyName("type");
                jsonWriter.Write(this.gashaTypeIdx);
                jsonWriter.WritePropertyName("id");
                jsonWriter.Write(gashaPrize.id);
                jsonWriter.WriteObjectEnd();
                ConnectionController.CreateConnection(RequestUrls.ExchangeGashaPrize, Data.GetLang(ELANS_TYPE_CONNECTION.采购兑换_35), stringBuilder, new ConnectionController.WWWResultHandler(this.RequestExchangeRewardHandle), null, false);
            }
        }, null, false);
    }

    /// <summary>
    /// For black-card prizes. The balance is checked before the confirm box, and the prize is
    /// stored and the request sent only after confirmation.
    /// </summary>
    public void RequestBlackCardExchange(GashaPrize gashaPrize)
    {
        if (!gashaPrize.isBlackCardExchange)
        {
            return;
        }
        if (GameData.userInfo.blackCardExchange < gashaPrize.blackCardExchangeCost)
        {
            CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.黑卡数量不足_17));
            return;
        }
        CommonController.ConfirmBox(string.Format(Data.GetLang(ELANS_TYPE_GASHAPON.兑换该物品后将扣除黑卡_18), gashaPrize.blackCardExchangeCost), delegate
        {
            this.exchangePrize = gashaPrize;
            ConnectionController.CreateConnection<RequestExchangeBlackCard>(new RequestExchangeBlackCard(gashaPrize), new Action<RequestExchangeBlackCard>(this.RequestBlackCardExchangeRewardHandle));
        }, null, false);
    }

    /// <summary>
    /// On success, hides the prize detail window and grants the prize. A non-zero exchangeId is
    /// used as the item's user-side id. Otherwise no id list is passed, and only GetReward's
    /// furniture branch reads that list.
    /// </summary>
    private void RequestBlackCardExchangeRewardHandle(RequestExchangeBlackCard www)
    {
        if (!www.exchangeSucc)
        {
            CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.兑换失败_19));
            return;
        }
        if (CommonWindowController<GashaponRewardInfo>.isExist)
        {
            CommonWindowController<GashaponRewardInfo>.Instance.Hide();
        }
        if (www.exchangeId != 0)
        {
            List<int> list = new List<int>();
            list.Add(this.exchangePrize.id);
            List<int> list2 = new List<int>();
            list2.Add(www.exchangeId);
            this.GetReward(list, list2);
        }
        else
        {
            List<int> list3 = new List<int>();
            list3.Add(this.exchangePrize.id);
            this.GetReward(list3, null);
        }
        if (CommonWindowController<CommonPrizeListController>.isExist)
        {
            CommonWindowController<CommonPrizeListController>.Instance.RefreshViewData();
        }
        this.RefreshTitle();
    }

    /// <summary>
    /// Deducts the exchange cost locally and grants the prize, using the dorm_with_user_id from the
    /// reply as its user-side id, then refreshes the list and balances.
    /// </summary>
    private void RequestExchangeRewardHandle(WWW www)
    {
        CommonController.MessageBox(Data.GetLang(ELANS_TYPE_GASHAPON.兑换成功_20));
        GameData.userInfo.exchangeCoin -= this.exchangePrize.exchangeCost;
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        this.GetReward(new List<int>
        {
            this.exchangePrize.id
        }, new List<int>
        {
            jsonData["dorm_with_user_id"].Int
        });
        if (CommonWindowController<CommonPrizeListController>.isExist)
        {
            CommonWindowController<CommonPrizeListController>.Instance.RefreshViewData();
        }
        this.RefreshTitle();
    }

    /// <summary>
    /// Adds won prizes to local inventories. rewardUserIdList, when read, must run in parallel with
    /// rewardIdList, so index i of both lists describes the same item. Prize ids missing from
    /// listGashaPrizeInfo and item types other than furniture and gift are skipped.
    /// </summary>
    private void GetReward(List<int> rewardIdList, List<int> rewardUserIdList = null)
    {
        int count = rewardIdList.Count;
        for (int i = 0; i < count; i++)
        {
            GashaPrize gashaPrize = GameData.listGashaPrizeInfo.Find((GashaPrize prize) => prize.id == rewardIdList[i]);
            if (gashaPrize == null)
            {
                continue;
            }
            switch ((EPrizeItemType)gashaPrize.itemType)
            {
                case EPrizeItemType.Furniture:
                    {
                        FurnitureInfo furnitureInfo = GameData.listFurnitureInfo.Find((FurnitureInfo info) => info.id == gashaPrize.itemId);
                        if (furnitureInfo == null)
                        {
                            NDebug.LogError("家具ID:" + gashaPrize.itemId + "不存在", string.Empty);
                            continue;
                        }
                        // Each furniture prize becomes a separate owned item with its own
                        // user-side id. It is marked as newly obtained and added to the collected
                        // set only once.
                        Furniture furniture = new Furniture();
                        furniture.id = rewardUserIdList[i];
                        furniture.info = furnitureInfo;
                        CommonFurnitureListController.id_fuinfo[furniture.info.id].newGet = true;
                        GameData.listFurniture.Add(furniture);
                        if (!Data.GetUserInfo().listFuCollect.Contains(furniture.info.id))
                        {
                            Data.GetUserInfo().listFuCollect.Add(furniture.info.id);
                        }
                        continue;
                    }
                case EPrizeItemType.Gift:
                    {
                        GiftInfo giftInfo = GameData.listGiftInfo.Find((GiftInfo info) => info.id == gashaPrize.itemId);
                        if (giftInfo == null)
                        {
                            NDebug.LogError("礼物ID:" + gashaPrize.itemId + "不存在", string.Empty);
                            continue;
                        }
                        // Gifts stack: an existing entry for the same GiftInfo gets its count
                        // raised by one, otherwise a new entry starts at 1 and is marked new.
                        if (GameData.listGift.Exists((Gift item) => item.info == giftInfo))
                        {
                            GameData.listGift.Find((Gift item) => item.info == giftInfo).num++;
                        }
                        else
                        {
                            Gift gift = new Gift();
                            gift.num += 1;
                            gift.newGet = true;
                            gift.info = giftInfo;
                            GameData.listGift.Add(gift);
                        }
                        // Once a dress gift is owned, every black-card prize for that item is
                        // removed from listBlackCardPrizeInfo.
                        if (giftInfo.type == GiftType.dress)
                        {
                            GameData.listBlackCardPrizeInfo.RemoveAll((GashaPrize m) => m.itemId == giftInfo.id);
                        }
                        continue;
                    }
                default:
                    continue;
            }
        }
    }

    protected override void InitUIElements()
    {
        this.InitExTextElement();
    }
}
