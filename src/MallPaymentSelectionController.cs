/*
 * Shows a payment-method chooser for one mall good. The chosen method is kept in the static
 * currentPayType, and the good's click handler is then run again.
 */
using UnityEngine;
using UnityEngine.UI;

public class MallPaymentSelectionController : MonoBehaviour
{
    public static PayType currentPayType = PayType.undefined;

    private MallGoodController currentGood;

    public void Open(MallGoodController currentGood)
    {
        this.currentGood = currentGood;

        gameObject.SetActive(true);
    }

    public void OnClickAlipay()
    {
        // Set before currentGood.OnClick runs, so the static already holds the choice during that
        // call. The same order is used for payceo.
        currentPayType = PayType.alipay;
        currentGood.OnClick();
        gameObject.SetActive(false);
    }

    public void OnClickPayceo()
    {
        currentPayType = PayType.payceo;
        currentGood.OnClick();
        gameObject.SetActive(false);
    }

    public void Hide()
    {
        gameObject.SetActive(false);
    }
}
