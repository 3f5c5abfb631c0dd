/// <summary>
/// 购买类型
/// </summary>
public enum GoodType 
{
	/// <summary>
	/// 商品
	/// </summary>
	gemToItem = 1,
	/// <summary>
	/// 资源
	/// </summary>
	gemToResource = 2,
	/// <summary>
	/// 部队声望
	/// </summary>
	gemToBp = 3,
	/// <summary>
	/// 付款
	/// </summary>
	payToGem = 4,
	/// <summary>
	/// 月卡
	/// </summary>
	payToMonthly = 5,
    /// <summary>
    /// 礼包
    /// </summary>
    gemToGiftbag = 8,
	/// <summary>
	/// 金鱼缸
	/// </summary>
	gemToConstruction = 11,
    /// <summary>
    /// 礼包里的商品
    /// </summary>
    gemToSeven = 101,
}
