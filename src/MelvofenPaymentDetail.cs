/// <summary>
/// Extends Payment with price, currency and a mark string. The full constructor also sets the
/// inherited product id, quantity and state; the other sets only mark.
/// </summary>
public class MelvofenPaymentDetail: Payment {
	public float price;
	public string currency;

	public string mark;

	public MelvofenPaymentDetail(string productId, float price, string currency, int num, int state, string mark="") {
		this.productId = productId;
		this.price = price;
		this.currency = currency;
		this.productQuantity = num;
		this.state = state;
		this.mark = mark;
	}

	public MelvofenPaymentDetail(string mark="") {
		this.mark = mark;
	}
}
