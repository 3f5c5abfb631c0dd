/*
 * Shows the player's guns as a scrollable, filterable and sortable list that several screens open
 * for picking guns: formation, simulator formation, repair, retire, feed, combine and research. A
 * caller invokes CreateList with a list type and its own GameObject. CreateList filters
 * GameData.listGun through a predicate that reads the current list type, filter and ignore list.
 * It then sorts the result and reuses, creates or destroys one holder per gun so the holders match
 * the filtered list. Item clicks either hand the gun back to the invoker and close the list, or
 * toggle it in listCheckedGun until confirm. A lock mode edits lock flags on the holders and sends
 * the differences to the server in one request.
 */
using static FactoryCharacterListController;
using System;
using System.Collections.Generic;
using System.Text;
using GF.Battle;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class CommonCharacterListController : _tBaseUIInstanceDynamic<CommonCharacterListController> {
    public Image imageSelectFrame;
    public GunInfo combineGun;
    public Transform transformItems;
    public GameObject goInvoker;

    public ListType listType;
    public SortType sortType;
    public GunType filteredGunType;

    /// <summary>
    /// Guns ticked in retire or feed mode; OnClickConfirm passes this list to the invoker's
    /// controller.
    /// </summary>
    public List<Gun> listCheckedGun = new List<Gun>();
    /// <summary>
    /// Guns that the filter predicate always excludes, whatever the list type.
    /// </summary>
    public List<Gun> listCustomIgnoreGun = new List<Gun>();

    public Sprite[] arrSpriteFilterIcon;
    public Image imageCurrentOrder;
    public Image imageCurrentFilter;

    public Queue<CommonCharacterListLabelControler> queueIdleItem = new Queue<CommonCharacterListLabelControler>();
    public List<CommonCharacterListLabelHolderController> listHolder = new List<CommonCharacterListLabelHolderController>();
    public List<Gun> listFilteredGun;
    public Predicate<Gun> fliterGun;
    public GameObject goFliter;
    public GameObject goOrder;
	public GameObject goLock;
	public GameObject goConfirm;
	public GameObject goSort;
    public GameObject goFeedNumber;
    public Text textPowBefore;
    public Text textPowAfter;
    public Text textHitBefore;
    public Text textHitAfter;
    public Text textDodgeBefore;
    public Text textDodgeAfter;
    public Text textRateBefore;
    public Text textRateAfter;

    /// <summary>
    /// True while the lock mode is on; in formation mode it stops item clicks from changing the
    /// team.
    /// </summary>
    public bool lockingInterface = false;
    /// <summary>
    /// Set when Return is pressed in lock mode, so the list closes only after the lock request has
    /// finished.
    /// </summary>
    bool returnAfterLock;

    public Button buttonReturn;
    public Image imageLockButton;
    public Sprite spriteLockButton;
    public Text gunAmount;
    public List<long> listGunToLock;
    public List<long> listGunToUnlock;
    public bool checkInterface = false;
    Text txCurrentOrderChs { get { return uiHolder.GetUIElement<Text>("Left/Background/ButtonOrder/Current/txCurrentOrderChs"); } }
    Text txCurrentOrderEng { get { return uiHolder.GetUIElement<Text>("Left/Background/ButtonOrder/Current/txCurrentOrderEng"); } }

    #region SortBtn
    ExButton btnLevelFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnLevelFirst"); } }
    ExButton btnRankFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnRankFirst"); } }
    ExButton btnGetFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnGetFirst"); } }
    ExButton btnIDFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnIDFirst"); } }
    ExButton btnFavorFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnFavorFirst"); } }
    ExButton btnDamageFirst { get { return uiHolder.GetUIElement<ExButton>("Left/Background/ButtonOrder/TypeHolder/btnDamageFirst"); } }
    #endregion
    /// <summary>
    /// The number bound to each button becomes (SortType)type in OnClickSortBotton, so 0 to 5 must
    /// match the enum's values. The singleton is assigned here as well as being cleared in
    /// OnDestroy.
    /// </summary>
    protected override void InitUIElements() {
        btnLevelFirst.AddOnClick(OnClickSortBotton, 0, AudioUI.UI_default);
        btnRankFirst.AddOnClick(OnClickSortBotton, 1, AudioUI.UI_default);
        btnGetFirst.AddOnClick(OnClickSortBotton, 2, AudioUI.UI_default);
        btnIDFirst.AddOnClick(OnClickSortBotton, 3, AudioUI.UI_default);
        btnFavorFirst.AddOnClick(OnClickSortBotton, 4, AudioUI.UI_default);
        btnDamageFirst.AddOnClick(OnClickSortBotton, 5, AudioUI.UI_default);
        Instance = this;
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
        // The Return button is hidden in the StoreRoom scene and shown in every other scene.
        buttonReturn.gameObject.SetActive(Application.loadedLevelName != "StoreRoom");
    }

    public static CommonCharacterListController Instance;
    void OnDestroy()
    {
        Instance = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Sets the header text for the active sort. The get and favor orders leave the English line
    /// empty, and the other orders use a fixed English word.
    /// </summary>
    void UpdateOrderIcon() {
        switch (sortType) {
            case SortType.level:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.等级_186);
                txCurrentOrderEng.text = "LEVEL";
                break;
            case SortType.rank:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.星级_187);
                txCurrentOrderEng.text = "RARITY";
                break;
            case SortType.get:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.获得顺序_188);
                txCurrentOrderEng.text = string.Empty;
                break;
            case SortType.id:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.编号_189);
                txCurrentOrderEng.text = "ID";
                break;
            case SortType.favor:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.好感度_190);
                txCurrentOrderEng.text = string.Empty;
                break;
            case SortType.damage:
                txCurrentOrderChs.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.损伤_191);
                txCurrentOrderEng.text = "DAMAGE";
                break;
        }
    }

    /// <summary>
    /// Passing -1 opens or closes the filter panel and always closes the order panel. Any other
    /// value is cast to GunType, the list is rebuilt, and the value also indexes
    /// arrSpriteFilterIcon, so the sprite array must follow the enum order.
    /// </summary>
    public void OnClickFilterButton(int type) {
        if (type == -1) {
            goFliter.SetActive(!goFliter.activeSelf);
            goOrder.SetActive(false);
        }
        else {
            goFliter.SetActive(false);
            filteredGunType = (GunType)type;
            Reset();
            CreateList(listType, goInvoker);
            imageCurrentFilter.sprite = arrSpriteFilterIcon[(int)filteredGunType];
        }
    }
    public void OnClickSortBotton(int type) {
        if (type == -1) {
            goOrder.SetActive(!goOrder.activeSelf);
            goFliter.SetActive(false);
        }
        else {
            goOrder.SetActive(false);
            sortType = (SortType)type;
            // Every holder is hidden before the rebuild; CreateList turns the holders that pass
            // the filter back on.
            foreach (var item in listHolder) {
                item.gameObject.SetActive(false);
            }
            Reset();
            CreateList(listType, goInvoker);
            UpdateOrderIcon();
        }
    }
    /// <summary>
    /// Swapping the button's sprite with spriteLockButton keeps both sprites, so the next swap
    /// restores the first one. The second press sends the lock changes before leaving lock mode.
    /// </summary>
    public void OnClickLock() {
        if (!lockingInterface) {
            Sprite temp = imageLockButton.sprite;
            imageLockButton.sprite = spriteLockButton;
            spriteLockButton = temp;
            lockingInterface = true;
        }
        else {
            RequestLock();

            Sprite temp = imageLockButton.sprite;
            imageLockButton.sprite = spriteLockButton;
            spriteLockButton = temp;
            lockingInterface = false;
        }
    }

    /// <summary>
    /// Counts pending holder refreshes after a scroll. OnListMove raises it 0→1→2→3, and at 3 it
    /// drops back to 2, so it never goes above 3.
    /// </summary>
    int checkTimes;
    public void OnListMove()
    {
        checkTimes = checkTimes > 2 ? 2 : checkTimes + 1;
    }
    float lastCheckTime = 0;
    /// <summary>
    /// Refreshes holders at most once every 0.2 s of game time and uses up one pending refresh per
    /// pass. Three calls to OnListMove therefore give three refreshes spread over at least 0.6 s.
    /// </summary>
    void Update() {
        if(checkTimes == 0 || Time.time-lastCheckTime < 0.2f)
        {
            return;
        }
        lastCheckTime = Time.time;
		for (int i = 0, imax = listHolder.Count; i < imax; i++) {
			listHolder[i].UpdateInfo();
		}

        checkTimes--;
    }

    void Start() {
        // Start fills the filter icon and order header from the values already set, and wires the
        // sort-direction toggle.
        imageCurrentFilter.sprite = arrSpriteFilterIcon[(int)filteredGunType];
        UpdateOrderIcon();
        goSort.GetComponent<Toggle>().onValueChanged.AddListener(OnClickSort);
    }

    /// <summary>
    /// Compares each holder's edited lock flag with its gun's stored flag. A gun becomes locked
    /// only on the holder is added to the lock list, and the reverse case goes to the unlock list.
    /// Holders with no gun are skipped.
    /// </summary>
    void RequestLock() {
        listGunToLock = new List<long>();
        listGunToUnlock = new List<long>();
        foreach (var item in listHolder) {
            if (item.gun != null) {
                if (item.isLocked && item.gun.isLocked == false) {
                    listGunToLock.Add(item.gun.id);
                }
                if (item.isLocked == false && item.gun.isLocked) {
                    listGunToUnlock.Add(item.gun.id);
                }
            }
        }

        // With nothing to send, a pending return happens at once, because no response will arrive
        // to finish it.
        if (listGunToUnlock.Count == 0 && listGunToLock.Count == 0) {
            if (returnAfterLock) {
                goInvoker.GetComponent<FormationController>().goFormation.SetActive(true);
                gameObject.SetActive(false);
				returnAfterLock = false;
				lockingInterface = false;
            }
            return;
        }

        // Builds a body of the form {"lock":[ids],"unlock":[ids]}, and both arrays are written
        // even when one of them is empty.
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(stringBuilder);
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("lock");
        jsonWriter.WriteArrayStart();
        foreach (var item in listGunToLock) {
            jsonWriter.Write(item);
        }
        jsonWriter.WriteArrayEnd();
        jsonWriter.WritePropertyName("unlock");
        jsonWriter.WriteArrayStart();
        foreach (var item in listGunToUnlock) {
            jsonWriter.Write(item);
        }
        jsonWriter.WriteArrayEnd();
        jsonWriter.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.ChangeLockStatus, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求锁定_1), stringBuilder, RequestLockHandle);
    }

    /// <summary>
    /// The edited flags are copied onto the guns only when the server reply passes CheckONE;
    /// otherwise the guns keep their old flags and a pending return stays pending.
    /// </summary>
    void RequestLockHandle(WWW www) {
        if (ConnectionController.CheckONE(www.text)) {
            foreach (var item in listHolder) {
                item.gun.isLocked = item.isLocked;
            }
            if (returnAfterLock) {
                goInvoker.GetComponent<FormationController>().goFormation.SetActive(true);
                gameObject.SetActive(false);
				returnAfterLock = false;
				lockingInterface = false;
            }
        }
    }

    /// <summary>
    /// Rebuilds the list for the given type and is also called by the filter, sort and direction
    /// handlers with the stored type and invoker. It records the invoker before anything else,
    /// because the click, confirm and return handlers all reach the calling screen through
    /// goInvoker.
    /// </summary>
    public void CreateList(ListType type, GameObject goInvoker = null) {
        this.goInvoker = goInvoker;
        queueIdleItem.Clear();
        goSort.SetActive((type == ListType.store));
        FactoryController.TriggerSwitchLeftMenuEvent(false);

		// The text shows the count of owned guns against the limit, for example "45/100".
		gunAmount.text = (GameData.listGun.Count).ToString() + '/' + GameData.userInfo.maxGun.ToString();

        if (type == ListType.research) {
            // In research mode the ScrollRect that gets its elasticity changed belongs to the
            // research screen's list controller, not to this object.
            goInvoker.GetComponent<ResearchSkillTrainingController>().characterListController.GetComponent<ScrollRect>().elasticity = 0;
        }
        else{
            GetComponent<ScrollRect>().elasticity = 0;
        }
        gameObject.SetActive(true);
        listType = type;
        if (listType != ListType.formation && listType != ListType.store) {
            // The lock button is only turned off here, never back on, so it relies on its scene
            // state for formation and store lists.
            goLock.SetActive(false);
        }
        if (goFeedNumber != null) {
            goFeedNumber.SetActive(listType == ListType.feed);
        }
        // Repair, retire and feed are multi-select modes, so they show the confirm button; feed
        // also refreshes the stat preview.
        if (listType == ListType.fix || listType == ListType.retire || listType == ListType.feed) {
            if (listType == ListType.feed) {
                ShowFeedValue();
            }
            goConfirm.SetActive(true);
            checkInterface = true;
        }

        // The predicate reads the fields when it runs, not when it is created, so later changes to
        // filteredGunType, listType or listCustomIgnoreGun take effect on the next FindAll. Each
        // early false removes the gun, and a gun that passes every check is listed.
        fliterGun = delegate (Gun g) {
            if (filteredGunType != GunType.all && g.info.type != filteredGunType) {
                return false;
            }
            if (listType == ListType.fix) {
                // Repair lists only damaged guns (life below maxLife) that are not already in
                // repair status.
                if (g.life >= g.maxLife || g.status == GunStatus.fix) {
                    return false;
                }
            }
            if (listCustomIgnoreGun.Contains(g)) {
                return false;
            }
            // While a guide is active, only guns in normal status are offered.
            if (GuideManagerController.Instance && g.status != GunStatus.normal) {
                return false;
            }
            if (listType == ListType.retire) {
                if (g.isLocked || g.teamId != 0) {
                    return false;
                }
            }
            if (listType == ListType.feed) {
                if (g.isLocked || g.teamId != 0) {
                    return false;
                }
            }
            if (listType == ListType.combine) {
                // Combine material must be unlocked, off every team (teamId 0) and share the info
                // id of combineGun.
                if (g.isLocked || g.info.id != combineGun.id || g.teamId != 0) {
                    return false;
                }
            }
            if (listType == ListType.combineMain && g.number == 5) {
                return false;
            }
            // A feed target is dropped once all four of its additions have reached their maxima.
            if (listType == ListType.feedMain && g.maxAddDodge == g.additionDodge && g.maxAddHit == g.additionHit && g.maxAddPow == g.additionPow && g.maxAddRate == g.additionRate) {
                return false;
            }
            return true;
        };
        // An empty item container means this is the first build. Formation and simulator lists
        // then get an extra label with no gun, and repair defaults to sorting by damage.
        if (transformItems.childCount == 0) {
            if(type == ListType.formation || type == ListType.simulator) {
                CommonCharacterListLabelControler controler = (Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/CharacterListLabelEmpty")) as GameObject).GetComponent<CommonCharacterListLabelControler>();
                controler.transform.SetParent(transformItems, false);
                controler.parentController = this;
                controler.gun = null;
            }
            if (listType == ListType.fix) {
                sortType = SortType.damage;
            }
        }

        listFilteredGun = GameData.listGun.FindAll(fliterGun);
        // GameData.Sort receives the opposite flag from the sort-direction toggle, so the same
        // sortType can run in either direction.
        GameData.Sort(listFilteredGun, sortType, listType, opposite);
        
        foreach (var gun in listFilteredGun) {
            // Holders are matched to guns by reference, so a gun that is already shown keeps its
            // holder and only new guns get one instantiated.
            if (!listHolder.Exists((item) => {
                return item.gun == gun;
            })) {
                CommonCharacterListLabelHolderController holder = (Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/CharacterListLabelHolder")) as GameObject).GetComponent<CommonCharacterListLabelHolderController>();
                holder.Init(gun, this);
                listHolder.Add(holder);
            }
        }
        for (int i = 0; i < listHolder.Count; i++) {
            // Holders with no gun, or whose gun was filtered out, are destroyed. The index is
            // moved back after Remove so that the element shifted into slot i is not skipped.
            if (listHolder[i].gun == null || !listFilteredGun.Contains(listHolder[i].gun)) {
                Utility.Destroy(listHolder[i].gameObject);
                listHolder.Remove(listHolder[i]);
                i--;
                continue;
            }
            else {
                listHolder[i].Hide();
                // Shows again the holders that the sort or filter handlers hid before calling this
                // method.
                listHolder[i].gameObject.SetActive(listFilteredGun.Contains(listHolder[i].gun));
            }
        }

        // Holders are placed in the filtered, sorted order starting at sibling 1, or at 2 for
        // formation and combine. For example, in formation the first gun sits at sibling 2 and the
        // next at 3.
        int index = 1;
        if (type == ListType.formation || type == ListType.combine) {
            index++;
        }

        foreach (Gun gun in listFilteredGun) {
            CommonCharacterListLabelHolderController holder = listHolder.Find(delegate (CommonCharacterListLabelHolderController item) {
                return item.gun == gun;
            });
            holder.transform.SetSiblingIndex(index);
            index++;
        }
        transformItems.localPosition = new Vector3(-155, -15000);
    }
    bool opposite;
    /// <summary>
    /// The toggle's state is stored as the sort direction and the list is rebuilt with the same
    /// type and invoker.
    /// </summary>
    public void OnClickSort(bool select) {
        opposite = select;
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        foreach (var item in listHolder) {
            item.gameObject.SetActive(false);
        }
        Reset();
        CreateList(listType, goInvoker);
    }

    /// <summary>
    /// Retire and feed hand the checked guns to the invoker's controller first. Repair calls
    /// SelectGun and leaves this list open, and every other type returns to the invoker.
    /// </summary>
    public void OnClickConfirm() {
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        if (listType == ListType.retire) {
            goInvoker.GetComponent<RetireController>().AddGun(listCheckedGun);
        }
        if (listType == ListType.feed) {
            goInvoker.GetComponent<FeedController>().AddGun(listCheckedGun);
        }
        if (listType == ListType.fix) {
            ReinforcementController.Instance.SelectGun();
        }
        else {
            goInvoker.SetActive(true);
            gameObject.SetActive(false);
            FactoryController.TriggerSwitchLeftMenuEvent(true);
        }
    }

    /// <summary>
    /// Formation and simulator replace a slot and close the list; retire and feed toggle the gun in
    /// the checked list. Repair, research and the main-gun and combine picks pass the gun straight
    /// to the invoker's controller.
    /// </summary>
    public void OnClickItem(Gun gun) {

        switch (listType) {
            case ListType.formation:
                if(!lockingInterface)
                {
                    FormationController formationController = goInvoker.GetComponent<FormationController>();
                    if (gun != null) {
                        // Collects the selected team's guns except the one in the slot being
                        // replaced. If another instance with the same info is found, message
                        // 100048 is shown and the change is refused.
                        List<Gun> list = GameData.listGun.FindAll((Gun g) => { return g.teamId == formationController.currentSelectedTeam && formationController.currentSelectedCharacterLabelId != g.location; });
                        bool rep = false;
                        if (list.Exists((Gun g) => {
                            return g.info == gun.info && g != gun;
                        }))
                        {
                            rep = true;
                        }
                        if (rep) {
                            CommonController.MessageBox(Data.GetLang(100048));
                            return;
                        }
                    }
                    // A null gun comes from the empty label; it skips the duplicate check and is
                    // passed to ChangeCharacter as null.
                    formationController.ChangeCharacter(gun);
                    gameObject.SetActive(false);
                }
                break;
            case ListType.fix:
                ReinforcementController.Instance.ListFixAddOrRemoveGun(gun);
                break;
            case ListType.retire:
                if (listCheckedGun.Contains(gun)) {
                    listCheckedGun.Remove(gun);
                }
                else {
                    listCheckedGun.Add(gun);
                }
                break;
            case ListType.feed:
                if (listCheckedGun.Contains(gun)) {
                    listCheckedGun.Remove(gun);
                    // Each add or remove is reported to the guide controller, and the stat preview
                    // is then recomputed from the updated selection.
                    CommonGuideController.Instance.TriggerGuideFeedCount(false);
                }
                else {
                    listCheckedGun.Add(gun);
                    CommonGuideController.Instance.TriggerGuideFeedCount(true);
                }
                ShowFeedValue();
                break;
            case ListType.feedMain:
                goInvoker.GetComponent<FeedController>().SelectMainGun(gun);
                goInvoker.SetActive(true);
                FactoryController.TriggerSwitchLeftMenuEvent(true);
                gameObject.SetActive(false);
                break;
            case ListType.combineMain:
                goInvoker.GetComponent<CombineController>().SelectMainGun(gun);
                goInvoker.SetActive(true);
                FactoryController.TriggerSwitchLeftMenuEvent(true);
                gameObject.SetActive(false);
                break;
            case ListType.combine:
                goInvoker.SetActive(true);
                goInvoker.GetComponent<CombineController>().SelectGun(gun);
                FactoryController.TriggerSwitchLeftMenuEvent(true);
                gameObject.SetActive(false);
                break;
            case ListType.research:
                goInvoker.GetComponent<ResearchSkillTrainingController>().DisplaySkillChoosePanel(gun);
                break;
            case ListType.simulator:
                var formationCtrl = goInvoker.GetComponent<UISimulatorFormation>();
                if (gun != null) {
                    // Simulator guns are cast to ExGun to read their simulator location, and the
                    // gun at the slot being edited is left out of the duplicate check.
                    var list = BattleSimulatorDataHelper.Instance.listGun.FindAll((g) => {
                        return !(formationCtrl.selectedIdx == ((ExGun)g).Getlocation(SubGunType.Simultor));
                    });
                    bool rep = false;
                    if (list.Exists((g) => {
                        return g.info == gun.info && g != gun;
                    }))
                    {
                        rep = true;
                    }
                    if (rep)
                    {
                        CommonController.MessageBox(Data.GetLang(100048));
                        return;
                    }
                }
                formationCtrl.ChangeCharacter(gun);
                gameObject.SetActive(false);
                break;
        }
    }
    public UnityAction guideAction;
    /// <summary>
    /// Each list type restores its own calling screen.
    /// </summary>
    public void OnClickReturn() {
        switch (listType) {
            case ListType.formation:
                // In lock mode the button sprite is swapped back and the pending lock changes are
                // sent. returnAfterLock then keeps the list open until RequestLock or its response
                // handler closes it.
                if (lockingInterface) {
                    Sprite temp = imageLockButton.sprite;
                    imageLockButton.sprite = spriteLockButton;
                    spriteLockButton = temp;
                    returnAfterLock = true;
                    RequestLock();
                }
                else {
                    goInvoker.GetComponent<FormationController>().goFormation.SetActive(true);
                }
                break;
            case ListType.fix:
                // Leaving repair resets the invoker's position, shows the repair bar again, and
                // clears the selection through Reset.
                goInvoker.transform.localPosition = Vector3.zero;
                ReinforcementController.Instance.imageFixBar.gameObject.SetActive(true);
                Reset();
                break;
            case ListType.research:
                var researchCtrl = goInvoker.GetComponent<ResearchSkillTrainingController>();
                researchCtrl.goLeft.SetActive(true);
                researchCtrl.characterListController.GetComponent<ScrollRect>().elasticity = 0;
                researchCtrl.goScrollRect.gameObject.SetActive(true);
                researchCtrl.researchSkillChoosePanle.gameObject.SetActive(false);
                    researchCtrl.ShowResearchCoinBar();
                break;
            case ListType.simulator:
                UISimulatorFormation formationCtrl = goInvoker.GetComponent<UISimulatorFormation>();
                formationCtrl.goFormation.SetActive(true);
                goInvoker.SetActive(true);
                FactoryController.TriggerSwitchLeftMenuEvent(true);
                break;
            default:
                goInvoker.SetActive(true);
                FactoryController.TriggerSwitchLeftMenuEvent(true);
                break;
        }
        // When a lock request is still pending, closing is left to the response handler.
        if(!returnAfterLock)
        {
            gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Toggles the select status of every holder whose gun is not in the current repair selection.
    /// </summary>
    public void ChangeListLabelToBlack() {
        foreach (var item in listHolder) {
            if (item.gun != null) {
                if (!ReinforcementController.Instance.listCurrentSelectFixGun.Contains(item.gun)) {
                    item.ChangeSelectStatus();
                }
            }
        }
    }

    /// <summary>
    /// Does anything only when a ReinforcementController exists. It undoes the blackened labels,
    /// unchecks every label and empties the repair selection, so a rebuild starts with nothing
    /// selected.
    /// </summary>
    public void Reset() {
        if (ReinforcementController.Instance) {
            if (ReinforcementController.Instance.isCurrentLabelBlack) {
                ChangeListLabelToBlack();
            }
            ReinforcementController.Instance.isCurrentLabelBlack = false;
            foreach (var item in listHolder) {
                if (item.currentLabel != null) {
                    item.currentLabel.isChecked = false;
                }
            }
            ReinforcementController.Instance.listCurrentSelectFixGun.Clear();
        }
    }

    /// <summary>
    /// Multi-touch is turned back on before the store-room check, so it is restored even where the
    /// cancel button is not touched.
    /// </summary>
    public void OnDisable() {
        Input.multiTouchEnabled = true;
        if (StoreRoomController.Instance != null)
            return;
        Transform parent;
        if (UISimulatorFormation.isExist)
        {
            parent = UISimulatorFormation.Instance.transform;
        }
        else
        {
            parent = CommonController.MainCanvas.transform;
        }
        // The shared Top/ButtonCancel lives under the simulator formation when one exists,
        // otherwise under the main canvas. The lookup must match the one OnEnable used.
        parent.Find("Top/ButtonCancel").gameObject.SetActive(false);
        parent.Find("Top/ButtonCancel").gameObject.GetComponent<Button>().onClick.RemoveAllListeners();
    }
    /// <summary>
    /// While the list is shown, multi-touch is off and the shared cancel button is rewired to
    /// OnClickReturn. The old listeners are cleared first so that repeated enables do not stack
    /// handlers.
    /// </summary>
    public void OnEnable() {
        Input.multiTouchEnabled = false;
        if (StoreRoomController.Instance != null) {
            return;
        }

        Transform parent;
        if (UISimulatorFormation.isExist) {
            parent = UISimulatorFormation.Instance.transform;
        }
        else {
            parent = CommonController.MainCanvas.transform;
        }
        parent.Find("Top/ButtonCancel").gameObject.SetActive(true);
        ExButton btnCancel = parent.Find("Top/ButtonCancel").gameObject.GetComponent<ExButton>();
        btnCancel.onClick.RemoveAllListeners();
        btnCancel.AddOnClickBack(OnClickReturn, AudioUI.UI_cancel);
    }
    /// <summary>
    /// A scratch list reused by ShowFeedValue and emptied at the end of each call.
    /// </summary>
    List<Gun> listFeedGunCompute = new List<Gun>();
    /// <summary>
    /// Joins the guns already chosen on the feed screen with the guns ticked here, and asks
    /// FeedController for the total gain of each stat. It then writes before and after values for
    /// the main gun.
    /// </summary>
    public void ShowFeedValue() {
        foreach (var item in FeedController.inst.listSelectedGunItem) {
            listFeedGunCompute.Add(item.gun);
        }
        foreach (var item in listCheckedGun) {
            listFeedGunCompute.Add(item);
        }
        int _Pow, _Hit, _Dodge, _Rate;
        FeedController.inst.FeedValuleCompute(out _Pow, out _Hit, out _Dodge, out _Rate, null, listFeedGunCompute);

        textPowBefore.text = FeedController.inst.mainGunItem.gun.BaseAndAdditionPow.ToString();
        // Before is the current base-plus-addition value and after adds the gain. For example, 40
        // + 8 = 48 against a cap of basePow 30 + maxAddPow 15 = 45, so the after text takes the
        // rank-5 colour.
        int powAfter = FeedController.inst.mainGunItem.gun.BaseAndAdditionPow + _Pow;
        ChangeTextColor(textPowAfter, powAfter >= (FeedController.inst.mainGunItem.gun.basePow + FeedController.inst.mainGunItem.gun.maxAddPow));
        textPowAfter.text = powAfter.ToString();

        textHitBefore.text = FeedController.inst.mainGunItem.gun.BaseAndAdditionHit.ToString();
        int hitAfter = FeedController.inst.mainGunItem.gun.BaseAndAdditionHit + _Hit;
        ChangeTextColor(textHitAfter, hitAfter >= (FeedController.inst.mainGunItem.gun.baseHit + FeedController.inst.mainGunItem.gun.maxAddHit));
        textHitAfter.text = hitAfter.ToString();

        textDodgeBefore.text = FeedController.inst.mainGunItem.gun.BaseAndAdditionDodge.ToString();
        int dodgeAfter = FeedController.inst.mainGunItem.gun.BaseAndAdditionDodge + _Dodge;
        ChangeTextColor(textDodgeAfter, dodgeAfter >= (FeedController.inst.mainGunItem.gun.baseDodge + FeedController.inst.mainGunItem.gun.maxAddDodge));
        textDodgeAfter.text = dodgeAfter.ToString();

        textRateBefore.text = FeedController.inst.mainGunItem.gun.BaseAndAdditionRate.ToString();
        int rateAfter = FeedController.inst.mainGunItem.gun.BaseAndAdditionRate + _Rate;
        ChangeTextColor(textRateAfter, rateAfter >= (FeedController.inst.mainGunItem.gun.baseRate + FeedController.inst.mainGunItem.gun.maxAddRate));
        textRateAfter.text = rateAfter.ToString();
		// Clearing the scratch list keeps the next preview from counting these guns twice.
		listFeedGunCompute.Clear();
    }

    public void ChangeTextColor(Text text, bool MaxOrNot) {
        // Values at or above the cap get the rank-5 colour, and all lower values get the rank-2
        // colour.
        text.color = MaxOrNot ? ColorData.GunRankColor(5) : ColorData.GunRankColor(2);
    }



}
