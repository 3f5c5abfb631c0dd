/*
 * Parallel tables that pair, by index, each token with its replacement character.
 */
using System.Runtime.CompilerServices;

public class GFLanguageAss
{
	public static string[] mBeReplaceSymbol = new string[]
	{
		"//c",
		"//n",
		"//t",
		"//r"
	};

	public static string[] mToReplaceSymbol = new string[]
	{
		",",
		"\n",
		"\t",
		"\r"
	};
}
