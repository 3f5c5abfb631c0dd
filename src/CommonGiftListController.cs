/*
 * Shows the player's gifts in a list that can be filtered by gift type and is sorted by rank and
 * count. Instance builds the list from a prefab under Canvas/BoxPanel on first use. ShowType sets
 * the tab highlight and caption, then calls CreateList, which filters GameData.listGift and passes
 * the result, with the gift label prefab path, to the CommonListController on ItemPanel.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using GF;
using System;

public class CommonGiftListController : MonoBehaviour
{
    public Transform ItemPanel;

    public Image TypeAll;
    public Image TypeNormal;
    public Image TypeDress;
    public GameObject ItemTypeObject;
    public Text TypeText;

    public int CurrentGiftType = 0;
    public List<Gift> currentGift = new List<Gift>();

    static CommonGiftListController inst;

    /// <summary>
    /// Awake runs inside Instantiate and has already set inst by the time the getter parents the
    /// object. SetParent with false keeps the prefab's local position and scale under BoxPanel.
    /// </summary>
    public static CommonGiftListController Instance
    {
        get
        {
            if (inst == null)
            {
                inst = Instantiate((GameObject)ResManager.GetObjectByPath("UGUIPrefabs/Common/FurnitureList")).GetComponent<CommonGiftListController>();
                inst.transform.SetParent(GameObject.Find("Canvas/BoxPanel").transform, false);
            }
            return inst;
        }
    }
    void Awake()
    {
        inst = this;
    }
    /// <summary>
    /// Clearing newGet on every gift means that labels built after this list closes show no new tag
    /// for those gifts.
    /// </summary>
    void OnDestroy()
    {
        inst = null;

        foreach (Gift gift in GameData.listGift)
        {
            gift.newGet = false;
        }
    }
    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }


    public void OnChickType()
    {
        //点击自动开关 ！
        if (ItemTypeObject.activeSelf)
        {
            ItemTypeObject.SetActive(false);
        }
        else
        {
            ItemTypeObject.SetActive(true);
        }
    }

    //选项卡创建储备道具列表
    public void ShowType(int type)
    {
        // Type 0 means all; 1 and 2 are compared with the gift type's int value. Any other type
        // highlights no tab, keeps the old caption and filters by that value.
        TypeAll.color = (type == 0) ? ColorData.mission : Color.white;
        TypeNormal.color = (type == 1) ? ColorData.mission : Color.white;
        TypeDress.color = (type == 2) ? ColorData.mission : Color.white;
        CurrentGiftType = type;

        if (type == 0)
        {
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.全部_141);
        }
        else if (type == 1)
        {
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.礼物_0);
        }
        else if (type == 2)
        {
            TypeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.换装礼包_196);
        }

        CreateList();
    }

    public void CreateList()
    {
        if (CurrentGiftType == 0)
        {
            // Only gifts with a positive count are listed, whichever type is chosen.
            currentGift = GameData.listGift.FindAll(delegate (Gift slot)
            {
                return slot.num > 0;
            });
        }
        else
        {
            currentGift = GameData.listGift.FindAll(delegate (Gift slot)
            {
                return slot.num > 0 && (int)slot.info.type == CurrentGiftType;
            });
        }

        NDebug.Log("当前符合条件数目" + currentGift.Count);

        // Higher rank comes first, then larger count: rank 4 x1 comes before rank 3 x9, and among
        // rank 3 gifts x5 comes before x2.
        currentGift.Sort(delegate (Gift left, Gift right)
        {
            if (left.info.rank > right.info.rank)
            {
                return -1;
            }
            else if (left.info.rank < right.info.rank)
            {
                return 1;
            }
            else if (left.num > right.num)
            {
                return -1;
            }
            else if (left.num < right.num)
            {
                return 1;
            }
            return 0;
        });

        ItemPanel.GetComponent<CommonListController>().InitData(currentGift, "UGUIPrefabs/Common/GiftListLabel");
    }
}
