/// <summary>
/// Static tables of display text, filled from Data.GetLang ids when the class is first initialized.
/// Each jagged array holds a single inner row, so its entries are reached as [0][i].
/// effectGridTypeName and arrEquipTypeName keep an empty entry at index 0, so their real entries
/// begin at 1. gunTypeName, number and arrGunTypeName start at 0. selectMainEquipmentFirst is a
/// writable array whose first entry is a fixed literal and whose remaining entries are empty.
/// </summary>
public class TextData
{
	public static readonly string[][] effectGridTypeName = new string[][]
	{
		new string[]
		{
			string.Empty,
			Data.GetLang(1072),
			Data.GetLang(1073),
			Data.GetLang(1074),
			Data.GetLang(1075),
			Data.GetLang(1076),
			Data.GetLang(1077),
			Data.GetLang(1078),
			Data.GetLang(1037)
		}
	};

	public static readonly string[][] gunTypeName = new string[][]
	{
		new string[]
		{
			Data.GetLang(1079),
			Data.GetLang(1080),
			Data.GetLang(1081),
			Data.GetLang(1082),
			Data.GetLang(1083),
			Data.GetLang(1084),
			Data.GetLang(1085),
			Data.GetLang(1086)
		}
	};

	public static readonly string[][] number = new string[][]
	{
		new string[]
		{
			Data.GetLang(1087),
			Data.GetLang(1088),
			Data.GetLang(1089),
			Data.GetLang(1090),
			Data.GetLang(1091),
			Data.GetLang(1092),
			Data.GetLang(1093),
			Data.GetLang(1094),
			Data.GetLang(1095),
			Data.GetLang(1096)
		}
	};

	public static string[] selectMainEquipmentFirst = new string[]
	{
		"请先选择想要强化的装备！",
		string.Empty,
		string.Empty,
		string.Empty,
		string.Empty
	};

	public static readonly string[] arrEquipTypeName = new string[]
	{
		string.Empty,
		Data.GetLang(1097),
		Data.GetLang(1098),
		Data.GetLang(1099),
		Data.GetLang(1100),
		Data.GetLang(1101),
		Data.GetLang(1102),
		Data.GetLang(1103),
		Data.GetLang(1104),
		Data.GetLang(1105),
		Data.GetLang(1106),
		Data.GetLang(1107),
		Data.GetLang(1108),
		Data.GetLang(1109),
		Data.GetLang(1110)
	};

	public static readonly string[] arrGunTypeName = new string[]
	{
		Data.GetLang(1111),
		Data.GetLang(1112),
		Data.GetLang(1113),
		Data.GetLang(1114),
		Data.GetLang(1115),
		Data.GetLang(1116),
		Data.GetLang(1085)
	};
}
