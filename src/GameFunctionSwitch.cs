/// <summary>
/// Maps each GameFunction value to a feature flag read by Data.GetBool under a fixed key, reporting
/// whether that feature is open. Any value not listed in the switch counts as open and returns
/// true, including undeclared numbers such as 0 cast to the enum. The enum starts at 1, so its
/// members run from 1 to 7.
/// </summary>
public class GameFunctionSwitch
{
	public static bool GetGameFuctionOpen(GameFunctionSwitch.GameFunction function)
	{
		switch (function)
		{
		case GameFunctionSwitch.GameFunction.SpecialDevelop:
			return Data.GetBool("special_develop_switch");
		case GameFunctionSwitch.GameFunction.Marry:
			return Data.GetBool("soulbind_global_switch");
		case GameFunctionSwitch.GameFunction.EquipCalibration:
			return Data.GetBool("equip_rectify_switch");
		case GameFunctionSwitch.GameFunction.EquipStrengthen:
			return Data.GetBool("equip_enhance_switch");
		case GameFunctionSwitch.GameFunction.DefenseTrial:
			return Data.GetBool("trail_switch");
		case GameFunctionSwitch.GameFunction.Share:
			return Data.GetBool("share_global_switch");
		case GameFunctionSwitch.GameFunction.Ranking:
			return Data.GetBool("rank_switch");
		default:
			return true;
		}
	}

	public enum GameFunction
	{
		SpecialDevelop = 1,
		Marry,
		EquipCalibration,
		EquipStrengthen,
		DefenseTrial,
		Share,
		Ranking
	}
}
