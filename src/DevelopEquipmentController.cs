/*
 * Runs the equipment production slot panel. It keeps one instance reachable through Instance, set
 * in Awake and cleared in OnDestroy. Slots are rebuilt from the user's equipment slot count. A
 * start request is checked on the client, and its response is written into GameData as a new
 * DevelopAction with resources deducted locally. Quick finish resets that action's start time
 * before collecting, and collecting adds the new Equip and removes the action; each response ends
 * in UpdateSlots. OnClickItem must run first, since it sets currentSelectedItem and is16, which
 * every request and handler reads.
 */
using LitJson;
using System.Collections.Generic;
using System.Text;
using UnityEngine;
using UnityEngine.UI;

public class DevelopEquipmentController : MonoBehaviour
{
    /// <summary>
    /// Set in Awake and cleared in OnDestroy; Instance finds the object by scene path when this is
    /// null.
    /// </summary>
    static DevelopEquipmentController inst;

    public static readonly int SLOT_COUNT = 8;

    public static GameObject[] slots = new GameObject[SLOT_COUNT];

    private bool isVoicePlaying = false;

    public List<DevelopLockedSlotController> listLockedSlot = new List<DevelopLockedSlotController>();
    public List<DevelopUnlockedSlotController> listUnlockedSlot = new List<DevelopUnlockedSlotController>();

    public Transform slotHolder;

    public DevelopItemController currentSelectedItem = null;

    public bool is16 = false;
    public DevelopType type = DevelopType.Equipment;

    /// <summary>
    /// Returns null if no object exists at "Canvas/EquipmentDevelopMain" and none has registered
    /// through Awake.
    /// </summary>
    public static DevelopEquipmentController Instance
    {
        get
        {
            if (inst == null)
            {
                GameObject go = GameObject.Find("Canvas/EquipmentDevelopMain");
                if (go != null)
                {
                    inst = go.GetComponent<DevelopEquipmentController>();
                }
            }
            return inst;
        }
    }

    void Awake()
    {
        inst = this;
    }

    void OnDestroy()
    {
        // Clearing the reference makes the next access search the scene again instead of keeping a
        // destroyed instance.
        inst = null;
    }

    // Use this for initialization
    void Start()
    {
        UpdateSlots();
        foreach (DevelopUnlockedSlotController ds in listUnlockedSlot)
        {
            if (ds.developItemIOP != null && ds.developItemIOP.developAction != null && ds.developItemIOP.isFinished||
                ds.developItem16 != null && ds.developItem16.developAction != null && ds.developItem16.isFinished)
            {
                break;
            }
        }
    }

