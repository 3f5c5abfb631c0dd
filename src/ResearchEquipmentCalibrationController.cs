/*
 * Drives a screen where the player picks one equipment item, pays resources and vouchers to
 * re-roll its bonus properties on the server, and then keeps or reverts the result. A selected
 * item's description is scanned for property tags, which fill a map of current values plus
 * per-property min/max ranges. Those maps feed the value bars and the fill-line rows (up to
 * three), and the row order is cached from the first sort after each selection. A successful
 * calibration response is turned into "after" values, shown beside a copy of the "before" values,
 * and animated in Update through a shared timer. Confirm rebuilds the view locally, while cancel
 * sends a reset request and rebuilds from its response.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using LitJson;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;

public class ResearchEquipmentCalibrationController : _tBaseUIInstance<ResearchEquipmentCalibrationController>
{
    /// <summary>
    /// Current-value bar objects under propertyGroupHolder, kept in step with
    /// listEquipmentPropertyBar; both are emptied together by ClearCurrentEquipPropetryBars.
    /// </summary>
    private List<GameObject> listPropertyBar = new List<GameObject>();

    /// <summary>
    /// Bar objects in the Top area; ClearAfterPropertyBars destroys whatever is recorded here,
    /// including the bars SetEquipBeforeProperty adds.
    /// </summary>
    private List<GameObject> listPropertyAfterBar = new List<GameObject>();

    private List<GameObject> listPropertyBeforeBar = new List<GameObject>();

    /// <summary>
    /// Current bonus values keyed by property id 1–15, rebuilt by GetBounsTypeDictByDescription and
    /// merged into the after values for properties the server did not return.
    /// </summary>
    private Dictionary<int, int> dictBounsProperty = new Dictionary<int, int>();

    /// <summary>
    /// Upper bound per property id; SetEquipPropertyLineBefore/After and
    /// CalculatePropertyValueByBase read it for every shown key, so a key must be added here before
    /// those run.
    /// </summary>
    private Dictionary<int, int> dictMaxBounsProperty = new Dictionary<int, int>();

    /// <summary>
    /// Lower bound per property id, filled alongside dictMaxBounsProperty so both always share the
    /// same keys.
    /// </summary>
    private Dictionary<int, int> dictMinBounsProperty = new Dictionary<int, int>();

    /// <summary>
    /// Six underline images, two per row: row i uses indices 2*i and 2*i+1.
    /// </summary>
    private List<Image> listUnderLineImage = new List<Image>();

    /// <summary>
    /// Six fill lines: indices 0–2 are the before lines of rows 1–3 and 3–5 the matching after
    /// lines, so row i pairs index i with i+3.
    /// </summary>
    private List<Image> listPropertyLineImage = new List<Image>();

    /// <summary>
    /// Voucher price keyed by calibration number (adjust_count + 1), parsed once by GetVoucherCost;
    /// a missing key falls back to the fifth field of the cost config.
    /// </summary>
    private Dictionary<int, int> dictVoucherCost = new Dictionary<int, int>();

    private List<CommonEquipmentPropertyBarController> listEquipmentPropertyBar = new List<CommonEquipmentPropertyBarController>();

    /// <summary>
    /// Resource costs of one calibration, set by UpdateResourcePreview and both checked and
    /// deducted by the request path, so the preview must run before a request.
    /// </summary>
    public int mp;

    public int ammo;

    public int mre;

    public int part;

    public int voucher;

    public CommonEquipmentListLabelController currentLabel;

    public CommonEquipmentListController equipmentListController;

    private Equip currentEquip;

    /// <summary>
    /// Largest max and smallest min over all current properties, computed by SetMaxMinPropertyValue
    /// and used only to scale underline widths.
    /// </summary>
    private int maxPropertyMaxValue;

    private int minPropertyMinValue;

    /// <summary>
    /// Counts down from 1 after after-lines are set; positive values drive AnimateLine in Update,
    /// and setting it to -1 stops the animation at once.
    /// </summary>
    private float fAnimationTimer;

    /// <summary>
    /// Full widths of the first and second underline of a row; SetImageWidth scales them by range
    /// ratios.
    /// </summary>
    private float maxUnderLine1Width = 670.7f;

    private float maxUnderLine2Width = 250.35f;

    /// <summary>
    /// Gap subtracted from an underline width to size the fill lines above it.
    /// </summary>
    private float deltaWidth = 5f;

    /// <summary>
    /// Cached descending-by-value order of properties; null only after a new selection, so the
    /// first sort after selecting decides row order for every later call.
    /// </summary>
    private List<KeyValuePair<int, int>> sortedList;

    public ExButton buttonSelectEquip
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Right/Resource/Left/Empty");
        }
    }

    public ExButton buttonCalibration
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Right/buttonCalibration");
        }
    }

    public ExButton buttonCancel
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Right/buttonCancel");
        }
    }

    public ExButton buttonConfirm
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>("Right/buttonConfirm");
        }
    }

    public Text textMp
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/MpBar/Mp");
        }
    }

    public Text textAmmo
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/AmmoBar/Ammo");
        }
    }

    public Text textMre
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/MreBar/Mre");
        }
    }

    public Text textPart
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/PartBar/Part");
        }
    }

    public Text textVoucher
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/VoucherBar/Cost");
        }
    }

    public Image imageBeforePropertyLine1
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property1/BeforeLine");
        }
    }

    public Image imageBeforePropertyLine2
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property2/BeforeLine");
        }
    }

    public Image imageBeforePropertyLine3
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property3/BeforeLine");
        }
    }

    public Image imageAfterPropertyLine1
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property1/AfterLine");
        }
    }

    public Image imageAfterPropertyLine2
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property2/AfterLine");
        }
    }

    public Image imageAfterPropertyLine3
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property3/AfterLine");
        }
    }

    public Image imageUnderLine1_1
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property1/UnderLine1");
        }
    }

    public Image imageUnderLine1_2
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property1/UnderLine2");
        }
    }

    public Image imageUnderLine2_1
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property2/UnderLine1");
        }
    }

    public Image imageUnderLine2_2
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property2/UnderLine2");
        }
    }

    public Image imageUnderLine3_1
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property3/UnderLine1");
        }
    }

    public Image imageUnderLine3_2
    {
        get
        {
            return uiHolder.GetUIElement<Image>("Right/Resource/Under/Property3/UnderLine2");
        }
    }

    public Transform propertyGroupHolder
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("Right/Resource/Under/PropertyGroup");
        }
    }

    public Transform propertyBeforeGroupHolder
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("Right/Resource/Top/Before/PropertyGroup");
        }
    }

    public Transform propertyAfterGroupHolder
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("Right/Resource/Top/After/PropertyGroup");
        }
    }

    public Transform topHolder
    {
        get
        {
            return uiHolder.GetUIElement<Transform>("Right/Resource/Top");
        }
    }

    public Text textStaticMpBar
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/MpBar/Text");
        }
    }

    public Text textStaticAmmoBar
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/AmmoBar/Text");
        }
    }

    public Text textStaticMreBar
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/MreBar/Text");
        }
    }

    public Text textStaticPartBar
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/ResourceGrid/PartBar/Text");
        }
    }

    public Text textStaticVoucherBar
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Value/VoucherBar/Text");
        }
    }

    public Text textRatio1
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Resource/Under/Property1/Ratio");
        }
    }

    public Text textRatio2
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Resource/Under/Property2/Ratio");
        }
    }

    public Text textRatio3
    {
        get
        {
            return uiHolder.GetUIElement<Text>("Right/Resource/Under/Property3/Ratio");
        }
    }


    /// <summary>
    /// Time.deltaTime / 2 makes the countdown from 1 take about two seconds; only one to three
    /// properties animate, so four or more leave the lines static.
    /// </summary>
    private void Update()
    {
        this.fAnimationTimer -= Time.deltaTime / 2f;
        if (this.fAnimationTimer <= 0f)
        {
            return;
        }
        if (this.dictMaxBounsProperty.Count == 1)
        {
            // Progress t = 1 - timer rises from 0 to 1 as the timer falls.
            this.AnimateLine(0, 1f - this.fAnimationTimer);
        }
        if (this.dictMaxBounsProperty.Count == 2)
        {
            this.AnimateLine(0, 1f - this.fAnimationTimer);
            this.AnimateLine(1, 1f - this.fAnimationTimer);
        }
        if (this.dictMaxBounsProperty.Count == 3)
        {
            this.AnimateLine(0, 1f - this.fAnimationTimer);
            this.AnimateLine(1, 1f - this.fAnimationTimer);
            this.AnimateLine(2, 1f - this.fAnimationTimer);
        }
    }

    /// <summary>
    /// Re-showing the screen with an item already chosen re-runs the full selection refresh, which
    /// also drops the cached row order.
    /// </summary>
    private void OnEnable()
    {
        if (this.currentEquip != null)
        {
            this.OnSelectedCalibrationEquipment(this.currentEquip);
        }
    }

    /// <summary>
    /// Wires the four buttons, creates the selected-item label from a prefab, blanks the resource
    /// preview and lines, then fills the image lists and static texts.
    /// </summary>
    protected override void InitUIElements()
    {
        this.buttonSelectEquip.AddOnClick(new UnityAction(this.OnOpenEquipmentList), AudioUI.UI_default);
        this.buttonCalibration.AddOnClick(new UnityAction(this.RequestCalibrationEquipment), AudioUI.UI_default);
        this.buttonConfirm.AddOnClick(new UnityAction(this.OnConfirmClicked), AudioUI.UI_default);
        this.buttonCancel.AddOnClick(new UnityAction(this.OnCancelClicked), AudioUI.UI_default);
        // The label is parented next to the select button and starts hidden;
        // OnSelectedCalibrationEquipment shows and fills it.
        this.currentLabel = (UnityEngine.Object.Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/EquipmentListLabel", ".prefab", null)) as GameObject).GetComponent<CommonEquipmentListLabelController>();
        this.currentLabel.transform.SetParent(this.buttonSelectEquip.transform.parent, false);
        this.currentLabel.gameObject.SetActive(false);
        this.currentLabel.transform.FindChild("Normal/MainFrame").gameObject.SetActive(false);
        this.currentLabel.transform.FindChild("卸下装备").gameObject.SetActive(false);
        this.topHolder.gameObject.SetActive(false);
        this.UpdateResourcePreview();
        // With null both calls only zero fills and hide ratios; they do not index the image lists,
        // so they can run before those lists are filled below.
        this.SetEquipPropertyLineBefore(null);
        this.SetEquipPropertyLineAfter(null);
        // Order matters: row i's two underlines must sit at 2*i and 2*i+1 for SetImageWidth and
        // HideExtraUnderLine.
        this.listUnderLineImage.Add(this.imageUnderLine1_1);
        this.listUnderLineImage.Add(this.imageUnderLine1_2);
        this.listUnderLineImage.Add(this.imageUnderLine2_1);
        this.listUnderLineImage.Add(this.imageUnderLine2_2);
        this.listUnderLineImage.Add(this.imageUnderLine3_1);
        this.listUnderLineImage.Add(this.imageUnderLine3_2);
        // Before lines first, then after lines, so index i and i+3 refer to the same row.
        this.listPropertyLineImage.Add(this.imageBeforePropertyLine1);
        this.listPropertyLineImage.Add(this.imageBeforePropertyLine2);
        this.listPropertyLineImage.Add(this.imageBeforePropertyLine3);
        this.listPropertyLineImage.Add(this.imageAfterPropertyLine1);
        this.listPropertyLineImage.Add(this.imageAfterPropertyLine2);
        this.listPropertyLineImage.Add(this.imageAfterPropertyLine3);
        this.textStaticMpBar.text = Data.GetLang(1050);
        this.textStaticAmmoBar.text = Data.GetLang(1052);
        this.textStaticMreBar.text = Data.GetLang(1054);
        this.textStaticPartBar.text = Data.GetLang(1056);
        this.textStaticVoucherBar.text = Data.GetLang(54033);
        // Must run once only: Dictionary.Add throws on a repeated calibration number if the
        // voucher table were parsed again into the same dictionary.
        this.GetVoucherCost();
    }

    /// <summary>
    /// Shows an info message box built from two language strings.
    /// </summary>
    public void OnInfoClicked()
    {
        CommonController.MessageBox(Data.GetLang(54034), null, Data.GetLang(54036), 0f, 0, true, "InfoMessageBox");
    }

    /// <summary>
    /// Keeping the result resets the view for the same equipment.
    /// </summary>
    public void OnConfirmClicked()
    {
        // Stops any line animation, swaps the result buttons back to the calibrate button and
        // rebuilds bars and before-lines from the item's current values without contacting the
        // server.
        this.fAnimationTimer = -1f;
        this.buttonConfirm.gameObject.SetActive(false);
        this.buttonCancel.gameObject.SetActive(false);
        this.buttonCalibration.gameObject.SetActive(true);
        this.currentLabel.researchEquipmentLabelCallback = new Action(this.OnOpenEquipmentList);
        this.ClearBeforePropertyBars();
        this.ClearAfterPropertyBars();
        this.SetEquipPropertyLineAfter(null);
        // Cleared before SetEquipProperty, which builds a fresh map from the description anyway.
        this.dictBounsProperty.Clear();
        this.SetEquipProperty(true);
    }

    /// <summary>
    /// Reverting is delegated to the server; the view is only rebuilt once the reset response
    /// arrives.
    /// </summary>
    public void OnCancelClicked()
    {
        this.RequestResetCalibrationEquipment();
    }

    /// <summary>
    /// Hides this screen and hands its GameObject to the shared equipment list so the list can
    /// bring it back.
    /// </summary>
    public void OnOpenEquipmentList()
    {
        this.equipmentListController = CommonEquipmentListController.instance;
        this.equipmentListController.showEquipWithGun = true;
        base.gameObject.SetActive(false);
        this.equipmentListController.CreateList(EquipListType.Calibration, base.gameObject, EquipCategory.none, EquipType.none, null, 0, null);
        ResearchController.TriggerTopToFrontEvent();
    }

    /// <summary>
    /// Entry point after an item is picked: resets the cached row order, shows the label,
    /// recomputes costs, and rebuilds bars and before-lines while clearing after-lines.
    /// </summary>
    public void OnSelectedCalibrationEquipment(Equip equip)
    {
        // Clearing the cache here is what lets the new item's values decide its own row order in
        // GetSortedKeys.
        this.sortedList = null;
        this.currentEquip = equip;
        this.currentLabel.gameObject.SetActive(true);
        this.topHolder.gameObject.SetActive(false);
        this.currentLabel.Init(equip, new Action(this.OnOpenEquipmentList));
        this.currentLabel.HideDescription();
        this.UpdateResourcePreview();
        this.SetEquipProperty(true);
        this.SetEquipPropertyLineAfter(null);
        // The empty select button is hidden because the label now takes over opening the list
        // through its callback.
        this.buttonSelectEquip.gameObject.SetActive(false);
    }

    /// <summary>
    /// With bResetLine true every bar group is cleared and the before-lines are redrawn; with false
    /// only the current bars are replaced and their numbers tween in, leaving before/after bars and
    /// lines in place.
    /// </summary>
    private void SetEquipProperty(bool bResetLine)
    {
        if (bResetLine)
        {
            this.ClearAllPropertyBars();
        }
        else
        {
            this.ClearCurrentEquipPropetryBars();
        }
        // The ranges are cleared so GetBounsTypeDictByDescription re-adds them for exactly the
        // properties this description names.
        this.dictMaxBounsProperty.Clear();
        this.dictMinBounsProperty.Clear();
        // Also replaces dictBounsProperty and recomputes the global min/max as a side effect.
        Dictionary<int, int> bounsTypeDictByDescription = this.GetBounsTypeDictByDescription(this.currentEquip.info.description);
        // Row order comes from the cached sort, so it may differ from this map's own value order
        // after a calibration.
        int[] sortedKeys = this.GetSortedKeys(bounsTypeDictByDescription);
        int num = 0;
        bool flag = this.listEquipmentPropertyBar.Count != 0;
        foreach (int num2 in sortedKeys)
        {
            if (flag)
            {
                CommonEquipmentPropertyBarController commonEquipmentPropertyBarController = this.listEquipmentPropertyBar[num];
                // GetBounsPropertyById turns the raw id/value into the number the bar displays via
                // the equipment.
                commonEquipmentPropertyBarController.SetPropertyWithType(this.GetBounsPropertyById(num2, bounsTypeDictByDescription[num2]), num2);
                if (!bResetLine)
                {
                    // Staggered text tween: row 0 starts at 0.2 s, row 1 at 0.7 s, row 2 at 1.2 s.
                    this.TweenPropertyBarWithText(commonEquipmentPropertyBarController.gameObject.GetComponent<TweenText>(), bounsTypeDictByDescription[num2].ToString(), 0.2f + 0.5f * num);
                }
            }
            else
            {
                GameObject original = (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Research/EquipPropertyBar", ".prefab", null);
                CommonEquipmentPropertyBarController commonEquipmentPropertyBarController2 = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<CommonEquipmentPropertyBarController>();
                commonEquipmentPropertyBarController2.SetPropertyWithType(this.GetBounsPropertyById(num2, bounsTypeDictByDescription[num2]), num2);
                commonEquipmentPropertyBarController2.transform.SetParent(this.propertyGroupHolder, false);
                this.listPropertyBar.Add(commonEquipmentPropertyBarController2.gameObject);
                this.listEquipmentPropertyBar.Add(commonEquipmentPropertyBarController2);
                if (!bResetLine)
                {
                    // Same 0.5 s stagger per row as above, using num, which only counts bars
                    // created in this branch.
                    this.TweenPropertyBarWithText(commonEquipmentPropertyBarController2.gameObject.GetComponent<TweenText>(), bounsTypeDictByDescription[num2].ToString(), 0.2f + 0.5f * num);
                }
                num++;
            }
        }
        if (bResetLine)
        {
            this.SetEquipPropertyLineBefore(bounsTypeDictByDescription);
        }
    }

    /// <summary>
    /// Builds the left "before" column from dictBounsProperty as it stood before the server
    /// response; it must run before SetEquipProperty replaces that map.
    /// </summary>
    private void SetEquipBeforeProperty()
    {
        int[] sortedKeys = this.GetSortedKeys(this.dictBounsProperty);
        int num = 0;
        foreach (int num2 in sortedKeys)
        {
            // num counts the bars but does not affect their delay or placement.
            num++;
            GameObject original = (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Research/EquipPropertyBar", ".prefab", null);
            CommonEquipmentPropertyBarController commonEquipmentPropertyBarController = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<CommonEquipmentPropertyBarController>();
            commonEquipmentPropertyBarController.SetPropertyWithType(this.GetBounsPropertyById(num2, this.dictBounsProperty[num2]), num2);
            commonEquipmentPropertyBarController.transform.SetParent(this.propertyBeforeGroupHolder, false);
            // Recorded in listPropertyAfterBar, so ClearAfterPropertyBars is the call that
            // destroys these bars.
            this.listPropertyAfterBar.Add(commonEquipmentPropertyBarController.gameObject);
        }
    }

    /// <summary>
    /// Fills the "after" column: properties the server did not return keep their current value, so
    /// both columns list the same ids.
    /// </summary>
    private void SetEquipAfterProperty(Dictionary<int, int> dictBounsTypesAfter)
    {
        // Example: current {1:30, 2:12} and response {2:15} become {2:15, 1:30}, so hit shows
        // unchanged.
        foreach (int num in this.dictBounsProperty.Keys)
        {
            if (!dictBounsTypesAfter.ContainsKey(num))
            {
                dictBounsTypesAfter.Add(num, this.dictBounsProperty[num]);
            }
        }
        int[] sortedKeys = this.GetSortedKeys(dictBounsTypesAfter);
        foreach (int id in sortedKeys)
        {
            GameObject original = (GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Research/EquipPropertyBar", ".prefab", null);
            CommonEquipmentPropertyBarController commonEquipmentPropertyBarController = (UnityEngine.Object.Instantiate(original) as GameObject).GetComponent<CommonEquipmentPropertyBarController>();
            commonEquipmentPropertyBarController.SetPropertyWithType(this.GetBounsPropertyById(id, dictBounsTypesAfter[id]), id);
            commonEquipmentPropertyBarController.transform.SetParent(this.propertyAfterGroupHolder, false);
            this.listPropertyAfterBar.Add(commonEquipmentPropertyBarController.gameObject);
            // Every after bar gets the same delay, 0.75 s per property, so three properties fade
            // in together after 2.25 s.
            this.TweenPropertyBarWithFade(commonEquipmentPropertyBarController.gameObject.GetComponent<TweenFade>(), 0.75f * sortedKeys.Length);
        }
        // Sets the after-lines and starts the Update animation that moves each before-line toward
        // its after-line.
        this.SetEquipPropertyLineAfter(dictBounsTypesAfter);
    }

    /// <summary>
    /// Draws rows 1–3 from the first three sorted properties; rows without a property get zero
    /// fill, a hidden ratio and hidden underlines.
    /// </summary>
    private void SetEquipPropertyLineBefore(Dictionary<int, int> dictBounsTypes)
    {
        // Undo any underline hiding from a previous item before deciding which ones to hide again.
        this.RevealAllUnderLine();
        if (dictBounsTypes == null || dictBounsTypes.Count <= 0)
        {
            this.imageBeforePropertyLine1.fillAmount = 0f;
            this.imageBeforePropertyLine2.fillAmount = 0f;
            this.imageBeforePropertyLine3.fillAmount = 0f;
            this.textRatio1.gameObject.SetActive(false);
            this.textRatio2.gameObject.SetActive(false);
            this.textRatio3.gameObject.SetActive(false);
            return;
        }
        int[] sortedKeys = this.GetSortedKeys(dictBounsTypes);
        if (dictBounsTypes.Count == 1)
        {
            this.ResetLineColor(0, dictBounsTypes[sortedKeys[0]]);
            // Needs the property in both range maps, which GetBounsTypeDictByDescription
            // guarantees when called from SetEquipProperty.
            this.SetLineFilledAmount(0, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], false);
            this.imageBeforePropertyLine2.fillAmount = 0f;
            this.imageBeforePropertyLine3.fillAmount = 0f;
            // With one property only row 1's first underline stays visible; HideExtraUnderLine
            // also hides every row's second underline.
            this.HideExtraUnderLine(2);
            this.HideExtraUnderLine(4);
            this.textRatio2.gameObject.SetActive(false);
            this.textRatio3.gameObject.SetActive(false);
        }
        if (dictBounsTypes.Count == 2)
        {
            this.ResetLineColor(0, dictBounsTypes[sortedKeys[0]]);
            this.ResetLineColor(1, dictBounsTypes[sortedKeys[1]]);
            this.SetLineFilledAmount(0, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], false);
            this.SetLineFilledAmount(1, dictBounsTypes[sortedKeys[1]], this.dictMaxBounsProperty[sortedKeys[1]], this.dictMinBounsProperty[sortedKeys[1]], false);
            this.imageBeforePropertyLine3.fillAmount = 0f;
            // Hiding index 4 plus the second underlines leaves the first underlines of rows 1 and
            // 2.
            this.HideExtraUnderLine(4);
            this.textRatio3.gameObject.SetActive(false);
        }
        if (dictBounsTypes.Count >= 3)
        {
            this.ResetLineColor(0, dictBounsTypes[sortedKeys[0]]);
            this.ResetLineColor(1, dictBounsTypes[sortedKeys[1]]);
            this.ResetLineColor(2, dictBounsTypes[sortedKeys[2]]);
            this.SetLineFilledAmount(0, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], false);
            this.SetLineFilledAmount(1, dictBounsTypes[sortedKeys[1]], this.dictMaxBounsProperty[sortedKeys[1]], this.dictMinBounsProperty[sortedKeys[1]], false);
            this.SetLineFilledAmount(2, dictBounsTypes[sortedKeys[2]], this.dictMaxBounsProperty[sortedKeys[2]], this.dictMinBounsProperty[sortedKeys[2]], false);
            // Index 1 is one of the second underlines hidden anyway, so all three first underlines
            // remain.
            this.HideExtraUnderLine(1);
        }
    }

    /// <summary>
    /// Sets after-line fills (indices 3–5), colours and stacks each before/after pair, and restarts
    /// the animation timer; null or empty only zeroes the after-lines.
    /// </summary>
    private void SetEquipPropertyLineAfter(Dictionary<int, int> dictBounsTypes)
    {
        if (dictBounsTypes == null || dictBounsTypes.Count <= 0)
        {
            this.imageAfterPropertyLine1.fillAmount = 0f;
            this.imageAfterPropertyLine2.fillAmount = 0f;
            this.imageAfterPropertyLine3.fillAmount = 0f;
            return;
        }
        int[] sortedKeys = this.GetSortedKeys(dictBounsTypes);
        // Underlines are moved to the front while before/after lines are reordered by sibling
        // index, then moved to the back so they draw above both lines.
        foreach (Image image in this.listUnderLineImage)
        {
            image.transform.SetAsFirstSibling();
        }
        if (dictBounsTypes.Count == 1)
        {
            this.SetLineFilledAmount(3, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], true);
            // Uses dictBounsProperty for the before value, so it must still hold pre-calibration
            // values when this runs.
            this.SwitchLineColorIfNecessary(0, this.dictBounsProperty[sortedKeys[0]], dictBounsTypes[sortedKeys[0]]);
            this.imageAfterPropertyLine2.fillAmount = 0f;
            this.imageAfterPropertyLine3.fillAmount = 0f;
        }
        if (dictBounsTypes.Count == 2)
        {
            this.SetLineFilledAmount(3, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], true);
            this.SwitchLineColorIfNecessary(0, this.dictBounsProperty[sortedKeys[0]], dictBounsTypes[sortedKeys[0]]);
            this.SetLineFilledAmount(4, dictBounsTypes[sortedKeys[1]], this.dictMaxBounsProperty[sortedKeys[1]], this.dictMinBounsProperty[sortedKeys[1]], true);
            this.SwitchLineColorIfNecessary(1, this.dictBounsProperty[sortedKeys[1]], dictBounsTypes[sortedKeys[1]]);
            this.imageAfterPropertyLine3.fillAmount = 0f;
        }
        if (dictBounsTypes.Count >= 3)
        {
            this.SetLineFilledAmount(3, dictBounsTypes[sortedKeys[0]], this.dictMaxBounsProperty[sortedKeys[0]], this.dictMinBounsProperty[sortedKeys[0]], true);
            this.SwitchLineColorIfNecessary(0, this.dictBounsProperty[sortedKeys[0]], dictBounsTypes[sortedKeys[0]]);
            this.SetLineFilledAmount(4, dictBounsTypes[sortedKeys[1]], this.dictMaxBounsProperty[sortedKeys[1]], this.dictMinBounsProperty[sortedKeys[1]], true);
            this.SwitchLineColorIfNecessary(1, this.dictBounsProperty[sortedKeys[1]], dictBounsTypes[sortedKeys[1]]);
            this.SetLineFilledAmount(5, dictBounsTypes[sortedKeys[2]], this.dictMaxBounsProperty[sortedKeys[2]], this.dictMinBounsProperty[sortedKeys[2]], true);
            this.SwitchLineColorIfNecessary(2, this.dictBounsProperty[sortedKeys[2]], dictBounsTypes[sortedKeys[2]]);
        }
        foreach (Image image2 in this.listUnderLineImage)
        {
            image2.transform.SetAsLastSibling();
        }
        // Starts the two-second Update animation from the current before fills toward these after
        // fills.
        this.fAnimationTimer = 1f;
    }

    /// <summary>
    /// Fill is the value's position inside its range: min 10, max 20, value 15 gives 0.5 and a
    /// ratio text of 50%; an empty range (max == min) fills fully instead of dividing by zero.
    /// </summary>
    private void SetLineFilledAmount(int index, int value, int maxValue, int minValue, bool isAfter = false)
    {
        Image image = this.listPropertyLineImage[index];
        if (value >= 0)
        {
            if (maxValue == minValue)
            {
                image.fillAmount = 1f;
            }
            else
            {
                image.fillAmount = (float)(value - minValue) / (float)(maxValue - minValue);
            }
            image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
            this.SetRatioText(index, image.fillAmount);
        }
        else
        {
            if (maxValue == minValue)
            {
                image.fillAmount = 1f;
            }
            else
            {
                // Numerator and denominator are both negated, so this gives the same ratio: min
                // -20, max -5, value -10 gives -10 / -15 = 0.667.
                image.fillAmount = (float)(minValue - value) / (float)(minValue - maxValue);
            }
            image.rectTransform.localScale = new Vector3(1f, 1f, 1f);
            this.SetRatioText(index, image.fillAmount);
        }
    }

    /// <summary>
    /// Rows map by index modulo 3: 0 or 3 write row 1's ratio, so the after-line's ratio overwrites
    /// the before-line's when both are set.
    /// </summary>
    private void SetRatioText(int index, float value)
    {
        if (index == 0 || index == 3)
        {
            // The cast truncates, so 0.678 shows as 67%.
            this.textRatio1.text = Data.GetLang(54035) + " " + (int)(value * 100f) + "%";
        }
        if (index == 1 || index == 4)
        {
            this.textRatio2.text = Data.GetLang(54035) + " " + (int)(value * 100f) + "%";
        }
        if (index == 2 || index == 5)
        {
            this.textRatio3.text = Data.GetLang(54035) + " " + (int)(value * 100f) + "%";
        }
    }

    /// <summary>
    /// Colours and stacks a row's pair by which value is larger; the before line must share a
    /// parent with its after line for the sibling-index move to apply.
    /// </summary>
    private void SwitchLineColorIfNecessary(int indexBefore, int beforeValue, int afterValue)
    {
        Image image = this.listPropertyLineImage[indexBefore];
        Image image2 = this.listPropertyLineImage[indexBefore + 3];
        // A drop in value: the before line turns blue and is placed just under the white after
        // line.
        if (beforeValue > afterValue)
        {
            image.color = ColorData.blue;
            image2.color = Color.white;
            image.rectTransform.SetSiblingIndex(image2.rectTransform.GetSiblingIndex() - 1);
        }
        else if (beforeValue <= afterValue)
        {
            image.color = ColorData.white;
            image2.color = ColorData.blue;
            image.rectTransform.SetSiblingIndex(image2.rectTransform.GetSiblingIndex() + 1);
        }
    }

    /// <summary>
    /// Resets row index to its default colours; if every property of the item is at its max, all
    /// three before lines and ratio texts turn gold, otherwise the ratios are light blue.
    /// </summary>
    private void ResetLineColor(int index, int beforeValue)
    {
        Image image = this.listPropertyLineImage[index];
        Image image2 = this.listPropertyLineImage[index + 3];
        if (beforeValue > 0)
        {
            image.color = Color.white;
        }
        else
        {
            image.color = Color.white;
        }
        image2.color = ColorData.blue;
        if (this.currentEquip.CheckPropertyAllMax())
        {
            this.listPropertyLineImage[0].color = ColorData.goldYellow;
            this.listPropertyLineImage[1].color = ColorData.goldYellow;
            this.listPropertyLineImage[2].color = ColorData.goldYellow;
            this.textRatio1.color = ColorData.goldYellow;
            this.textRatio2.color = ColorData.goldYellow;
            this.textRatio3.color = ColorData.goldYellow;
        }
        else
        {
            this.textRatio1.color = ColorData.lightBlue;
            this.textRatio2.color = ColorData.lightBlue;
            this.textRatio3.color = ColorData.lightBlue;
        }
    }

    /// <summary>
    /// Sizes each row's underlines and lines from range ratios; rows beyond the property count get
    /// ratios of 0, which shrinks their widths to 0.
    /// </summary>
    private void SetAllLineWidth(Dictionary<int, int> dictBounsTypes, bool isAfter = false)
    {
        if (dictBounsTypes == null || dictBounsTypes.Count <= 0)
        {
            return;
        }
        int[] sortedKeys = this.GetSortedKeys(dictBounsTypes);
        if (dictBounsTypes.Count == 1)
        {
            // Example: a max of 20 against the largest max of 40 gives 0.5, so the first underline
            // becomes 670.7 × 0.5 = 335.35 wide.
            float ratio = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.maxPropertyMaxValue;
            float ratio2 = (float)this.dictMinBounsProperty[sortedKeys[0]] / (float)this.minPropertyMinValue;
            // Dividing by the property's own min; a min of 0 yields an infinite or undefined float
            // here.
            float newRatio = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.dictMinBounsProperty[sortedKeys[0]];
            this.SetImageWidth(0, dictBounsTypes[sortedKeys[0]], ratio, ratio2, newRatio, this.maxUnderLine1Width, this.maxUnderLine2Width);
            this.SetImageWidth(1, 0, 0f, 0f, 0f, this.maxUnderLine1Width, this.maxUnderLine2Width);
            this.SetImageWidth(2, 0, 0f, 0f, 0f, this.maxUnderLine1Width, this.maxUnderLine2Width);
        }
        if (dictBounsTypes.Count == 2)
        {
            float ratio3 = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.maxPropertyMaxValue;
            float ratio4 = (float)this.dictMinBounsProperty[sortedKeys[0]] / (float)this.minPropertyMinValue;
            float newRatio2 = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.dictMinBounsProperty[sortedKeys[0]];
            this.SetImageWidth(0, dictBounsTypes[sortedKeys[0]], ratio3, ratio4, newRatio2, this.maxUnderLine1Width, this.maxUnderLine2Width);
            ratio3 = (float)this.dictMaxBounsProperty[sortedKeys[1]] / (float)this.maxPropertyMaxValue;
            ratio4 = (float)this.dictMinBounsProperty[sortedKeys[1]] / (float)this.minPropertyMinValue;
            newRatio2 = (float)this.dictMaxBounsProperty[sortedKeys[1]] / (float)this.dictMinBounsProperty[sortedKeys[1]];
            this.SetImageWidth(1, dictBounsTypes[sortedKeys[1]], ratio3, ratio4, newRatio2, this.maxUnderLine1Width, this.maxUnderLine2Width);
            this.SetImageWidth(2, 0, 0f, 0f, 0f, this.maxUnderLine1Width, this.maxUnderLine2Width);
        }
        if (dictBounsTypes.Count >= 3)
        {
            float ratio5 = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.maxPropertyMaxValue;
            float ratio6 = (float)this.dictMinBounsProperty[sortedKeys[0]] / (float)this.minPropertyMinValue;
            float newRatio3 = (float)this.dictMaxBounsProperty[sortedKeys[0]] / (float)this.dictMinBounsProperty[sortedKeys[0]];
            this.SetImageWidth(0, dictBounsTypes[sortedKeys[0]], ratio5, ratio6, newRatio3, this.maxUnderLine1Width, this.maxUnderLine2Width);
            ratio5 = (float)this.dictMaxBounsProperty[sortedKeys[1]] / (float)this.maxPropertyMaxValue;
            ratio6 = (float)this.dictMinBounsProperty[sortedKeys[1]] / (float)this.minPropertyMinValue;
            newRatio3 = (float)this.dictMaxBounsProperty[sortedKeys[1]] / (float)this.dictMinBounsProperty[sortedKeys[1]];
            this.SetImageWidth(1, dictBounsTypes[sortedKeys[1]], ratio5, ratio6, newRatio3, this.maxUnderLine1Width, this.maxUnderLine2Width);
            ratio5 = (float)this.dictMaxBounsProperty[sortedKeys[2]] / (float)this.maxPropertyMaxValue;
            ratio6 = (float)this.dictMinBounsProperty[sortedKeys[2]] / (float)this.minPropertyMinValue;
            newRatio3 = (float)this.dictMaxBounsProperty[sortedKeys[2]] / (float)this.dictMinBounsProperty[sortedKeys[2]];
            this.SetImageWidth(2, dictBounsTypes[sortedKeys[2]], ratio5, ratio6, newRatio3, this.maxUnderLine1Width, this.maxUnderLine2Width);
        }
    }

    /// <summary>
    /// Underline 1 scales by ratio1, underline 2 by ratio2 × newRatio2; lines take underline 1's
    /// width for non-negative values and underline 2's for negative ones, minus deltaWidth.
    /// </summary>
    private void SetImageWidth(int index, int value, float ratio1, float ratio2, float newRatio2, float maxWidth1 = 1f, float maxWidth2 = 1f)
    {
        Image image = this.listUnderLineImage[2 * index];
        Image image2 = this.listUnderLineImage[2 * index + 1];
        Image image3 = this.listPropertyLineImage[index];
        Image image4 = this.listPropertyLineImage[index + 3];
        image.rectTransform.sizeDelta = new Vector2(maxWidth1 * Mathf.Abs(ratio1), image.rectTransform.sizeDelta.y);
        image2.rectTransform.sizeDelta = new Vector2(maxWidth2 * Mathf.Abs(ratio2 * newRatio2), image2.rectTransform.sizeDelta.y);
        if (value >= 0)
        {
            // Continuing the 335.35 example: 335.35 - 5 = 330.35, clamped to 0–999.
            image3.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(maxWidth1 * Mathf.Abs(ratio1) - this.deltaWidth, 0f, 999f), image3.rectTransform.sizeDelta.y);
            image4.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(maxWidth1 * Mathf.Abs(ratio1) - this.deltaWidth, 0f, 999f), image4.rectTransform.sizeDelta.y);
        }
        else
        {
            image3.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(maxWidth2 * Mathf.Abs(ratio2) - this.deltaWidth, 0f, 999f), image3.rectTransform.sizeDelta.y);
            image4.rectTransform.sizeDelta = new Vector2(Mathf.Clamp(maxWidth2 * Mathf.Abs(ratio2) - this.deltaWidth, 0f, 999f), image4.rectTransform.sizeDelta.y);
        }
    }

    /// <summary>
    /// Hides the given underline plus the second underline of every row (indices 1, 3, 5).
    /// </summary>
    private void HideExtraUnderLine(int index)
    {
        Image image = this.listUnderLineImage[index];
        image.gameObject.SetActive(false);
        this.listUnderLineImage[1].gameObject.SetActive(false);
        this.listUnderLineImage[3].gameObject.SetActive(false);
        this.listUnderLineImage[5].gameObject.SetActive(false);
    }

    /// <summary>
    /// Turns every underline and ratio text back on; callers then hide what their property count
    /// does not need.
    /// </summary>
    private void RevealAllUnderLine()
    {
        foreach (Image image in this.listUnderLineImage)
        {
            image.gameObject.SetActive(true);
        }
        this.textRatio1.gameObject.SetActive(true);
        this.textRatio2.gameObject.SetActive(true);
        this.textRatio3.gameObject.SetActive(true);
    }

    /// <summary>
    /// Adds a cubic-eased share of the remaining gap each frame, so the before fill creeps toward
    /// the after fill: at t = 0.5 it moves 12.5% of the gap in one frame.
    /// </summary>
    private void AnimateLine(int index, float t)
    {
        Image image = this.listPropertyLineImage[index];
        Image image2 = this.listPropertyLineImage[index + 3];
        image.fillAmount += Mathf.Lerp(0f, image2.fillAmount - image.fillAmount, Mathf.Pow(t, 3f));
    }

    /// <summary>
    /// Puts the before line under the after line when it is fuller, otherwise above it, then raises
    /// all underlines to the top.
    /// </summary>
    private void SetBeforeAndAfterLineZOrder(Image imageLineBefore, Image imageLineAfter)
    {
        if (imageLineBefore.fillAmount > imageLineAfter.fillAmount)
        {
            imageLineBefore.rectTransform.SetSiblingIndex(imageLineAfter.rectTransform.GetSiblingIndex() - 1);
        }
        else
        {
            imageLineBefore.rectTransform.SetSiblingIndex(imageLineAfter.rectTransform.GetSiblingIndex() + 1);
        }
        foreach (Image image in this.listUnderLineImage)
        {
            image.rectTransform.SetAsLastSibling();
        }
    }

    /// <summary>
    /// Clears current, after and before bar groups.
    /// </summary>
    private void ClearAllPropertyBars()
    {
        this.ClearCurrentEquipPropetryBars();
        this.ClearAfterPropertyBars();
        this.ClearBeforePropertyBars();
    }

    private void ClearCurrentEquipPropetryBars()
    {
        foreach (GameObject original in this.listPropertyBar)
        {
            // DestroyImmediate removes the bars within this frame, so new bars added right after
            // do not share the holder with old ones.
            UnityEngine.Object.DestroyImmediate(original);
        }
        this.listPropertyBar.Clear();
        this.listEquipmentPropertyBar.Clear();
    }

    private void ClearAfterPropertyBars()
    {
        foreach (GameObject original in this.listPropertyAfterBar)
        {
            // Destroy defers removal to the end of the frame.
            UnityEngine.Object.Destroy(original);
        }
        this.listPropertyAfterBar.Clear();
    }

    private void ClearBeforePropertyBars()
    {
        foreach (GameObject original in this.listPropertyBeforeBar)
        {
            UnityEngine.Object.Destroy(original);
        }
        this.listPropertyBeforeBar.Clear();
    }

    /// <summary>
    /// Reads the comma-separated cost config: the first four fields are resource costs and the
    /// fifth is the default voucher cost, overridden per calibration number by dictVoucherCost.
    /// </summary>
    private void UpdateResourcePreview()
    {
        string format = Data.GetString("rectify_cost");
        string[] array = format.Split(new char[]
        {
            ','
        });
        // No item or fewer than five fields shows zero costs but still shows the owned voucher
        // count.
        if (this.currentEquip == null || array.Length < 5)
        {
            Text text = this.textMp;
            string zero = "0";
            this.textMre.text = zero;
            this.textPart.text = zero;
            this.textAmmo.text = zero;
            text.text = zero;
            this.textVoucher.text = "0/" + GameData.userInfo.equipCalibration;
            return;
        }
        // Convert.ToInt32 throws on a field that is not an integer.
        this.mp = Convert.ToInt32(array[0]);
        this.ammo = Convert.ToInt32(array[1]);
        this.mre = Convert.ToInt32(array[2]);
        this.part = Convert.ToInt32(array[3]);
        // Example: with a voucher table {1:5, 2:10} an item with adjust_count 1 costs 10 vouchers;
        // at adjust_count 2 the key 3 is missing and the fifth field is used.
        if (this.dictVoucherCost.ContainsKey(this.currentEquip.adjust_count + 1))
        {
            this.voucher = this.dictVoucherCost[this.currentEquip.adjust_count + 1];
        }
        else
        {
            this.voucher = Convert.ToInt32(array[4]);
        }
        this.textMp.text = this.mp.ToString();
        this.textAmmo.text = this.ammo.ToString();
        this.textMre.text = this.mre.ToString();
        this.textPart.text = this.part.ToString();
        // Shown as "cost/owned".
        this.textVoucher.text = this.voucher + "/" + GameData.userInfo.equipCalibration;
    }

    /// <summary>
    /// Scans the description for property tags and returns a new map of id to current base value;
    /// ranges come from the item info, index 1 as max and index 0 as min, and are added only when
    /// not already present.
    /// </summary>
    private Dictionary<int, int> GetBounsTypeDictByDescription(string description)
    {
        if (this.currentEquip == null)
        {
            return null;
        }
        // A fresh dictionary replaces the field, so earlier references keep the old values.
        this.dictBounsProperty = new Dictionary<int, int>();
        string text = description;
        if (text.Contains("<hit>"))
        {
            this.dictBounsProperty.Add(1, this.currentEquip.baseHit);
            if (!this.dictMaxBounsProperty.ContainsKey(1))
            {
                this.dictMaxBounsProperty.Add(1, this.currentEquip.info.rangeHit[1]);
                this.dictMinBounsProperty.Add(1, this.currentEquip.info.rangeHit[0]);
            }
        }
        if (text.Contains("<pow>"))
        {
            this.dictBounsProperty.Add(2, this.currentEquip.basePow);
            if (!this.dictMaxBounsProperty.ContainsKey(2))
            {
                this.dictMaxBounsProperty.Add(2, this.currentEquip.info.rangePow[1]);
                this.dictMinBounsProperty.Add(2, this.currentEquip.info.rangePow[0]);
            }
        }
        if (text.Contains("<critical_harm_rate>"))
        {
            this.dictBounsProperty.Add(3, this.currentEquip.base_critical_harm_rate);
            if (!this.dictMaxBounsProperty.ContainsKey(3))
            {
                this.dictMaxBounsProperty.Add(3, this.currentEquip.info.rangeCritHarm[1]);
                this.dictMinBounsProperty.Add(3, this.currentEquip.info.rangeCritHarm[0]);
            }
        }
        if (text.Contains("<critical_percent>"))
        {
            this.dictBounsProperty.Add(4, this.currentEquip.base_critical_percent);
            if (!this.dictMaxBounsProperty.ContainsKey(4))
            {
                this.dictMaxBounsProperty.Add(4, this.currentEquip.info.rangeCrit[1]);
                this.dictMinBounsProperty.Add(4, this.currentEquip.info.rangeCrit[0]);
            }
        }
        if (text.Contains("<night_view_percent>"))
        {
            this.dictBounsProperty.Add(5, this.currentEquip.baseNightResistance);
            if (!this.dictMaxBounsProperty.ContainsKey(5))
            {
                this.dictMaxBounsProperty.Add(5, this.currentEquip.info.rangeNightResistance[1]);
                this.dictMinBounsProperty.Add(5, this.currentEquip.info.rangeNightResistance[0]);
            }
        }
        if (text.Contains("<armor_piercing>"))
        {
            this.dictBounsProperty.Add(6, this.currentEquip.base_armor_piercing);
            if (!this.dictMaxBounsProperty.ContainsKey(6))
            {
                this.dictMaxBounsProperty.Add(6, this.currentEquip.info.rangePiercing[1]);
                this.dictMinBounsProperty.Add(6, this.currentEquip.info.rangePiercing[0]);
            }
        }
        if (text.Contains("<dodge>"))
        {
            this.dictBounsProperty.Add(7, this.currentEquip.baseDodge);
            if (!this.dictMaxBounsProperty.ContainsKey(7))
            {
                this.dictMaxBounsProperty.Add(7, this.currentEquip.info.rangeDodge[1]);
                this.dictMinBounsProperty.Add(7, this.currentEquip.info.rangeDodge[0]);
            }
        }
        if (text.Contains("<armor>"))
        {
            this.dictBounsProperty.Add(8, this.currentEquip.baseArmor);
            if (!this.dictMaxBounsProperty.ContainsKey(8))
            {
                this.dictMaxBounsProperty.Add(8, this.currentEquip.info.rangeArmor[1]);
                this.dictMinBounsProperty.Add(8, this.currentEquip.info.rangeArmor[0]);
            }
        }
        if (text.Contains("<rate>"))
        {
            this.dictBounsProperty.Add(9, this.currentEquip.baseRate);
            if (!this.dictMaxBounsProperty.ContainsKey(9))
            {
                this.dictMaxBounsProperty.Add(9, this.currentEquip.info.rangeRate[1]);
                this.dictMinBounsProperty.Add(9, this.currentEquip.info.rangeRate[0]);
            }
        }
        if (text.Contains("<damage_amplify>"))
        {
            this.dictBounsProperty.Add(10, this.currentEquip.damage_amplify);
            if (!this.dictMaxBounsProperty.ContainsKey(10))
            {
                this.dictMaxBounsProperty.Add(10, this.currentEquip.info.rangeDamageAmplify[1]);
                this.dictMinBounsProperty.Add(10, this.currentEquip.info.rangeDamageAmplify[0]);
            }
        }
        if (text.Contains("<skill_level_up>"))
        {
            this.dictBounsProperty.Add(11, this.currentEquip.baseSkillLevelUp);
            if (!this.dictMaxBounsProperty.ContainsKey(11))
            {
                // This property has no range in the item info; ±999 is used, which also drives the
                // global min/max in SetMaxMinPropertyValue.
                this.dictMaxBounsProperty.Add(11, 999);
                this.dictMinBounsProperty.Add(11, -999);
            }
        }
        if (text.Contains("<damage_reduction>"))
        {
            this.dictBounsProperty.Add(12, this.currentEquip.damage_reduction);
            if (!this.dictMaxBounsProperty.ContainsKey(12))
            {
                this.dictMaxBounsProperty.Add(12, this.currentEquip.info.rangeDamageReduction[1]);
                this.dictMinBounsProperty.Add(12, this.currentEquip.info.rangeDamageReduction[0]);
            }
        }
        if (text.Contains("<shield>"))
        {
            this.dictBounsProperty.Add(13, this.currentEquip.baseShield);
            if (!this.dictMaxBounsProperty.ContainsKey(13))
            {
                this.dictMaxBounsProperty.Add(13, this.currentEquip.info.rangeShiled[1]);
                this.dictMinBounsProperty.Add(13, this.currentEquip.info.rangeShiled[0]);
            }
        }
        if (text.Contains("<bullet_number_up>"))
        {
            this.dictBounsProperty.Add(14, this.currentEquip.base_bullet_number_up);
            if (!this.dictMaxBounsProperty.ContainsKey(14))
            {
                this.dictMaxBounsProperty.Add(14, this.currentEquip.info.rangeBulletNumberUp[1]);
                this.dictMinBounsProperty.Add(14, this.currentEquip.info.rangeBulletNumberUp[0]);
            }
        }
        if (text.Contains("<speed>"))
        {
            this.dictBounsProperty.Add(15, this.currentEquip.baseSpeed);
            if (!this.dictMaxBounsProperty.ContainsKey(15))
            {
                this.dictMaxBounsProperty.Add(15, this.currentEquip.info.rangeSpeed[1]);
                this.dictMinBounsProperty.Add(15, this.currentEquip.info.rangeSpeed[0]);
            }
        }
        // Recomputed after every scan so width scaling matches the current property set.
        this.SetMaxMinPropertyValue();
        return this.dictBounsProperty;
    }

    /// <summary>
    /// Starting values 0 and 999 act as floors/caps: if every max is negative the largest max stays
    /// 0, and no min above 999 is recorded.
    /// </summary>
    private void SetMaxMinPropertyValue()
    {
        this.maxPropertyMaxValue = 0;
        this.minPropertyMinValue = 999;
        foreach (int key in this.dictMaxBounsProperty.Keys)
        {
            if (this.maxPropertyMaxValue < this.dictMaxBounsProperty[key])
            {
                this.maxPropertyMaxValue = this.dictMaxBounsProperty[key];
            }
            if (this.minPropertyMinValue > this.dictMinBounsProperty[key])
            {
                this.minPropertyMinValue = this.dictMinBounsProperty[key];
            }
        }
    }

    /// <summary>
    /// Checks run in order: no item, all properties maxed, too few resources, too few vouchers;
    /// only when all pass is the request sent with the item's id.
    /// </summary>
    public void RequestCalibrationEquipment()
    {
        if (this.currentEquip == null)
        {
            return;
        }
        if (this.currentEquip.CheckPropertyAllMax())
        {
            // Nothing can improve, so the result area is hidden and no request is made.
            CommonMessageBoxController.Instance.Show(Data.GetLang(54031), 100, null);
            this.topHolder.gameObject.SetActive(false);
            return;
        }
        if (GameData.userInfo.mp < this.mp || GameData.userInfo.ammo < this.ammo || GameData.userInfo.mre < this.mre || GameData.userInfo.part < this.part)
        {
            // The confirm box offers a one-click package for the shortfall and re-calls this
            // method as its callback, so all checks run again.
            OneClickBuyPackage bag = new OneClickBuyPackage(this.mp, this.ammo, this.mre, this.part);
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_DEVELOP.当前资源不足_6), new UnityAction(this.RequestCalibrationEquipment), bag, null);
            return;
        }
        if (GameData.userInfo.equipCalibration < this.voucher)
        {
            CommonMessageBoxController.Instance.Show(Data.GetLang(54018), 100, null);
            return;
        }
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("equip_with_user_id");
        jsonWriter.Write(this.currentEquip.id);
        jsonWriter.WriteObjectEnd();
        // Resources and vouchers are not deducted here; that happens only in the success handler.
        ConnectionController.CreateConnection(RequestUrls.EquipmentCalibration, Data.GetLang(54019) + "……", sb, new ConnectionController.WWWResultHandler(this.RequesttCalibrationEquipmentHandle), null, false);
    }

    /// <summary>
    /// Success path: counts the calibration, draws before/after columns and lines, replaces current
    /// bars, then deducts costs locally and shows confirm/cancel.
    /// </summary>
    private void RequesttCalibrationEquipmentHandle(WWW www)
    {
        JsonData o = ConnectionController.DecodeAndMapJson(www.text);
        // Incremented first so UpdateResourcePreview below prices the next calibration.
        this.currentEquip.adjust_count++;
        // Must precede the next two calls, which read dictBounsProperty's old values and then
        // replace it.
        this.SetEquipBeforeProperty();
        // GetBounsTypeAfterDict also writes the new values onto the item.
        this.SetEquipAfterProperty(this.GetBounsTypeAfterDict(o));
        // false keeps the before/after columns just built and only rebuilds the current bars with
        // text tweens.
        this.SetEquipProperty(false);
        // Local deductions use the costs computed before this call, mirroring what the server
        // charged.
        GameData.userInfo.mp -= this.mp;
        GameData.userInfo.ammo -= this.ammo;
        GameData.userInfo.part -= this.part;
        GameData.userInfo.mre -= this.mre;
        GameData.userInfo.equipCalibration -= this.voucher;
        this.UpdateResourcePreview();
        CommonTopController.TriggerRefershResourceEvent();
        this.buttonCancel.gameObject.SetActive(true);
        this.buttonConfirm.gameObject.SetActive(true);
        this.buttonCalibration.gameObject.SetActive(false);
        this.topHolder.gameObject.SetActive(true);
        this.dictBounsProperty.Clear();
        // A result with every property maxed marks the label and turns the before lines and ratios
        // gold.
        if (this.currentEquip.CheckPropertyAllMax())
        {
            this.currentLabel.ShowPropertyMax();
            this.listPropertyLineImage[0].color = ColorData.goldYellow;
            this.listPropertyLineImage[1].color = ColorData.goldYellow;
            this.listPropertyLineImage[2].color = ColorData.goldYellow;
            this.textRatio1.color = ColorData.goldYellow;
            this.textRatio2.color = ColorData.goldYellow;
            this.textRatio3.color = ColorData.goldYellow;
        }
        if (this.currentEquip.gun != null)
        {
            this.currentEquip.gun.UpdateData();
        }
    }

    /// <summary>
    /// Stops the line animation and asks the server to revert the last calibration of the current
    /// item.
    /// </summary>
    public void RequestResetCalibrationEquipment()
    {
        this.fAnimationTimer = -1f;
        StringBuilder sb = new StringBuilder();
        JsonWriter jsonWriter = new JsonWriter(sb);
        jsonWriter.WriteObjectStart();
        jsonWriter.WritePropertyName("equip_with_user_id");
        jsonWriter.Write(this.currentEquip.id);
        jsonWriter.WriteObjectEnd();
        ConnectionController.CreateConnection(RequestUrls.EquipmentResetCalibration, Data.GetLang(54020) + "……", sb, new ConnectionController.WWWResultHandler(this.RequesttResetCalibrationEquipmentHandle), null, false);
    }

    /// <summary>
    /// Applies the returned values to the item, discards the returned map and rebuilds the whole
    /// view as after a fresh selection.
    /// </summary>
    private void RequesttResetCalibrationEquipmentHandle(WWW www)
    {
        JsonData o = ConnectionController.DecodeAndMapJson(www.text);
        // Called for its side effect of writing the response's values onto currentEquip before
        // SetEquipProperty reads the item.
        this.GetBounsTypeAfterDict(o);
        this.buttonConfirm.gameObject.SetActive(false);
        this.buttonCancel.gameObject.SetActive(false);
        this.buttonCalibration.gameObject.SetActive(true);
        this.topHolder.gameObject.SetActive(false);
        this.currentLabel.researchEquipmentLabelCallback = new Action(this.OnOpenEquipmentList);
        this.ClearBeforePropertyBars();
        this.ClearAfterPropertyBars();
        this.dictBounsProperty.Clear();
        this.SetEquipPropertyLineAfter(null);
        this.SetEquipProperty(true);
        if (this.currentEquip.CheckPropertyAllMax())
        {
            this.currentLabel.ShowPropertyMax();
        }
        else
        {
            // Default colours: white before lines, blue after lines, light blue ratios.
            this.listPropertyLineImage[0].color = Color.white;
            this.listPropertyLineImage[1].color = Color.white;
            this.listPropertyLineImage[2].color = Color.white;
            this.listPropertyLineImage[3].color = ColorData.blue;
            this.listPropertyLineImage[4].color = ColorData.blue;
            this.listPropertyLineImage[5].color = ColorData.blue;
            this.textRatio1.color = ColorData.lightBlue;
            this.textRatio2.color = ColorData.lightBlue;
            this.textRatio3.color = ColorData.lightBlue;
        }
        if (this.currentEquip.gun != null)
        {
            this.currentEquip.gun.UpdateData();
        }
    }

    /// <summary>
    /// An empty JSON array means no changes and returns the current map; a non-empty array logs an
    /// error and returns null; an object maps each known key to a property id.
    /// </summary>
    private Dictionary<int, int> GetBounsTypeAfterDict(JsonData jsonData)
    {
        if (jsonData.GetJsonType() == JsonType.Array)
        {
            if (jsonData.Count == 0)
            {
                return this.dictBounsProperty;
            }
            NDebug.LogError("校准返回值出错！", string.Empty);
            return null;
        }
        else
        {
            string[] array = new string[jsonData.Keys.Count];
            jsonData.Keys.CopyTo(array, 0);
            Dictionary<int, int> dictionary = new Dictionary<int, int>();
            foreach (string text in array)
            {
                switch (text)
                {
                    case "hit":
                        // The raw server number is converted through the property's range before
                        // being stored in the map and on the item; a key missing from the range
                        // maps throws KeyNotFoundException.
                        dictionary.Add(1, this.CalculatePropertyValueByBase(jsonData[text].Int, 1));
                        this.currentEquip.hit = this.CalculatePropertyValueByBase(jsonData[text].Int, 1);
                        break;
                    case "pow":
                        dictionary.Add(2, this.CalculatePropertyValueByBase(jsonData[text].Int, 2));
                        this.currentEquip.pow = this.CalculatePropertyValueByBase(jsonData[text].Int, 2);
                        break;
                    case "critical_harm_rate":
                        dictionary.Add(3, this.CalculatePropertyValueByBase(jsonData[text].Int, 3));
                        this.currentEquip.critical_harm_rate = this.CalculatePropertyValueByBase(jsonData[text].Int, 3);
                        break;
                    case "critical_percent":
                        dictionary.Add(4, this.CalculatePropertyValueByBase(jsonData[text].Int, 4));
                        this.currentEquip.critical_percent = this.CalculatePropertyValueByBase(jsonData[text].Int, 4);
                        break;
                    case "night_view_percent":
                        dictionary.Add(5, this.CalculatePropertyValueByBase(jsonData[text].Int, 5));
                        this.currentEquip.nightResistance = this.CalculatePropertyValueByBase(jsonData[text].Int, 5);
                        break;
                    case "armor_piercing":
                        dictionary.Add(6, this.CalculatePropertyValueByBase(jsonData[text].Int, 6));
                        this.currentEquip.armor_piercing = this.CalculatePropertyValueByBase(jsonData[text].Int, 6);
                        break;
                    case "dodge":
                        dictionary.Add(7, this.CalculatePropertyValueByBase(jsonData[text].Int, 7));
                        this.currentEquip.dodge = this.CalculatePropertyValueByBase(jsonData[text].Int, 7);
                        break;
                    case "armor":
                        dictionary.Add(8, this.CalculatePropertyValueByBase(jsonData[text].Int, 8));
                        this.currentEquip.armor = this.CalculatePropertyValueByBase(jsonData[text].Int, 8);
                        break;
                    case "rate":
                        dictionary.Add(9, this.CalculatePropertyValueByBase(jsonData[text].Int, 9));
                        this.currentEquip.rate = this.CalculatePropertyValueByBase(jsonData[text].Int, 9);
                        break;
                    case "damage_amplify":
                        dictionary.Add(10, this.CalculatePropertyValueByBase(jsonData[text].Int, 10));
                        this.currentEquip.damage_amplify = this.CalculatePropertyValueByBase(jsonData[text].Int, 10);
                        break;
                    case "skill_level_up":
                        dictionary.Add(11, this.CalculatePropertyValueByBase(jsonData[text].Int, 11));
                        this.currentEquip.skillLevelUp = this.CalculatePropertyValueByBase(jsonData[text].Int, 11);
                        break;
                    case "damage_reduction":
                        dictionary.Add(12, this.CalculatePropertyValueByBase(jsonData[text].Int, 12));
                        this.currentEquip.damage_reduction = this.CalculatePropertyValueByBase(jsonData[text].Int, 12);
                        break;
                    case "shield":
                        dictionary.Add(13, this.CalculatePropertyValueByBase(jsonData[text].Int, 13));
                        this.currentEquip.shield = this.CalculatePropertyValueByBase(jsonData[text].Int, 13);
                        break;
                    case "bullet_number_up":
                        dictionary.Add(14, this.CalculatePropertyValueByBase(jsonData[text].Int, 14));
                        this.currentEquip.bullet_number_up = this.CalculatePropertyValueByBase(jsonData[text].Int, 14);
                        break;
                    case "speed":
                        dictionary.Add(15, this.CalculatePropertyValueByBase(jsonData[text].Int, 15));
                        this.currentEquip.speed = this.CalculatePropertyValueByBase(jsonData[text].Int, 15);
                        break;
                }
            }
            // Unknown keys are skipped, so the map holds only recognised properties.
            return dictionary;
        }
    }

    /// <summary>
    /// Maps an id to its property name and asks the item for the display value; an id outside 1–15
    /// passes an empty name.
    /// </summary>
    public int GetBounsPropertyById(int id, int value)
    {
        string type = string.Empty;
        switch (id)
        {
            case 1:
                type = "hit";
                break;
            case 2:
                type = "pow";
                break;
            case 3:
                type = "critical_harm_rate";
                break;
            case 4:
                type = "critical_percent";
                break;
            case 5:
                type = "night_view_percent";
                break;
            case 6:
                type = "armor_piercing";
                break;
            case 7:
                type = "dodge";
                break;
            case 8:
                type = "armor";
                break;
            case 9:
                type = "rate";
                break;
            case 10:
                type = "damage_amplify";
                break;
            case 11:
                type = "skill_level_up";
                break;
            case 12:
                type = "damage_reduction";
                break;
            case 13:
                type = "shield";
                break;
            case 14:
                type = "bullet_number_up";
                break;
            case 15:
                type = "speed";
                break;
        }
        return this.currentEquip.GetBounsPropertyByType(type, value);
    }

    /// <summary>
    /// Passes the property's range as [min, max] to the item's GetRealAttr to turn a server base
    /// number into the actual value.
    /// </summary>
    private int CalculatePropertyValueByBase(int propertyBase, int type)
    {
        int[] newValue = new int[2];
        newValue[0] = this.dictMinBounsProperty[type];
        newValue[1] = this.dictMaxBounsProperty[type];
        return this.currentEquip.GetRealAttr(propertyBase, newValue);
    }

    private void TweenPropertyBarWithScale(TweenScale twScale, float delay)
    {
        twScale.delay = delay;
        twScale.Play();
    }

    private void TweenPropertyBarWithFade(TweenFade twFade, float delay)
    {
        twFade.delay = delay;
        twFade.Play();
    }

    /// <summary>
    /// Sets the target text and start delay, then plays the tween.
    /// </summary>
    private void TweenPropertyBarWithText(TweenText twText, string toText, float delay)
    {
        twText.delay = delay;
        twText.ToString = toText;
        twText.Play();
    }

    /// <summary>
    /// Sorts by value descending only when the cache is empty; afterwards the argument is ignored
    /// and the cached key order is returned, e.g. {1:30, 2:45} caches [2, 1] and later calls return
    /// [2, 1] whatever dictionary is passed.
    /// </summary>
    private int[] GetSortedKeys(Dictionary<int, int> dict)
    {
        if (this.sortedList == null)
        {
            IOrderedEnumerable<KeyValuePair<int, int>> source = from entry in dict
                                                                orderby entry.Value descending
                                                                select entry;
            this.sortedList = source.ToList<KeyValuePair<int, int>>();
            int[] result = (from kvp in this.sortedList
                            select kvp.Key).ToArray<int>();
            return result;
        }
        int[] result2 = (from kvp in this.sortedList
                         select kvp.Key).ToArray<int>();
        return result2;
    }

    /// <summary>
    /// Parses the voucher config as comma-separated "number-cost" pairs, e.g. "1-5,2-10" gives
    /// {1:5, 2:10}; entries without exactly one dash are skipped.
    /// </summary>
    private void GetVoucherCost()
    {
        string format = Data.GetString("rectify_voucher_cost");
        string[] array = format.Split(new char[]
        {
            ','
        });
        foreach (string text in array)
        {
            string[] array3 = text.Split(new char[]
            {
                '-'
            });
            if (array3.Length == 2)
            {
                // Dictionary.Add throws if the same calibration number appears twice.
                this.dictVoucherCost.Add(Convert.ToInt32(array3[0]), Convert.ToInt32(array3[1]));
            }
        }
    }

    /// <summary>
    /// Plays this screen's position and fade tweens together.
    /// </summary>
    public void Play()
    {
        base.gameObject.GetComponent<TweenPosition>().Play();
        base.gameObject.GetComponent<TweenFade>().Play();
    }
}
