/// <summary>
/// Purchase states of Payment.state, an int: the billing callbacks build the detail with state 1
/// when a purchase starts and 2 when it is paid, and a cancel leaves it at 0.
/// </summary>
public static class IAPHelperState
{
    public const int Cancelled = 0;
    public const int Purchasing = 1;
    public const int Purchased = 2;
}
