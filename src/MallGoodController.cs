/*
 * Drives one shop row that MallController creates. Init takes a MallGood and sets its badge, stock
 * text, title, price and icon, then parents the row under the panel for the good's type. For paid
 * goods, OnClick shows a confirm box leading to DoBuy; monthly cards first go through
 * RequestIfAbleToBuy. DoBuy gets an order id from ServerInfo and starts the
 * MelvofenAndroidUserCenter payment, and on success MallController.OnPayFinished credits it and
 * Init redraws the row. For gem goods, OnClick attaches RequestBuyGoodHandle and
 * RequestBuyConstructionHandle to the good before MallGood.RequestBuy is confirmed. firstBuy, set
 * by Init, carries the first-purchase state into the confirm text.
 */
using UnityEngine;
using System.Text;
using System;
using LitJson;
using UnityEngine.UI;
using UnityEngine.Events;

public class MallGoodController : MonoBehaviour
{
    #region Params
    /// <summary>
    /// Indexed by the Set* methods: 0 for sale, 1 for daily quota, 2 for recommended.
    /// </summary>
    public Sprite[] arrSpriteSpecialLabel;
    /// <summary>
    /// Index 0 is used for paid goods and index 1 for construction goods.
    /// </summary>
    public Sprite[] arrSpriteBackground;

    private enum MallGoodSpecialLabel
    {
        onSale, quota, rec
    }

    public Image imageIcon;
    public Image imageSpecialLabel;
    public Image imageBackground;
    /// <summary>
    /// Copied from the good in Init; OnClick compares it with the player's gems.
    /// </summary>
    public int gemPrice;
    public Text textTitle;
    public Text textDescription;
    public Text textPrice;
    public Text textOriginalPrice;

    public MallGood good;
    public GameObject goSoldOut;

    /// <summary>
    /// Set only for paid gem and monthly-card goods. OnClick's first-buy text reads its doubleGem.
    /// </summary>
    private PointMall pointMallInfo;

    #endregion
    #region Private Methods
    public void SetSoldOut()
    {
        imageSpecialLabel.gameObject.SetActive(false);
        goSoldOut.SetActive(true);
    }

    public void SetOnSale()
    {
        imageSpecialLabel.gameObject.SetActive(true);
        imageSpecialLabel.sprite = arrSpriteSpecialLabel[0];
    }

    public void SetOnRec()
    {
        imageSpecialLabel.gameObject.SetActive(true);
        imageSpecialLabel.sprite = arrSpriteSpecialLabel[2];
    }

    public void SetQuotaDay()
    {
        imageSpecialLabel.gameObject.SetActive(true);
        imageSpecialLabel.sprite = arrSpriteSpecialLabel[1];
    }

    public void CloseSpecialLabel()
    {
        imageSpecialLabel.gameObject.SetActive(false);
    }

    /// <summary>
    /// The base Init adds no icon for construction goods, so the icon built here from iconCode is
    /// the only one under imageIcon.
    /// </summary>
    public void Init(MallGood good, string iconCode, string iconDesc)
    {
        Init(good);
        CommonIconController.CommonIconControllerBuilder builder = new CommonIconController.CommonIconControllerBuilder();
        builder
            .SetItem(iconCode)
            .SetTitle(good.giftName)
            .SetType(string.Empty)
            .SetIntroduction(iconDesc)
            .SetRank(0);
        CommonIconController commonIconController = builder.Build().GetComponent<CommonIconController>();
        commonIconController.transform.SetParent(imageIcon.transform, false);
    }

    /// <summary>
    /// True only for a paid gem good whose rmbId is not yet in listGemMallIds. Every Init resets
    /// it.
    /// </summary>
    private bool firstBuy;

