/*
 * Drives the dormitory screen's UI. It builds the floor buttons, shows or hides panels according
 * to DormController's current mode, opens the furniture and gift lists, sends furniture-sell
 * requests and computes the floor's comfort display. Most buttons set
 * DormController.instance.currentMode first and then call ReturnHome, which reads that mode to
 * pick the visible panels, so the mode must be set before ReturnHome runs. CaculateComfort groups
 * the current floor's furniture by collection, picks one collection to feature and fills the
 * comfort text, tier bars and point icons; OnClickDormInfo later passes its totals and choice on.
 * SellFu and RequestSellFu share the pending list in sellFus across the network round trip.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using DG.Tweening;
using LitJson;
using GF.Battle;

/// <summary>
/// Single UI instance for the dorm screen; panels and widgets are fetched by path from uiHolder on
/// every property access rather than cached in fields.
/// </summary>
public class DormUIController : _tBaseUIInstance<DormUIController>
{
    #region Class
    /// <summary>
    /// Per-collection tally built by CaculateComfort for the furniture on the current floor, plus
    /// the set-bonus tiers that tally has reached.
    /// </summary>
    public class classInfo
    {
        public int id;
        public string name;
        /// <summary>
        /// Defaults to 1 but is overwritten with the collection's rank when the entry is created.
        /// </summary>
        public int rank = 1;
        /// <summary>
        /// Number of thresholds in reachData whose required type count is at or below typeNum.
        /// </summary>
        public int reach;
        /// <summary>
        /// Total pieces of this collection placed, counting duplicates of the same furniture.
        /// </summary>
        public int num;
        public int maxnum;
        /// <summary>
        /// Comfort value of the last reached threshold, in the order reachData is enumerated.
        /// </summary>
        public int bonus;
        /// <summary>
        /// Sum of the scores of every placed piece in this collection.
        /// </summary>
        public int baseComfort;
        /// <summary>
        /// Distinct furniture info ids placed from this collection; its length is typeNum.
        /// </summary>
        public List<int> typeInfoIdlist = new List<int>();
        /// <summary>
        /// Maps required distinct-type count to bonus comfort. CaculateComfort assigns the
        /// collection's own num_Comfort dictionary here by reference, so changing this dictionary
        /// changes the shared class data.
        /// </summary>
        public Dictionary<int, int> reachData = new Dictionary<int, int>();
        public FurnitureClassInfo classinfo;

        /// <summary>
        /// Count of distinct furniture types placed, which is what the set-bonus thresholds are
        /// measured against, not the raw piece count.
        /// </summary>
        public int typeNum
        {
            get { return typeInfoIdlist.Count; }
        }
    }
    #endregion

    #region Field
    private const string GASHA_PREFAB_NAME = "GashaponController";  // 扭蛋 Prefab 名
    public Sprite[] FuSprites;
    public Sprite[] GiftSprites;

    public Scrollbar[] progresses;                      // 稀 珍 史 传 多 一样
    public Sprite[] rankPointSprites;                   // 金色进度条显示的蓝星，金星，小红星，套装点

    #region 界面元素

    /// <summary>
    /// Parent of the eight floor buttons; its ToggleGroup makes them mutually exclusive.
    /// </summary>
    public Transform roomlist { get { return uiHolder.GetUIElement<Transform>("Home/Roomlist"); } }
    public GameObject roomPrefab { get { return uiHolder.GetUIElement<GameObject>("Home/Roomlist/RoomPrefab"); } }
    public Text currentRoom { get { return uiHolder.GetUIElement<Text>("Home/CurrentRoom/Text"); } }
    public Image GiftImage { get { return uiHolder.GetUIElement<Image>("GiveGift/Image/Image"); } }
    public Text GiftNumText { get { return uiHolder.GetUIElement<Text>("GiveGift/Image/Text"); } }
    public Image FuButton { get { return uiHolder.GetUIElement<Image>("BoxPanel/Top/FuButton"); } }
    public Image GiftButton { get { return uiHolder.GetUIElement<Image>("BoxPanel/Top/GiftButton"); } }
    public Transform ShowLoveParent { get { return uiHolder.GetUIElement<Transform>("InteractionArea"); } }
    public GameObject HomePanel { get { return uiHolder.GetUIElement<GameObject>("Home"); } }
    public GameObject BoxPanel { get { return uiHolder.GetUIElement<GameObject>("BoxPanel"); } }
    public GameObject EditPanel { get { return uiHolder.GetUIElement<GameObject>("Edit"); } }
    public GameObject ChangePanel { get { return uiHolder.GetUIElement<GameObject>("ChangeLayout"); } }
    public GameObject GiveGiftPanel { get { return uiHolder.GetUIElement<GameObject>("GiveGift"); } }
    public GameObject HomeComfortPanel { get { return uiHolder.GetUIElement<GameObject>("HomeComfort"); } }
    public GameObject goShare { get { return uiHolder.GetUIElement<GameObject>("ShareButton"); } }
    public ExButton btnCancel { get { return uiHolder.GetUIElement<ExButton>("BoxPanel/Top/ButtonCancel"); } }

    public Transform pointPanel { get { return uiHolder.GetUIElement<Transform>("HomeComfort/PointPanel"); } }
    public Scrollbar totalProgress { get { return uiHolder.GetUIElement<Scrollbar>("HomeComfort/TotalProgress"); } }
    public ExButton btnReturn { get { return uiHolder.GetUIElement<ExButton>("Home/ReturnButton"); } }
    #endregion

    /// <summary>
    /// The eight floor buttons in floor order 1 to 8, filled once by InitUIElements.
    /// </summary>
    [HideInInspector]
    public List<RoomItem> allRooms = new List<RoomItem>();
    /// <summary>
    /// True while the floor list is expanded; Unfold flips it after each animation.
    /// </summary>
    private bool unfold = false;

    /// <summary>
    /// Pending furniture moves between room and storage; Cancel empties both.
    /// </summary>
    public List<Furniture> fuToBoxPrepare = new List<Furniture>();
    public List<Furniture> BoxToFuPrepare = new List<Furniture>();
    public Gift currentGift;
    public GF.Battle.Gun currentGun;
    /// <summary>
    /// Pool of point icons reused by CaculateComfort; it is drained to empty at the end of every
    /// pass.
    /// </summary>
    private Queue<Image> usePoints = new Queue<Image>();
    /// <summary>
    /// Pool of affection items reused by ShowLoveItems; it is drained to empty at the end of every
    /// pass.
    /// </summary>
    private Queue<ShowGunLoveItem> showLoves = new Queue<ShowGunLoveItem>();
    private UIMode CurrentUIMode = UIMode.主界面;
    private FurnitureInfo currentFu;

    public Text showComfortText { get { return uiHolder.GetUIElement<Text>("HomeComfort/ShowComfortNum"); } }
    public Text showComfortAdd { get { return uiHolder.GetUIElement<Text>("HomeComfort/ShowComfortAdd"); } }
    /// <summary>
    /// Furniture chosen for selling, held between the confirm in SellFu and the reply in
    /// RequestSellFu.
    /// </summary>
    private List<Furniture> sellFus;

    /// <summary>
    /// Set only by CaculateComfort: summed furniture score, set bonus counted in totalAdd, and
    /// summed footprint area.
    /// </summary>
    [HideInInspector]
    public int totalComfort;
    [HideInInspector]
    public int totalAdd;
    [HideInInspector]
    public int totalArea;

    private int classid;
    private classInfo currentInfo;

    /// <summary>
    /// Rebuilt as a new dictionary on every CaculateComfort call, so a reference handed out earlier
    /// still points at the previous tally.
    /// </summary>
    public Dictionary<int, classInfo> classid_classInfo = new Dictionary<int, classInfo>();
    #endregion

    #region Unity Methods
    /// <summary>
    /// Creates eight floor buttons from the template. Each one is unlocked when its 1-based order
    /// is at or below the player's maxDorm, and starts at fade 0 so it stays invisible until Unfold
    /// fades it in.
    /// </summary>
    protected override void InitUIElements()
    {
        // 实例化8个房间按钮,存入房间队列
        for (int i = 0; i < 8; i++)
        {
            var go = Instantiate(roomPrefab);
            // The clone is reparented and its local position and scale reset so it sits inside the
            // list layout rather than at world origin.
            go.transform.SetParent(roomlist);
            go.transform.localPosition = Vector3.zero;
            go.transform.localScale = Vector3.one;
            go.SetActive(true);
            go.GetComponent<Toggle>().isOn = false;
            go.GetComponent<Toggle>().group = roomlist.GetComponent<ToggleGroup>();
            var item = go.GetComponent<RoomItem>();
            item.CurrentOrder = i + 1;
            // With maxDorm 3, floors 1 to 3 are unlocked and 4 to 8 stay locked.
            item.UnClock = item.CurrentOrder <= GameData.userInfo.maxDorm;
            allRooms.Add(item);
            UITweenManager.SetFade(go.transform, 0);
        }
        BoxPanel.SetActive(true);
    }
    /// <summary>
    /// Wires the return button, resets the panels for the current mode and labels the current
    /// floor. When no image guide is open it also acts on the scene jump type: 0 does nothing, 1
    /// opens the supply prefab and any other value opens the gashapon with that jump type.
    /// </summary>
    private void Start()
    {
        btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);
        ReturnHome();
        currentRoom.text = Data.GetLang(1003) + DormController.currentFloor + Data.GetLang(20004);

        if (_tBaseUIInstance<GuideImageGuideController>.Instance == null)
        {
            switch (CommonController.sceneJumpType)
            {
                case 0:
                    break;

                    case 1:
                        OpenSupplyButton();
                        break;

                default:
                        GashaponController.OpenWithJumpType(GASHA_PREFAB_NAME, CommonController.sceneJumpType);
                    break;
            }
        }
    }

    private void Update()
    {

    }
    #endregion

    /// <summary>
    /// 改变宿舍楼层
    /// </summary>
    /// <param name="order"></param>
    public void SwitchRoom(int order)
    {
        DormController.currentFloor = order;
    }
    /// <summary>
    /// Shows one affection item per character on the current floor, reusing existing children
    /// first. It clones child 0 when there are more characters than children and hides any children
    /// left over. ShowLoveParent needs at least one child for cloning.
    /// </summary>
    public void ShowLoveItems()
    {
        // Every existing child is queued again on each call; the queue is emptied below, so no
        // child is queued twice.
        for (int i = 0; i < ShowLoveParent.childCount; i++)
        {
            showLoves.Enqueue(ShowLoveParent.GetChild(i).GetComponent<ShowGunLoveItem>());
        }
        for (int i = 0; i < DormController.instance.listCharacterCurrentFloor.Count; i++)
        {
            ShowGunLoveItem item;
            if (showLoves.Count > 0)
            {
                item = showLoves.Dequeue();
            }
            else
            {
                item = Instantiate(ShowLoveParent.GetChild(0)).GetComponent<ShowGunLoveItem>();
                item.transform.SetParent(ShowLoveParent, false);
            }
            item.Show(DormController.instance.listCharacterCurrentFloor[i]);
            item.gameObject.SetActive(true);
        }
        // Children beyond the character count are hidden rather than destroyed, so they can be
        // reused next time.
        while (showLoves.Count > 0)
        {
            var item = showLoves.Dequeue();
            item.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// 点击向上/向下
    /// </summary>
    public void Unfold()
    {
        if (unfold)
        {
            for (int i = 0; i < allRooms.Count; i++)
            {
                // Killing running tweens first keeps a quick double tap from leaving two move
                // tweens on the same button.
                allRooms[i].transform.DOKill(false);
                allRooms[i].transform.DOLocalMove(Vector3.zero, .5f).Play();
                UITweenManager.PlayFadeTweens(allRooms[i].transform, 1f, 0f, 0.5f);
            }
        }
        else
        {
            for (int i = 0; i < allRooms.Count; i++)
            {
                allRooms[i].transform.DOKill(false);
                // Button i ends at y = -90 * (i + 1.2), so the first sits at -108 and the second
                // at -198, leaving a 90-unit step between buttons.
                allRooms[i].transform.DOLocalMove(new Vector3(0, -90f, 0) * (i + 1.2f), .5f).Play();
                UITweenManager.PlayFadeTweens(allRooms[i].transform, 0f, 1f, 0.5f);
            }
            foreach (var item in allRooms)
            {
                item.Select = item.CurrentOrder == DormController.currentFloor;
            }
        }
        unfold = !unfold;
    }

    #region 按钮事件
    /// <summary>
    /// Switches the box panel to the furniture tab, swaps tab sprites and text colors so the
    /// furniture tab shows as active, and reloads the player's furniture list.
    /// </summary>
    public void OnClickFuButton()
    {
        // Listeners are cleared before adding ReturnHome so repeated opens do not stack duplicate
        // callbacks on the cancel button.
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(ReturnHome, AudioUI.UI_cancel);
        BoxPanel.transform.Find("Top").gameObject.SetActive(true);
        BoxPanel.transform.Find("FurnitureList").gameObject.SetActive(true);
        BoxPanel.transform.Find("GiftList").gameObject.SetActive(false);
        FuButton.sprite = FuSprites[1];
        GiftButton.sprite = GiftSprites[0];
        FuButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        GiftButton.transform.GetChild(0).GetComponent<Text>().color = Color.black;
        CommonFurnitureListController.Instance.LoadPlayerData();
    }
    /// <summary>
    /// Mirror of OnClickFuButton for the gift tab: shows the gift list, marks the gift tab active
    /// and rebuilds the gift list.
    /// </summary>
    public void OnClickGiftButton()
    {
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(ReturnHome, AudioUI.UI_cancel);
        BoxPanel.transform.Find("Top").gameObject.SetActive(true);
        BoxPanel.transform.Find("FurnitureList").gameObject.SetActive(false);
        BoxPanel.transform.Find("GiftList").gameObject.SetActive(true);
        FuButton.sprite = FuSprites[0];
        GiftButton.sprite = GiftSprites[1];
        FuButton.transform.GetChild(0).GetComponent<Text>().color = Color.black;
        GiftButton.transform.GetChild(0).GetComponent<Text>().color = Color.white;
        CommonGiftListController.Instance.CreateList();
    }
    /// <summary>
    /// Passes the values from the last CaculateComfort run to the info popup, so they are only
    /// current if the comfort was recalculated after the furniture last changed.
    /// </summary>
    public void OnClickDormInfo()
    {
        DormInfoController.instance.OpenUI(gameObject.transform);
        DormInfoController.instance.SetArea(totalArea, DormController.instance.GetTotalArea());
        DormInfoController.instance.SetComfort(totalComfort, Data.GetInt("room_decorate_limit"));
        DormInfoController.instance.SetClassBonus(classid_classInfo, currentInfo, rankPointSprites, showComfortAdd.text);
    }
    #endregion

    #region UI控制
    /// <summary>
    /// Opens the storage panel in one of three layouts: 0 shows both tabs with furniture selected,
    /// 1 shows furniture only and 2 shows gifts only and clears character highlights. Any other
    /// order hides the other panels but selects no tab.
    /// </summary>
    public void OpenBoxes(int order)
    {
        goShare.SetActive(false);
        BoxPanel.SetActive(true);
        HomePanel.SetActive(false);
        EditPanel.SetActive(false);
        ChangePanel.SetActive(false);
        GiveGiftPanel.SetActive(false);
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(ReturnHome, AudioUI.UI_cancel);
        if (order == 0)
        {
            GiftButton.gameObject.SetActive(true);
            FuButton.gameObject.SetActive(true);
            OnClickFuButton();
        }
        else if (order == 1)
        {
            FuButton.gameObject.SetActive(true);
            GiftButton.gameObject.SetActive(false);
            OnClickFuButton();
        }
        else if (order == 2)
        {
            CancelAllTiwnkle();
            GiftButton.gameObject.SetActive(true);
            FuButton.gameObject.SetActive(false);
            OnClickGiftButton();
        }
    }
    /// <summary>
    /// Plays the cancel sound and shows the panel set that matches DormController's current mode.
    /// Home also clears character highlights and removes the ReturnHome listener that HideAllUI
    /// puts on the interaction area. Gift and GiftDress share one layout, and an unknown mode
    /// leaves every panel as it was.
    /// </summary>
    public void ReturnHome()
    {
        CommonAudioController.PlayUI(AudioUI.UI_cancel);
        switch (DormController.instance.currentMode)
        {
            case DormMode.Home:
                EditPanel.SetActive(false);
                BoxPanel.SetActive(false);
                HomePanel.SetActive(true);
                goShare.SetActive(true);
                ChangePanel.SetActive(false);
                GiveGiftPanel.SetActive(false);
                HomeComfortPanel.SetActive(true);
                CancelAllTiwnkle();
                ShowLoveParent.GetComponent<Button>().onClick.RemoveListener(ReturnHome);
                break;
            case DormMode.Dress:
                goShare.SetActive(false);
                EditPanel.SetActive(false);
                BoxPanel.SetActive(false);
                HomePanel.SetActive(false);
                ChangePanel.SetActive(true);
                GiveGiftPanel.SetActive(false);
                HomeComfortPanel.SetActive(false);
                break;
            case DormMode.Edit:
                goShare.SetActive(false);
                EditPanel.SetActive(true);
                BoxPanel.SetActive(false);
                HomePanel.SetActive(false);
                ChangePanel.SetActive(false);
                GiveGiftPanel.SetActive(false);
                HomeComfortPanel.SetActive(false);
                break;
            case DormMode.Gift:
            case DormMode.GiftDress:
                goShare.SetActive(false);
                EditPanel.SetActive(false);
                BoxPanel.SetActive(false);
                HomePanel.SetActive(false);
                ChangePanel.SetActive(false);
                GiveGiftPanel.SetActive(true);
                HomeComfortPanel.SetActive(true);
                break;
            default:
                break;
        }
    }
    /// <summary>
    /// Sets Edit mode before ReturnHome so the edit panel is the one shown.
    /// </summary>
    public void ReturnEdit()
    {
        DormController.instance.currentMode = DormMode.Edit;
        ReturnHome();
    }
    /// <summary>
    /// Enters outfit-change mode. If the custom-dress guide is not yet done and the player holds a
    /// dress-type gift with a count above zero, the image guide opens first. Characters with a gun
    /// for which the player owns a fitting skin are highlighted; if none qualifies, a message box
    /// appears and the mode stays unchanged.
    /// </summary>
    public void RetuenChange()
    {
        if (!CommonGuideController.Instance.CheckGuide(GuideType.isDormCustome))
        {
            if (GameData.listGift.Exists(gift => gift.info.type == GiftType.dress && gift.num > 0)) {
                _tBaseUIInstanceDynamic<GuideImageGuideController>.Open("UGUIPrefabs/Guide/ImageGuide");
                _tBaseUIInstance<GuideImageGuideController>.Instance.Init(GuidePattern.DormCustome);
            }
        }

        bool tiwnkle = false;
        for (int i = 0; i < DormController.instance.listCharacterCurrentFloor.Count; i++)
        {
            // Characters without a gun cannot be matched against a skin, so they are skipped.
            if (DormController.instance.listCharacterCurrentFloor[i].gun == null) continue;
            if (GameData.listSkin.Exists(skin => skin.info.fitGun == DormController.instance.listCharacterCurrentFloor[i].gun.info.id))
            {
                DormController.instance.listCharacterCurrentFloor[i].Twinkle();
                tiwnkle = true;
            }
        }
        if (tiwnkle)
        {
            DormController.instance.currentMode = DormMode.Dress;
            ReturnHome();
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.当前宿舍内没有解锁了换_70));
        }
    }
    /// <summary>
    /// The mode is set from the gift type before ReturnHome so the gift panel is shown. The gift's
    /// icon is loaded from Pics/Icons/Gift/ plus its code, and its count is shown as X followed by
    /// the number.
    /// </summary>
    public void ReturnGiveGift(Gift gift)
    {
        DormController.instance.currentMode = gift.info.type == GiftType.dress ? DormMode.GiftDress : DormMode.Gift;
        ReturnHome();
        currentGift = gift;
        CommonController.LoadImageIcon(GiftImage, "Pics/Icons/Gift/" + gift.info.code);
        GiftNumText.text = "X" + gift.num;
    }
    /// <summary>
    /// Sets the furniture list type to 301 before OpenBoxes(1) opens the furniture-only tab and
    /// loads the list.
    /// </summary>
    public void OpenWallBox()
    {
        CommonFurnitureListController.Instance.CurrentFuType = 301;
        OpenBoxes(1);
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(ReturnHome, AudioUI.UI_cancel);
    }
    /// <summary>
    /// Same as OpenWallBox but with furniture type 101.
    /// </summary>
    public void OpenFloorBox()
    {
        CommonFurnitureListController.Instance.CurrentFuType = 101;
        OpenBoxes(1);
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(ReturnHome, AudioUI.UI_cancel);
    }
    #endregion

    public void ClearRoom()
    {
        DormFuRecycle.instance.RecycleAllFu();
    }
    /// <summary>
    /// Refuses to save while any furniture controller on the floor reports PosAvilible as false and
    /// shows a message instead; otherwise asks DormController to send the layout change.
    /// </summary>
    public void Save()
    {
        if (DormController.instance.listFurnitureControllerCurrentFloor.Exists(fc => !fc.PosAvilible))
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.当前有家具的摆放位置重_71));
            return;
        }
        DormController.instance.RequestFurnitureChange();
    }
    /// <summary>
    /// Clears the highlight on every character on the current floor.
    /// </summary>
    public void CancelAllTiwnkle()
    {
        for (int i = 0; i < DormController.instance.listCharacterCurrentFloor.Count; i++)
        {
            DormController.instance.listCharacterCurrentFloor[i].CancalTwinkle();
        }
    }
    /// <summary>
    /// Asks for confirmation and runs Cancel only when the player accepts.
    /// </summary>
    public void OnClickCancel()
    {
        CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.是否要放弃所有操作并退_72), Cancel);
    }
    /// <summary>
    /// Discards edits. Positions are restored and the mode is set to Home before ReturnHome so the
    /// home layout is shown, and the pending move lists are cleared last.
    /// </summary>
    public void Cancel()
    {
        DormController.instance.ResetFurniturePos();
        DormController.instance.currentMode = DormMode.Home;
        DormController.instance.ClearTeample();
        DormFuRecycle.instance.ClearData();
        DormFuRecycle.instance.Hide();
        ReturnHome();
        BoxToFuPrepare.Clear();
        fuToBoxPrepare.Clear();
    }
    /// <summary>
    /// Hides every panel and makes a tap on the interaction area call ReturnHome; ReturnHome
    /// removes that listener again in Home mode.
    /// </summary>
    public void HideAllUI()
    {
        EditPanel.SetActive(false);
        BoxPanel.SetActive(false);
        HomePanel.SetActive(false);
        ChangePanel.SetActive(false);
        goShare.SetActive(false);
        GiveGiftPanel.SetActive(false);
        HomeComfortPanel.SetActive(false);
        ShowLoveParent.GetComponent<Button>().onClick.AddListener(ReturnHome);
    }

    // 打开购买bp界面
    public void OpenSupplyButton()
    {
        GashaponController.InsatnatiePrefab (GASHA_PREFAB_NAME);
    }

    /// <summary>
    /// Asks the player to confirm selling the listed furniture for the named gift. On confirm it
    /// keeps the list in sellFus and sends {"ids":[...]} holding each item's id to the sell
    /// endpoint, with RequestSellFu as the reply handler. Cancelling leaves sellFus untouched.
    /// </summary>
    public void SellFu(List<Furniture> fuids, string giftname)
    {
        CommonController.ConfirmBox(Data.GetLang(31054) + fuids.Count + Data.GetLang(1118) + giftname + "?", () =>
        {
            sellFus = fuids;
            StringBuilder sb = new StringBuilder();
            JsonWriter w = new JsonWriter(sb);
            w.WriteObjectStart();
            w.WritePropertyName("ids");
            w.WriteArrayStart();
            foreach (var item in fuids)
            {
                w.Write(item.id);
            }
            w.WriteArrayEnd();

            w.WriteObjectEnd();

            ConnectionController.CreateConnection(RequestUrls.SellFurniture,
                Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.退回家具_77), sb, RequestSellFu);
        });
    }
    /// <summary>
    /// Handles the sell reply. The gift is looked up from the first sold item's giftId and its
    /// count read from gift_list under that id as a string, then granted through Gift.GetGift. Each
    /// sold item is removed from the player's furniture and the list reloaded before the sell popup
    /// closes.
    /// </summary>
    public void RequestSellFu(WWW www)
    {
        JsonData data = ConnectionController.DecodeAndMapJson(www.text);
        JsonData gifts = data["gift_list"];
        GiftInfo giftinfo = GameData.listGiftInfo.Find(gift => gift.id == sellFus[0].info.giftId);
        int num = gifts[giftinfo.id.ToString()].Int;
        Gift.GetGift(giftinfo, num);
        int id = 0;

        foreach (var item in sellFus)
        {
            // After the loop id holds the info id of the last item in sellFus.
            id = item.info.id;
            GameData.listFurniture.Remove(item);
        }
        CommonFurnitureListController.Instance.LoadPlayerData();
        FurnitureUnUse unuse = CommonFurnitureListController.id_fuinfo[id];

        
        ShowSellFuInfo.Instance.Return();
        // sellFus holds the same list object passed to SellFu, so clearing it also empties the
        // caller's list.
        sellFus.Clear();
    }

    public void SetCurrentGiftNum(int num)
    {
        GiftNumText.text = "X" + num;
    }

    /// <summary>
    /// Recomputes the current floor's comfort display. It sums score and area, groups pieces by
    /// collection, counts how many bonus tiers each collection reached and picks one collection to
    /// feature. It then draws that collection's tier bars, bonus text and point icons. When the
    /// floor is empty it shows 0 over the limit, hides the bars and points and leaves currentInfo
    /// null.
    /// </summary>
    public void CaculateComfort()
    {
        classid_classInfo = new Dictionary<int, classInfo>();
        totalComfort = 0;
        totalAdd = 0;
        totalArea = 0;
        currentInfo = null;

        if (DormController.instance.listFurnitureCurrentFloor.Count == 0)
        {
            NDebug.Log("宿舍家具数量为0时");
            totalProgress.size = 0;
            showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();
            showComfortAdd.text = string.Empty;
            progresses[0].gameObject.SetActive(false);
            progresses[1].gameObject.SetActive(false);
            progresses[2].gameObject.SetActive(false);
            pointPanel.gameObject.SetActive(false);
            return;
        }
        NDebug.Log("当前统计家具数目" + DormController.instance.listFurnitureCurrentFloor.Count);
        
        // Example: two chairs with info id 5 and score 10 and one table with id 6 and score 20,
        // all in collection 7, give num 3, typeNum 2, baseComfort 40 and a floor total of 40.
        foreach (var item in DormController.instance.listFurnitureCurrentFloor)
        {
            totalComfort += item.info.score;
            totalArea += item.info.size.x * item.info.size.y;

            if (!classid_classInfo.ContainsKey(item.info.collection.id))
            {
                classid_classInfo.Add(item.info.collection.id, new classInfo());
                classid_classInfo[item.info.collection.id].id = item.info.collection.id;
                classid_classInfo[item.info.collection.id].name = item.info.collection.name;
                classid_classInfo[item.info.collection.id].rank = item.info.collection.rank;
                classid_classInfo[item.info.collection.id].baseComfort = item.info.score;
                classid_classInfo[item.info.collection.id].num = 1;
                classid_classInfo[item.info.collection.id].maxnum = item.info.collection.maxNumber;
                classid_classInfo[item.info.collection.id].classinfo = item.info.collection;
                classid_classInfo[item.info.collection.id].typeInfoIdlist.Add(item.info.id);
            }
            else
            {
                classid_classInfo[item.info.collection.id].baseComfort += item.info.score;
                classid_classInfo[item.info.collection.id].num++;
                if (!classid_classInfo[item.info.collection.id].typeInfoIdlist.Contains(item.info.id))
                    classid_classInfo[item.info.collection.id].typeInfoIdlist.Add(item.info.id);
            }
        }
        // For each collection, every threshold in its num_Comfort at or below typeNum adds one to
        // reach and overwrites bonus. With thresholds {2:10, 4:25, 6:50} enumerated in that order
        // and typeNum 5, reach becomes 2 and bonus 25. A collection with no thresholds keeps an
        // empty reachData and reach 0.
        foreach (var item in classid_classInfo.Keys)
        {
            var id = item;
            var findClassInfo = GameData.listFurnitureClassInfo.Find(info => info.id == id);
            foreach (var reachkey in findClassInfo.num_Comfort.Keys)
            {
                classid_classInfo[id].reachData = findClassInfo.num_Comfort;

                if (classid_classInfo[id].typeNum < reachkey) continue;
                classid_classInfo[id].bonus = findClassInfo.num_Comfort[reachkey];
                classid_classInfo[id].reach++;
            }
        }

        // Picks the featured collection by walking the keys from the first. Collection id 300 is
        // replaced by any other and never taken over another, so it stays only when it is the sole
        // collection. Otherwise more tiers reached wins, then higher rank. At equal rank the
        // candidate must have a key equal to its reach count, and then the higher comfort value at
        // its reach-th key wins. A candidate whose threshold count is below the current reach is
        // skipped.
        var classList = new List<int>(classid_classInfo.Keys);
        currentInfo = classid_classInfo[classList[0]];
        for (int i = 1; i < classList.Count; i++)
        {
            if (currentInfo.id == 300) currentInfo = classid_classInfo[classList[i]];
            else if (classList[i] == 300) continue;
            else if (classid_classInfo[classList[i]].reachData.Count < currentInfo.reach) continue;
            else if (classid_classInfo[classList[i]].reach > currentInfo.reach)
                currentInfo = classid_classInfo[classList[i]];
            else if (classid_classInfo[classList[i]].reach == currentInfo.reach)
            {
                if (classid_classInfo[classList[i]].rank > currentInfo.rank)
                {
                    currentInfo = classid_classInfo[classList[i]];
                }
                else if (classid_classInfo[classList[i]].rank == currentInfo.rank)
                {
                    if (!classid_classInfo[classList[i]].reachData.ContainsKey(classid_classInfo[classList[i]].reach)) continue;
                    if (classid_classInfo[classList[i]].reachData.Count > 0 && currentInfo.reachData.Count > 0)
                    {
                        // Any exception while indexing the tier comfort values is logged and the
                        // current choice is kept.
                        try
                        {
                            var idlist = new List<int>(classid_classInfo[classList[i]].reachData.Keys);
                            var id2list = new List<int>(currentInfo.reachData.Keys);
                            NDebug.Log("比较当前id" + classid_classInfo[classList[i]].id + "到达度" + classid_classInfo[classList[i]].reach + "舒适度" + classid_classInfo[classList[i]].reachData[idlist[classid_classInfo[classList[i]].reach - 1]] + "阶段数" + idlist.Count);
                            NDebug.Log("原id" + currentInfo.id + "到达度" + currentInfo.reach + "舒适度" + currentInfo.reachData[id2list[currentInfo.reach - 1]] + "阶段数" + id2list.Count);
                            if (classid_classInfo[classList[i]].reachData[idlist[classid_classInfo[classList[i]].reach - 1]] > currentInfo.reachData[id2list[currentInfo.reach - 1]])
                            {
                                currentInfo = classid_classInfo[classList[i]];
                                continue;
                            }
                        }
                        catch (System.Exception e)
                        {
                            NDebug.LogError(e.Message);
                        }
                    }
                }
            }
        }

        // Example: total 150 against a limit of 300 fills the overall bar to 0.5; totals over the
        // limit stay at 1.
        totalProgress.size = Mathf.Clamp01(totalComfort / (float)Data.GetInt("room_decorate_limit"));

        NDebug.Log("当前稀有度" + currentInfo.name);
        NDebug.Log("当前稀有度" + currentInfo.rank);
        // Collections of rank 3 or lower get no set-bonus display, only the plain total over the
        // limit.
        if (currentInfo.rank <= 3)
        {
            progresses[0].gameObject.SetActive(false);
            progresses[1].gameObject.SetActive(false);
            progresses[2].gameObject.SetActive(false);
            pointPanel.gameObject.SetActive(false);
            showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();
            showComfortAdd.text = string.Empty;
            return;
        }

        // Thresholds are taken in the dictionary's enumeration order; the branches below use
        // indexes 0, 1 and 2 as successive tiers, and the last one also sets how many point icons
        // are drawn.
        var reachDatas = new List<int>(currentInfo.reachData.Keys);

        NDebug.Log("当前套装阶段数" + reachDatas.Count);
        int pointnum = 0;

        // Without thresholds only the total is shown, and a total at or over the limit is shown as
        // the limit alone.
        if (reachDatas.Count == 0)
        {//无列表
            progresses[0].gameObject.SetActive(false);
            progresses[1].gameObject.SetActive(false);
            progresses[2].gameObject.SetActive(false);
            pointPanel.gameObject.SetActive(false);
            if (totalComfort < Data.GetInt("room_decorate_limit"))
            {
                showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();
            }
            else
            {
                showComfortText.text = Data.GetInt("room_decorate_limit").ToString();
            }

            showComfortAdd.text = string.Empty;
        }
        else if (reachDatas.Count == 1)
        {
            pointnum = reachDatas[0];
            pointPanel.gameObject.SetActive(true);
            showComfortText.gameObject.SetActive(true);
            showComfortAdd.gameObject.SetActive(true);
            progresses[0].gameObject.SetActive(true);
            progresses[1].gameObject.SetActive(false);
            progresses[2].gameObject.SetActive(false);
            progresses[0].size = Mathf.Clamp01((float)currentInfo.typeNum / reachDatas[0]);
            progresses[0].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, reachDatas[0] * 16);

            if (totalComfort < Data.GetInt("room_decorate_limit"))
            {
                showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();

                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>";

                }
            }
            else
            {
                showComfortText.text = Data.GetInt("room_decorate_limit").ToString();
                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[0]];
                }
            }
        }
        else if (reachDatas.Count == 2)
        {
            pointnum = reachDatas[1];
            pointPanel.gameObject.SetActive(true);
            showComfortText.gameObject.SetActive(true);
            showComfortAdd.gameObject.SetActive(true);
            progresses[0].gameObject.SetActive(true);
            progresses[1].gameObject.SetActive(true);
            progresses[2].gameObject.SetActive(false);
            progresses[0].size = Mathf.Clamp01((float)currentInfo.typeNum / reachDatas[0]);
            progresses[1].size = Mathf.Clamp01((currentInfo.typeNum - reachDatas[0]) / (float)(reachDatas[1] - reachDatas[0]));
            progresses[0].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, reachDatas[0] * 16);
            progresses[1].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (reachDatas[1] - reachDatas[0]) * 16);
            progresses[1].GetComponent<RectTransform>().localPosition = progresses[0].GetComponent<RectTransform>().localPosition + new Vector3(reachDatas[0] * 16 + 4, 0);
            if (totalComfort < Data.GetInt("room_decorate_limit"))
            {
                showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();
                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[1]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[0]];
                }
            }
            else
            {
                showComfortText.text = Data.GetInt("room_decorate_limit").ToString();
                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[1]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[0]];
                }
            }
        }
        else if (reachDatas.Count == 3)
        {
            NDebug.Log("一" + reachDatas[0]);
            NDebug.Log("二" + reachDatas[1]);
            NDebug.Log("三" + reachDatas[2]);
            pointnum = reachDatas[2];
            pointPanel.gameObject.SetActive(true);
            showComfortText.gameObject.SetActive(true);
            showComfortAdd.gameObject.SetActive(true);
            progresses[0].gameObject.SetActive(true);
            progresses[1].gameObject.SetActive(true);
            progresses[2].gameObject.SetActive(true);
            progresses[0].size = Mathf.Clamp01((float)currentInfo.typeNum / reachDatas[0]);
            progresses[1].size = Mathf.Clamp01((currentInfo.typeNum - reachDatas[0]) / (float)(reachDatas[1] - reachDatas[0]));
            progresses[2].size = Mathf.Clamp01((currentInfo.typeNum - reachDatas[1]) / (float)(reachDatas[2] - reachDatas[1]));

            progresses[0].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, reachDatas[0] * 16);
            progresses[1].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (reachDatas[1] - reachDatas[0]) * 16);
            progresses[2].GetComponent<RectTransform>().SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, (reachDatas[2] - reachDatas[1]) * 16);

            progresses[1].GetComponent<RectTransform>().localPosition = progresses[0].GetComponent<RectTransform>().localPosition + new Vector3(reachDatas[0] * 16 + 4, 0);
            progresses[2].GetComponent<RectTransform>().localPosition = progresses[0].GetComponent<RectTransform>().localPosition + new Vector3(reachDatas[1] * 16 + 8, 0);

            if (totalComfort < Data.GetInt("room_decorate_limit"))
            {
                showComfortText.text = totalComfort.ToString() + "/" + Data.GetInt("room_decorate_limit").ToString();
                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else if (currentInfo.typeNum < reachDatas[1])
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[1]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[0]];
                }
                else if (currentInfo.typeNum < reachDatas[2])
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[1]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[2]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[1]];
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[2]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[2]];
                }
            }
            else
            {
                showComfortText.text = Data.GetInt("room_decorate_limit").ToString();
                if (currentInfo.typeNum < reachDatas[0])
                {
                    showComfortAdd.text = "+<color=#727272BF>" + currentInfo.reachData[reachDatas[0]] + "</color>";
                }
                else if (currentInfo.typeNum < reachDatas[1])
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[0]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[1]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[0]];
                }
                else if (currentInfo.typeNum < reachDatas[2])
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[1]] + "</color>" + "/" + "<color=#727272BF>" + currentInfo.reachData[reachDatas[2]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[1]];
                }
                else
                {
                    showComfortAdd.text = "+<color=#ffb400>" + currentInfo.reachData[reachDatas[2]] + "</color>";
                    totalAdd = currentInfo.reachData[reachDatas[2]];
                }
            }
        }
        else
        {
            progresses[0].gameObject.SetActive(false);
            progresses[1].gameObject.SetActive(false);
            progresses[2].gameObject.SetActive(false);
            showComfortText.gameObject.SetActive(false);
            showComfortAdd.gameObject.SetActive(false);
            pointPanel.gameObject.SetActive(false);
        }


        // Same pooling as ShowLoveItems: existing icons are reused, child 0 is cloned when short
        // and any icons beyond pointnum are hidden.
        for (int i = 0; i < pointPanel.childCount; i++)
        {
            usePoints.Enqueue(pointPanel.GetChild(i).GetComponent<Image>());
        }

        for (int i = 0; i < pointnum; i++)
        {
            Image item;
            if (usePoints.Count > 0)
            {
                item = usePoints.Dequeue();
            }
            else
            {
                item = Instantiate(pointPanel.GetChild(0)).GetComponent<Image>();
                item.transform.SetParent(pointPanel, false);
            }

            // Icons for types already placed use a sprite picked by rank; with rank 4 the index is
            // 2 and with rank 6 it clamps to 3. Icons not yet reached use sprite 0.
            if (i < currentInfo.typeNum)
            {
                item.sprite = rankPointSprites[Mathf.Clamp(currentInfo.rank - 2, 1, 3)];
            }
            else
            {
                item.sprite = rankPointSprites[0];
            }

            item.gameObject.SetActive(true);
        }
        while (usePoints.Count > 0)
        {
            var item = usePoints.Dequeue();
            item.gameObject.SetActive(false);
        }
    }

    #region 类功能函数
    /// <summary>
    /// Screen states numbered from 1, with each later member one higher.
    /// </summary>
    public enum UIMode
    {
        主界面 = 1,
        仓库,
        编辑,
        换装,
    }
    #endregion
}