    /// <summary>
    /// Destroys and recreates every slot object from current user data, so one call redraws any
    /// change.
    /// </summary>
    public void UpdateSlots()
    {
        foreach (DevelopLockedSlotController dls in listLockedSlot)
        {
            GameObject.DestroyImmediate(dls.gameObject);
        }
        listLockedSlot.Clear();

        foreach (DevelopUnlockedSlotController dus in listUnlockedSlot)
        {
            GameObject.DestroyImmediate(dus.gameObject);
        }
        listUnlockedSlot.Clear();

        // Slot ids are 1-based. With maxDevelopEquipSlot = 3, slots 1–3 are unlocked and 4–8 are
        // locked.
        for (int i = 1; i <= GameData.userInfo.maxDevelopEquipSlot; i++)
        {
            DevelopUnlockedSlotController dc = GameObject.Instantiate<GameObject>(ResManager.GetObjectByPath("UGUIPrefabs/Factory/FactorySlotUnlocked", ".prefab") as GameObject)
                .GetComponent<DevelopUnlockedSlotController>();
            dc.transform.SetParent(slotHolder, false);
            listUnlockedSlot.Add(dc);

            // Every unlocked slot receives the type field, which is Equipment unless it is set
            // from outside.
            dc.Init(i, this, type);
        }

        for (int i = GameData.userInfo.maxDevelopEquipSlot + 1; i <= SLOT_COUNT; i++)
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
        // Odd ids give false and even ids give true; RequestStartDevelopEquipHandle uses this to
        // decide whether an equipment contract is spent.
        is16 = (currentSelectedItem.slotId - 1) % 2 == 1;

        if (item.developAction == null)
        {
            // The resource panel is always opened as Equipment, whatever the slot's parity; the
            // slot grid stays hidden until Show runs.
            FactoryResourceController.Instance.Open(RequestStartDevelopEquipment, Show, is16, DevelopType.Equipment);
            slotHolder.gameObject.SetActive(false);
        }
        else if (!item.isFinished)
        {
            // The quick-finish price here is a fixed 1. Only a balance of exactly zero takes the
            // purchase path, and confirming there calls RequestQuickDevelopEquip directly with the
            // package attached.
            if (GameData.userInfo.quickDevelop == 0)
            {
                OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(GoodType.gemToItem, 3, 1, 1, 10);
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.使用该服务需支付_1) + '\n'
                        + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.快速制造契约x_2) + "1\n" + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.您的契约不足_3),
                    RequestQuickDevelopEquip,
                    oneClickBuyPackage);
            }
            else
            {
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.欢迎使用极速物流服务该_4) + '\n'
                        + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.快速制造契约x_2) + "1\n"
                        + '\n' + Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.确定要下达订单么_5),
                    RequestQuickDevelopEquip);
            }
        }
        else
        {
            RequestFinishDevelopEquip();
        }
    }

    public void Show()
    {
        slotHolder.gameObject.SetActive(true);
        FactoryResourceController.Instance.gameObject.SetActive(false);
    }

    /// <summary>
    /// Show runs first, so the panel closes before any check. Resource shortfall is checked before
    /// storage capacity. When resources fall short, the confirm box offers a purchase and calls
    /// this method again, so both checks run once more.
    /// </summary>
    public void RequestStartDevelopEquipment()
    {
        Show();
        CommonAudioController.PlayUI(AudioUI.UI_confirm);
        CommonTopController.TriggerRefershResourceEvent();

        if (FactoryResourceController.costEquipMp > GameData.userInfo.mp ||
            FactoryResourceController.costEquipAmmo > GameData.userInfo.ammo ||
            FactoryResourceController.costEquipMre > GameData.userInfo.mre ||
            FactoryResourceController.costEquipPart > GameData.userInfo.part)
        {
            OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(
                FactoryResourceController.costEquipMp,
                FactoryResourceController.costEquipAmmo,
                FactoryResourceController.costEquipMre,
                FactoryResourceController.costEquipPart);
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前资源不足_6), RequestStartDevelopEquipment, oneClickBuyPackage);
        }
        else if (GameData.listEquip.Count >= GameData.userInfo.maxEquip)
        {
            // At the absolute cap Ratio.maxEquip only a message is shown; below it the user is
            // offered a jump to mall tab 2.
            if (GameData.userInfo.maxEquip >= Ratio.maxEquip)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.已达装备仓库最大上限请_7));
            }
            else
            {
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前装备仓库容量已满是_8), delegate () { MallController.JumpToMall(2); });
            }
        }
        else
        {
            // Sends the chosen costs and the slot, for example
            // {"mp":10,"ammo":10,"mre":10,"part":10,"build_slot":1}.
            StringBuilder json = new StringBuilder();
            JsonWriter writer = new JsonWriter(json);
            writer.WriteObjectStart();

            writer.WritePropertyName("mp");
            writer.Write(FactoryResourceController.costEquipMp);
            writer.WritePropertyName("ammo");
            writer.Write(FactoryResourceController.costEquipAmmo);
            writer.WritePropertyName("mre");
            writer.Write(FactoryResourceController.costEquipMre);
            writer.WritePropertyName("part");
            writer.Write(FactoryResourceController.costEquipPart);
            writer.WritePropertyName("build_slot");
            writer.Write(currentSelectedItem.slotId);

            writer.WriteObjectEnd();
            ConnectionController.CreateConnection(RequestUrls.StartEquipDevelop,Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.提交订单_64), json, RequestStartDevelopEquipHandle);
        }
    }

    /// <summary>
    /// Records the build on the client. The new DevelopAction takes equip_id from the response and
    /// starts now. The costs are deducted locally from the static FactoryResourceController values,
    /// so those values must not change between the request and the response.
    /// </summary>
    public void RequestStartDevelopEquipHandle(WWW response)
    {
        JsonData data = ConnectionController.DecodeAndMapJson(response.text);

        DevelopAction da = new DevelopAction();
        da.equipInfoId = data["equip_id"].Int;
        da.slotId = currentSelectedItem.slotId;
        da.startTime = GameData.GetCurrentTimeStamp();
        da.type = DevelopType.Equipment;

        GameData.listDevelopAction.Add(da);

        GameData.userInfo.mp -= FactoryResourceController.costEquipMp;
        GameData.userInfo.ammo -= FactoryResourceController.costEquipAmmo;
        GameData.userInfo.mre -= FactoryResourceController.costEquipMre;
        GameData.userInfo.part -= FactoryResourceController.costEquipPart;
		if (!is16)
		{
			// Only odd slots (is16 false) spend an equipment contract.
			GameData.userInfo.equipContract--;
			StatisticsController.Instance.UseContract (GoodItem.装备制造契约, 1);
		}
        // The rebuilt slot's Init finds the new action and starts its countdown.
        UpdateSlots();
        CommonTopController.TriggerRefershResourceEvent();
    }

    /// <summary>
    /// The item's timer can mark it finished while the confirm box is open; in that case no request
    /// is sent.
    /// </summary>
    void RequestQuickDevelopEquip()
    {
        if (currentSelectedItem.isFinished)
            return;

        StringBuilder json = new StringBuilder();
        JsonWriter writer = new JsonWriter(json);
        writer.WriteObjectStart();

        writer.WritePropertyName("build_slot");
        writer.Write(currentSelectedItem.slotId);

        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.QuickEquipDevelop,Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求快速制造_65), json, RequestQuickDevelopEquipHandle);
    }

    void RequestQuickDevelopEquipHandle(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            // Setting startTime to 0 makes elapsed time equal the current timestamp, so the slot's
            // Count treats it as finished. If no action matches, Find returns null and the
            // assignment throws.
            GameData.listDevelopAction.Find(delegate (DevelopAction da) { return da.slotId == currentSelectedItem.slotId && da.type == DevelopType.Equipment; }).startTime = 0;
            GameData.userInfo.quickDevelop--;
            StatisticsController.Instance.UseContract(GoodItem.快速制造契约, 1);
            CommonTopController.TriggerRefershResourceEvent();
            // The contract is taken locally and the build is collected at once.
            RequestFinishDevelopEquip();
            // Stops the item's Count from treating this as a newly finished build.
            currentSelectedItem.isLastCountFinished = true;
        }
    }

    void RequestFinishDevelopEquip()
    {
        StringBuilder json = new StringBuilder();
        JsonWriter writer = new JsonWriter(json);
        writer.WriteObjectStart();

        writer.WritePropertyName("build_slot");
        writer.Write(currentSelectedItem.slotId);

        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.FinishDevelopEquip,Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.验收订单中_24), json,RequestFinishDevelopEquipHandle);
    }

    void RequestFinishDevelopEquipHandle(WWW www)
    {
        JsonData data = ConnectionController.DecodeAndMapJson(www.text);
        JsonData equip_with_user = data["equip_with_user"];
        Equip developedEquip = new Equip(equip_with_user);
        GameData.listEquip.Add(developedEquip);
        // Removing the action before UpdateSlots lets the slot show as idle after the rebuild.
        GameData.listDevelopAction.Remove(currentSelectedItem.developAction);
        GetEquipItem.Instance.PlayGetEquipAnim(developedEquip);
        UpdateSlots();
        _tBaseUIInstance<FactoryController>.Instance.UpdateBadges();
    }

    /// <summary>
    /// Plays at most one build-over voice per 5 seconds.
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
