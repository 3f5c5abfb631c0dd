/// <summary>
/// Holds one item from a price query: SKU, numeric amount, currency code and display price string,
/// all set by the constructor.
/// </summary>
public class MelvofenItemDetail {
	public string sku = "";
	public double amount = 0.0;
	public string currency = "";
	public string displayPrice;

	public MelvofenItemDetail(string sku, double amount, string currency, string displayPrice) {
		this.sku = sku;
		this.amount = amount;
		this.currency = currency;
		this.displayPrice = displayPrice;
	}
}
