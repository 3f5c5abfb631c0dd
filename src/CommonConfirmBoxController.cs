/*
 * Shows a confirmation dialog that picks its layout in Start: a purchase layout when a package is
 * attached, a marriage layout when isMarry is set, or a plain one otherwise, and hooks the cancel
 * button of that layout. OK plays a sound, runs handler and, with a package, opens a second
 * confirm box with BuyItemsHandle as its callback before destroying itself. BuyItemsHandle checks
 * the gem balance, attaches a response callback to the chosen mall good and sends the request.
 * Repeat-buy callbacks lower a remaining count and send the request again until it reaches zero,
 * then call handlerBuy.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 通用确认框
/// </summary>
public class CommonConfirmBoxController : _tBaseUIInstanceDynamic<CommonConfirmBoxController>
{
    /// <summary>
    /// Played by OnClickOk, while the cancel buttons wired in Start pass their own fixed sound.
    /// </summary>
    public AudioUI UI_OK = AudioUI.UI_OK;
    public AudioUI UI_cancel = AudioUI.UI_cancel;
    /// <summary>
    /// Runs in OnClickOk before the purchase confirm opens, whether or not a package is attached.
    /// </summary>
    public UnityEngine.Events.UnityAction handler;
    public UnityEngine.Events.UnityAction handlerCancel;
    /// <summary>
    /// Called once a purchase sequence succeeds, and the response handlers call it without a null
    /// check.
    /// </summary>
    public UnityEngine.Events.UnityAction handlerBuy;

    public UnityEngine.UI.Text textGemNotEnoughRight;
    public Sprite oneClickBuy;
    public Image imageItemOk;
    public Image imageNormalOk;
    public Text textBuy;
    public Text textNormal;
    public Text textRingNum;
    public Text textMarryDescription;
    public Transform transBuy;
    public Transform transNormal;
    public Transform transMarry;
    public Transform transLeftSelect;
    public Transform transLeftUnSelect;
    public Transform transRightSelect;
    public Transform transRightUnSelect;
    public Transform transLeftIcon;
    public Transform transRightIcon;
    public Transform transMiddleIcon;
    public Text textGoodNameLeft;
    public Text textGoodNameRight;
    public Text textGoodPriceLeft;
    public Text textGoodPriceRight;
    public OneClickBuyPackage package;

    /// <summary>
    /// True when the left offer is selected. OnClickMallItem sets it and BuyItemsHandle reads it to
    /// pick which good and cost to use.
    /// </summary>
    private bool currentIsLeftOrRight;
    public bool isMarry;

    private int costGem;
    private int mp;
    private int ammo;
    private int mre;
    private int part;

    /// <summary>
    /// Each layout has its own cancel button under a different path, so Start wires only the one
    /// inside the layout it shows.
    /// </summary>
    public ExButton btnCancel
    {
        get { return uiHolder.GetUIElement<ExButton>("BlackBackGround/Frame/ButtonCancel"); }
    }

    public ExButton btnCancel1
    {
        get { return uiHolder.GetUIElement<ExButton>("BlackBackGround/FrameOption/ButtonCancel"); }
    }

    public ExButton btnCancel2
    {
        get { return uiHolder.GetUIElement<ExButton>("BlackBackGround/Marry/ButtonCancel"); }
    }

    void Start()
    {
        // A package takes precedence, so isMarry is ignored whenever a package is set.
        if (package != null)
        {
            switch (package.currentGoodType)
            {
                case GoodType.gemToItem:
                    // Item id 7 keeps the normal frame with a single OK, and any other item gets
                    // the two-offer layout.
                    if (package.listItemPackage[0].info.itemId == 7)
                    {
                        imageNormalOk.sprite = oneClickBuy;
                        btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
                    }
                    else
                    {
                        btnCancel1.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
                        textBuy.text += Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.是否购买_192);
                        transBuy.gameObject.SetActive(true);
                        transNormal.gameObject.SetActive(false);
                        imageItemOk.sprite = oneClickBuy;
                        // Starts with the right offer selected, so the gem warning first compares
                        // against costTenContract.
                        OnClickMallItem(false);

                        // The left label shows leftAmount times oneClickBuyItemAmount, for example
                        // 3 × 4 = 12, and the same product sizes the left icon.
                        textGoodNameLeft.text = package.mallGoodLeft.package.ToString(package.listItemPackage[0].leftAmount * package.listItemPackage[0].oneClickBuyItemAmount);
                        textGoodNameRight.text = package.mallGoodRight.package.ToString(package.mallGoodRight.tenBuyAmount);
                        textGoodPriceLeft.text = string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.钻_9), package.costOneContract);
                        textGoodPriceRight.text = string.Format("{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_MALL.钻_9), package.costTenContract);
                        package.mallGoodLeft.package.GetIconBuilder(true, package.listItemPackage[0].leftAmount * package.listItemPackage[0].oneClickBuyItemAmount).Build().transform.SetParent(transLeftIcon, false);
                        package.mallGoodRight.package.GetIconBuilder(true).Build().transform.SetParent(transRightIcon, false);
                    }
                    break;
                case GoodType.gemToResource:
                    btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
                    transBuy.gameObject.SetActive(false);
                    transNormal.gameObject.SetActive(true);
                    imageNormalOk.sprite = oneClickBuy;
                    // Appends to any existing text, filling {0} to {4} with costResourceGem, mp,
                    // ammo, mre and part. Each line separates its two resources with an
                    // ideographic space.
                    textNormal.text += string.Format(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.是否要使用_64) + "{0}" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.钻石_44) 
                                                     + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.购买_193) +  "\n" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.人力_50) 
                                                     + "*{1}\u3000" + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.弹药_52) + "*{2}\n"
                                                     + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.口粮_54) + "*{3}\u3000"
                                                     + Data.GetLang(LanguageConfig.ELANS_TYPE_COMMON.零件_56) + "*{4}", package.costResourceGem, package.mp, package.ammo, package.mre, package.part);
                   break;
                // Construction and BP purchases only switch to the normal layout and add no text.
                case GoodType.gemToConstruction:
                    btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
                    transBuy.gameObject.SetActive(false);
                    transNormal.gameObject.SetActive(true);
                    imageNormalOk.sprite = oneClickBuy;
                    break;
                case GoodType.gemToBp:
                    btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
                    transBuy.gameObject.SetActive(false);
                    transNormal.gameObject.SetActive(true);
                    imageNormalOk.sprite = oneClickBuy;
                    break;
            }
        }
        else if(isMarry)
        {
            btnCancel2.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
            transBuy.gameObject.SetActive(false);
            transNormal.gameObject.SetActive(false);
            transMarry.gameObject.SetActive(true);

            // Find returns null when no item matches.
            ItemInfo info = GameData.listItemInfo.Find(i => i.itemId == 7);

			CommonController.InstantiateItemIcon(info, 1).transform.SetParent(transMiddleIcon, false);
            // Shows the count before and after using one, for example 3 > 2.
            textRingNum.text = string.Format("{0} > {1}", GameData.userInfo.ring, GameData.userInfo.ring - 1);

            textMarryDescription.text = Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.确认使用个誓约之证缔结_65);
        }
        else
        {
            btnCancel.AddOnClickBack(OnClickCancel, AudioUI.UI_cancel);
        }
    }

    /// <summary>
    /// 确定操作。
    /// </summary>
    public void OnClickOk()
    {
        CommonAudioController.PlayUI(UI_OK);
        if (handler != null)
            handler();
        if (package != null)
        {
            // Nothing is bought here, because BuyItemsHandle is only passed as the second box's
            // callback.
            CommonController.ConfirmBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.是否确认购买_66), BuyItemsHandle);
        }
        // The dialog is destroyed right away, even while the second confirm box is still open.
        Utility.Destroy(gameObject);
    }

    /// <summary>
    /// 取消操作。
    /// </summary>
    public void OnClickCancel()
    {
        CommonAudioController.PlayUI(UI_cancel);
        if (handlerCancel != null)
            handlerCancel();
        Utility.Destroy(gameObject);
    }

    /// <summary>
    /// 单次购买任意商品处理。
    /// </summary>
    /// <param name="www">Www.</param>
    void RequestBuyGoodHandle(UnityEngine.WWW www)
    {
        // Only a response body of "1" counts as success, and any other response is silently
        // ignored.
        if (www.text == "1")
        {
			handlerBuy();
        }
    }

    /// <summary>
    /// 购买指定小包装物资处理。
    /// </summary>
    /// <param name="www">Www.</param>
    void RequestBuyMoreTimesHandle(UnityEngine.WWW www)
    {
        // Each success lowers the remaining count and requests again while it is above zero.
        // Starting from 3, three requests are sent and then handlerBuy runs.
        if (www.text == "1")
        {
            package.listItemPackage[0].oneClickBuyItemAmount--;
            if (package.listItemPackage[0].oneClickBuyItemAmount > 0)
                package.mallGoodLeft.RequestBuy();
            else
                handlerBuy();
        }
    }

    /// <summary>
    /// 购买BP。
    /// </summary>
    /// <param name="www">Www.</param>
    void ReqeustBuyBPHandle(UnityEngine.WWW www)
    {
        // Works like the item loop but counts down package.group, so group 2 sends two BP requests
        // before handlerBuy.
        if (www.text == "1")
        {
            package.group--;
            if (package.group > 0)
            {
                package.mallGoodBp.RequestBuy();
            }
            else
            {
                handlerBuy();
            }
        }
    }
 
    /// <summary>
    /// 一键购买任意后续操作。
    /// </summary>
    public void BuyItemsHandle()
    {
        switch (package.currentGoodType)
        {
            case GoodType.gemToItem:
    			// Item 7 always buys through the left good with the repeat loop, whichever side is
    			// selected.
    			int itemId = package.listItemPackage [0].info.itemId;
    			if (itemId == 7)
    			{
    				// The gem check compares the whole cost once, before the first request of the
    				// loop.
    				if (MessageGemNotEnough(package.costOneContract))
    					return;

                    package.mallGoodLeft.requestBuyGoodHandle = RequestBuyMoreTimesHandle;
                    package.mallGoodLeft.RequestBuy();
    			}
    			else
    			{
                    // Left sends repeated single purchases through the count-down loop, and right
                    // sends one request for the ten-pack.
                    if (currentIsLeftOrRight)                   
                    {
    					if (MessageGemNotEnough(package.costOneContract))
    						return;

                        package.mallGoodLeft.requestBuyGoodHandle = RequestBuyMoreTimesHandle;
                        package.mallGoodLeft.RequestBuy();
                    }
                    else
                    {
    					if (MessageGemNotEnough(package.costTenContract))
    						return;

                        package.mallGoodRight.requestBuyGoodHandle = RequestBuyGoodHandle;
                        package.mallGoodRight.RequestBuy();
                    }
    			}
                break;
            case GoodType.gemToResource:
				if (MessageGemNotEnough(package.costResourceGem))
					return;

                package.RequestQuicklyBuyResource(handlerBuy);
                break;
            case GoodType.gemToConstruction:
				if (MessageGemNotEnough(package.costConstruction))
					return;

                package.mallGoodConstruction.requestBuyConstructionHandler = delegate
                {
                    handlerBuy();
                    MallGood.InitConstructionGoodsData();
                };

                package.mallGoodConstruction.RequestBuy();
                break;
            case GoodType.gemToBp:
				if (MessageGemNotEnough(package.costBpGemPrice))
					return;

                package.mallGoodBp.requestBuyGoodHandle = ReqeustBuyBPHandle;
                package.mallGoodBp.RequestBuy();
                break;
        }
    }

    /// <summary>
    /// 当点击选中或取消选中左边或右边的时候触发事件。
    /// </summary>
    /// <param name="leftOrRight">If set to <c>true</c> left or right.</param>
    public void OnClickMallItem(bool leftOrRight)
    {
        // The select and unselect objects are toggled as opposite pairs, so exactly one side
        // appears selected.
        currentIsLeftOrRight = leftOrRight;
        transLeftSelect.gameObject.SetActive(leftOrRight);
        transLeftUnSelect.gameObject.SetActive(!leftOrRight);
        transRightSelect.gameObject.SetActive(!leftOrRight);
        transRightUnSelect.gameObject.SetActive(leftOrRight);
        // Shows the warning when the selected offer costs more than the current gems. For example,
        // costTenContract 600 against 500 gems shows it.
        textGemNotEnoughRight.gameObject.SetActive(leftOrRight ? package.costOneContract > GameData.userInfo.gem : package.costTenContract > GameData.userInfo.gem);
    }

    /// <summary>
    /// 当前钻石不够的时候提示您的钻石不足，并返回true。
    /// </summary>
    /// <returns><c>true</c>, if gem not enough was messaged, <c>false</c> otherwise.</returns>
    /// <param name="costGem">Cost gem.</param>
    bool MessageGemNotEnough(int costGem)
    {
        // The comparison is strict, so a cost equal to the balance is allowed.
        if (costGem > GameData.userInfo.gem)
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.您的钻石不足_17));
            return true;
        }
        return false;
    }   

    /// <summary>
    /// No elements are cached here, because the cancel buttons are looked up through uiHolder on
    /// every property access.
    /// </summary>
    protected override void InitUIElements()
    {
    }
}
