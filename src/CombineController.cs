/*
 * Drives the unit-combine screen: one main gun plus consumable guns placed in slots, with a
 * preview of current and next stats and the core cost. Picking the main gun or a slot hides this
 * panel and hands a filtered ignore list to the shared character list, and SelectMainGun and
 * SelectGun write the choice back. OnClickCombine checks cost, cap and level, may ask for
 * confirmation, and RequestCombine then posts the main id and the slot ids. On success the handler
 * applies the result locally, removes the consumed guns and plays the join animation. A static
 * reset event from FactoryController clears the whole form.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GF.Battle;
using System.Text;
using LitJson;
using Spine.Unity;

public class CombineController : _tBaseUIElement<CombineController>
{
    /// <summary>
    /// Consumable slots; UpdateCombinePreview indexes entries 0 to 2, so at least three are
    /// expected.
    /// </summary>
    public CombineGunItemController[] arrItem;
    public CommonCharacterLabelControler mainGunItem;
    public CommonCharacterListController characterListController;

    public GameObject goUsingCorew;
    public GameObject goUsingCore;

    /// <summary>
    /// Index into arrItem of the slot last opened by OnClickAdd; SelectGun writes the chosen gun
    /// there.
    /// </summary>
    public int currentSelectedItemId;
    /// <summary>
    /// Cores the pending combine costs, recomputed by UpdateCoreData and deducted locally after a
    /// successful request.
    /// </summary>
    public int needCore;

    public Text textRequiredCore;
    public Text textHoldCore;
    public Text textRequiredLevel;
    public Text txEffectGrid
    {
        get { return uiHolder.GetUIElement<Text>("被合成/合成后效果/txEffectGrid/"); }
    }
    /// <summary>
    /// One parent transform per squad member; UpdateSpine puts a spine under each and shows only as
    /// many as the gun's number, and SpineAnimeGrounp is indexed in step with it.
    /// </summary>
    public Transform[] SpineGrounp;
    public TweenScale[] SpineAnimeGrounp;
    /// <summary>
    /// Spine instances created by UpdateSpine, kept so the next refresh can destroy them.
    /// </summary>
    private List<SkeletonAnimation> listSpine = new List<SkeletonAnimation>();


    public Text textCurrentLife, textCurrentMre, textCurrentAmmo, textCurrentNumber, textCurrentMaxLevel;
    public Text textNextLife, textNextMre, textNextAmmo, textNextNumber, textNextMaxLevel;
    protected override void InitUIElements()
    {
    }

    public override void Awake()
    {
        base.Awake();
        // Subscribes to the factory's static reset so this form clears along with it.
        FactoryController.ResetFormEvent += new FactoryController.ResetForm(FactoryController_ResetFormEvent);
        textHoldCore.text = GameData.userInfo.core.ToString();
    }

    /// <summary>
    /// Empties the main slot and every consumable slot, then refreshes the preview, which takes its
    /// N/A branch, and the spines, which are only destroyed because no main gun is left.
    /// </summary>
    void FactoryController_ResetFormEvent()
    {
        mainGunItem.UpdateInfo((Gun)null);
        foreach (CombineGunItemController item in arrItem)
        {
            item.UpdateInfo(null);
            item.SetAvailable(false);
        }
        UpdateCombinePreview();
        UpdateSpine();

        textHoldCore.text = GameData.userInfo.core.ToString();
    }

    public void OnClickCombine()
    {
        CommonAudioController.PlayUI(AudioUI.UI_OK);
        // Checks run in order: enough cores, not already at the cap of 5, level at or above the
        // limit for the current number; the first check that fails shows a message and stops.
        if (mainGunItem.gun != null)
        {
            //核心数量不够
            if (needCore > GameData.userInfo.core)
            {
                CommonController.MessageBox(Data.GetLang(100034));
                return;
            }
            //已经是最大了
            if (mainGunItem.gun.number == 5)
            {
                CommonController.MessageBox(Data.GetLang(100033));
                return;
            }
            //等级未达到要求
            if (Ratio.arrLevelLimitNumber[mainGunItem.gun.number - 1] > mainGunItem.gun.level)
            {
                CommonController.MessageBox(Data.GetLang(100032));
                return;
            }

            //如果要扣核心时，提示玩家
            if (needCore > 0 && GameData.listGun.Exists(g => g.info == mainGunItem.gun.info && g != mainGunItem.gun))
            {
                CommonController.ConfirmBox(
                    string.Format(Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.当前战术少女可以使用同_81)
                     + "\n" + Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.即使如此也要使用_82)
                     + "{0}" + Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.核心进行扩编么_83), needCore), RequestCombine, null, false);
            }
            else if (needCore > 0)
            {
                CommonController.ConfirmBox(
                    string.Format(Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.确认要使用_84) + "{0}" + Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.核心进行扩编么_83), needCore), RequestCombine, null, false);
            }
            else
            {
                RequestCombine();
            }
        }
        else
        {
            CommonController.MessageBox(Data.GetLang((object)LanguageConfig.ELANS_TYPE_DORM.请先选择角色_85));
        }
    }





    /// <summary>
    /// Builds a body like {"gun_with_user_id": main id, "combine": [ids]}, where the array holds
    /// only slots that have a gun, so empty slots are skipped rather than sent as null.
    /// </summary>
    void RequestCombine()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter jw = new JsonWriter(sb);
        jw.WriteObjectStart();
        jw.WritePropertyName("gun_with_user_id");
        jw.Write(mainGunItem.gun.id);
        jw.WritePropertyName("combine");
        jw.WriteArrayStart();
        foreach (CombineGunItemController item in arrItem)
        {
            if (item.gun != null)
            {
                jw.Write(item.gun.id);
            }
        }
        jw.WriteArrayEnd();
        jw.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.CombineGun, Data.GetLang((object)LanguageConfig.ELANS_TYPE_CONNECTION.请求扩编_23), sb, RequestCombineHandle, null, false);
    }

    /// <summary>
    /// On success the local data is updated to match: cores deducted, number raised by one with
    /// derived data refreshed, and life, mre and ammo reset.
    /// </summary>
    void RequestCombineHandle(WWW www)
    {
        NDebug.Log(www.text, string.Empty);
        if (ConnectionController.CheckONE(www.text))
        {
            Data.DelPlayerPrefStrings("LocalGunsIgnoreCombineSuggest", mainGunItem.gun.id.ToString());
            CommonAudioController.PlayUI(AudioUI.UI_fadein);
            GameData.userInfo.core -= needCore;
            // number must go up before UpdateData and UpdateMemberAmount so they see the new
            // count, and before SpinePlayJoinAnime, which reveals the member at index number - 1.
            mainGunItem.gun.number++;
            mainGunItem.gun.UpdateData();
            mainGunItem.gun.UpdateMemberAmount();
            mainGunItem.gun.life = mainGunItem.gun.maxLife;
            mainGunItem.gun.mre = 10;
            mainGunItem.gun.ammo = 5;
            foreach (CombineGunItemController item in arrItem)
            {
                if (item.gun != null)
                {
                    if (item.gun.equipList.Count != 0)
                    {
                        // n is fixed before the loop, and each of the n passes takes off whatever
                        // equip sits at index 0.
                        for (int i = 0, n = item.gun.equipList.Count; i < n; i++)
                        {
                            item.gun.equipList[0].TakeOffFromGun();
                        }
                    }
                    // Consumed guns leave the owned list, and their slots are emptied and locked
                    // until the preview reopens them.
                    GameData.listGun.Remove(item.gun);
                    item.UpdateInfo(null);
                    item.SetAvailable(false);
                }
            }
            mainGunItem.UpdateInfo(mainGunItem.gun);
            mainGunItem.UpdatePoint();
            // Reopens slots for the new number and recomputes the core cost.
            UpdateCombinePreview();
            SpinePlayJoinAnime();

            textHoldCore.text = GameData.userInfo.core.ToString();
            CommonAudioController.PlayCharacterVoice(mainGunItem.gun.info.code, VoiceType._COMBINE_, true);
        }
        // Runs whether or not the request succeeded.
        _tBaseUIInstance<FactoryController>.Instance.UpdateBadges();
    }



    //被选择到
    public void SelectGun(Gun gun)
    {
        // Writes into the slot chosen by the last OnClickAdd, then recomputes the cost, since each
        // filled slot lowers it.
        arrItem[currentSelectedItemId].UpdateInfo(gun);
        UpdateCoreData();
    }

    //给被合成槽位分配需要角色
    public void OnClickAdd(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Locked slots ignore the click.
        if (!arrItem[id].isAvailable)
        {
            return;
        }
        currentSelectedItemId = id;
        // Hides the main gun and guns already in slots from the list so none can be picked twice.
        List<Gun> ignoreList = new List<Gun>();
        ignoreList.Add(mainGunItem.gun);
        foreach (var item in arrItem)
        {
            if (item.gun != null)
            {
                ignoreList.Add(item.gun);
            }
        }
        characterListController.listCustomIgnoreGun = ignoreList;
        characterListController.listCheckedGun = new List<Gun>();
        characterListController.CreateList(ListType.combine, gameObject);
        // The panel stays hidden while the list is open.
        gameObject.SetActive(false);
    }
    //主槽被选择
    public void OnClickMainItem()
    {
        Data.AddGunsToLocalCombineIgnoreList();
        _tBaseUIInstance<FactoryController>.Instance.btnCombine.UpdateBadge();
		CommonAudioController.PlayUI(AudioUI.UI_selete);
        // Ignores every gun whose level is still below the limit for its number; if that covers
        // all owned guns, nothing can be combined and a message shows instead.
        characterListController.listCustomIgnoreGun = GameData.listGun.FindAll(g => g.level < Ratio.arrLevelLimitNumber[g.number - 1] && g.number <= 5);
        if (characterListController.listCustomIgnoreGun.Count == GameData.listGun.Count)
        {
            CommonController.MessageBox(Data.GetLang(100014));
            return;
        }
        characterListController.listCheckedGun = new List<Gun>();
        characterListController.CreateList(ListType.combineMain, gameObject);
        gameObject.SetActive(false);
    }
    //主槽被选择到
    public void SelectMainGun(Gun gun)
    {
        CommonAudioController.PlayUI(AudioUI.UI_equip);
        // Clears everything first, so slot choices made for a previous main gun never carry over.
        OnClickClearAll();
        characterListController.combineGun = gun.info;
        mainGunItem.UpdateInfo(gun);
        mainGunItem.UpdatePoint();
        UpdateCombinePreview();
        UpdateSpine();
    }
    //需要核心计算
    void UpdateCoreData()
    {
        // At number 5 no cost is computed and the text shows N/A, while needCore keeps its last
        // value.
        if (mainGunItem.gun.number < 5)
        {
            // The cost per missing slot comes from the rank table at rank - 2, so the rank is
            // expected to be at least 2; the number of slots to fill comes from the rate table at
            // number - 1.
            int oneTimeCostCore = Ratio.rankNeedCore[mainGunItem.gun.info.rank - 2];
            int currentNeedTime = Ratio.numberNeedRate[mainGunItem.gun.number - 1];
            needCore = 0;
            int occupyCount = 0;//已使用的力量核心个数
            foreach (CombineGunItemController item in arrItem)
            {
                if (item.gun != null)
                {
                    occupyCount++;
                }
            }
            // Each filled slot replaces one payment, e.g. a rate of 2 with one slot filled and a
            // per-slot cost of 3 gives (2 - 1) * 3 = 3 cores.
            needCore = (currentNeedTime - occupyCount) * oneTimeCostCore;
            // The two objects switch between the zero-cost and core-cost displays.
            goUsingCorew.SetActive(needCore == 0);
            goUsingCore.SetActive(needCore != 0);
            textRequiredCore.text = needCore.ToString();
            if (needCore > GameData.userInfo.core)
            {
                textRequiredCore.color = ColorData.red;
            }
            else
            {
                textRequiredCore.color = Color.white;
            }
        }
        else
        {
            textRequiredCore.text = "N/A";
        }
    }
    //刷新Spine
    void UpdateSpine()
    {
        // Destroys the previous instances before building new ones, so repeated refreshes don't
        // stack spines.
        foreach (SkeletonAnimation item in listSpine)
        {
            Destroy(item.gameObject);
        }
        listSpine.Clear();
        if (mainGunItem.gun != null)
        {
            string code = mainGunItem.gun.info.code;
            int skinId = mainGunItem.gun.currentSkinId;
            int number = mainGunItem.gun.number;
            int currentItemNumber = 0;
            GameObject prefab = CommonController.GetSpinePrefab(code, skinId);
            foreach (Transform item in SpineGrounp)
            {
                SkeletonAnimation spine = Instantiate(prefab).GetComponent<SkeletonAnimation>();
                spine.transform.SetParent(item, false);
                spine.state.SetAnimation(0, "wait", true);
                listSpine.Add(spine);
                // Every parent gets a spine, but only the first number of them are shown; a hidden
                // one is revealed later by SpinePlayJoinAnime.
                if (currentItemNumber < number)
                {
                    item.gameObject.SetActive(true);
                }
                else
                {
                    item.gameObject.SetActive(false);
                }
                currentItemNumber++;
            }
        }
    }
    //播放合成Spine动画
    void SpinePlayJoinAnime()
    {
        // Called after number was raised, so index number - 1 is the new member, e.g. going from 2
        // to 3 reveals index 2.
        int number = mainGunItem.gun.number;
        SpineGrounp[number - 1].gameObject.SetActive(true);
        // Queues victory on track 1 after a 0.5 second delay, while the looping wait stays on
        // track 0.
        listSpine[number - 1].state.AddAnimation(1, "victory", false, 0.5f);
        SpineAnimeGrounp[number - 1].Play();
    }
    public void UpdateCombinePreview()
    {
        // Every slot is emptied and locked first, so refreshing the preview drops any slot
        // choices.
        foreach (CombineGunItemController item in arrItem)
        {
            item.UpdateInfo(null);
            item.SetAvailable(false);
        }
        if (mainGunItem.gun == null)
        {
            textCurrentLife.text = "N/A";
            textCurrentAmmo.text = "N/A";
            textCurrentNumber.text = "N/A";
            textCurrentMre.text = "N/A";
            textCurrentMaxLevel.text = "N/A";
            textNextLife.text = "N/A";
            textNextAmmo.text = "N/A";
            textNextNumber.text = "N/A";
            textNextMre.text = "N/A";
            textNextMaxLevel.text = "N/A";
            textRequiredCore.text = "N/A";
            textRequiredCore.color = Color.white;
            textRequiredLevel.text = "N/A";
            textRequiredLevel.color = Color.white;
            txEffectGrid.gameObject.SetActive(false);
            goUsingCorew.gameObject.SetActive(true);
            goUsingCore.gameObject.SetActive(false);
            return;
        }
        for (int i = 0; i < 3; i++)
        {
            arrItem[i].SetAvailable(false);
        }
        // Open slots follow the number: 1 or 2 opens one, 3 opens two, 4 opens three, and 5 opens
        // none.
        if (mainGunItem.gun.number == 1 || mainGunItem.gun.number == 2)
        {
            arrItem[0].SetAvailable(true);
        }
        if (mainGunItem.gun.number == 3)
        {
            arrItem[0].SetAvailable(true);
            arrItem[1].SetAvailable(true);
        }
        if (mainGunItem.gun.number == 4)
        {
            arrItem[0].SetAvailable(true);
            arrItem[1].SetAvailable(true);
            arrItem[2].SetAvailable(true);
        }
        if (mainGunItem.gun.info.type == GunType.handgun)
        {
            txEffectGrid.gameObject.SetActive(true);
        }
        textCurrentLife.text = mainGunItem.gun.maxLife.ToString();
        textCurrentAmmo.text = mainGunItem.gun.maxAmmo.ToString();
        textCurrentNumber.text = mainGunItem.gun.number.ToString();
        textCurrentMre.text = mainGunItem.gun.maxMre.ToString();

        if (mainGunItem.gun.number < 5)
        {
            // Next life scales per member, e.g. maxLife 300 at number 3 gives 300 / 3 * 4 = 400.
            textNextLife.text = (mainGunItem.gun.maxLife / mainGunItem.gun.number * (mainGunItem.gun.number + 1)).ToString();
            textNextNumber.text = (mainGunItem.gun.number + 1).ToString();
            // Ammo and mre for the next number are the base plus the current number times the
            // per-member addition, e.g. number 2 gives base + 2 * addition.
            textNextAmmo.text = (mainGunItem.gun.info.baseAmmo + mainGunItem.gun.number * mainGunItem.gun.info.additionAmmo).ToString();
            textNextMre.text = (mainGunItem.gun.info.baseMre + mainGunItem.gun.number * mainGunItem.gun.info.additionMre).ToString();

            // The current cap is the limit at number - 1 and the next cap is the entry after it,
            // e.g. number 1 reads entries 0 and 1.
            int needLevel = Ratio.arrLevelLimitNumber[mainGunItem.gun.number - 1];
            textRequiredLevel.text = needLevel.ToString();
            if (mainGunItem.gun.level < needLevel)
            {
                textRequiredLevel.color = Color.red;
            }

            textCurrentMaxLevel.text = needLevel.ToString();
            textNextMaxLevel.text = Ratio.arrLevelLimitNumber[mainGunItem.gun.number].ToString();
        }
        else
        {
            textNextLife.text = "MAX";
            textNextAmmo.text = "MAX";
            textNextNumber.text = "MAX";
            textNextMre.text = "MAX";
            textNextMaxLevel.text = "100";
            textRequiredLevel.text = "N/A";
        }

        // Core cost comes last, after the slots were emptied, so it counts no filled slots.
        UpdateCoreData();
    }


    public void OnClickClearAll()
    {
        // Same reset as the factory event.
        FactoryController_ResetFormEvent();
    }
}
