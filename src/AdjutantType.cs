/// <summary>
/// AdjutantType
/// </summary>
public enum AdjutantType
{
	/// <summary>
	/// 手枪
	/// </summary>
	handgun = 1,
	/// <summary>
	/// 冲锋枪
	/// </summary>
	submachinegun = 2,
	/// <summary>
	/// 狙击
	/// </summary>
	sniperRifle = 3,
	/// <summary>
	/// 自动步枪
	/// </summary>
	assaultRifle = 4,
	/// <summary>
	/// 机枪
	/// </summary>
	machinegun = 5,
	/// <summary>
	/// 霰弹枪
	/// </summary>
	shotgun = 6,
	/// <summary>
	/// 人形
	/// </summary>
	npc = 7,
	/// <summary>
	/// 榴弹发射器
	/// </summary>
	grenadeLauncher = 8,
	/// <summary>
	/// 所有枪
	/// </summary>
	all = 0
}
