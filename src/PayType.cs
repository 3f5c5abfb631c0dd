/// <summary>
/// Payment channel the player picked.
/// </summary>
public enum PayType
{
    undefined,
    alipay,
    payceo
}
