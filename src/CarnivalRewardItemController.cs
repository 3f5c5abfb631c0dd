/*
 * One reward on the carnival PT track, keyed by its PT threshold. Init draws the package icon and
 * picks one of three states from the current PT and the pending prize mail. Clicking the claim
 * button requests that mail, then its resources, and re-runs Init with no mail, so the item then
 * shows as claimed.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CarnivalRewardItemController : _tBaseUIElement<CarnivalRewardItemController>
{
    Transform holderIcon { get { return uiHolder.GetUIElement<Transform>("holderIcon"); } }
    Text text { get { return uiHolder.GetUIElement<Text>("Shade/Text"); } }
    ExButton btnGetRewards { get { return uiHolder.GetUIElement<ExButton>("Shade/btnGetRewards"); } }
    GameObject goChecked { get { return uiHolder.GetUIElement<GameObject>("imgChecked"); } }

    Mail mail;
    KeyValuePair<int, Package> keyValuePcakge;
    protected override void InitUIElements()
    {

        btnGetRewards.AddOnClick(OnClickReward, AudioUI.UI_default);
    }
    public void RequestMailResource()
    {
        mail.RequestMailResource(RequestMailResourceHandle);
    }

    private void RequestMailResourceHandle()
    {
        CommonTopController.TriggerRefershResourceEvent();
        // Null mail with PT already at the threshold lands in the claimed branch.
        Init(keyValuePcakge, null);
    }

    public void OnClickReward()
    {
        // Reachable only when mail is non-null, since the claim button is shown only in that
        // state.
        mail.RequestOneMail(RequestMailResource);
    }

    public void Init(KeyValuePair<int, Package> keyValuePcakge, Mail mail)
    {
        this.mail = mail;
        this.keyValuePcakge = keyValuePcakge;

        CommonIconController.CommonIconControllerBuilder commonIconControllerBuilder = keyValuePcakge.Value.GetIconBuilder();
        commonIconControllerBuilder.SetIntroduction(keyValuePcakge.Value.ToString());
        CommonIconController commonIconController = commonIconControllerBuilder.Build(holderIcon);
        commonIconController.imageIconMask.transform.localScale = 1.6f * Vector2.one;
        commonIconController.imageRankBG.gameObject.SetActive(false);

        // With a 300 threshold, 250 PT shows the unlock text; 300 or more shows the claim button
        // if a mail exists and the claimed mark if not.
        if (Data.GetCarnivalPT() >= keyValuePcakge.Key)
        {
            if (mail == null)
            {
                //已领取
                text.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.已领取_185);

                text.gameObject.SetActive(true);
                goChecked.SetActive(true);
                btnGetRewards.gameObject.SetActive(false);
            }
            else
            {
                goChecked.SetActive(false);
                btnGetRewards.gameObject.SetActive(true);
                text.gameObject.SetActive(false);
            }

        }
        else
        {
            //x点解锁
            text.text = keyValuePcakge.Key + Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.点_6) + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.解锁_67);

            text.gameObject.SetActive(true);
            btnGetRewards.gameObject.SetActive(false);
            goChecked.SetActive(false);
        }
    }
}
