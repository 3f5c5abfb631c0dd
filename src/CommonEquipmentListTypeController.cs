using System;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Filter button for one equipment type within a category.
/// </summary>
public class CommonEquipmentListTypeController : MonoBehaviour
{
    /// <summary>
    /// 标识
    /// </summary>
    public int typeId;
    /// <summary>
    /// 分类名
    /// </summary>
    public Text textName;
    /// <summary>
    /// 分类图标
    /// </summary>
    public Image imageType;
    /// <summary>
    /// 自身图片
    /// </summary>
    public Image ImageSelf;
    /// <summary>
    /// 类别
    /// </summary>
    public EquipType type;
    /// <summary>
    /// 是否选择
    /// </summary>
    public bool isSelect = false;
    /// <summary>
    /// 装备类型
    /// </summary>
    public CommonEquipmentListCategoryController category;

    /// <summary>
    /// 分类下枪的类型
    /// </summary>
    /// <param name="i"></param>
    /// <param name="categoryController"></param>
    /// <param name="sprite"></param>
    public void Init(int i, CommonEquipmentListCategoryController categoryController, Sprite sprite)
    {
        typeId = i;
        category = categoryController;
        // The index i is taken as the EquipType value, so typeId, the name table index and the
        // enum must line up.
        type = (EquipType)Enum.ToObject(typeof(EquipType), i);
        textName.text = TextData.arrEquipTypeName[typeId];

        if (sprite != null)
        {
            imageType.sprite = sprite;
        }

        

        // A category type of 0 means no filter, so no button starts selected.
        isSelect = (int)category.type != 0 && (category.type == type);
        ImageSelf.color = isSelect ? ColorData.mission : Color.white;
    }

    public void OnClick()
    {
        //如果已近是选择上了,那就 按一下 起消选择的作用
        isSelect = !isSelect;

        ImageSelf.color = isSelect ? ColorData.mission : Color.white;

        //通知更新
        CommonEquipmentListController.instance.OnClickSortButton(category.category, isSelect ? type : EquipType.Empty);
    }
}
