/*
 * A rule pop-up: Awake wires the close button, and closing plays the cancel sound and destroys the
 * whole box, so each opened box lives until it is dismissed.
 */
using GF;
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectionDefenseTrialRuleBoxController : _tBaseUIInstance<MissionSelectionDefenseTrialRuleBoxController>
{
    private Button btnClose
    {
        get { return uiHolder.GetUIElement<Button>( "btnClose" ); }
    }

    protected override void InitUIElements()
    {
    }

    void Awake()
    {
        btnClose.onClick.AddListener(RegisterDelegate("OnClickClose", false).Delegate_Void);
        InitExTextElement();

        base.Awake();
    }

    void OnClickClose()
    {
        CommonAudioController.PlayUI(AudioUI.UI_cancel);
        Utility.Destroy(gameObject);
    }
}
