/*
 * Shows a step-by-step image guide for one feature and records it as finished at the end. Init
 * stores the guide pattern, places the window under the main canvas and loads page 1. OnClickNext
 * swaps in the next page, whose prefab path is built from the pattern name and page number.
 * OnClickEnd marks the guide flags matching the pattern, queues the window's own destruction on
 * CommonGuideController's currentAction, and asks that controller to save the guide state.
 */
using UnityEngine;

/// <summary>
/// The enum names are used as written in page prefab paths, so renaming a value requires renaming
/// its prefabs.
/// </summary>
public enum GuidePattern { None, DormFirstEnter, EquipGuide, NightMission, Marry, NewSimulationBattle, Injured, DormGuide,DormEdit,DormCustome, OneWayPoint, OneSupply, DynamicAirport, DynamicEnemy, DefenseDrill, EquipStrengthen, EquipCalibration, InterChange };

public class GuideImageGuideController : _tBaseUIInstanceDynamic<GuideImageGuideController>
{
    GuidePattern guidePattern;

    /// <summary>
    /// Loads the window from its prefab. Init must then be called to choose the guide and show the
    /// first page.
    /// </summary>
    public static void Open()
    {
        Open("UGUIPrefabs/Guide/ImageGuide");
    }
    public Transform transBackground;
    public GuidePageController currentPage;
    /// <summary>
    /// 1-based page number, appended to the prefab name.
    /// </summary>
    int currentGuideCount;

    public void Init(GuidePattern guidePattern)
    {
        currentGuideCount = 1;
        this.guidePattern = guidePattern;

        transform.SetParent(CommonController.MainCanvas.transform, false);

        InstantiateGuideContent();
    }

    public void OnClickNext()
    {
        currentGuideCount++;
        if (currentPage)
        {
            // DestroyImmediate removes the old page before the next one is instantiated under the
            // same background, so the two never overlap.
            DestroyImmediate(currentPage.gameObject);
            currentPage = null;
        }

        InstantiateGuideContent();
    }

    public void OnClickEnd()
    {
        // Some patterns set several flags; for example, EquipGuide sets isFormationEquip and
        // isHomeToFormationEquip. Patterns without a case, such as None and DormFirstEnter, set
        // none.
        switch (guidePattern)
        {
            case GuidePattern.InterChange:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isInterChange);
                break;
            case GuidePattern.EquipGuide:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isFormationEquip);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToFormationEquip);
                break;
            case GuidePattern.NightMission:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isNightMission);
                break;
            case GuidePattern.Marry:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isMarry);
                break;
            case GuidePattern.NewSimulationBattle:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isNewSimulationBattle);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToSimulationBattle);
                break;
            case GuidePattern.Injured:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isInjured);
                // Added before the cleanup action below, so when currentAction is invoked, the
                // Guide-Injured text guide canvas is created before this window is destroyed.
                CommonGuideController.Instance.currentAction += () =>
                    {
                        CommonGuideController.Instance.InstantiateGuideCanvas("TextData/Guide-Injured", GuideType.isInjured, true);
                    };
                break;
            case GuidePattern.DormGuide:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDorm);
                break;
            case GuidePattern.DormEdit:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDormEdit);
                break;
            case GuidePattern.DormCustome:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDormCustome);
                break;
            case GuidePattern.OneWayPoint:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isOneWayPoint);
                break;
            case GuidePattern.OneSupply:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isOneSupply);
                break;
            case GuidePattern.DynamicAirport:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDynamicAirport);
                break;
            case GuidePattern.DynamicEnemy:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDynamicEnemy);
                break;
            case GuidePattern.DefenseDrill:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDefenseDrillImage);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToDefenseDrill);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isDefenseDrill);
                break;
            case GuidePattern.EquipStrengthen:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isEquipStrengthen);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToEquipStrengthen);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isEquipStrengthenImage);
                break;
            case GuidePattern.EquipCalibration:
                CommonGuideController.Instance.SetGuideFinish(GuideType.isHomeToEquipCalibration);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isEquipCalibration);
                CommonGuideController.Instance.SetGuideFinish(GuideType.isEquipCalibrationImage);
                break;
        }

        // Setting currentAction to null inside this delegate does not stop the invocation already
        // running, because a delegate's invocation list is fixed when it is called. It only clears
        // the field for later use.
        CommonGuideController.Instance.currentAction += () =>
            {
                Utility.Destroy(gameObject);
                CommonGuideController.Instance.currentAction = null;
            };
        CommonGuideController.Instance.RequestSetGuideInfo();

    }

    void InstantiateGuideContent()
    {
        // For example, Marry on its second page loads UGUIPrefabs/Guide/Marry2.prefab.
        currentPage = ((GameObject)Instantiate(ResManager.GetObjectByPath(string.Format("UGUIPrefabs/Guide/{0}{1}", guidePattern.ToString(), currentGuideCount.ToString()), ".prefab", null))).GetComponent<GuidePageController>();
        currentPage.transform.SetParent(transBackground, false);
        currentPage.gameObject.SetActive(true);
    }

    /// <summary>
    /// Empty override: this window sets up no elements beyond its serialized fields.
    /// </summary>
    protected override void InitUIElements()
    {
        
    }
}
