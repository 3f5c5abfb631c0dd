/*
 * Shows one reward slot on the defense-trial panel. SetPackage destroys any icon from an earlier
 * call and builds a new one from the package, with no background, at 1.2 scale under this slot.
 * When isChecked is true it shows the checked mark and the disabled checkpoint marker; when false
 * it shows the activated marker.
 */
using UnityEngine;
using UnityEngine.UI;

public class MissionSelectionDefenseTrialRewardController : _tBaseUIElement<MissionSelectionDefenseTrialRewardController>
{
    private GameObject gobjIcon;

    private GameObject gobjSelected
    {
        get { return uiHolder.GetUIElement<GameObject>("selected"); }
    }

    private GameObject gobjCheckPointActivated
    {
        get { return uiHolder.GetUIElement<GameObject>("checkpoint1"); }
    }

    private GameObject gobjCheckPointDisabled
    {
        get { return uiHolder.GetUIElement<GameObject>("checkpoint2"); }
    }

    private Text textWave
    {
        get { return uiHolder.GetUIElement<Text>("textWave"); }
    }

    private GameObject gobjRewardChecked
    {
        get { return uiHolder.GetUIElement<GameObject>("checked"); }
    }

    protected override void InitUIElements()
    {
    }

    public void SetPackage(Package package, bool isChecked = false)
    {
        if (gobjIcon != null)
        {
            Destroy(gobjIcon);
        }
        gobjIcon = package.GetIconBuilder(false).SetHideBG(true).Build();
        var t = gobjIcon.transform;
        t.SetParent(transform, false);
        t.localScale = new Vector3(1.2f, 1.2f, 1.2f);

        gobjRewardChecked.SetActive(isChecked);
        // The new icon was just added as the last child, so the check mark is moved after it to
        // draw on top.
        gobjRewardChecked.transform.SetAsLastSibling();

        gobjCheckPointActivated.SetActive(!isChecked);
        gobjCheckPointDisabled.SetActive(isChecked);
    }
}
