/*
 * Fills a detail window for one gashapon prize and lets the player exchange it at the normal or
 * the black-card cost. Show loads the picture and rank sprite, then branches on the prize's item
 * type. Furniture shows its name, description and collection effect. Gifts show the favour gain,
 * plus an unlock line for dress gifts, and hide the description block. The exchange buttons call
 * GashaponController with the stored prize, and only the button for the current card mode is
 * shown.
 */
using UnityEngine;
using UnityEngine.UI;

public class GashaponRewardInfo : CommonWindowController<GashaponRewardInfo> {
    public Image picImage;
    public Image rankImage;
    public Text numText;
    public Text nameText;
    public Text typeText;
    public Text costText;
    public Text blackCostText;
    public Text suitEfftName;
    public Text[] suitEffectText;
    public Text explainText;

    public Sprite[] rankSprite;

    public Button closeBtn;
    public Button exchangeBtn;
    public Button blackExchangeBtn;

    private GashaPrize gashaPrize;
    private bool _blackCard;

    public GameObject explainObj;

    public void Show(GashaPrize prize, bool blackCard)
    {
        gashaPrize = prize;
        _blackCard = blackCard;

        CommonController.LoadImageIcon(picImage, prize.CodePath, false);
        picImage.transform.localScale *= 1.5f;
        picImage.SetNativeSize();
        // Rank indexes rankSprite directly, so every rank value needs a sprite at that position.
        rankImage.sprite = rankSprite[prize.Rank];
        costText.text = prize.exchangeCost.ToString();
        blackCostText.text = prize.blackCardExchangeCost.ToString();

        switch ((EPrizeItemType)prize.itemType)
        {
            case EPrizeItemType.Furniture:
            var furnitureInfo = GameData.listFurnitureInfo.Find(i => i.id == prize.itemId);
                nameText.text = furnitureInfo.name;
                typeText.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.家具);
                suitEfftName.text = Data.GetLang(LanguageConfig.ELANS_TYPE_DORM.套装效果);
                SetSuitEffectText(furnitureInfo.collection.effect_description);
                explainText.text = furnitureInfo.description;
                explainObj.SetActive(true);
                break;
            case EPrizeItemType.Gift:
                var giftInfo = GameData.listGiftInfo.Find(i => i.id == prize.itemId);
                nameText.text = giftInfo.name;
                switch (giftInfo.type) {
                case GiftType.normal:
                    typeText.text = Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.普通礼物);
                    // faver is divided by 10000 before it is appended to the localized favour
                    // text.
                    SetSuitEffectText (string.Format (Data.GetLang (LanguageConfig.ELANS_TYPE_GASHAPON.赠送获得好感度) + "{0}", (giftInfo.faver / 10000)));
                    break;
                case GiftType.dress:
                    typeText.text = Data.GetLang (LanguageConfig.ELANS_TYPE_COMMON.换装礼包);
                    SetSuitEffectText (string.Format (Data.GetLang (LanguageConfig.ELANS_TYPE_GASHAPON.赠送获得好感度) + "{0}，" + Data.GetLang (LanguageConfig.ELANS_TYPE_GASHAPON.解锁相应换装并获得一张), (giftInfo.faver / 10000)));
                    break;
                }
                suitEfftName.text = Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.赠送效果);
                explainObj.SetActive(false);
                break;
        }
        closeBtn.onClick.AddListener(() => Close());
        // These lambdas read the gashaPrize field when clicked, so they act on the prize from the
        // most recent Show.
        exchangeBtn.onClick.AddListener(() => _tBaseUIInstance<GashaponController>.Instance.RequestExchange(gashaPrize));
        blackExchangeBtn.onClick.AddListener(() => _tBaseUIInstance<GashaponController>.Instance.RequestBlackCardExchange(gashaPrize));

        exchangeBtn.gameObject.SetActive(!blackCard);
        blackExchangeBtn.gameObject.SetActive(blackCard);
    }

    /// <summary>
    /// Fills the suitEffectText lines one character at a time, comparing each line's preferredWidth
    /// with its RectTransform width. On overflow the line is set to best fit and keeps the
    /// character that overflowed, and the next line is activated and started empty. For example, if
    /// a line fits 10 characters, a 25-character string gives lines of 11, 11 and 3. Once every
    /// line has overflowed, the remaining characters are dropped. An empty string writes nothing.
    /// </summary>
    void SetSuitEffectText(string textStr)
    {
        int textIndex = 0;
        var textChars = textStr.ToCharArray();
        var textTemp = string.Empty;
        for (int len = textChars.Length, j = 0; j < len; j++) {
            textTemp += textChars [j];
            suitEffectText [textIndex].text = textTemp;

            if (suitEffectText[textIndex].preferredWidth > suitEffectText [textIndex].GetComponent<RectTransform> ().sizeDelta.x) {
                suitEffectText [textIndex].resizeTextForBestFit = true;
                textIndex++;
                if (textIndex >= suitEffectText.Length) {
                    break;
                }

                suitEffectText [textIndex].gameObject.SetActive (true);
                textTemp = string.Empty;
            }
        }
    }
}
