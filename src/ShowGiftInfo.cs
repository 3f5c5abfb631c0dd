/*
 * Lazily created popup describing an owned gift stack. Instance builds it under the Canvas on
 * first use, and OnDestroy clears the cache. Awake finds the return button by path and hooks
 * ReturnClose once. Show fills the count, name, rank and icon, and picks the type and effect
 * strings by gift type.
 */
using UnityEngine;
using UnityEngine.UI;

public class ShowGiftInfo : MonoBehaviour
{
    public Image picImage;
    public Image rankImage;
    public Text numText;
    public Text nameText;
    public Text typeText;
    public Text giveEffectText;
    public Text[] effectText;
    public Text explainText;

    public Sprite[] rankSprite;

    public Gift gift;

    private static ShowGiftInfo instance;

    public Button btnReturn;

    public static ShowGiftInfo Instance
    {
        get
        {
            if (instance == null)
            {
                instance = Instantiate(ResManager.GetObjectByPath("UGUIPrefabs/Common/ShowGiftInfo") as GameObject).GetComponent<ShowGiftInfo>();
                instance.transform.SetParent(GameObject.Find("Canvas").transform, false);
            }
            return instance;
        }
    }

    void Awake()
    {
        btnReturn = transform.Find("Windows/Image/Return").GetComponent<Button>();
        btnReturn.onClick.AddListener(ReturnClose);
    }

    void OnDestroy()
    {
        instance = null;
    }


    public void Show(Gift gift)
    {
        this.gift = gift;
        gameObject.SetActive(true);
        numText.text = "x" + gift.num.ToString();
        nameText.text = gift.info.name;
        // Only normal and dress gifts set the type label; any other type leaves the previous
        // gift's text in place, and the same holds for the effect switch below.
        switch (gift.info.type)
        {
            case GiftType.normal: { typeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.普通礼物_197); break; }
            case GiftType.dress: { typeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.装扮礼物_198); break; }
        }
        giveEffectText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.赠送获得相应好感度_77);
        // Same rank mapping as the furniture popups: rank 2 or lower uses sprite 0, rank 5 or
        // higher uses sprite 3.
        rankImage.sprite = rankSprite[Mathf.Clamp(gift.info.rank - 2, 0, 3)];
        CommonController.LoadImageIcon(picImage, "Pics/Icons/Gift/" + gift.info.code);

        switch (gift.info.type)
        {
            case GiftType.normal: { effectText[0].text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.无_78); break; }
            case GiftType.dress: { effectText[0].text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.解锁相应换装并获得一张_79); break; }
        }
        // The second effect line and the explanation are cleared so text from a previously shown
        // gift does not remain.
        effectText[1].text = string.Empty;

        explainText.text = string.Empty;
    }

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {

    }

    public void ReturnClose()
    {
        gameObject.SetActive(false);
        CommonAudioController.PlayUI(AudioUI.UI_selete);
    }
}
