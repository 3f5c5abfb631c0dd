/*
 * Hub of the factory screen, where six left-menu buttons switch panels by an integer id. The ids
 * are 0 gun development, 1 retire, 2 feed, 3 combine, 4 equipment development and 5 equipment
 * retire. InitUIElements wires the buttons with these ids, sets their badges and locks the
 * equipment buttons when equipment is not unlocked. Start uses CommonController.sceneJumpType both
 * for the toggle look and for the panel shown. Two static events let other code reset forms, fired
 * on every switch, and show or hide the left menu; Awake subscribes to the menu event and
 * OnDestroy clears both.
 */
using UnityEngine;
using GF.Battle;

public class FactoryController : _tBaseUIInstance<FactoryController>
{

    public GameObject goDevelop;
    public GameObject goRetire;
    public GameObject goFeed;
    public GameObject goConbine;
    public GameObject goDevelopSlotHolder;
    public GameObject goEquipmentDevelop1;
    public GameObject goEquipmentDevelopSlotHolder;
    public GameObject goEquipmentRetire;
    public GameObject goNewGunToCombine;

    public TweenPosition tweenDevelop1;
    public TweenPosition tweenDevelop2;
    public TweenPosition tweengoRetire;
    public TweenPosition tweengoFeed;
    public TweenPosition tweengoConbine;
    public TweenPosition tweengoEquipmentDevelop1;
    public TweenPosition tweengoEquipmentDevelop2;
    public TweenPosition tweengoEquipmentRetire;

    public TweenFade tweenFDevelop;
    public TweenFade tweenFgoRetire;
    public TweenFade tweengoFFeed;
    public TweenFade tweengoFConbine;
    public TweenFade tweengoFEquipmentDevelop;
    public TweenFade tweengoFEquipmentRetire;

    public GameObject goLeft;

    public int currentId;

