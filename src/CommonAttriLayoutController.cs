using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A grid of attribute rows (a child per attribute: "Life", "Pow", "Hit", "Dodge", "Rate",
/// "Speed", "Range", "Crit", "CritHarm", "Armor", "Piercing", "Bullet", "Night", each with a
/// "Value" text). A row is shown only when the view has a value for it.
/// </summary>
public class CommonAttriLayoutController : MonoBehaviour
{
    private static readonly string[] rowNames = { "Life", "Pow", "Hit", "Dodge", "Rate", "Speed", "Range", "Crit", "CritHarm", "Armor", "Piercing", "Bullet", "Night" };

    /// <summary>
    /// Ratio thresholds of the letter grades, as the illustrated book grades them: 140 and up is
    /// SS, 125 S, 110 A, 95 B, 80 C, 65 D, lower E.
    /// </summary>
    private static readonly int[] gradeRange = { 140, 125, 110, 95, 80, 65 };
    private static readonly string[] gradeLetter = { "SS", "S", "A", "B", "C", "D", "E" };

    /// <summary>
    /// A character's profile: the letter grade of each growth ratio of its kind.
    /// </summary>
    public void Init(GunInfo gunInfo)
    {
        HideAll();
        SetRow("Life", Grade(gunInfo.ratioLife));
        SetRow("Pow", Grade(gunInfo.ratioPow));
        SetRow("Hit", Grade(gunInfo.ratioHit));
        SetRow("Dodge", Grade(gunInfo.ratioDodge));
        SetRow("Rate", Grade(gunInfo.ratioRate));
        SetRow("Speed", Grade(gunInfo.ratioSpeed));
    }

    /// <summary>
    /// A character's state: its current life over its maximum and its fighting values.
    /// </summary>
    public void Init(Gun gun)
    {
        HideAll();
        SetRow("Life", gun.life + "/" + gun.maxLife);
        SetRow("Pow", gun.pow.ToString());
        SetRow("Hit", gun.hit.ToString());
        SetRow("Dodge", gun.dodge.ToString());
        SetRow("Rate", gun.rate.ToString());
        SetRow("Speed", gun.speed.ToString());
        SetRow("Range", gun.range.ToString());
        SetRow("Crit", gun.crit + "%");
        SetRow("Armor", gun.armor.ToString());
    }

    /// <summary>
    /// A character with its equipment: the fighting values and the ones equipment adds
    /// (critical damage, armour piercing, rounds, night vision). Those the character has none of
    /// stay hidden.
    /// </summary>
    public void InitEquip(Gun gun)
    {
        HideAll();
        SetRow("Pow", gun.pow.ToString());
        SetRow("Hit", gun.hit.ToString());
        SetRow("Dodge", gun.dodge.ToString());
        SetRow("Rate", gun.rate.ToString());
        SetRow("Speed", gun.speed.ToString());
        SetRow("Crit", gun.crit + "%");
        SetRowIfAny("CritHarm", gun.criHarmRate, "%");
        SetRowIfAny("Armor", gun.armor, string.Empty);
        SetRowIfAny("Piercing", gun.piercing, string.Empty);
        SetRowIfAny("Bullet", gun.bulletNumber, string.Empty);
        SetRowIfAny("Night", gun.nightResistance, "%");
    }

    private void HideAll()
    {
        foreach (string rowName in rowNames)
        {
            transform.Find(rowName).gameObject.SetActive(false);
        }
    }

    private void SetRow(string rowName, string value)
    {
        Transform row = transform.Find(rowName);
        row.gameObject.SetActive(true);
        row.Find("Value").GetComponent<Text>().text = value;
    }

    private void SetRowIfAny(string rowName, float value, string unit)
    {
        if (value != 0f)
        {
            SetRow(rowName, value + unit);
        }
    }

    private static string Grade(int ratio)
    {
        for (int i = 0; i < gradeRange.Length; i++)
        {
            if (ratio >= gradeRange[i])
            {
                return gradeLetter[i];
            }
        }
        return gradeLetter[gradeLetter.Length - 1];
    }
}
