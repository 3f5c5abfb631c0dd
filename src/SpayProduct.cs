/// <summary>
/// A product as the third-party payment service lists it: its identifier there and its price.
/// </summary>
public class SpayProduct
{
    public string identifier;
    public double price;
}
