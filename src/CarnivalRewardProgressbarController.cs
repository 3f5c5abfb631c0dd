/*
 * Sizes one segment of the reward progress track and fills it by the fraction passed in; the first
 * segment is narrower than the rest.
 */
using UnityEngine;
using UnityEngine.UI;

public class CarnivalRewardProgressbarController : _tBaseUIElement<CarnivalRewardProgressbarController>
{
    LayoutElement leProgress { get { return uiHolder.GetUIElement<LayoutElement>("imgProgress"); } }
    LayoutElement leProgressFilled { get { return uiHolder.GetUIElement<LayoutElement>("imgProgress/imgProgressFilled"); } }
    Text txPT { get { return uiHolder.GetUIElement<Text>("imgArror/txPT"); } }
    protected override void InitUIElements()
    {
    }

    public void Init(int id, int needsPoints, float fillAmount)
    {
        NDebug.Log("id:" + id + ";fill:" + fillAmount);

        // Segment 0 is 121 wide and later segments 275; both layout elements get the same width,
        // so the fill covers the whole bar.
        if (id == 0)
        {
            leProgress.preferredWidth = 121;
            leProgressFilled.preferredWidth = 121;
        }
        else
        {
            leProgress.preferredWidth = 275;
            leProgressFilled.preferredWidth = 275;
        }
        leProgressFilled.GetComponent<Image>().fillAmount = fillAmount;

        this.txPT.text = needsPoints.ToString();
    }
}