    public void Init(MallGood good)
    {
        firstBuy = false;
        this.good = good;

        gemPrice = good.gemPrice;

        textDescription.text = string.Empty;

        //是否正在Sale，是否已限制购买
        if (good.InSaleTime && good.discount < 1) SetOnSale();
        else if (good.isRec) SetOnRec();
        else if (good.quota == Quota.Day) SetQuotaDay();
        else CloseSpecialLabel();

        // 显示库存
        if (good.restNumber > -1)
        {
            // A restNumber of -1 means unlimited and shows no stock text. Zero or more is shown,
            // and 0 also marks the row sold out. The closing tag appended here pairs with a colour
            // tag expected in the language string.
            textDescription.text = string.Format(Data.GetLang(71008) + "{0}</color>", good.restNumber);
            if (good.restNumber == 0)
            {
                SetSoldOut();
            }
        }
        else
        {
            textDescription.text = string.Empty;
        }

        // Init textContent
        switch (good.type)
        {
            case GoodType.gemToBp:
                // SetParent with false keeps the row's local layout under the new panel instead of
                // its world position.
                transform.SetParent(MallController.Instance.goPoint.transform, false);
                textTitle.text = Data.GetLang(1071);
                // The BP price is the lower of ceil(discount × 400) and gemPrice × (bpBuyCount +
                // 1). For example, discount 1, gemPrice 100 and bpBuyCount 2 give min(400, 300) =
                // 300. OnClick checks affordability with the same formula.
                textPrice.text = Mathf.Min(Mathf.CeilToInt((float)good.discount * 400), good.gemPrice * (GameData.userRecord.bpBuyCount + 1)).ToString() + Data.GetLang(71009);
                good.package.GetIconBuilder(true, 0).SetTitle(good.package.ToString()).Build().transform.SetParent(imageIcon.transform, false);
                break;
            case GoodType.gemToConstruction:
                transform.SetParent(MallController.Instance.goInf.transform, false);
                imageBackground.sprite = arrSpriteBackground[1];
                textTitle.text = good.giftName;
                textPrice.text = good.gemPrice.ToString() + Data.GetLang(71009);
                break;
            case GoodType.gemToSeven:
                textTitle.text = Data.GetLang(71010);
                // Seven-type goods set their own title, then fall through to the gift-bag layout,
                // where a non-empty giftName overrides that title.
                goto case GoodType.gemToGiftbag;

            case GoodType.gemToGiftbag:
                transform.SetParent(MallController.Instance.goPackage.transform, false);
                if (good.giftName != string.Empty)
                {
                    textTitle.text = good.giftName;
                }
                textPrice.text = good.gemPrice.ToString() + Data.GetLang(71009);
                // An originalPrice of 0 means none. The price text then takes the other vertical
                // position and the original-price label is hidden.
                bool showOriginalPrice = good.originalPrice != 0;

                RectTransform priceTextRectTransform = textPrice.GetComponent<RectTransform>();
                var currPosition = priceTextRectTransform.anchoredPosition;
                currPosition.y = showOriginalPrice ? 8 : 20.8f;
                priceTextRectTransform.anchoredPosition = currPosition;
                textOriginalPrice.gameObject.SetActive(showOriginalPrice);
                if (showOriginalPrice)
                    textOriginalPrice.text = good.originalPrice.ToString() + Data.GetLang(71009);

                // An empty icon code falls back to "Bundle".
                good.package.GetIconBuilder(false, 0)
                    .SetItem(good.icon == string.Empty ? "Bundle" : good.icon)
                    .SetRank(1)
                    .SetTitle(good.giftName)
                    .SetIntroduction(good.package.ToString())
                    .Build()
                    .transform.SetParent(imageIcon.transform, false);

                {
                    // Integer division splits the remaining seconds into days, hours and minutes.
                    // For example, 97,200 s gives 1 day, 3 hours, 0 minutes, shown as days and
                    // hours. With under a day left, hours and minutes are shown instead. An
                    // endTime of -1 shows only the stock.
                    int restSeconds = good.endTime - GameData.GetCurrentTimeStamp();
                    int days = restSeconds / 3600 / 24;
                    int hours = restSeconds % (3600 * 24) / 3600;
                    int minutes = restSeconds % 3600 / 60;

                    if (good.endTime == -1)
                        textDescription.text = string.Format(Data.GetLang(1123) + ":{0};",
                            good.restNumber == -1 ? Data.GetLang(1125) : good.restNumber.ToString());
                    else if (days > 0)
                        textDescription.text = string.Format(Data.GetLang(1123) + ":{0};\t" + Data.GetLang(1124) + ":{1}" + Data.GetLang(1122) + "{2}" + Data.GetLang(1121),
                            good.restNumber == -1 ? Data.GetLang(1125) : good.restNumber.ToString(), days, hours);
                    else
                        textDescription.text = string.Format(Data.GetLang(1123) + ":{0};\t" + Data.GetLang(1124) + ":{1}" + Data.GetLang(1121) + "{2}" + Data.GetLang(1120),
                            good.restNumber == -1 ? Data.GetLang(1125) : good.restNumber.ToString(), hours, minutes);
                    // This replaces the badge chosen earlier: gift rows always show recommended
                    // unless sold out.
                    if (good.restNumber == 0)
                    {
                        SetSoldOut();
                    }
                    else
                    {
                        SetOnRec();
                    }
                }

                break;
            case GoodType.gemToResource:
                transform.SetParent(MallController.Instance.goResource.transform, false);
                textTitle.text = good.package.ToString();
                textPrice.text = good.gemPrice.ToString() + Data.GetLang(71009);

                good.package.GetIconBuilder(true, 0).SetTitle(good.package.ToString()).Build().transform.SetParent(imageIcon.transform, false);
                break;
            case GoodType.gemToItem:
                // Items labelled item go to the point panel; every other item goes to the contract
                // panel.
                if (good.label == MallGood.MallLabel.item)
                {
                    transform.SetParent(MallController.Instance.goPoint.transform, false);
                }
                else
                {
                    transform.SetParent(MallController.Instance.goContract.transform, false);
                }


                good.package.GetIconBuilder(true, 0).Build().transform.SetParent(imageIcon.transform, false);
                textTitle.text = good.package.ToString();
                textPrice.text = good.gemPrice.ToString() + Data.GetLang(71009);
                break;
            case GoodType.payToGem:
            case GoodType.payToMonthly:
                // Throws KeyNotFoundException if the numeric rmbId has no point-mall entry.
                pointMallInfo = GameData.dictionaryPointMall[Convert.ToInt32(good.rmbId)];

                transform.SetParent(MallController.Instance.goGem.transform, false);
                imageBackground.sprite = arrSpriteBackground[0];
                textTitle.text = good.giftName;

                // This text is always overwritten below. A non-empty displayPrice is used as is;
                // otherwise prices of 100 and up show without decimals and lower prices with two,
                // for example 128 becomes $128 and 4.99 becomes $4.99.
                textPrice.text = good.pointPrice.ToString() + Data.GetLang(71011);
                if (string.IsNullOrEmpty(good.displayPrice))
                {
                    if (good.pointPrice >= 100)
                        textPrice.text = "$" + good.pointPrice.ToString();
                    else
                        textPrice.text = "$" + good.pointPrice.ToString("f2");
                }
                else
                {
                    textPrice.text = good.displayPrice;
                }

                if (good.type == GoodType.payToGem)
                {
                    textDescription.text = good.giftDescription;
                }

                CommonIconController.CommonIconControllerBuilder builder = new CommonIconController.CommonIconControllerBuilder();
                builder
                    .SetItem(GameData.listItemInfo.Find(item => item.code.Equals("Gem")))
                    .SetTitle(good.giftName)
                    .SetType(string.Empty)
                    .SetIntroduction(good.giftDescription);
                CommonIconController commonIconController = builder.Build().GetComponent<CommonIconController>();
                commonIconController.transform.SetParent(imageIcon.transform, false);

                Sprite targetSprite;
                // These two names are the same ones UpdateMonthlyCardRestTime treats as the gem
                // and resource monthly cards; they get sprites 15 and 14 respectively, not the
                // price tiers.
                if (good.giftName == Data.GetLang(71012))
                {
                    targetSprite = MallController.Instance.arrSpriteGoodIcon[14];
                }
                else if (good.giftName == Data.GetLang(71013))
                {
                    targetSprite = MallController.Instance.arrSpriteGoodIcon[15];
                }
                else
                {
                    // For a first purchase, the title shows doubleGem and the description shows
                    // half of it in brackets. For example, doubleGem 120 shows 120 and 60.
                    if (GameData.userRecord.listGemMallIds.Contains(good.rmbId) == false)
                    {
                        firstBuy = true;
                        SetOnRec();
                        textTitle.text = string.Format("{0}" + Data.GetLang(1044), pointMallInfo.doubleGem.ToString());
                        textDescription.text = string.Format("{0}" + Data.GetLang(1044) + "(" + Data.GetLang(71014) + "{1}" + Data.GetLang(1044) + ")", pointMallInfo.doubleGem, pointMallInfo.doubleGem / 2);
                    }

                    // Price tiers: 328 and up takes sprite 13, 68 up to below 328 takes 12, and
                    // anything lower takes 11.
                    if (good.pointPrice >= 328)
                    {
                        targetSprite = MallController.Instance.arrSpriteGoodIcon[13];
                    }
                    else if (good.pointPrice >= 68)
                    {
                        targetSprite = MallController.Instance.arrSpriteGoodIcon[12];
                    }
                    else
                    {
                        targetSprite = MallController.Instance.arrSpriteGoodIcon[11];
                    }
                }
                commonIconController.imageIcon.sprite = targetSprite;
                UpdateMonthlyCardRestTime();
                break;
        }
    }

