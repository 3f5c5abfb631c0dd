/*
 * Furniture-type filter buttons that keep a single selected type in
 * CommonFurnitureListController.Instance.CurrentFuType. Init highlights a button whose type equals
 * the stored value, and OnClick toggles the button, writes its type or 0, then asks the list to
 * refresh. FurnitureUnUse only groups data fields.
 */
using UnityEngine;
using UnityEngine.UI;

public class CommonFurnitureItem : MonoBehaviour 
{
    /// <summary>
    /// 家具名字
    /// </summary>
    public Text itemName;
    /// <summary>
    /// 家具英文名
    /// </summary>
    public Text itemEnName;
    /// <summary>
    /// 背景图
    /// </summary>
    public Image image;

    /// <summary>
    /// 当前的类型
    /// </summary>
    public FurnitureType currentType;

    /// <summary>
    /// 选择了
    /// </summary>
    public bool select;

    public void Init()
    {
        select = CommonFurnitureListController.Instance.CurrentFuType == (int) currentType;
        image.color = select ? ColorData.mission : Color.white;
    }

    /// <summary>
    /// 点击
    /// </summary>
    public void OnClick()
    {
        // The toggle uses this button's own flag, and no other button is changed here.
        select = !select;
        image.color = select ? ColorData.mission : Color.white;
        
        if (select)
        {
            CommonFurnitureListController.Instance.CurrentFuType = (int)currentType;
        }
        else
        {
            // Deselecting stores 0 rather than restoring any earlier type.
            CommonFurnitureListController.Instance.CurrentFuType = 0;
        }
        // The refresh runs after the stored type is written, so both calls see the new value.
        CommonFurnitureListController.Instance.UpdateFuItem();
        CommonFurnitureListController.Instance.OnChickType();
    }
}

/// <summary>
/// Holds an entry's info, count, category and newly-obtained flag, with no behaviour of its own.
/// </summary>
public class FurnitureUnUse
{

    /// <summary>
    /// 是否最新得到的
    /// </summary>
    public bool newGet;
    /// <summary>
    /// 数量
    /// </summary>
    public int num;

    public FurnitureInfo info;

    public BigType bigType;
}
