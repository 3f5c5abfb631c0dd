/*
 * Runs the collection book screen. Four toggles on the left each show one content panel under
 * "Main" and refresh the top header with a title, an "owned/total" count, a percentage and a fill
 * bar. Each panel controller is built lazily on first access through its property, then kept and
 * only shown or hidden. InitUIElements wires each toggle's onValueChanged to its Open handler, so
 * turning a toggle on or off both switches its panel and recolors the toggle. Start opens the
 * character panel directly, before any toggle has been pressed.
 */
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class IllustratedBookController : _tBaseUIInstance<IllustratedBookController> {
    /// <summary>
    /// Each UI element property looks its object up through uiHolder by path on every read, instead
    /// of caching it in a field.
    /// </summary>
    private Transform MainParent {
        get { return uiHolder.GetUIElement<Transform>("Main"); }
    }

    /// <summary>
    /// Backing fields for the lazy panel properties below; each stays null until its panel is first
    /// requested.
    /// </summary>
    private IllustratedBookCharacterListController _illustratedBookCharacterListController;
    private IllustratedBookFuListController _illustratedBookFuListController;
    private IllustratedBookCGPlayBackController _illustratedBookCGPlayBackController;
    private IllustratedBookAchievementListController _illustratedBookAchievementListController;

    private Toggle characterButton {
        get { return uiHolder.GetUIElement<Toggle>("Left/LeftButtonToggleGroup/CharacterButton"); }
    }
    private Toggle fuButton {
        get { return uiHolder.GetUIElement<Toggle>("Left/LeftButtonToggleGroup/FurnitureButton"); }
    }
    private Toggle achievementButton {
        get { return uiHolder.GetUIElement<Toggle>("Left/LeftButtonToggleGroup/AchievementButton"); }
    }
    private Toggle playBackButton {
        get { return uiHolder.GetUIElement<Toggle>("Left/LeftButtonToggleGroup/PlayBack"); }
    }
    public Text textNumber {
        get { return uiHolder.GetUIElement<Text>("Top/Collect/Number"); }
    }
    public Text textPercent {
        get { return uiHolder.GetUIElement<Text>("Top/Collect/Percentage"); }
    }
    private Text textTitle {
        get { return uiHolder.GetUIElement<Text>("Top/Collect/Title"); }
    }
    public Image imagePercent {
        get { return uiHolder.GetUIElement<Image>("Top/Collect/Image"); }
    }
    public ExButton btnReturn {
        get { return uiHolder.GetUIElement<ExButton>("Top/Return"); }
    }

    /// <summary>
    /// Creates the character list under MainParent the first time it is read. Later reads return
    /// the same instance, so SetActive shows or hides one panel rather than stacking new ones.
    /// </summary>
    public IllustratedBookCharacterListController illustratedBookCharacterListController {
        get {
            if(_illustratedBookCharacterListController == null) {
                _illustratedBookCharacterListController = Prefab.CreateIllusCharacterListController(MainParent);
            }
            return _illustratedBookCharacterListController;
        }
    }
    public IllustratedBookFuListController illustratedBookFuListController {
        get {
            if(_illustratedBookFuListController == null) {
                _illustratedBookFuListController = Prefab.CreateIllusFulistController(MainParent);
            }
            return _illustratedBookFuListController;
        }
    }
    public IllustratedBookCGPlayBackController illustratedBookCGPlayBackController {
        get {
            if(_illustratedBookCGPlayBackController == null) {
                _illustratedBookCGPlayBackController = Prefab.CreateIllusCGController(MainParent);
            }
            return _illustratedBookCGPlayBackController;
        }
    }

    /// <summary>
    /// Unlike the other three panels, this one is instantiated straight from a prefab path and then
    /// reparented with worldPositionStays false, so it takes its layout from MainParent.
    /// </summary>
    public IllustratedBookAchievementListController illustratedBookAchievementListController {
        get {
            if(_illustratedBookAchievementListController == null) {
                _illustratedBookAchievementListController = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/IllustratedBook/AchievementList", ".prefab") as GameObject).GetComponent<IllustratedBookAchievementListController>();
                _illustratedBookAchievementListController.transform.SetParent(MainParent, false);
            }
            return _illustratedBookAchievementListController;
        }
    }

    protected override void InitUIElements() {
        characterButton.onValueChanged.AddListener(OpenCharacterPanel);
        fuButton.onValueChanged.AddListener(OpenFuPanel);
        achievementButton.onValueChanged.AddListener(OpenAchievement);
        playBackButton.onValueChanged.AddListener(OpenPlayBack);
    }
    public override void Awake() {
        base.Awake();
    }
    void Start() {
        // Calls the handler by hand so the character panel and its header are in place at startup;
        // this does not change the toggle's own isOn state.
        OpenCharacterPanel(true);
        btnReturn.AddOnClickBack();
    }
    public void OpenCharacterPanel(bool check) {

        // Header fields are rewritten only when the toggle turns on; on turn-off, only the panel
        // and the color change. Example: 37 owned of 150 gives "37/150". The percentage is
        // 100f*37/150 = 24.67, which the int cast truncates to "24%", and fillAmount is 0.2467.
        if(check) {
            textTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.人形收集_225);
            textNumber.text = Data.GetUserInfo().dctGunCollect.Count + "/" + GameData.listGunInfo.Count;
            textPercent.text = string.Format("{0}%", ((int)(100f * Data.GetUserInfo().dctGunCollect.Count / GameData.listGunInfo.Count)).ToString());
            imagePercent.fillAmount = Convert.ToSingle(Data.GetUserInfo().dctGunCollect.Count) / Convert.ToSingle(GameData.listGunInfo.Count);
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }

        illustratedBookCharacterListController.gameObject.SetActive(check);
        // The selected toggle is tinted ColorData.orange and a deselected one white.
        characterButton.image.color = check ? ColorData.orange : Color.white;
    }
    public void OpenFuPanel(bool check) {

        fuButton.image.color = check ? ColorData.orange : Color.white;
        illustratedBookFuListController.gameObject.SetActive(check);
        if(check) {
            textTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.家具收集_226);
            textNumber.text = Data.GetUserInfo().listFuCollect.Count + "/" + GameData.listFurnitureInfo.Count;
            textPercent.text = string.Format("{0}%", ((int)(100f * Data.GetUserInfo().listFuCollect.Count / GameData.listFurnitureInfo.Count)).ToString());
            imagePercent.fillAmount = Convert.ToSingle(Data.GetUserInfo().listFuCollect.Count) / Convert.ToSingle(GameData.listFurnitureInfo.Count);
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }
    public void OpenPlayBack(bool check) {

        playBackButton.image.color = check ? ColorData.orange : Color.white;
        illustratedBookCGPlayBackController.gameObject.SetActive(check);
        if(check) {
            textTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.剧情解锁_227);
            // Count, percentage text and fill value come ready-made from Data's AVG unlock helpers
            // instead of being computed here.
            textNumber.text = Data.AVGUnlockNumRatio();
            textPercent.text = Data.AVGUnlockPercentRatio();
            imagePercent.fillAmount = Data.AVGUnlockPercent();
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }
    public void OpenAchievement(bool check) {
        achievementButton.image.color = check ? ColorData.orange : Color.white;
        illustratedBookAchievementListController.gameObject.SetActive(check);

        // There is no check test here: title, count, percentage and sound are updated whenever
        // this toggle changes, on or off.
        textTitle.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.成就_228);
        textNumber.text = string.Format("{0}/{1}", Data.AchievementCompletedCount(), GameData.listAchievementInfo.Count);
        // The 1f factor forces float division, so 12 of 48 gives 0.25. "P0" then formats with no
        // decimals and rounds, unlike the truncating int cast in the other handlers; its exact
        // spacing and sign placement follow the current culture.
        float per = 1f * Data.AchievementCompletedCount() / GameData.listAchievementInfo.Count;
        textPercent.text = per.ToString("P0");
        imagePercent.fillAmount = per;


        CommonAudioController.PlayUI(AudioUI.UI_selete);
    }
}