    /// <summary>
    /// For a card still active, the days left are ceil((expiry − serverTomorrowZero) / 86400). For
    /// example, an expiry 2.5 days after tomorrow's midnight shows 3.
    /// </summary>
    private void UpdateMonthlyCardRestTime()
    {
        int now = GameData.GetCurrentTimeStamp();
        if (good.giftName == Data.GetLang(71012) && GameData.userInfo.monthlyCardExpirationGem > now)
        {
            textDescription.text = Data.GetLang(1119) + Mathf.CeilToInt((GameData.userInfo.monthlyCardExpirationGem - GameData.serverTomorrowZero) / 3600f / 24) + Data.GetLang(1122);
        }
        if (good.giftName == Data.GetLang(71013) && GameData.userInfo.monthlyCardExpirationRes > now)
        {
            textDescription.text = Data.GetLang(1119) + Mathf.CeilToInt((GameData.userInfo.monthlyCardExpirationRes - GameData.serverTomorrowZero) / 3600f / 24) + Data.GetLang(1122);
        }
    }

    public void OnClick()
    {
        if (good != null && good.type == GoodType.payToMonthly || good.type == GoodType.payToGem)
        {
            if (good.type == GoodType.payToMonthly)
            {
                // Renewal is refused while more than 7 days remain. With 10 days left, expiry
                // minus 7 days is still in the future, so only a message box is shown. Here the
                // names are matched against fixed strings rather than language lookups.
                if (good.giftName == "钻石月卡" && GameData.userInfo.monthlyCardExpirationGem - 7 * 24 * 3600 > GameData.GetCurrentTimeStamp())
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.月卡类商品只能在过期前_20));
                    return;
                }
                if (good.giftName == "资源月卡" && GameData.userInfo.monthlyCardExpirationRes - 7 * 24 * 3600 > GameData.GetCurrentTimeStamp())
                {
                    CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.月卡类商品只能在过期前_20));
                    return;
                }

                // Monthly cards go through the eligibility request before payment; paid gem goods
                // go straight to DoBuy.
                CommonController.ConfirmBox(string.Format("<color=#FFBE00>{0}</color>\n\n{1}\n{2}", good.giftDescription, Data.GetLang(100022), Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.一张月卡为天效力_7)),
                    RequestIfAbleToBuy);
            }
            else
            {
                // First-purchase text passes half of doubleGem into both placeholders of the
                // language string.
                CommonController.ConfirmBox(string.Format("<color=#FFBE00>{0}</color>\n\n{1}", (firstBuy) ?
                    (string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.首充双倍钻石_21), pointMallInfo.doubleGem / 2, pointMallInfo.doubleGem / 2)) : (good.giftDescription), Data.GetLang(100022)),
                    DoBuy);
            }
        }
        else
        {
            if (good != null && good.endTime != -1 && good.endTime < GameData.GetCurrentTimeStamp())
            {
                // After the message is closed, an expired good reloads the Mall scene, which
                // refetches lists because Start sees the passed endTime.
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.当前商品已错过购买时限_22),
                    () => { CommonController.GotoScene("Mall"); }, null);
            }
            else if (good != null && good.restNumber != -1 && good.restNumber == 0)
            {
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.当前商品已卖光_23));
            }
            else if (GameData.userInfo.gem < gemPrice ||
                (good.type == GoodType.gemToBp &&
                GameData.userInfo.gem < Mathf.Min(Mathf.CeilToInt((float)good.discount * 400), gemPrice * (GameData.userRecord.bpBuyCount + 1))
                )
            )
            {
                // Also reached for BP goods when gems fall below the escalating price computed as
                // in Init.
                CommonController.MessageBox(Data.GetLang(100017));
            }
            else
            {
                if (good != null)
                {
                    // The handlers are attached just before confirming so that RequestBuy reports
                    // back to this row. Gift bags are titled with their package text; everything
                    // else uses the row's title.
                    good.requestBuyConstructionHandler = RequestBuyConstructionHandle;
                    good.requestBuyGoodHandle = RequestBuyGoodHandle;
                    if (good.type == GoodType.gemToGiftbag)
                    {
                        CommonController.ConfirmBox("<color=#FFBE00>" + good.package.ToString() + "</color>\n\n" + Data.GetLang(100022), good.RequestBuy);
                    }
                    else
                    {
                        CommonController.ConfirmBox("<color=#FFBE00>" + textTitle.text + "</color>\n\n" + Data.GetLang(100022), good.RequestBuy);
                    }
                }
                else
                {
                    CommonController.ConfirmBox("<color=#FFBE00>" + textTitle.text + "</color>\n\n" + Data.GetLang(100022), good.RequestBuy);
                }
            }
        }
    }
    #endregion
    #region Send RMB related request
    // Request whether able to buy
    private void RequestIfAbleToBuy()
    {
        // Sends a body of {"product_id": rmbId}; the reply goes to RequestIfAbleToBuyHandle.
        StringBuilder SB = new StringBuilder();
        JsonWriter writer = new JsonWriter(SB);
        writer.WriteObjectStart();
        writer.WritePropertyName("product_id");
        writer.Write(good.rmbId);
        writer.WriteObjectEnd();

        ConnectionController.CreateConnection(RequestUrls.RMBBuyConfirm, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.检查购买资格_40), SB, RequestIfAbleToBuyHandle, good.ConnectionAlert, false);
    }

    private void RequestIfAbleToBuyHandle(WWW www)
    {
        NDebug.Log(www.text);
        // LitJson throws on a reply that does not parse; any reply that does parse proceeds to
        // DoBuy.
        JsonData jd = (JsonMapper.ToObject(www.text));
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.申请支付中_24));
        DoBuy();
    }

    private void DoBuy()
    {
        ConnectionController.print(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.支付进行中_25));

        // The order id comes back through ProceedMelvofenPayment, which starts the payment itself.
        ServerInfo.Instance.GenerateOrderId4MelvofenPayment(good.rmbId, ProceedMelvofenPayment);
    }
    
    private void ProceedMelvofenPayment(string orderId)
    {
        // The payment extension joins the order id and user id with a dash; for example, order
        // "A12" and uid 345 give "A12-345".
        var extension = orderId + "-" + ConnectionController.uid;
        MelvofenAndroidUserCenter.PayWithProductID(good.thirdProductId, ConnectionController.currentServer.worldId, extension, GameData.userInfo.level, OnIAPBuyResponse); 
    }

    private void OnIAPBuyResponse(MelvofenPaymentDetail payment)
    {
        // A null detail, or a Purchased state with an empty productId, counts as failure.
        // Purchasing only closes the console, and any other state leaves it open.
        if (payment == null)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.支付失败请稍后重试_26));
            ConnectionController.CloseConsole();
            return;
        }
        switch (payment.state)
        {
            case IAPHelperState.Purchasing:
                ConnectionController.CloseConsole();
                break;
            case IAPHelperState.Purchased:
                {
                    if (!string.IsNullOrEmpty(payment.productId))
                    {
                        OnPayFinished();
                        ConnectionController.CloseConsole();
                    }
                    else
                    {
                        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.支付失败请稍后重试_26));
                        ConnectionController.CloseConsole();
                    }
                }
                break;
            case IAPHelperState.Cancelled:
                CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.支付取消_27));
                ConnectionController.CloseConsole();
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// The order matters: credit first, then update the card text, notify, refresh the top bar, and
    /// re-run Init so the first-buy badge and text disappear.
    /// </summary>
    private void OnPayFinished()
    {
        MallController.OnPayFinished(good);
        UpdateMonthlyCardRestTime();
        CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.支付成功_47));
        CommonTopController.TriggerRefershResourceEvent();

        Init(good);
    }
    #endregion

    #region RequestConstructionCallback
    private void RequestBuyConstructionHandle()
    {
        // The whole construction panel is rebuilt, because InitConstructionGoods destroys and
        // recreates every row.
        MallController.Instance.InitConstructionGoods();
        CommonController.MessageBox(Data.GetLang(100020));
        CommonTopController.TriggerRefershResourceEvent();
    }

    private void RequestBuyGoodHandle(WWW www)
    {
        // Reply "1" is success, and only goods with limited stock are redrawn to update their
        // count. Reply "2" is a quota message that adds "1 day" only for daily quotas. Any other
        // reply does nothing.
        if (www.text == "1")
        {
            if (good.restNumber != -1)
            {
                Init(good);
            }
            CommonTopController.TriggerRefershResourceEvent();
        }
        else if (www.text == "2")
        {
            string string_lang = Data.GetLang(100019);
            switch (good.quota)
            {
                case Quota.Day:
                    string_lang += "1" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.天_122) + Data.GetLang(100018);
                    break;
            }

            CommonController.MessageBox(string_lang);
        }
    }
    #endregion
}
