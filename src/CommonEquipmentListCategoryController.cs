/*
 * Sets up one equipment category tab. Init creates or reuses the per-type controllers kept in the
 * shared listTypeController of CommonEquipmentListController.instance for the given category. It
 * then shows the tab as plain, highlighted or masked, depending on the list type and the current
 * category. OnEnable clears that highlight and mask.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;

public class CommonEquipmentListCategoryController : MonoBehaviour
{
    public EquipCategory category;//2是公共类
    public Image imageBlackMask;
    public Image imageSpriteLogo;
    public GameObject perfabType;
    public Sprite[] arrEquipTypeSprite;
    public Transform transParent;
    public bool isSelect;
    public EquipType type;

    public void Init(EquipCategory category, EquipCategory currentCategory, EquipType type)
    {
        int index = 0;
        this.type = type;
        //先new
        if (CommonEquipmentListController.instance.listTypeController.FindAll(t => t.category.category != 0 && t.category.category == this.category).Count == 0)
        {
            foreach (KeyValuePair<int, int[]> pair in Ratio.arrEquipTypeDic)
            {
                if (pair.Key == (int)category)
                {
                    for (int i = 0; i < pair.Value.Length; i++)
                    {
                        CommonEquipmentListTypeController equipCtrl = Instantiate(perfabType).GetComponent<CommonEquipmentListTypeController>();      //这样写不需要case switch了
                        CommonEquipmentListController.instance.listTypeController.Add(equipCtrl);
                        equipCtrl.transform.SetParent(transParent, false);
                        // index walks arrEquipTypeSprite in step with the types, so the array
                        // needs at least as many sprites as the category has types.
                        equipCtrl.Init(pair.Value[i], this, arrEquipTypeSprite[index++]);
                    }
                }
            }
        }
        else//再修改
        {
            // The reuse path expects the shared list to hold every dictionary entry's types back
            // to back, in enumeration order. With {1:[a,b], 2:[c,d,e]} and category 2, otherStart
            // becomes 2 and the entries at indexes 2, 3 and 4 are initialised again.
            int otherStart = 0;
            foreach (KeyValuePair<int, int[]> pair in Ratio.arrEquipTypeDic)
            {
                if (pair.Key == (int)category)
                {
                    for (int i = 0; i < pair.Value.Length; i++)
                    {
                        CommonEquipmentListController.instance.listTypeController[i + otherStart].Init(pair.Value[i], this, arrEquipTypeSprite[index++]);
                    }
                }
                else
                {
                    otherStart += pair.Value.Length;
                }
            }
        }

        if (CommonEquipmentListController.instance.listType == EquipListType.Store)
        {
            imageBlackMask.gameObject.SetActive(false);
        }
        else
        {
            if (this.category == currentCategory)
            {
                this.transform.SetAsFirstSibling();
                imageSpriteLogo.color = ColorData.mission;
            }
            else
            {
                imageBlackMask.gameObject.SetActive(true);
            }
        }
    }



    void OnEnable()
    {
        imageBlackMask.gameObject.SetActive(false);
        imageSpriteLogo.color = new Color32(255, 255, 255, 255);
    }
}
