/*
 * Lazily created popup describing one furniture piece, either from its catalog info or from an
 * owned, unplaced stack. Both Show overloads rewire the return button, make the popup visible and
 * fill the same text fields. Only the stack version shows the count and the set button and records
 * the stack in fuInfo, which ShowSuit later passes to the set popup. OnDestroy clears the cached
 * instance so the Instance getter rebuilds it under the Canvas.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class ShowFurnitureInfo : _tBaseUIInstance<ShowFurnitureInfo>
{
    public Image picImage;
    public Image rankImage;
    public Text numText;
    public Text nameText;
    public Text classText;
    public Text typeText;
    public Text areaText;
    public Text[] effectText;
    public Text explainText;
    public Transform classinfoButton;

    public Sprite[] rankSprite;

    public FurnitureUnUse fuInfo;

    private static ShowFurnitureInfo instance;

    public ExButton btnReturn
    {
        get { return uiHolder.GetUIElement<ExButton>("Windows/Image/Return"); }
    }

    //静态单例(仅此场景有效)
    public static ShowFurnitureInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/ShowFurnitureInfo") as GameObject).GetComponent<ShowFurnitureInfo>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }
            return instance;
        }
    }

    protected override void InitUIElements()
    {
    }

    public override void InitExTextElement()
    {
        base.InitExTextElement();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void Show(FurnitureInfo info)
    {
        AddListener();
        // Only this overload raises the Canvas sorting order to 4; the stack overload leaves it
        // unchanged.
        transform.GetComponent<Canvas>().sortingOrder = 4;
        gameObject.SetActive(true);
        // The catalog view hides the count panel and the set button, and it leaves fuInfo holding
        // whatever an earlier call stored.
        numText.transform.parent.gameObject.SetActive(false);
        classinfoButton.gameObject.SetActive(false);
        nameText.text = info.name;
        classText.text = info.collection.name + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.套装_212);
        // The type label joins a big-category string at 31400 plus the category with a subtype
        // string at 31000 plus the furniture type; for example, type value 5 reads string 31005.
        typeText.text = Data.GetLang(31400 + (int)CommonFurnitureListController.GetBigType(info.type)) + "/" + Data.GetLang(info.type + 31000);
        // Floor and wall backgrounds show dashes. Other pieces show width times height, so a 2 by
        // 3 piece shows 6 with the cell suffix.
        if(info.type == FurnitureType.FloorBackground || info.type == FurnitureType.WallBackground)
        {
            areaText.text = "--";
        }
        else
        {
            areaText.text = info.size.x * info.size.y + Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.格_76);
        }
        string effect = info.collection.effect_description;

        effectText[0].text = effect;
        // Only the first effect line is used; the second is cleared so text from an earlier piece
        // does not linger.
        effectText[1].text = string.Empty;
        explainText.text = info.description;
        rankImage.sprite = rankSprite[Mathf.Clamp(info.collection.rank - 2, 0, 3)];
        CommonController.LoadImageIcon(picImage, "Pics/Icons/Furniture/" + info.code + "_icon");
    }

    public void Show(FurnitureUnUse fu)
    {
        AddListener();
        gameObject.SetActive(true);
        fuInfo = fu;
        numText.transform.parent.gameObject.SetActive(true);
        classinfoButton.gameObject.SetActive(true);
        numText.text = "x" + fu.num.ToString();
        nameText.text = fu.info.name;
        classText.text = fu.info.collection.name + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.套装_212);
        // Here the big category comes precomputed from the stack's bigType instead of from
        // GetBigType.
        typeText.text = Data.GetLang(fu.bigType + 31400) + "/" + Data.GetLang(fu.info.type + 31000);
        if (fu.info.type == FurnitureType.FloorBackground || fu.info.type == FurnitureType.WallBackground)
        {
            areaText.text = "--";
        }else
        {
            areaText.text = fu.info.size.x * fu.info.size.y + Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.格_76);
        }
        string effect = fu.info.collection.effect_description;
        effectText[0].text = effect;
        effectText[1].text = string.Empty;
        explainText.text = fu.info.description;
        rankImage.sprite = rankSprite[Mathf.Clamp(fu.info.collection.rank - 2, 0, 3)];
        CommonController.LoadImageIcon(picImage, "Pics/Icons/Furniture/" + fu.info.code + "_icon");
    }

    //返回
    public void Cancel()
    {
        gameObject.SetActive(false);
        CommonAudioController.PlayUI(AudioUI.UI_selete);
    }

    public void ShowSuit()
    {
        // Relies on fuInfo, which only Show(FurnitureUnUse) assigns.
        ShowFuClassInfo.Instance.Show(fuInfo.info);
    } 

    void AddListener()
    {
        // Removing all listeners before adding Cancel keeps repeated Show calls from stacking
        // handlers.
        btnReturn.onClick.RemoveAllListeners();
        btnReturn.AddOnClickBack(Cancel, AudioUI.NONE);
    }
}
