/*
 * Drives a research screen with three tabs (skill training, equipment strengthening, equipment
 * calibration) chosen from a left-hand toggle group. Awake wires the toggle clicks and binds both
 * static events to this instance, so other code can show or hide the left menu, or bring the top
 * bar forward, through the static trigger methods. Start hides tabs whose game function is
 * switched off, disables locked ones, sets up the back button and opens the tab given by
 * CommonController.sceneJumpType. UpdateToggleState shows the panel whose index matches and hides
 * the others.
 */
using UnityEngine;

public class ResearchController : _tBaseUIInstance<ResearchController>
{

    public delegate void SwitchLeftMenuHandler(bool isShow);

    public static event SwitchLeftMenuHandler SwitchLeftMenuEvent;

    /// <summary>
    /// With no subscriber the null check makes the trigger do nothing.
    /// </summary>
    public static void TriggerSwitchLeftMenuEvent(bool isShow)
    {
        if (SwitchLeftMenuEvent != null)
        {
            SwitchLeftMenuEvent(isShow);
        }
    }

    public delegate void TopToFrontHandler();

    public static event TopToFrontHandler TopToFrontEvent;

    public static void TriggerTopToFrontEvent()
    {
        if (TopToFrontEvent != null)
        {
            TopToFrontEvent();
        }
    }

    /// <summary>
    /// Each of these properties looks its element up by path on every access, so nothing is cached.
    /// </summary>
    ExToggle toggleSkillTraining { get { return uiHolder.GetUIElement<ExToggle>("Left/LeftButtonToggleGroup/btnSkillTrainning"); } }
    ExToggle toggleEquipStrengthen { get { return uiHolder.GetUIElement<ExToggle>("Left/LeftButtonToggleGroup/btnEquipStrengthen"); } }
    ExToggle toggleEquipCalibration { get { return uiHolder.GetUIElement<ExToggle>("Left/LeftButtonToggleGroup/btnEquipCalibration"); } }
    GameObject goMain { get { return uiHolder.GetUIElement<GameObject>("Main"); } }
    GameObject goResearch { get { return uiHolder.GetUIElement<GameObject>("Main/SkillTrainingMain"); } }
    GameObject goEquipStrengthen { get { return uiHolder.GetUIElement<GameObject>("Main/EquipStrengthen"); } }

	/// <summary>
	/// Unlike the others, this is found under the shared main canvas, not uiHolder, so "Top/Return"
	/// must exist there.
	/// </summary>
	ExButton btnReturn {get {return CommonController.MainCanvas.transform.Find ("Top/Return").GetComponent <ExButton>();}}

    GameObject goLeft { get { return uiHolder.GetUIElement<GameObject>("Left"); } }

    public Transform topHolder { get { return uiHolder.GetUIElement<Transform>("Top"); } }

    private ResearchEquipmentStrengthenController _equipmentStrengthenController;

    /// <summary>
    /// Created under Main on first read; Unity's bool conversion on a destroyed object is false, so
    /// a destroyed panel is recreated here too.
    /// </summary>
    public ResearchEquipmentStrengthenController equipmentStrengthenController
    {
        get
        {
            if (!_equipmentStrengthenController)
            {
                _equipmentStrengthenController = Prefab.CreateEquipmentStrengthen(goMain.transform);
            }
            return _equipmentStrengthenController;
        }
    }

    private bool unlockedEquipStrengthen;

    private bool unlockedEquipCalibration;

    private ResearchEquipmentCalibrationController _equipmentCalibrationController;

    public ResearchEquipmentCalibrationController equipmentCalibrationController
    {
        get
        {
            if (!_equipmentCalibrationController)
            {
                _equipmentCalibrationController = Prefab.CreateEquipmentCalibration(goMain.transform);
            }
            return _equipmentCalibrationController;
        }
    }

    protected override void InitUIElements()
    {
        toggleSkillTraining.button.onClick.AddListener(OnClickSkillTrain);
        toggleEquipStrengthen.button.onClick.AddListener(OnClickEquipStrengthen);
        toggleEquipCalibration.button.onClick.AddListener(OnClickEquipCalibration);
        // Plain assignment replaces any earlier handler, so only the latest instance receives
        // these events.
        SwitchLeftMenuEvent = SwitchLeftMenu;
        TopToFrontEvent = SetTopToFront;
    }

