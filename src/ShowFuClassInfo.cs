/*
 * Lazily created popup that lists every furniture piece of one set. Instance instantiates the
 * prefab under the scene's Canvas on first access, and OnDestroy clears the cache so the next
 * access builds a fresh one. Show fills the header from the set data, reuses existing child items
 * before instantiating new ones, and hides any items left over.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using System.Collections.Generic;
using UnityEngine.EventSystems;

public class ShowFuClassInfo : _tBaseUIElement<ShowFuClassInfo>
{
    public GameObject infoPrefab;
    public Transform ItemPanel;
    public Image rankImage;
    public Text classText;
    public Text EffectText;
    public Text ExplainText;

    public Sprite[] rankSprite;

    Queue<SuitInfoItem> useItems = new Queue<SuitInfoItem>();

    private ExButton exBtnReturn
    {
        get { return uiHolder.GetUIElement<ExButton>("Windows/Image/Return"); }
    }

    private static ShowFuClassInfo instance;

    public static ShowFuClassInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/ShowSuitInfo") as GameObject).GetComponent<ShowFuClassInfo>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }
            return instance;
        }
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show(FurnitureInfo info)
    {
        gameObject.SetActive(true);
        // Rank 2 or lower maps to sprite 0 and rank 5 or higher to sprite 3, so rankSprite needs
        // four entries.
        rankImage.sprite = rankSprite[Mathf.Clamp(info.collection.rank - 2, 0, 3)];
        classText.text = info.collection.name + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.套装_212);
        ExplainText.text = info.collection.description;
        EffectText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.套装效果_75) + ":" + info.collection.effect_description;

        // All furniture sharing this set id, including the piece passed in.
        List<FurnitureInfo> listInfo = GameData.listFurnitureInfo.FindAll(fu => fu.collection.id == info.collection.id);
        // Every current child is queued for reuse. With 3 children and 5 set pieces, 3 are
        // re-initialised and 2 new ones instantiated; with 3 children and 1 piece, the loop below
        // hides the other 2.
        for (int i = 0; i < ItemPanel.childCount; i++)
        {
            useItems.Enqueue(ItemPanel.GetChild(i).GetComponent<SuitInfoItem>());
        }
        for (int i = 0; i < listInfo.Count; i++)
        {
            SuitInfoItem item;
            if (useItems.Count > 0)
            {
                item = useItems.Dequeue();
                item.Init(listInfo[i]);
            }
            else
            {
                item = Instantiate(infoPrefab).GetComponent<SuitInfoItem>();
                item.transform.SetParent(ItemPanel, false);
                item.Init(listInfo[i]);
            }
            item.gameObject.SetActive(true);
        }
        while (useItems.Count > 0)
        {
            SuitInfoItem item = useItems.Dequeue();
            item.gameObject.SetActive(false);
        }
        ItemPanel.localPosition = new Vector2(0, -10000);
    }

    public void Cancal()
    {
        gameObject.SetActive(false);
    }

    // Use this for initialization
    void Start()
    {
        // The return button is wired once here, so repeated Show calls do not stack handlers.
        exBtnReturn.AddOnClickBack(Cancal, AudioUI.NONE);
    }

    // Update is called once per frame
    void Update()
    {

    }

    public void Supply()
    {
        GashaponController.InsatnatiePrefab("GashaponController");
    }

    protected override void InitUIElements()
    {

    }
}
