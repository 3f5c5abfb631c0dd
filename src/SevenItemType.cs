/// <summary>
/// Seven-day reward row: for logging in, or for paying.
/// </summary>
public enum SevenItemType
{
    sevenLogin,
    sevenPay
}