    void Start()
    {
        if (!GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipCalibration))
        {
            toggleEquipCalibration.gameObject.SetActive(false);
        }

        if (!GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.EquipStrengthen))
        {
            toggleEquipStrengthen.gameObject.SetActive(false);
        } 

        // Unlock state is read once here; unlocking while the screen is open leaves the toggles
        // and click guards unchanged until Start runs again.
        unlockedEquipStrengthen = Data.EquipStrenghthenUnlocked();
        unlockedEquipCalibration = Data.EquipCalibrationUnlocked();

        if (!unlockedEquipStrengthen)
        {
            toggleEquipStrengthen.SwitchDisable(true);
        }
        if (!unlockedEquipCalibration)
        {
            toggleEquipCalibration.SwitchDisable(true);
        }
		
		btnReturn.AddOnClickBack(null,AudioUI.UI_cancel);
        // The strengthen and calibration getters run even when their flag is false, so this call
        // creates both panels before hiding them.
        UpdateToggleState(CommonController.sceneJumpType);

        // A jump type outside 0 to 2 leaves every panel hidden and no toggle group appearance
        // refreshed.
        switch (CommonController.sceneJumpType)
        {
            case 0: toggleSkillTraining.UpdateGroupAppearance(); break;
            case 1: toggleEquipStrengthen.UpdateGroupAppearance(); break;
            case 2: toggleEquipCalibration.UpdateGroupAppearance(); break;
        }
    }
	
    void Awake()
    {
        InitUIElements();
    }

    public override void OnDestroy()
    {
        SwitchLeftMenuEvent = null;
        base.OnDestroy();
    }

    /// <summary>
    /// Each open rebuilds the research bars through the singleton and plays the select sound.
    /// </summary>
    public void OpenResearchSkillTraining(bool check)
    {
        goResearch.SetActive(check);
        if (check)
        {
            ResearchSkillTrainingController.Instance.InstantiateResearchBar();
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }

    public void OpenEquipStrengthen(bool check)
    {
        equipmentStrengthenController.gameObject.SetActive(check);
        if (check)
        {
            equipmentStrengthenController.Play();
        }
        if (check)
        {
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }

    public void OpenEquipCalibration(bool check)
    { 
        equipmentCalibrationController.gameObject.SetActive(check);
        if (check)
        {
            equipmentCalibrationController.Play();
        }
        if (check)
        {
            CommonAudioController.PlayUI(AudioUI.UI_selete);
        }
    }

    /// <summary>
    /// For example, index 1 hides skill training, activates and plays strengthen, and hides
    /// calibration; since at most one flag is true, the select sound plays at most once per call.
    /// </summary>
    public void UpdateToggleState(int _toggleIndex)
    {
        OpenResearchSkillTraining(_toggleIndex == 0);
        OpenEquipStrengthen(_toggleIndex == 1);
        OpenEquipCalibration(_toggleIndex == 2);
    }

    void SwitchLeftMenu(bool isShow)
    {
        // The null check lets the event fire safely after Left is gone.
        if (goLeft != null)
            goLeft.SetActive(isShow);
    }

    void SetTopToFront()
    {
        // Moving Top to the last sibling draws it above the other children of its parent.
        topHolder.SetAsLastSibling();
    }

    void OnClickSkillTrain()
    {
        UpdateToggleState(0);
    }

    void OnClickEquipStrengthen()
    {
        // A locked tab shows a message naming the mission that unlocks it and keeps the current
        // tab.
        if (!unlockedEquipStrengthen)
        {
            CommonController.MessageBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.通关解锁该模块_75), Data.EquipStrenghthenUnlockedMissionName()));
            return;
        }
        UpdateToggleState(1);
    }

    void OnClickEquipCalibration()
    {
        if (!unlockedEquipCalibration)
        {
            CommonController.MessageBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MISSIONSELECTION.通关解锁该模块_75), Data.EquipCalibrationUnlockedMissionName()));
            return;
        }
        UpdateToggleState(2);
    }
}
