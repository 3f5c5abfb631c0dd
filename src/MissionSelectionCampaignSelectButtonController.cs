/*
 * Draws one campaign tab in mission selection and keeps a group of tabs mutually exclusive. Init
 * fills the Selected and Normal label sets with the same text and registers the click, and the
 * shared list lets OnClick restyle every tab in the group. A locked tab shows only its lock and
 * ignores clicks. The campaign-change callback runs after the highlight has moved.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;
using GF.Battle;
using UnityEngine.Events;

public class MissionSelectionCampaignSelectButtonController : _tBaseUIElement<MissionSelectionCampaignSelectButtonController>
{
    public bool isLocked = false;
    public int campaignId;
    //Buttons
    ExButton button { get { return uiHolder.GetUIElement<ExButton>(""); } }
    Text textChinese1 { get { return uiHolder.GetUIElement<Text>("Selected/Chinese"); } }
    Text textChinese2 { get { return uiHolder.GetUIElement<Text>("Normal/Chinese"); } }
    Text textNum1 { get { return uiHolder.GetUIElement<Text>("Selected/Num"); } }
    Text textNum2 { get { return uiHolder.GetUIElement<Text>("Normal/Num"); } }
    Text textStatic1 { get { return uiHolder.GetUIElement<Text>("Selected/Static"); } }
    Text textStatic2 { get { return uiHolder.GetUIElement<Text>("Normal/Static"); } }
    GameObject goSelected { get { return uiHolder.GetUIElement<GameObject>("Selected"); } }
    GameObject goNormal { get { return uiHolder.GetUIElement<GameObject>("Normal"); } }
    GameObject goLock { get { return uiHolder.GetUIElement<GameObject>("Lock"); } }

    /// <summary>
    /// The tab list is shared by every tab in the group, and OnClick walks it to move the
    /// highlight.
    /// </summary>
    private List<MissionSelectionCampaignSelectButtonController> listCampaignBar;

    private UnityAction<int> action;

    public void Init(int campaignId, UnityAction<int> action, List<MissionSelectionCampaignSelectButtonController> listCampaignBar)
    {
        this.action = action;
        this.campaignId = campaignId;

        this.listCampaignBar = listCampaignBar;


        // A negative id marks a special campaign. Its absolute value picks the name, and the
        // prefix is Sp. instead of Ep.
        if (campaignId < 0)
        {
            textChinese1.text = Data.SpecialCampaignName(Mathf.Abs(campaignId));
            textChinese2.text = Data.SpecialCampaignName(Mathf.Abs(campaignId));

            // Ids 1 to 9 get a leading zero, so -3 shows 03. Any id above 9 leaves the number
            // empty.
            textNum1.text = Mathf.Abs(campaignId) > 9 ? string.Empty : "0" + Mathf.Abs(campaignId).ToString();
            textNum2.text = Mathf.Abs(campaignId) > 9 ? string.Empty : "0" + Mathf.Abs(campaignId).ToString();
            textStatic1.text = "Sp.";
            textStatic2.text = "Sp.";
        }
        else
        {
            // A regular campaign's title wraps the id, cast to ChineseNumber, between two
            // localized strings.
            textChinese1.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.第_3) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.战役_229), ((ChineseNumber)campaignId).ToString());
            textChinese2.text = string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.第_3)  + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.战役_229) , ((ChineseNumber)campaignId).ToString());

            textNum1.text = campaignId > 9 ? string.Empty : "0" + campaignId.ToString();
            textNum2.text = campaignId > 9 ? string.Empty : "0" + campaignId.ToString();
            textStatic1.text = "Ep.";
            textStatic2.text = "Ep.";
        }

        // A locked tab does nothing. Otherwise the highlight moves first and then the callback
        // receives the id.
        button.AddOnClick(() => { if (!isLocked) { OnClick(); action(campaignId); }  }, AudioUI.UI_selete_2);
    }

    public void SetButtonIsLock()
    {
        goLock.SetActive(true);
        goSelected.SetActive(false);
        goNormal.SetActive(false);
        isLocked = true;
    }

    /// <summary>
    /// Invokes the callback directly, skipping both the lock check and the highlight change.
    /// </summary>
    public void Action()
    {
        action(campaignId);
    }

    public void OnClick()
    {
        if (isLocked)
        {
            return;
        }
        foreach (var controller in listCampaignBar)
        {
            // Locked tabs are skipped, so they keep showing only their lock.
            if (controller.isLocked ) continue;
            else if (controller == this)
            {
                controller.goLock.SetActive(false);
                controller.goSelected.SetActive(true);
                controller.goNormal.SetActive(false);
            }
            else
            {
                controller.goLock.SetActive(false);
                controller.goSelected.SetActive(false);
                controller.goNormal.SetActive(true);
            }
        }
    }



    protected override void InitUIElements()
    {
    }
}
