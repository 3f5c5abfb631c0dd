/*
 * Acts as the share button: on init it hides its own button object and, when the Share game
 * function is switched off, disables its Image. A click starts the share coroutine directly, or,
 * when BeforeShare is set, hands BeforeShare a callback that starts it.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShareButtonController : _tBaseUIElement<ShareButtonController>
{
    public ShareController.ShareType type;
    ShareController shareController;
    ExButton button
    {
        get
        {
            return uiHolder.GetUIElement<ExButton>(string.Empty);
        }
    }

    /// <summary>
    /// Receives the action that starts sharing; whoever sets it decides when, or whether, to call
    /// that action.
    /// </summary>
    public UnityEngine.Events.UnityAction<UnityEngine.Events.UnityAction> BeforeShare; 

    protected override void InitUIElements()
    {
        button.gameObject.SetActive(false);
        if (!GameFunctionSwitch.GetGameFuctionOpen(GameFunctionSwitch.GameFunction.Share))
        {
            GetComponent<Image>().enabled = false;
        }
    }

    public void OnClick()
    {
        if (BeforeShare != null)
        {
            BeforeShare(() => StartCoroutine(MelvofenAndroidUserCenter.Share()));
            return;
        }
        StartCoroutine(MelvofenAndroidUserCenter.Share());
    }
}
