/*
 * Fills the text fields and icon with the first skill of a gun. If that skill has no info, nothing
 * is changed.
 */
using UnityEngine;

public class CommonSkillDescription : MonoBehaviour
{

    public UnityEngine.UI.Text textSkill1Name;

    public UnityEngine.UI.Text textSkill1Level;

    public UnityEngine.UI.Text textSkill1Probability;

    public UnityEngine.UI.Text textSkill1Description;

    public Transform iconHolder;

    public void Init(GF.Battle.Gun gun)
    {
        var skill1 = gun.GetSkill(GF.Battle.enumSkill.eSkill1);

        if (skill1.info == null)
        {
            return;
        }

        textSkill1Name.text = skill1.info.name;
        textSkill1Level.text = "lv." + skill1.level;
        textSkill1Probability.text = skill1.cdDesc;
        textSkill1Description.text = skill1.description;

        // Each call adds a new icon under iconHolder, parented without keeping its world position,
        // and sets it to 100 by 100 units.
        var icon  = CommonController.InstantiateSkillIcon(skill1.info.code);
        RectTransform iconRectTrans = icon.GetComponent<RectTransform>();
        iconRectTrans.SetParent(iconHolder, false);
        iconRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Horizontal, 100);
        iconRectTrans.SetSizeWithCurrentAnchors(RectTransform.Axis.Vertical, 100);
    }
}