    /// <summary>
    /// Each access looks the element up by path through uiHolder; nothing is cached.
    /// </summary>
    private ExButton btnGunDevelop
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnGunDevelop");
        }
    }
    public ExButton btnCombine
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnCombine");
        }
    }
    private ExButton btnFeed
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnFeed");
        }
    }
    private ExButton btnRetire
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnRetire");
        }
    }
    private ExButton btnEquipmentDevelop
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnEquipmentDevelop");
        }
    }
    private ExButton btnEquipmentRetire
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("SecondaryMenu/ToggleGroup/btnEquipmentRetire");
        }
    }
    private ExButton btnReturn
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Top/Return");
        }
    }
    protected override void InitUIElements()
    {
        // The unlock flag is read once during setup, so a later change is not reflected in the
        // lock state.
        bool isEquipmentUnlock = GameData.userInfo.unlockEquipment;
        // The ids passed here must match the cases in OnClickLeft and UpdateToggleState.
        btnGunDevelop.AddOnClick(OnClickLeft, 0,AudioUI.UI_selete);
        //枪锻造
        btnCombine.AddOnClick(OnClickLeft, 3, AudioUI.UI_selete);
        btnFeed.AddOnClick(OnClickLeft, 2, AudioUI.UI_selete);
        btnRetire.AddOnClick(OnClickLeft, 1, AudioUI.UI_selete);
        btnEquipmentDevelop.AddOnClick(OnClickLeft, 4, AudioUI.UI_selete);
        btnEquipmentRetire.AddOnClick(OnClickLeft, 5, AudioUI.UI_selete); 

        btnGunDevelop.SetBadge(Badge.BadgeType.ExistsGunToDevelop);
        btnEquipmentDevelop.SetBadge(Badge.BadgeType.ExistsEquipToDevelop);
        btnCombine.SetBadge(Badge.BadgeType.ExistsGunToCombine);

        // 未解锁情况
        if(!isEquipmentUnlock)
        {
            // The locked buttons still have their click ids registered; SetLock and AddLockOnClick
            // decide that a press shows the unlock message.
            btnEquipmentDevelop.SetLock();
            btnEquipmentDevelop.AddLockOnClick(CommonController.MessageBox, Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.装备系统将在通关后解锁_19), AudioUI.UI_default);
            btnEquipmentRetire.SetLock();
            btnEquipmentRetire.AddLockOnClick(CommonController.MessageBox, Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.装备系统将在通关后解锁_19), AudioUI.UI_default);
        }
  
    }

    /// <summary>
    /// Refreshes only the three buttons that were given badges in InitUIElements.
    /// </summary>
    public void UpdateBadges()
    {
        this.btnGunDevelop.UpdateBadge();
        this.btnEquipmentDevelop.UpdateBadge();
        this.btnCombine.UpdateBadge();
    }

    public override void Awake()
    {
        base.Awake();
        // Subscribes an instance method to a static event; OnDestroy clears it again.
        FactoryController.SwitchLeftMenuEvent += new FactoryController.SwitchLeftMenuHandler(this.SwitchLeftMenu);
    }

    private void Start()
    {
        // Both calls get the same id, so the highlighted toggle and the visible panel agree. Ids
        // outside 0 to 5 fall back to gun development in both.
        this.UpdateToggleState(CommonController.sceneJumpType);
        this.OnClickLeft(CommonController.sceneJumpType);
        this.btnReturn.gameObject.SetActive(true);
        this.btnReturn.AddOnClickBack(null, AudioUI.UI_cancel);
    }

    private void SwitchLeftMenu(bool isShow)
    {
        this.goLeft.SetActive(isShow);
    }

    public override void OnDestroy()
    {
        base.OnDestroy();
        // Assigning null removes every handler, including ones other scripts added, so nothing
        // keeps a reference to a destroyed screen.
        FactoryController.ResetFormEvent = null;
        FactoryController.SwitchLeftMenuEvent = null;
    }

    public static event FactoryController.ResetForm ResetFormEvent;

    public static event FactoryController.SwitchLeftMenuHandler SwitchLeftMenuEvent;

    public static void TriggerSwitchLeftMenuEvent(bool isShow)
    {
        // An event with no subscribers is null, so it is checked before invoking.
        if (FactoryController.SwitchLeftMenuEvent != null)
        {
            FactoryController.SwitchLeftMenuEvent(isShow);
        }
    }

    public static void TriggerResetFormEvent()
    {
        if (FactoryController.ResetFormEvent != null)
        {
            FactoryController.ResetFormEvent();
        }
    }
    /// <summary>
    /// Changes only the toggle group's appearance; it does not run the click logic.
    /// </summary>
    private void UpdateToggleState(int id)
    {
        switch (id)
        {
            case 0:
                this.btnGunDevelop.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            case 1:
                this.btnRetire.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            case 2:
                this.btnFeed.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            case 3:
                this.btnCombine.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            case 4:
                this.btnEquipmentDevelop.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            case 5:
                this.btnEquipmentRetire.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
            default:
                this.btnGunDevelop.GetComponent<ExToggle>().UpdateGroupAppearance();
                break;
        }
    }
    public void OnClickLeft(int id)
    {
        this.currentId = id;
        // The reset fires on every switch, even when the same id is chosen again, and before any
        // panel is shown.
        FactoryController.TriggerResetFormEvent();
        this.goDevelop.SetActive(false);
        this.goRetire.SetActive(false);
        this.goFeed.SetActive(false);
        this.goConbine.SetActive(false);
        this.goEquipmentDevelop1.SetActive(false);
        this.goEquipmentRetire.SetActive(false);
        // The resource panel is hidden on every switch, and no case here turns it back on.
        FactoryResourceController.Instance.gameObject.SetActive(false);
        switch (id)
        {
            case 0:
                this.goDevelop.SetActive(true);
                // Slot holders are activated in cases 0 and 4 but never deactivated by this
                // method.
                this.goDevelopSlotHolder.SetActive(true);
                this.tweenDevelop1.Play();
                this.tweenDevelop2.Play();
                this.tweenFDevelop.Play();
                break;
            case 1:
                this.goRetire.SetActive(true);
                this.tweengoRetire.Play();
                this.tweenFgoRetire.Play();                
                break;
            case 2:
                this.goFeed.SetActive(true);
                this.tweengoFeed.Play();
                this.tweengoFFeed.Play();               
                break;
            case 3:
                this.goConbine.SetActive(true);
                this.tweengoConbine.Play();
                this.tweengoFConbine.Play();
                break;
            case 4:
                this.goEquipmentDevelop1.SetActive(true);
                this.goEquipmentDevelopSlotHolder.SetActive(true);
                this.tweengoEquipmentDevelop1.Play();
                this.tweengoEquipmentDevelop2.Play();
                this.tweengoFEquipmentDevelop.Play();
                break;
            case 5:
                this.goEquipmentRetire.SetActive(true);
                this.tweengoEquipmentRetire.Play();
                this.tweengoFEquipmentRetire.Play();
                break;
            // Unknown ids show the gun development panel, the same as case 0.
            default:
                this.goDevelop.SetActive(true);
                this.goDevelopSlotHolder.SetActive(true);
                this.tweenDevelop1.Play();
                this.tweenDevelop2.Play();
                this.tweenFDevelop.Play();
                break;
        }
    }


    public delegate void ResetForm();
    public delegate void SwitchLeftMenuHandler(bool isShow);
}
