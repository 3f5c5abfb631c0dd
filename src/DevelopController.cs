/*
 * Runs the gun production slot panel. UpdateSlots rebuilds the slot objects from the user's
 * unlocked slot count. OnClickItem sends a clicked slot item down one of three paths: idle slots
 * open FactoryResourceController to start a build, running ones offer a paid quick finish, and
 * finished ones are collected. OnClickItem stores currentSelectedItem, is16 and type, and every
 * request and handler below reads them, so it must run before any of them. Each server response
 * ends in UpdateSlots, so the slots always redraw from GameData after a change.
 */
using GF.Battle;
using LitJson;
using System;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DevelopController : _tBaseUIInstance<DevelopController>
{
    /// <summary>
    /// Fired by RequestStartDevelopGunHandle once the server has accepted a new build.
    /// </summary>
    public delegate void StartDevelopSuccessEventHandler();
    public static event StartDevelopSuccessEventHandler StartDevelopSuccessEvent;
    public static void TiggerStartDevelopSuccessEvent()
    {
        // The null check skips the call when no handler is subscribed.
        if (StartDevelopSuccessEvent != null)
        {
            StartDevelopSuccessEvent();
        }
    }
    

    /// <summary>
    /// Total slots drawn, locked and unlocked together; UpdateSlots fills the range after the
    /// unlocked slots up to this value with locked ones.
    /// </summary>
    public static readonly int SLOT_COUNT = 8;

    public static GameObject[] slots = new GameObject[SLOT_COUNT];

    /// <summary>
    /// Throttle flag for PlayBuildOverVoice; set while a voice is playing and cleared 5 seconds
    /// later.
    /// </summary>
    private bool isVoicePlaying = false;

    public List<DevelopLockedSlotController> listLockedSlot = new List<DevelopLockedSlotController>();
    public List<DevelopUnlockedSlotController> listUnlockedSlot = new List<DevelopUnlockedSlotController>();

    public Transform slotHolder;

    /// <summary>
    /// Set by OnClickItem and read by every request and handler below, which all act on this item's
    /// slotId.
    /// </summary>
    public DevelopItemController currentSelectedItem = null;

    /// <summary>
    /// True for slots whose id is even; see OnClickItem.
    /// </summary>
    public bool is16 = false;
    public DevelopType type = DevelopType.Gun;
    /// <summary>
    /// Read once in Start and reused by every later UpdateSlots, so a change made while the panel
    /// is open only shows once Start runs again.
    /// </summary>
    private bool canSpDevUnlock = false;

    protected override void InitUIElements()
    {
    }

    // Use this for initialization
    void Start()
    {
        // Must be read before UpdateSlots, which hands it to each unlocked slot.
        canSpDevUnlock = Data.CanSpecialDevelopUnlock();
        UpdateSlots();
        // If any slot already holds a finished build when the panel opens, the voice plays once;
        // break stops it from being asked again for the remaining slots.
        foreach (DevelopUnlockedSlotController ds in listUnlockedSlot)
        {
            if (ds.developItemIOP != null && ds.developItemIOP.developAction != null && ds.developItemIOP.isFinished ||
                ds.developItem16 != null && ds.developItem16.developAction != null && ds.developItem16.isFinished)
            {
                PlayBuildOverVoice();
                break;
            }
        }
    }

    /// <summary>
    /// Destroys all slot objects and creates them again from the current user data, so every state
    /// change is redrawn with one call.
    /// </summary>
    public void UpdateSlots()
    {
        foreach (DevelopLockedSlotController dls in listLockedSlot)
        {
            // DestroyImmediate removes the old objects at once, so the holder never holds old and
            // new slots side by side while the new ones are parented.
            GameObject.DestroyImmediate(dls.gameObject);
        }
        listLockedSlot.Clear();

        foreach (DevelopUnlockedSlotController dus in listUnlockedSlot)
        {
            GameObject.DestroyImmediate(dus.gameObject);
        }
        listUnlockedSlot.Clear();

        // Slot ids are 1-based. With maxDevelopSlot = 5, slots 1–5 are unlocked and 6–8 are
        // locked; if the value is 8 or more, the locked loop never runs.
        for (int i = 1; i <= GameData.userInfo.maxDevelopSlot; i++)
        {
            DevelopUnlockedSlotController dc = GameObject.Instantiate<GameObject>(ResManager.GetObjectByPath("UGUIPrefabs/Factory/FactorySlotUnlocked", ".prefab") as GameObject)
                .GetComponent<DevelopUnlockedSlotController>();
            dc.transform.SetParent(slotHolder, false);
            listUnlockedSlot.Add(dc);

            // A SpecialGun left from an earlier click is reset to Gun, and the field keeps that
            // value, so later requests read Gun until OnClickItem sets type again.
            type = type == DevelopType.SpecialGun ? DevelopType.Gun : type;
            dc.Init(i, this, type, canSpDevUnlock);
        }

        for (int i = GameData.userInfo.maxDevelopSlot + 1; i <= SLOT_COUNT; i++)
        {
            DevelopLockedSlotController dlc = GameObject.Instantiate<GameObject>(ResManager.GetObjectByPath("UGUIPrefabs/Factory/FactorySlotLocked", ".prefab") as GameObject)
                .GetComponent<DevelopLockedSlotController>();
            dlc.transform.SetParent(slotHolder, false);
            listLockedSlot.Add(dlc);

            dlc.Init(i);
        }
    }

    /// <summary>
    /// Picks a path from the item's state: no developAction starts a build, an unfinished action
    /// offers a quick finish, and a finished one is collected.
    /// </summary>
    public void OnClickItem(DevelopItemController item)
    {
        currentSelectedItem = item;
        // Odd ids are normal slots and even ids special ones: slotId 2 gives (2-1)%2 = 1, so
        // SpecialGun; slotId 3 gives 2%2 = 0, so Gun.
        is16 = (currentSelectedItem.slotId - 1) % 2 == 1;
        type = is16 ? DevelopType.SpecialGun : DevelopType.Gun;

        if (item.developAction == null)
        {
            // Gun storage is checked before the resource panel opens, so no build can start when
            // the new gun would have no room.
            if (GameData.listGun.Count >= GameData.userInfo.maxGun)
            {
                // At the absolute cap Ratio.maxGun only a message is shown; below it the user is
                // offered a jump to mall tab 2.
                if (GameData.userInfo.maxGun >= Ratio.maxGun)
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.已达人形床位最大上限请_0));
                }
                else
                {
                    CommonController.ConfirmBox(Data.GetLang(100056), delegate () { MallController.JumpToMall(2); });
                }
                return;
            }
            

            // The slot grid is hidden while the resource panel is up; Show reverses both.
            FactoryResourceController.Instance.Open(RequestStartDevelopGun, Show, is16, type);
            slotHolder.gameObject.SetActive(false);
        }
        else if (!item.isFinished)
        {
            // A normal quick finish costs one contract; a special one reads its price from config.
            int quickDevelopPrice = 1;
            switch (type)
            {
                case DevelopType.Gun:
                    quickDevelopPrice = 1;
                    break;
                case DevelopType.SpecialGun:
                    quickDevelopPrice = Data.GetInt("special_develop_quickInput");
                    break;
            }
            // With too few contracts, the confirm box carries a purchase package, and its callback
            // runs OnClickItem again on the same item, so the contract check runs again with the
            // new balance.
            if (GameData.userInfo.quickDevelop < quickDevelopPrice)
            {
                OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(GoodType.gemToItem, 3, 1, 1, 10);
                CommonController.ConfirmBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.使用该服务需支付_1) + '\n'
                        + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.快速制造契约x_2) + "{0}\n" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.您的契约不足_3),
                        type == DevelopType.SpecialGun ? quickDevelopPrice : 1),
                    delegate () { 
                        CommonTopController.TriggerRefershResourceEvent();
                        OnClickItem(currentSelectedItem);
                    },
                    oneClickBuyPackage);
            }
            else
            {
                // The price placed in the text is worked out the same way as quickDevelopPrice
                // above.
                CommonController.ConfirmBox(string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.欢迎使用极速物流服务该_4) + '\n'
                        + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.快速制造契约x_2) + "{0}\n"
                        + '\n' + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.确定要下达订单么_5),
                        type == DevelopType.SpecialGun ? Data.GetInt("special_develop_quickInput") : 1),
                    RequestQuickDevelop);
            }
        }
        else
        {
            RequestFinishDevelopGun();
        }
    }

    public void Show()
    {
        slotHolder.gameObject.SetActive(true);
        FactoryResourceController.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Checks the resource costs for the current type and, if all are covered, sends the start
    /// request. If any resource falls short, the confirm box offers a purchase and calls this
    /// method again, so the check runs once more after buying.
    /// </summary>
    public void RequestStartDevelopGun()
    {
        CommonAudioController.PlayUI(AudioUI.UI_confirm);
        CommonTopController.TriggerRefershResourceEvent();

        switch (type)
        {
            case DevelopType.Gun:
                if (FactoryResourceController.costHumanMp > GameData.userInfo.mp ||
                FactoryResourceController.costHumanAmmo > GameData.userInfo.ammo ||
                FactoryResourceController.costHumanMre > GameData.userInfo.mre ||
                FactoryResourceController.costHumanPart > GameData.userInfo.part)
                {
                    OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(
                        FactoryResourceController.costHumanMp,
                        FactoryResourceController.costHumanAmmo,
                        FactoryResourceController.costHumanMre,
                        FactoryResourceController.costHumanPart);
                    CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前资源不足_6), RequestStartDevelopGun, oneClickBuyPackage);
                    return;
                }
                break;
            case DevelopType.SpecialGun:
                if (FactoryResourceController.costSpDevMp > GameData.userInfo.mp ||
                FactoryResourceController.costSpDevAmmo > GameData.userInfo.ammo ||
                FactoryResourceController.costSpDevMre > GameData.userInfo.mre ||
                FactoryResourceController.costSpDevPart > GameData.userInfo.part)
                {
                    OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(
                        FactoryResourceController.costSpDevMp,
                        FactoryResourceController.costSpDevAmmo,
                        FactoryResourceController.costSpDevMre,
                        FactoryResourceController.costSpDevPart);
                    CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前资源不足_6), RequestStartDevelopGun, oneClickBuyPackage);
                    return;
                }
                break;
        }

        // The request carries the slot, the level chosen in the resource panel and the type; slots
        // and resources refresh only in the handler.
        ConnectionController.CreateConnection(new RequestDevelopGun(currentSelectedItem.slotId, FactoryResourceController.currentLevel, type), RequestStartDevelopGunHandle);

        // A colon-joined string of the four human-build costs, for example "30:30:30:30", is built
        // from the costHuman values whatever the type, and passed to CheckHexieOpen right after
        // the request is sent.
        string StringHexie = "" + FactoryResourceController.costHumanMp + ":" + FactoryResourceController.costHumanAmmo + ":" + FactoryResourceController.costHumanMre + ":" + FactoryResourceController.costHumanPart + "";
        ConfigData.CheckHexieOpen(StringHexie);
    }

    /// <summary>
    /// The response object is not read here; the panel rebuilds its slots, refreshes the resource
    /// bar, notifies listeners and closes the resource panel.
    /// </summary>
    public void RequestStartDevelopGunHandle(RequestDevelopGun response)
    {

        UpdateSlots();
        CommonTopController.TriggerRefershResourceEvent();

        TiggerStartDevelopSuccessEvent();

        FactoryResourceController.Instance.Cancel();
    }

    /// <summary>
    /// Posts {"build_slot": id} to collect the finished build, for example {"build_slot":3}.
    /// </summary>
    void RequestFinishDevelopGun()
    {
        StringBuilder json = new StringBuilder();
        JsonWriter writer = new JsonWriter(json);
        writer.WriteObjectStart();
        
        writer.WritePropertyName("build_slot");
        writer.Write(currentSelectedItem.slotId);
        
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.FinishDevelopGun, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.验收订单中_24), json, RequestFinishDevelopGunHandle);
    }

    void RequestFinishDevelopGunHandle(WWW www)
    {
        // The server sends gun_with_user_id and gun_id as strings, so they are cast to string and
        // converted; a non-numeric value makes Convert throw.
        JsonData data = ConnectionController.DecodeAndMapJson(www.text);
        JsonData gun_with_user_add = data["gun_with_user_add"];
        Gun developedGun = new ExGun(System.Convert.ToInt64((string)gun_with_user_add["gun_with_user_id"]), System.Convert.ToInt32((string)gun_with_user_add["gun_id"]));
        GameData.listGun.Add(developedGun);

        CommonGetNewGunController getNewGunScript = GameObject.Instantiate<GameObject>(Resources.Load("GetNewGun") as GameObject).GetComponent<CommonGetNewGunController>();
        getNewGunScript.transform.SetParent(CommonController.MainCanvas.transform, false);
        getNewGunScript.InitGunInfo(developedGun);
        // Removing the action before UpdateSlots lets the slot's Init find no matching action, so
        // the slot shows as idle.
        GameData.listDevelopAction.Remove(currentSelectedItem.developAction);
        UpdateSlots();
        _tBaseUIInstance<FactoryController>.Instance.UpdateBadges();
    }

    /// <summary>
    /// The item's timer can mark it finished while the confirm box is open; in that case no quick
    /// request is sent.
    /// </summary>
    void RequestQuickDevelop()
    {
        if (currentSelectedItem.isFinished)
            return;

        ConnectionController.CreateConnection(new RequestQuickDevelopGun(currentSelectedItem.slotId, type), RequestQuickDevelopGunHandle);
    }

    /// <summary>
    /// Only when CheckONE accepts the response text are resources refreshed and the build collected
    /// at once.
    /// </summary>
    void RequestQuickDevelopGunHandle(RequestQuickDevelopGun www)
    {
        
        if (ConnectionController.CheckONE(www.text))
        {
            CommonTopController.TriggerRefershResourceEvent();
            RequestFinishDevelopGun();
            // Setting this stops the item's Count timer from playing the build-over voice for a
            // build that was collected by quick finish.
            currentSelectedItem.isLastCountFinished = true;
        }
    }

    /// <summary>
    /// Plays at most one build-over voice per 5 seconds, so several slots finishing together
    /// trigger it once.
    /// </summary>
    public void PlayBuildOverVoice()
    {
        if (!isVoicePlaying)
        {
            CommonAudioController.PlayCharacterVoice(Data.GetAdjutantInfo().GetCode(), VoiceType._BUILDOVER_);
            isVoicePlaying = true;

            CommonController.Invoke(delegate ()
            {
                isVoicePlaying = false;
            }, 5f, this);
        }
    }
}
