/*
 * Shows one equipment bonus line: an icon, a signed value and a property name chosen by the bonus
 * type number. SetPropertyWithType picks the icon at index type minus one in equipBounsSpitres,
 * formats the value, then calls SetPropertyText. The value, icon and name elements are looked up
 * by name through uiHolder on every property read.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 装备提升属性条
/// </summary>
public class CommonEquipmentPropertyBarController : _tBaseUIInstance<CommonEquipmentPropertyBarController>
{
    /// <summary>
    /// 加成图标图集
    /// </summary>
    public Sprite[] equipBounsSpitres;

    /// <summary>
    /// 显示数值
    /// </summary>
    public Text textValue { get { return uiHolder.GetUIElement<Text>("Value"); } }
    /// <summary>
    /// 显示属性加成图标
    /// </summary>
    public Image imageIcon { get { return uiHolder.GetUIElement<Image>("Icon"); } }
    /// <summary>
    /// 显示属性加成名称
    /// </summary>
    public Text textProperty { get { return uiHolder.GetUIElement<Text>("Text"); } }

    protected override void InitUIElements()
    {
        
    }

    #region Public Inteface

    public void SetPropertyWithType(int value, int bounsType)
    {
        string symbol = string.Empty;
        // Only types 4 and 5 get a percent sign.
        if (bounsType == 4 || bounsType == 5)
        {
            symbol = "%";
        }
        // Types 1 to the array length map to indexes 0 to length-1. A larger type, such as 16 with
        // 15 sprites, clears the icon and logs an error.
        if (bounsType > equipBounsSpitres.Length)
        {
            imageIcon.sprite = null;
            NDebug.LogError("对应的装备属性图标没找到：" + bounsType, string.Empty);
        }
        else
        {
            imageIcon.sprite = equipBounsSpitres[bounsType - 1];
        }

        // A value of 12 for type 4 shows "+12%". Zero or below turns the text red and shows the
        // plain number, such as "-3" or "0".
        if (value > 0)
        {
            textValue.text = "+" + value + symbol;
        }
        else
        {
            textValue.color = Color.red;
            textValue.text = string.Empty + value + symbol;
        }

        SetPropertyText(bounsType);

    }
    /// <summary>
    /// 设置名字
    /// </summary>
    /// <param name="type"></param>
    public void SetPropertyText(int type)
    {
        // Types 10 to 13 show a dash, and any type outside 1 to 15 leaves the previous name
        // unchanged.
        switch (type)
        {
            case 1:
                textProperty.text = Data.GetLang(1035);
                break;
            case 2:
                textProperty.text = Data.GetLang(1033);
                break;
            case 3:
                textProperty.text = Data.GetLang(1246);
                break;
            case 4:
                textProperty.text = Data.GetLang(1038);
                break;
            case 5:
                textProperty.text = Data.GetLang(1062);
                break;
            case 6:
                textProperty.text = Data.GetLang(1039);
                break;
            case 7:
                textProperty.text = Data.GetLang(1036);
                break;
            case 8:
                textProperty.text = Data.GetLang(1037);
                break;
            case 9:
                textProperty.text = Data.GetLang(1034);
                break;
            case 10:
                textProperty.text = "-";
                break;
            case 11:
                textProperty.text = "-";
                break;
            case 12:
                textProperty.text = "-";
                break;
            case 13:
                textProperty.text = "-";
                break;
            case 14:
                textProperty.text = Data.GetLang(1251);
                break;
            case 15:
                textProperty.text = Data.GetLang(1248);
                break;
        }
    }

    #endregion
}
