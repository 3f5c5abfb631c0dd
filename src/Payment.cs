/// <summary>
/// Base of a billing result: which product, how many, and the IAPHelperState it reports.
/// </summary>
public class Payment
{
    public string productId;
    public int productQuantity;
    public int state;
}
