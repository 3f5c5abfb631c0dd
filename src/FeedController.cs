/*
 * Runs the gun feed screen. The player picks a main gun and fodder guns through
 * CommonCharacterListController and may add capsules. UpdateFeedPreview and FeedValuleCompute turn
 * this selection into capped stat gains, and set the notSuggested and overMax flags that
 * OnClickConfirm and OnClickCapsule read. Confirming sends the main gun id, capsule count and
 * fodder ids to the server. The reply sets the main gun's additions, removes the fodder from
 * GameData.listGun and animates the fodder into the main gun before ClearAll.
 * FactoryController.ResetFormEvent clears the whole form.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using System.Text;   //Added for JsonWrite;
using LitJson;
using System.Linq;
using GF.Battle;

public class FeedController : MonoBehaviour
{
    public Text textFeedPow;
    public Text textMaxPow;
    public Text textFeedHit;
    public Text textMaxHit;
    public Text textFeedDodge;
    public Text textMaxDodge;
    public Text textFeedRate;
    public Text textMaxRate;
    public Text textCapsule;

    public Image imageFillPow;
    public Image imageAddPow;
    public Image imageFillHit;
    public Image imageAddHit;
    public Image imageFillDodge;
    public Image imageAddDodge;
    public Image imageFillRate;
    public Image imageAddRate;

    /// <summary>
    /// Capsules chosen for this feed; each one adds a point to every stat gain in FeedValuleCompute
    /// before the cap. OnClickCapsule keeps it within 0 to GameData.userInfo.capsule, and ClearAll
    /// resets it to 0.
    /// </summary>
    public int capsuleAmount;

    public CommonCharacterListController characterListController;
    public CommonCharacterLabelControler mainGunItem;

    public Transform itemHolder;
    /// <summary>
    /// Fodder item views currently chosen; each item's id comes from nextItemId.
    /// </summary>
    public List<FactorySmallGunItemController> listSelectedGunItem = new List<FactorySmallGunItemController>();

    public GameObject mainCollider;

    /// <summary>
    /// Set by UpdateFeedPreview when all four gains are 0; OnClickConfirm then asks for
    /// confirmation before sending.
    /// </summary>
    bool notSuggested;
    /// <summary>
    /// True when every post-feed total reaches its maximum; OnClickCapsule then refuses to add a
    /// capsule.
    /// </summary>
    bool overMax;

    /// <summary>
    /// Only ever incremented, so ids stay unique across clears and OnClickClear can find items by
    /// id.
    /// </summary>
    int nextItemId;

    public Animator lightAnime;

    /// <summary>
    /// Points at the last instance that ran Awake and is set back to null in OnDestroy.
    /// </summary>
    public static FeedController inst;

    void Awake()
    {
        inst = this;
        // The event is static, so the handler is removed again in OnDestroy to stop callbacks into
        // a destroyed screen.
        FactoryController.ResetFormEvent += FactoryController_ResetFormEvent;
        textCapsule.text = string.Format("{0}/{1}", capsuleAmount, GameData.userInfo.capsule);
    }

    void OnDestroy()
    {
        FactoryController.ResetFormEvent -= FactoryController_ResetFormEvent;
        inst = null;
    }

    void FactoryController_ResetFormEvent()
    {
        // The main gun is cleared before ClearAll so that ClearAll's preview refresh takes the N/A
        // branch.
        mainGunItem.UpdateInfo(null);
        ClearAll();
    }

    public void ClickMainItem()
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Empty ignore and checked lists let every gun appear when choosing the main gun; this
        // screen stays hidden while the list is open.
        characterListController.listCustomIgnoreGun = new List<Gun>();
        characterListController.listCheckedGun = new List<Gun>();
        characterListController.CreateList(ListType.feedMain, this.gameObject);
        this.gameObject.SetActive(false);
    }

    public void SelectMainGun(Gun gun)
    {
        CommonAudioController.PlayUI(AudioUI.UI_equip);
        // Fodder and capsules chosen for the previous main gun are dropped, since gains are capped
        // against the main gun's own limits.
        ClearAll();
        mainGunItem.UpdateInfo(gun);
        mainGunItem.UpdatePoint();
        UpdateFeedPreview();
    }

    public void OnClickAdd()
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Fodder can only be chosen after a main gun, because the preview reads mainGunItem.gun.
        if (mainGunItem.gun == null)
        {
            CommonController.MessageBox(Data.GetLang(100059));
            return;
        }

        // Guns that must not be offered as fodder: the main gun and every gun already selected.
        List<Gun> listCustomIgnoreGun = new List<Gun>();
        listCustomIgnoreGun.Add(mainGunItem.gun);
        foreach (FactorySmallGunItemController gunItem in listSelectedGunItem)
            listCustomIgnoreGun.Add(gunItem.gun);

        characterListController.listCustomIgnoreGun = listCustomIgnoreGun;
        // The gun in team 1 at location 1 is also hidden from the list.
        characterListController.listCustomIgnoreGun.Add(GameData.listGun.Find(g => g.teamId == 1 && g.location == 1));

        characterListController.listCheckedGun = new List<Gun>();
        characterListController.CreateList(ListType.feed, this.gameObject);
        this.gameObject.SetActive(false);
    }

    public void OnClickClearAll()
    {
        // Unlike ClearAll, this also clears the main gun, but it leaves capsuleAmount and
        // mainCollider unchanged.
        mainGunItem.UpdateInfo(null);
        foreach (FactorySmallGunItemController itemController in listSelectedGunItem)
        {
            Destroy(itemController.gameObject);
        }
        listSelectedGunItem.Clear();
        UpdateFeedPreview();
    }

    public void UpdateFeedPreview()
    {
        if (mainGunItem.gun == null)
        {
            imageFillPow.fillAmount = 0;
            imageAddPow.fillAmount = 0;
            imageFillHit.fillAmount = 0;
            imageAddHit.fillAmount = 0;
            imageFillDodge.fillAmount = 0;
            imageAddDodge.fillAmount = 0;
            imageFillRate.fillAmount = 0;
            imageAddRate.fillAmount = 0;

            textFeedPow.text = "N/A";
            textMaxPow.text = "N/A";
            textFeedHit.text = "N/A";
            textMaxHit.text = "N/A";
            textFeedDodge.text = "N/A";
            textMaxDodge.text = "N/A";
            textFeedRate.text = "N/A";
            textMaxRate.text = "N/A";

            return;
        }

        int maxPow = mainGunItem.gun.basePow + mainGunItem.gun.maxAddPow;
        int maxHit = mainGunItem.gun.baseHit + mainGunItem.gun.maxAddHit;
        int maxDodge = mainGunItem.gun.baseDodge + mainGunItem.gun.maxAddDodge;
        int maxRate = mainGunItem.gun.baseRate + mainGunItem.gun.maxAddRate;

        textMaxPow.text = maxPow.ToString();
        textMaxHit.text = maxHit.ToString();
        textMaxDodge.text = maxDodge.ToString();
        textMaxRate.text = maxRate.ToString();

        int feedPow, feedHit, feedDodge, feedRate;
        FeedValuleCompute(out feedPow, out feedHit, out feedDodge, out feedRate, this.listSelectedGunItem);

        int totalPowAfterFeed = mainGunItem.gun.BaseAndAdditionPow + feedPow;
        int totalHitAfterFeed = mainGunItem.gun.BaseAndAdditionHit + feedHit;
        int totalDodgeAfterFeed = mainGunItem.gun.BaseAndAdditionDodge + feedDodge;
        int totalRateAfterFeed = mainGunItem.gun.BaseAndAdditionRate + feedRate;

        textFeedPow.text = mainGunItem.gun.BaseAndAdditionPow.ToString() + " > " + totalPowAfterFeed.ToString();
        // The fill bar shows the current value and the add bar the value after feeding, both as a
        // share of the maximum. With basePow 30, maxAddPow 20, BaseAndAdditionPow 40 and feedPow
        // 6, the label reads 40 > 46, the fill bar is 0.8 and the add bar is 0.92.
        imageFillPow.fillAmount = (float)mainGunItem.gun.BaseAndAdditionPow / (float)(mainGunItem.gun.basePow + mainGunItem.gun.maxAddPow);
        imageAddPow.fillAmount = (float)(mainGunItem.gun.BaseAndAdditionPow + feedPow) / (float)(mainGunItem.gun.basePow + mainGunItem.gun.maxAddPow);

        textFeedHit.text = mainGunItem.gun.BaseAndAdditionHit.ToString() + " > " + totalHitAfterFeed.ToString();
        imageFillHit.fillAmount = (float)mainGunItem.gun.BaseAndAdditionHit / (float)(mainGunItem.gun.baseHit + mainGunItem.gun.maxAddHit);
        imageAddHit.fillAmount = (float)(mainGunItem.gun.BaseAndAdditionHit + feedHit) / (float)(mainGunItem.gun.baseHit + mainGunItem.gun.maxAddHit);

        textFeedDodge.text = mainGunItem.gun.BaseAndAdditionDodge.ToString() + " > " + totalDodgeAfterFeed.ToString();
        imageFillDodge.fillAmount = (float)mainGunItem.gun.BaseAndAdditionDodge / (float)(mainGunItem.gun.baseDodge + mainGunItem.gun.maxAddDodge);
        imageAddDodge.fillAmount = (float)(mainGunItem.gun.BaseAndAdditionDodge + feedDodge) / (float)(mainGunItem.gun.baseDodge + mainGunItem.gun.maxAddDodge);

        textFeedRate.text = mainGunItem.gun.BaseAndAdditionRate.ToString() + " > " + totalRateAfterFeed.ToString();
        imageFillRate.fillAmount = (float)mainGunItem.gun.BaseAndAdditionRate / (float)(mainGunItem.gun.baseRate + mainGunItem.gun.maxAddRate);
        imageAddRate.fillAmount = (float)(mainGunItem.gun.BaseAndAdditionRate + feedRate) / (float)(mainGunItem.gun.baseRate + mainGunItem.gun.maxAddRate);

        // Both flags are refreshed on every preview and read later by OnClickConfirm and
        // OnClickCapsule.
        notSuggested = feedDodge == 0 && feedHit == 0 && feedPow == 0 && feedRate == 0;
        overMax = totalPowAfterFeed >= maxPow && totalHitAfterFeed >= maxHit && totalDodgeAfterFeed >= maxDodge && totalRateAfterFeed >= maxRate;
    }

    /// <summary>
    /// For each fodder gun and stat, sums v / (v + M/2), where v is base plus addition and M is
    /// that stat's gun_grow_M entry (0 pow, 1 rate, 2 hit, 3 dodge). The sum is multiplied by
    /// gun_grow_N, floored, raised by capsuleAmount and capped at maxAdd minus the main gun's
    /// addition. Example: two fodder with v = M/2 give 0.5 each, a sum of 1.0. With N = 5 and 2
    /// capsules the result is 7, and a main gun at addition 15 of 20 caps it to 5.
    /// </summary>
    public void FeedValuleCompute(out int addPow, out int addHit, out int addDodge, out int addRate,
        List<FactorySmallGunItemController> listSelectedGunItem = null, List<Gun> listGun = null)
    {
        float numPow = 0f;
        float numHit = 0f;
        float numDodge = 0f;
        float numRate = 0f;
        if (listGun == null)        //改为调用本方法处传入的feed列表，如果列表为空，则使用基类消耗角色列表
        {
            // When listGun is null, listSelectedGunItem must be given; mainGunItem.gun must be set
            // for the caps below.
            foreach (FactorySmallGunItemController gunItem in listSelectedGunItem)
            {
                Gun gun = gunItem.gun;
                numPow += (float)(gun.basePow + gun.additionPow) / (float)(gun.basePow + gun.additionPow + Data.GetFloatFromStringArray("gun_grow_M", 0) / 2);
                numRate += (float)(gun.baseRate + gun.additionRate) / (float)(gun.baseRate + gun.additionRate + Data.GetFloatFromStringArray("gun_grow_M", 1) / 2);
                numHit += (float)(gun.baseHit + gun.additionHit) / (float)(gun.baseHit + gun.additionHit + Data.GetFloatFromStringArray("gun_grow_M", 2) / 2);
                numDodge += (float)(gun.baseDodge + gun.additionDodge) / (float)(gun.baseDodge + gun.additionDodge + Data.GetFloatFromStringArray("gun_grow_M", 3) / 2);
            }
        }
        else
        {
            foreach (Gun gun in listGun)
            {
                numPow += (float)(gun.basePow + gun.additionPow) / (float)(gun.basePow + gun.additionPow + Data.GetFloatFromStringArray("gun_grow_M", 0) / 2);
                numRate += (float)(gun.baseRate + gun.additionRate) / (float)(gun.baseRate + gun.additionRate + Data.GetFloatFromStringArray("gun_grow_M", 1) / 2);
                numHit += (float)(gun.baseHit + gun.additionHit) / (float)(gun.baseHit + gun.additionHit + Data.GetFloatFromStringArray("gun_grow_M", 2) / 2);
                numDodge += (float)(gun.baseDodge + gun.additionDodge) / (float)(gun.baseDodge + gun.additionDodge + Data.GetFloatFromStringArray("gun_grow_M", 3) / 2);
            }
        }
        float x = (float)Data.GetDouble("gun_grow_N");
        // Capsules add to each stat even with no fodder, so capsules alone still produce gains.
        addPow = Mathf.FloorToInt(numPow * x) + capsuleAmount;
        addHit = Mathf.FloorToInt(numHit * x) + capsuleAmount;
        addDodge = Mathf.FloorToInt(numDodge * x) + capsuleAmount;
        addRate = Mathf.FloorToInt(numRate * x) + capsuleAmount;

        // The result is never more than the room left between the main gun's addition and its
        // maximum.
        addPow = Mathf.Min(mainGunItem.gun.maxAddPow - mainGunItem.gun.additionPow, addPow);

        addRate = Mathf.Min(mainGunItem.gun.maxAddRate - mainGunItem.gun.additionRate, addRate);

        addHit = Mathf.Min(mainGunItem.gun.maxAddHit - mainGunItem.gun.additionHit, addHit);

        addDodge = Mathf.Min(mainGunItem.gun.maxAddDodge - mainGunItem.gun.additionDodge, addDodge);
    }

    public void AddGun(List<Gun> listAddedGun)
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        foreach (Gun g in listAddedGun)
        {
            // Each added gun gets a new item view from the SmallGunItem prefab, wired to
            // OnClickClear for removal.
            FactorySmallGunItemController controller = GameObject.Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Factory/SmallGunItem", ".prefab", null)).GetComponent<FactorySmallGunItemController>();
            controller.Init(nextItemId++, g, this.OnClickClear, itemHolder);
            listSelectedGunItem.Add(controller);
        }
        UpdateFeedPreview();

        itemHolder.localPosition = new Vector3(0f, 5000f, 0f);

    }

    public void OnClickClear(int id)
    {
        // The item leaves the list before it is destroyed, so the preview that follows no longer
        // counts it.
        FactorySmallGunItemController controller = listSelectedGunItem.Find(i => i.id == id);
        listSelectedGunItem.Remove(controller);
        Destroy(controller.gameObject);
        UpdateFeedPreview();
    }


    public void OnClickConfirm()
    {
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        // Checks run in order: a main gun and something to spend, then room left in some stat,
        // then warnings before sending.
        if (mainGunItem.gun == null || (listSelectedGunItem.Count == 0 && capsuleAmount == 0))
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.请先选择角色或使用胶囊_65));
            return;
        }

        // Every addition already equals its maximum, so feeding cannot raise anything.
        if (mainGunItem.gun.maxAddDodge == mainGunItem.gun.additionDodge
            && mainGunItem.gun.maxAddHit == mainGunItem.gun.additionHit
            && mainGunItem.gun.maxAddPow == mainGunItem.gun.additionPow
            && mainGunItem.gun.maxAddRate == mainGunItem.gun.additionRate)
        {
            CommonController.MessageBox(Data.GetLang(100049));
            return;
        }

        // Fodder with more than one copy, a level above 1 or a rank above 2 brings up a confirm
        // box, with RequestEatGun passed as its callback.
        if (listSelectedGunItem.Exists(i => i.gun.number > 1 || i.gun.level > 1 || i.gun.info.rank > 2))
        {
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.注意当前选择的角色中存_66), RequestEatGun);
        }
        else if (notSuggested)
        {
            // notSuggested comes from the last preview, in which all four gains were 0.
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前选择的角色太少强化_67), RequestEatGun);
        }
        else
        {
            RequestEatGun();
        }
    }

    void RequestEatGun()
    {
        // Builds a body such as {"gun_with_user_id":123,"item9_num":2,"food":[45,67]}, holding the
        // main gun id, the capsule count and the fodder ids in list order.
        StringBuilder stringBuilder = new StringBuilder();
        JsonWriter writer = new JsonWriter(stringBuilder);
        writer.WriteObjectStart();
        writer.WritePropertyName("gun_with_user_id");
        writer.Write(mainGunItem.gun.id);
        writer.WritePropertyName("item9_num");
        writer.Write(capsuleAmount);
        writer.WritePropertyName("food");
        writer.WriteArrayStart();
        foreach (FactorySmallGunItemController itemController in listSelectedGunItem)
        {
            writer.Write(itemController.gun.id);
        }
        writer.WriteArrayEnd();
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.EatGun, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求强化_29), stringBuilder, RequestEatGunHandle);
    }

    void RequestEatGunHandle(WWW www)
    {
        JsonData data = ConnectionController.DecodeAndMapJson(www.text);

        // The reply's pow, hit, dodge and rate replace the main gun's additions outright rather
        // than being added to them.
        int powNew = Convert.ToInt32((int)data["pow"]);
        int hitNew = Convert.ToInt32((int)data["hit"]);
        int dodgeNew = Convert.ToInt32((int)data["dodge"]);
        int rateNew = Convert.ToInt32((int)data["rate"]);

        // Spent capsules are subtracted from the local count here; the count is not read from the
        // reply.
        GameData.userInfo.capsule -= this.capsuleAmount;

        mainGunItem.gun.additionPow = powNew;
        mainGunItem.gun.additionHit = hitNew;
        mainGunItem.gun.additionDodge = dodgeNew;
        mainGunItem.gun.additionRate = rateNew;
        mainGunItem.gun.UpdateData();
        CommonAudioController.PlayCharacterVoice(mainGunItem.gun.info.code, VoiceType._FEED_, true);

        foreach (var gunItemController in listSelectedGunItem)
        {
            // Every equipment piece is taken off each fodder gun before the gun leaves
            // GameData.listGun. Walking from the last index down keeps the loop correct even if
            // taking a piece off shrinks equipList.
            for (int i = gunItemController.gun.equipList.Count - 1; i >= 0; i--)
            {
                gunItemController.gun.equipList[i].TakeOffFromGun();
            }
            GameData.listGun.Remove(gunItemController.gun);
        }


        foreach (var gun in listSelectedGunItem)
        {
            // Items are moved under this screen's transform before moving toward the main gun.
            gun.transform.SetParent(this.transform);
            gun.move(mainGunItem.transform.localPosition);

        }


        // Timeline: each fodder item invokes disappaer at 0.61 s, ClearAll destroys the items and
        // turns mainCollider off at 0.9 s, and ShowLight starts at 1 s and hides the light 0.5 s
        // later. All of these are called by name through Invoke.
        mainCollider.SetActive(true);
        Invoke("ShowLight", 1f);
        Invoke("ClearAll", 0.9f);
        mainGunItem.UpdatePoint();
        // The last argument is 0 when no fodder was used and 1.5 otherwise.
        CommonController.MessageBox(Data.GetLang(31057) + "！", null, "     " + Data.GetLang(31057), listSelectedGunItem.Count == 0 ? 0 : 1.5f);
    }

    public void OnClickCapsule(int number)
    {
        if (mainGunItem.gun == null)
            return;

        // Only a step of +1 is blocked once every stat would already reach its maximum; lowering
        // the count is still allowed.
        if (number == 1 && overMax)
        {
            CommonController.MessageBox(Data.GetLang(32089));
            return;
        }

        // Clamped to what the player owns: with 3 owned and 3 chosen, another +1 stays at 3, and
        // -1 from 0 stays at 0.
        this.capsuleAmount = Mathf.Clamp(
            this.capsuleAmount + number,
            0, GameData.userInfo.capsule);

        textCapsule.text = string.Format("{0}/{1}", capsuleAmount, GameData.userInfo.capsule);
        UpdateFeedPreview();
    }

    public bool PreCheck()
    {
        return true;
    }

    public void ShowLight()
    {
        lightAnime.gameObject.SetActive(true);
        // Plays the FeefLight state, then hides the animator object after 0.5 s.
        lightAnime.Play("FeefLight");
        Invoke("CloseLight", 0.5f);
    }

    public void CloseLight()
    {
        lightAnime.gameObject.SetActive(false);
    }

    public void ClearAll()
    {
        // The views are destroyed and the list is emptied, but the main gun stays selected.
        foreach (FactorySmallGunItemController itemController in this.listSelectedGunItem)
        {
            Destroy(itemController.gameObject);
        }
        this.capsuleAmount = 0;
        textCapsule.text = string.Format("{0}/{1}", capsuleAmount, GameData.userInfo.capsule);
        listSelectedGunItem.Clear();
        UpdateFeedPreview();
        // mainCollider is switched on in RequestEatGunHandle and switched off here.
        mainCollider.SetActive(false);

    }
}
