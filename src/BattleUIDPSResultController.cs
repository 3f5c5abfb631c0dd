/*
 * Fills the five DPS result rows of a results panel. Each row's widgets are looked up by child
 * path under Label0–Label4. Init takes parallel arrays indexed by row.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;


public class BattleUIDPSResultController : _tBaseUIElement<BattleUIDPSResultController>
{
    private GameObject GetLabelObj(int index)
    {
        return uiHolder.GetUIElement<GameObject>(string.Format("Label{0}",index));
    }
    private Text GetTextLevel(int index)
    {
        return uiHolder.GetUIElement<Text>(string.Format("Label{0}/LvValue",index));
    }
    private Text GetTextGunName(int index)
    {
        return uiHolder.GetUIElement<Text>(string.Format("Label{0}/GunName", index));
    }
    private Text GetTextGunType(int index)
    {
        return uiHolder.GetUIElement<Text>(string.Format("Label{0}/GunType", index));
    }
    private Text GetTextDamagePercentage(int index)
    {
        return uiHolder.GetUIElement<Text>(string.Format("Label{0}/Damage", index));
    }
    private Image GetImageDamageBar(int index)
    {
        return uiHolder.GetUIElement<Image>(string.Format("Label{0}/BarLife", index));
    }
    
    protected override void InitUIElements()
    {
        InitExTextElement();
    }

    /// <summary>
    /// Both arrays need at least five entries. A zero id hides the row. An id with no matching gun
    /// in GameData.listGun leaves the row as it was.
    /// </summary>
    public void Init(long[] gunIds, float[] dpsPercentage)
    {
        for(int i = 0;i<5;++i)
        {
            if(gunIds[i]==0)
            {
                GetLabelObj(i).SetActive(false);
            }
            else
            {
                Gun gun = GameData.listGun.Find((g) => { return g.id == gunIds[i]; });
                if (gun!=null)
                {
                    GetTextLevel(i).text = gun.level.ToString();
                    GetTextGunName(i).text = gun.info.name;
                    GetTextGunType(i).text = Data.GetGunTypeString(gun.info.type);
                    GetTextDamagePercentage(i).text = dpsPercentage[i].ToString("f2") + "%";
                    // For example, 37.5 is shown as "37.50%" and fills the bar to 0.375.
                    GetImageDamageBar(i).fillAmount = dpsPercentage[i] / 100f;
                }
            }
        }
    }
}
