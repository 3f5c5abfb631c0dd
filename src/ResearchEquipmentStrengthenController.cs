/*
 * Drives an equipment upgrade panel: the player picks a main equipment, adds other equipment as
 * feed, sees a preview of level, experience, bonus multipliers and resource cost, and confirms.
 * Every change to the selection runs UpdateResourcePreview and then RefreshLevelAndExpTxt, because
 * the second reads the experience total that the first recomputes. Confirming passes through
 * resource, overflow and rarity checks before StartLevelUpEquipment. The feed ids are sent to the
 * server in batches of at most MAX_RETIRE_NUM. After the last batch, local level, experience and
 * resources are updated, and delayed calls clear the panel and redraw it.
 */
using System.Collections.Generic;
using System;
using System.Text;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using LitJson;

public class ResearchEquipmentStrengthenController : _tBaseUIInstance<ResearchEquipmentStrengthenController>
{
    public CommonEquipmentListLabelController currentLabel;
    public CommonEquipmentListController equipmentListController;
    public GameObject prefabEquipItem;
    /// <summary>
    /// Costs from the last preview or confirm; the server handler subtracts these cached values
    /// from the user's resources once the final batch succeeds.
    /// </summary>
    public int mp;
    public int ammo;
    public int mre;
    public int part;
    /// <summary>
    /// Upper bound on feed ids per request; larger selections are sent over several requests.
    /// </summary>
    const int MAX_RETIRE_NUM = 50;
    /// <summary>
    /// Order matters: each batch takes items from the front of this list and removes them.
    /// </summary>
    public List<FactorySmallEquipItemController> listSelectedEquipItem = new List<FactorySmallEquipItemController>();
    /// <summary>
    /// Replaced by CalculateExpFromFeedEquipment on every preview update, so the starting value is
    /// overwritten before the first display.
    /// </summary>
    private int expFromFeedEquipment = 20;
    /// <summary>
    /// Grows by one per added feed item, giving each item a distinct id that OnClickClear looks it
    /// up by.
    /// </summary>
    private int nextFeedItemId;
    /// <summary>
    /// Sum of experience the server reports over all batches of one upgrade; reset by
    /// StartLevelUpEquipment.
    /// </summary>
    private int batchAddExp;
    private Equip currentEquip;
    /// <summary>
    /// Bonus rows created by SetRateUpValues; destroyed and cleared before each rebuild so rows
    /// never pile up.
    /// </summary>
    private List<GameObject> listRateUpItem = new List<GameObject>();
    /// <summary>
    /// Feed items already sent to the server; kept until OnClickClearAll destroys them after their
    /// move animation.
    /// </summary>
    public List<FactorySmallEquipItemController> listEquipItemToBeDestroyed = new List<FactorySmallEquipItemController>();

    #region UI elements
    public ExButton button
    {
        get { return uiHolder.GetUIElement<ExButton>("Left/MainEquipBackground"); }
    }

    public ExButton SelectFeedEquipmentButton
    {
        get { return this.uiHolder.GetUIElement<ExButton>("Right/Resource/Mask/GridLayoutGroup/SmallEmptyItem"); }
    }

    public UnityEngine.UI.Text textMp
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/MpBar/Mp"); }
    }

    public UnityEngine.UI.Text textAmmo
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/AmmoBar/Ammo"); }
    }

    public UnityEngine.UI.Text textMre
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/MreBar/Mre"); }
    }

    public UnityEngine.UI.Text textPart
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/PartBar/Part"); }
    }

    public UnityEngine.UI.Text textLevelBefore
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Value/LevelUpValue/TextBefore"); }
    }

    public UnityEngine.UI.Text textLevelAfter
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Value/LevelUpValue/TextAfter"); }
    }

    public UnityEngine.UI.Text textExpUp
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Value/ExpUpText"); }
    }

    public UnityEngine.UI.Image basicExpBar
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Image>("Right/Value/BasicExpBar"); }
    }

    public UnityEngine.UI.Image addedExpBar
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Image>("Right/Value/AddedExpBar"); }
    }

    public ExButton confirmButton
    {
        get { return this.uiHolder.GetUIElement<ExButton>("Right/Confirm"); }
    }

    public ExButton cancelButton
    {
        get { return this.uiHolder.GetUIElement<ExButton>("Right/Cancel"); }
    }

    public Transform itemHolder
    {
        get { return this.uiHolder.GetUIElement<Transform>("Right/Resource/Mask/GridLayoutGroup"); }
    }
    
    public Transform rateUpItemHolder
    {
        get { return this.uiHolder.GetUIElement<Transform>("Right/Value/RateLayoutGroup"); }
    }

    public Animator lightAnime
    {
        get { return this.uiHolder.GetUIElement<Animator>("Left/MainEquipBackground/imageLight"); }
    }

    public GridLayoutGroup equipItemGridLayoutGroup
    {
        get { return this.uiHolder.GetUIElement<GridLayoutGroup>("Right/Resource/Mask/GridLayoutGroup"); }
    }

    public UnityEngine.UI.Text textStaticMpBar 
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/MpBar/Text"); }
    }
    public UnityEngine.UI.Text textStaticAmmoBar
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/AmmoBar/Text"); }
    }

    public UnityEngine.UI.Text textStaticMreBar
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/MreBar/Text"); }
    }

    public UnityEngine.UI.Text textStaticPartBar
    {
        get { return this.uiHolder.GetUIElement<UnityEngine.UI.Text>("Right/Resource/ResourceGrid/PartBar/Text"); }
    }

    #endregion
    
    void Awake()
    {
        InitUIElements();
        InitExTextElement();
    }

    /// <summary>
    /// Coming back from the equipment list re-enables this panel; redrawing here shows the chosen
    /// main equipment.
    /// </summary>
    void OnEnable()
    {
        if (this.currentEquip != null)
        {
            this.OnSelectedStrengthenEquipment(this.currentEquip);
        }
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    /// <summary>
    /// The label for the main equipment is created once, parented under the main button and kept
    /// hidden until an equipment is chosen. The preview calls run with no main equipment, so they
    /// show placeholders.
    /// </summary>
    protected override void InitUIElements()
    {
        button.AddOnClick(OnOpenEquipmentList, AudioUI.UI_default);
        SelectFeedEquipmentButton.AddOnClick(OnClickAdd, AudioUI.UI_default);
        confirmButton.AddOnClick(ComfirmLevelupEquipment, AudioUI.UI_default);
        cancelButton.AddOnClick(OnClickClearAll, AudioUI.UI_default);

        currentLabel = UnityEngine.Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/EquipmentListLabel", ".prefab") as GameObject).GetComponent<CommonEquipmentListLabelController>();
        currentLabel.transform.SetParent(this.button.transform, false);
        currentLabel.gameObject.SetActive(false);

        UpdateResourcePreview();
        RefreshLevelAndExpTxt();

        textStaticMpBar.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.消耗资源_50);
        textStaticAmmoBar.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.消耗资源_52);
        textStaticMreBar.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.消耗资源_54);
        textStaticPartBar.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.消耗资源_56);

    }

    /// <summary>
    /// Feed items already chosen are put on the ignore list, so they cannot also be picked as the
    /// main equipment. This panel hides itself while the list is open.
    /// </summary>
    public void OnOpenEquipmentList()
    {
        this.equipmentListController = CommonEquipmentListController.instance;
        this.equipmentListController.showEquipWithGun = true;
        
        List<Equip> sample = new List<Equip>();
        foreach (var item in listSelectedEquipItem)
        {
            sample.Add(item.equip);
        }

        this.equipmentListController.listCustomIgnoreEquip = new List<Equip>();
        this.equipmentListController.listCustomIgnoreEquip.AddRange(sample);
        this.equipmentListController.CreateList(EquipListType.StrengthenMain, this.gameObject, EquipCategory.none, EquipType.none, null, 0);

        this.gameObject.SetActive(false);
        ResearchController.TriggerTopToFrontEvent();
    }

    public void OnSelectedStrengthenEquipment(Equip equip)
    {
        this.currentEquip = equip;
        this.currentLabel.gameObject.SetActive(true);
        UpdateResourcePreview();
        RefreshLevelAndExpTxt();
        // Clicking the label reopens the list, so the main equipment can be changed.
        this.currentLabel.Init(equip, () => { this.OnOpenEquipmentList(); });
    }

    /// <summary>
    /// Each equipment gets a new item under itemHolder and the shared preview is then recomputed
    /// once for the whole batch.
    /// </summary>
    public void AddEquip(List<Equip> listAddedEquip)
    {
        foreach (var addedEquip in listAddedEquip)
        {
            FactorySmallEquipItemController feedEquipItem = UnityEngine.Object.Instantiate(prefabEquipItem).GetComponent<FactorySmallEquipItemController>();
            feedEquipItem.Init(this.nextFeedItemId++, addedEquip, OnClickClear, itemHolder);
            this.listSelectedEquipItem.Add(feedEquipItem);
        }
        UpdateResourcePreview();
        RefreshLevelAndExpTxt();

        this.itemHolder.localPosition = new Vector3(0f, 5000f); 
    }
    
    /// <summary>
    /// Finds the item by the id given in AddEquip, destroys it and refreshes the preview. Switching
    /// the grid off and on re-runs its layout over the items that remain.
    /// </summary>
    public void OnClickClear(int id)
    {
        CommonAudioController.PlayUI(AudioUI.UI_cancel);
        FactorySmallEquipItemController item = this.listSelectedEquipItem.Find(i => i.id == id);
        this.listSelectedEquipItem.Remove(item);
        UnityEngine.Object.Destroy(item.gameObject);
        UpdateResourcePreview();
        RefreshLevelAndExpTxt();
        this.equipItemGridLayoutGroup.gameObject.SetActive(false);
        this.equipItemGridLayoutGroup.gameObject.SetActive(true);
    }

    /// <summary>
    /// Destroys both the feed items still selected and those already sent to the server, then
    /// resets the preview to match the emptied lists.
    /// </summary>
    public void OnClickClearAll()
    {
        foreach (var item in this.listSelectedEquipItem)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        foreach(var item in this.listEquipItemToBeDestroyed)
        {
            UnityEngine.Object.Destroy(item.gameObject);
        }
        this.listSelectedEquipItem.Clear();
        this.listEquipItemToBeDestroyed.Clear();
        UpdateResourcePreview();
        RefreshLevelAndExpTxt();
        this.itemHolder.gameObject.SetActive(false);
        this.itemHolder.gameObject.SetActive(true);
    }

    /// <summary>
    /// A main equipment must be chosen first. If no equipment is both unattached to a gun and
    /// unlocked, the method returns quietly after the click sound. Already selected feed items are
    /// excluded, and the main equipment is passed to the list.
    /// </summary>
    public void OnClickAdd()
    {
        if (this.currentEquip == null)
        {
            CommonController.MessageBox(TextData.selectMainEquipmentFirst[ConfigData.language]);
            return;
        }
        CommonAudioController.PlayUI(AudioUI.UI_selete);
        if (GameData.listEquip.FindAll(equip => equip.gun == null && !equip.isLocked).Count == 0)
        {
            return;
        }

        List<Equip> sample = new List<Equip>();
        foreach (var item in listSelectedEquipItem)
        {
            sample.Add(item.equip);
        }
        
        this.equipmentListController = CommonEquipmentListController.Instance;
        this.equipmentListController.listCustomIgnoreEquip = sample;
        this.equipmentListController.listCheckedEquip = new List<Equip>();
        this.equipmentListController.CreateList(EquipListType.StrengthenFeed, this.gameObject, EquipCategory.none, EquipType.none, null, 0, currentEquip);
        this.gameObject.SetActive(false);
    }


    /// <summary>
    /// Sums the basic experience for each feed item's rank. An item of the same kind as the main
    /// equipment is worth that amount times the configured same_equip_exp_rate. With no feed items
    /// the total is 0 and currentEquip is never read.
    /// </summary>
    public void CalculateExpFromFeedEquipment()
    {
        this.expFromFeedEquipment = 0;

        foreach (var item in this.listSelectedEquipItem)
        {
            if (item.equip.info.id == this.currentEquip.info.id)
            {
                this.expFromFeedEquipment += GameData.GetBasicEquipExpByRarity((int)item.equip.info.rank) * Data.GetInt("same_equip_exp_rate");
            }
            else
            {
                this.expFromFeedEquipment += GameData.GetBasicEquipExpByRarity((int)item.equip.info.rank);
            }
        }
    }

    /// <summary>
    /// Counts whole levels gained by walking forward from the next level and subtracting each
    /// level's cost until experience goes negative. Example: equip_level 3, current level exp 10,
    /// expAdded 50, costs 40 for +4 and 60 for +5. The total is 60, then 20 (one level), then -40
    /// (stop), so the result is 1. Landing exactly on 0 still counts the level. The loop itself
    /// does not stop at equip_lv_limit, so callers compare against it.
    /// </summary>
    public int GetLevelToBeAdded(int expAdded)
    {
        int currentEXP = expAdded + this.currentEquip.GetCurrentLevelExp();
        int level = this.currentEquip.equip_level + 1;
        int levelIncrease = 0;
        while (currentEXP >= 0)
        {
            currentEXP -= this.currentEquip.CalculateExpToNextLevel(level);
            level++;
            if (currentEXP >= 0)
            {
                levelIncrease++;
            }
        }
        return levelIncrease;
    }

    /// <summary>
    /// Expects expFromFeedEquipment to be current, which holds because each call site runs
    /// UpdateResourcePreview just before.
    /// </summary>
    public void RefreshLevelAndExpTxt()
    {
        if (this.currentEquip == null)
        {
            this.textLevelBefore.text = "-";
            this.textLevelAfter.text = "-";
            this.textExpUp.text = "-/-";
            this.basicExpBar.fillAmount = 0;
            this.addedExpBar.fillAmount = 0;
            return;
        }

        // At the level limit the added bar is drawn full and the text reads MAX, whatever the
        // feed.
        if (this.currentEquip.equip_level >= Data.GetInt("equip_lv_limit"))
        {
            this.textLevelBefore.text = "+ " + this.currentEquip.equip_level.ToString();
            this.textLevelAfter.text = "+ " + this.currentEquip.equip_level.ToString();
            this.textExpUp.text = "MAX";
            this.basicExpBar.fillAmount = 0;
            this.addedExpBar.fillAmount = 1f;
        }
        else
        {
            this.textLevelBefore.text = "+ " + this.currentEquip.equip_level.ToString();
            this.textLevelAfter.text = "+ " + (this.currentEquip.equip_level + this.GetLevelToBeAdded(this.expFromFeedEquipment)).ToString();

            int levelUpEXPCost = this.currentEquip.CalculateExpToNextLevel(this.currentEquip.equip_level + 1);
            int currentLevelEXP = this.currentEquip.GetCurrentLevelExp();

            // Appends MAX when the projected level reaches the limit; the numbers and bars are the
            // same as in the other branch.
            if (this.currentEquip.equip_level + this.GetLevelToBeAdded(this.expFromFeedEquipment) >= Data.GetInt("equip_lv_limit"))
            {
                this.textExpUp.text = currentLevelEXP + expFromFeedEquipment + "/" + levelUpEXPCost + "  MAX";
                float level = (float)currentLevelEXP / (float)levelUpEXPCost;
                // Example: current 10, cost 40, feed 50. The text reads 60/40, the basic bar 0.25
                // and the added bar 1.5, which the Image fill shows as full.
                float levelPlus = (float)((currentLevelEXP + expFromFeedEquipment) / (float)levelUpEXPCost);

                this.basicExpBar.fillAmount = level;
                this.addedExpBar.fillAmount = levelPlus;
            }
            else
            {
                this.textExpUp.text = currentLevelEXP + expFromFeedEquipment + "/" + levelUpEXPCost;
                float level = (float)currentLevelEXP / (float)levelUpEXPCost;
                float levelPlus = (float)((currentLevelEXP + expFromFeedEquipment) / (float)levelUpEXPCost);

                this.basicExpBar.fillAmount = level;
                this.addedExpBar.fillAmount = levelPlus;
            }
        }

        // Rebuilt on every refresh with the projected gain, so the bonus rows track the selected
        // feed.
        SetRateUpValues(GetLevelToBeAdded(this.expFromFeedEquipment));
    }
        
    /// <summary>
    /// Recomputes feed experience first, even with no main equipment, so the cached total never
    /// outlives a cleared selection.
    /// </summary>
    public void UpdateResourcePreview()
    {
        CalculateExpFromFeedEquipment();

        if (this.currentEquip == null)
        {
            this.textMp.text = this.textPart.text = this.textMre.text = this.textAmmo.text = "0"; 
            return;
        }

        this.mp = GetResourceCost(currentEquip.info.powerupMp, expFromFeedEquipment);
        this.ammo = GetResourceCost(currentEquip.info.powerupAmmo, expFromFeedEquipment);
        this.mre = GetResourceCost(currentEquip.info.powerupMre, expFromFeedEquipment);
        this.part = GetResourceCost(currentEquip.info.powerupPart, expFromFeedEquipment);
        this.textMp.text = mp.ToString();
        this.textAmmo.text = ammo.ToString();
        this.textMre.text = mre.ToString();
        this.textPart.text = part.ToString();
    }
    
    /// <summary>
    /// strBounsType is read as comma separated key:value pairs, with the value an integer percent
    /// per level. Example: pow:5 at level 3 with levelToAdd 2 gives an upRate of 0.05, so 1.15
    /// before and 1.25 after. An empty string leaves no rows, since the old ones are already
    /// cleared.
    /// </summary>
    public void SetRateUpValues(int levelToAdd = 0)
    {
        ClearAllRateUpValues();

        if (string.IsNullOrEmpty(currentEquip.info.strBounsType))
        {
            return;
        }

        var strs = currentEquip.info.strBounsType.Split(',');
        foreach (var item in strs)
        {
            var keyValue = item.Split(':');

            float upRate = (float)int.Parse(keyValue[1]) / 100;

            var currentText = string.Format("{0:F2}", 1f + currentEquip.equip_level * upRate);
            var afterText = string.Format("{0:F2}", 1f + (currentEquip.equip_level + levelToAdd) * upRate);

            var item2 = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Research/EquipRateUpValue", ".prefab") as GameObject) as GameObject;
            item2.transform.SetParent(this.rateUpItemHolder, false);
            var script = item2.GetComponent<ResearchEquipmentRateUpController>();
            script.SetRateUpText(currentText + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.倍_232), afterText + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.倍_232), GetTitleName(keyValue[0]));
            this.listRateUpItem.Add(item2);
        }
    }

    /// <summary>
    /// Maps a bonus key to its localized title; an unknown key gives an empty title rather than an
    /// error.
    /// </summary>
    public string GetTitleName(string key)
    {
        switch (key)
        {
            case "hit":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.命中);
            case "pow":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.火力);
            case "dodge":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.回避);
            case "armor_piercing":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.装甲);
            case "rate":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.射速);
            case "bullet_number_up":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.伤害提升);
            case "critical_percent":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.暴击);
            case "critical_harm_rate":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.暴击伤害);
            case "night_view_percent":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.索敌值);
            case "armor":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.装甲1);
            case "damage_amplify":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.伤害增加);
            case "skill_level_up":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.技能升级);
            case "damage_reduction":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.受伤减少);
            case "shield":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.护盾值);
            case "speed":
                return Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.速度);
            default:
                return string.Empty;
        }
    }

    private void ClearAllRateUpValues()
    {
        foreach (var item in listRateUpItem)
        {
            Destroy(item);
        }
        listRateUpItem.Clear();
    }

    /// <summary>
    /// Order of gates: nothing selected, already at the limit, not enough resources, experience
    /// overflow, valuable feed. Each confirm box stops here and hands control to its callback. The
    /// resource box passes this method itself with a purchase package, so the whole check chain
    /// runs again after confirming.
    /// </summary>
    public void ComfirmLevelupEquipment()
    {
        if (this.listSelectedEquipItem.Count == 0)
        {
            return;
        }
        if (this.currentEquip.equip_level >= Data.GetInt("equip_lv_limit"))
        {
            CommonMessageBoxController.Instance.Show(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.装备强化已经到达等级上限), 100);
            return;
        }
        this.mp = GetResourceCost(currentEquip.info.powerupMp, expFromFeedEquipment);
        this.ammo = GetResourceCost(currentEquip.info.powerupAmmo, expFromFeedEquipment);
        this.mre = GetResourceCost(currentEquip.info.powerupMre, expFromFeedEquipment);
        this.part = GetResourceCost(currentEquip.info.powerupPart, expFromFeedEquipment);
        
        if (GameData.userInfo.mp < this.mp || GameData.userInfo.ammo < this.ammo || GameData.userInfo.mre < this.mre || GameData.userInfo.part < this.part)
        {
            OneClickBuyPackage oneClickBuyPackage = new OneClickBuyPackage(this.mp, this.ammo, this.mre, this.part);
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前资源不足_6), ComfirmLevelupEquipment, oneClickBuyPackage);

            return;
        }

        if (currentEquip != null)
        {
            // The cap is the dictionary entry at key Count times the rank rate and the exclusive
            // rate. A warning appears only when the total goes more than 500 above it.
            float maxEXPCost = GameData.dictEquipmentExpInfo[GameData.dictEquipmentExpInfo.Count] * GameData.GetEquipLevelUpRate((int)currentEquip.info.rank) * currentEquip.info.exclusiveRate;
            if (currentEquip.equip_exp + expFromFeedEquipment > maxEXPCost + 500f)
            {
                // Confirming the overflow warning continues to CheckHighRankFeed, so the rarity
                // warning can still follow.
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.强化经验溢出浪费素材), CheckHighRankFeed, null, false);
                return;
            }
        }

        foreach (var item in this.listSelectedEquipItem)
        {
            // Feed of rank 4 or more, or already above level 2, needs an extra confirmation.
            if ((int)item.equip.info.rank >= 4 || item.equip.equip_level > 2)
            {
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.注意高稀有度强化素材不可恢复), StartLevelUpEquipment, null, false);
                return;
            }
        }
        StartLevelUpEquipment();
    }

    /// <summary>
    /// The same rarity gate as the end of ComfirmLevelupEquipment, used as the continuation after
    /// the overflow warning.
    /// </summary>
    public void CheckHighRankFeed()
    {
        foreach (var item in this.listSelectedEquipItem)
        {
            if ((int)item.equip.info.rank >= 4 || item.equip.equip_level > 2)
            {
                CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.注意高稀有度强化素材不可恢复), StartLevelUpEquipment, null, false);
                return;
            }
        }
        StartLevelUpEquipment();
    }

    /// <summary>
    /// Resets the accumulated experience before the first batch; later batches call
    /// RequestLevelUpEquipment directly so the sum carries over.
    /// </summary>
    public void StartLevelUpEquipment()
    {
        this.batchAddExp = 0;
        RequestLevelUpEquipment();
    }

    /// <summary>
    /// Sends the main equipment id and the first min(50, count) feed ids. Example: 120 selected
    /// items go out as 50, 50 and 20 over three requests, each started by the handler.
    /// </summary>
    public void RequestLevelUpEquipment()
    {
        StringBuilder sb = new StringBuilder();
        JsonWriter writer = new JsonWriter(sb);
        writer.WriteObjectStart();
        {
            writer.WritePropertyName("equip_with_user_id");
            writer.Write(currentEquip.id);
            writer.WritePropertyName("food");
            writer.WriteArrayStart();
            {
                for (int i = 0; i < Mathf.Min(MAX_RETIRE_NUM, this.listSelectedEquipItem.Count); i++)
                {
                    writer.Write(this.listSelectedEquipItem[i].equip.id);
                    NDebug.Log("RequestLevelUpEquipment", string.Empty);
                }
            }
            writer.WriteArrayEnd();
        }
        writer.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.EquipmentLevelUp, Data.GetLang(LanguageConfig.ELANS_TYPE_EQUIPMENT.进行装备强化) + "……", sb, RequestRetireEquipmentHandle);
    }

    /// <summary>
    /// A reply without equip_add_exp changes nothing. Otherwise the batch's experience is added,
    /// every remaining feed item is reparented and animated, and the sent items move from the
    /// selected list to the destroy list.
    /// </summary>
    void RequestRetireEquipmentHandle(WWW www)
    {
        JsonData json = ConnectionController.DecodeAndMapJson(www.text);
        if (json.Contains("equip_add_exp"))
        {
            this.batchAddExp += json["equip_add_exp"].Int;
            int equipAddExp = this.batchAddExp;
            foreach (var item in this.listSelectedEquipItem)
            {
                item.transform.SetParent(this.transform);
                item.move(new Vector3(-537, -100f));
            }

            // Removes from index 0 the same number of items the request sent, keeping the list in
            // step with the next batch.
            for (int i = 0, count = Mathf.Min(MAX_RETIRE_NUM, this.listSelectedEquipItem.Count); i < count; i++)
            {
                GameData.listEquip.Remove(this.listSelectedEquipItem[0].equip);
                this.listEquipItemToBeDestroyed.Add(this.listSelectedEquipItem[0]);
                this.listSelectedEquipItem.RemoveAt(0);
            }

            // Level, experience and resources change locally only after the last batch, using the
            // total over all batches and the costs cached in mp, ammo, mre and part.
            if (this.listSelectedEquipItem.Count == 0)
            {
                // GetLevelToBeAdded is evaluated before equip_level and equip_exp change, so the
                // gain is measured from the pre-upgrade state, as in the preview.
                this.currentEquip.equip_level += this.GetLevelToBeAdded(equipAddExp);

                this.currentEquip.equip_exp += equipAddExp;
                
                GameData.userInfo.mp -= this.mp;
                GameData.userInfo.ammo -= this.ammo;
                GameData.userInfo.part -= this.part;
                GameData.userInfo.mre -= this.mre;
                
                Invoke("ShowLight", 1f);
                // Clearing at 0.9 s runs before the redraw at 1 s, so the redraw sees empty feed
                // lists.
                Invoke("OnClickClearAll", 0.9f);
                Invoke("RefreshCurrentEquip", 1f);

                if (this.currentEquip.gun != null)
                {
                    this.currentEquip.gun.UpdateData();
                }
            }
            else
            {
                RequestLevelUpEquipment();
            }

            CommonTopController.TriggerRefershResourceEvent();
        }
    }
    public void RefreshCurrentEquip()
    {
        OnSelectedStrengthenEquipment(this.currentEquip);
    }
 
	public void ShowLight()
	{
        this.lightAnime.gameObject.SetActive(true);
		this.lightAnime.Play("FeefLight");

		Invoke("CloseLight", 0.5f);
	}

	public void CloseLight()
	{
        this.lightAnime.gameObject.SetActive(false);
	}

    public void Play()
    {
        this.gameObject.GetComponent<TweenPosition>().Play();
        this.gameObject.GetComponent<TweenFade>().Play();
    }

    /// <summary>
    /// Rounds cost times experience to two decimals, then rounds up. Example: 0.5 × 45 = 22.5,
    /// which gives 23; an experience of 0 costs 0.
    /// </summary>
    public int GetResourceCost(float powerupCost, int exp)
    {
        var Precost = (float)System.Math.Round(powerupCost * exp, 2);
        return Mathf.CeilToInt(Precost);
    }

}
