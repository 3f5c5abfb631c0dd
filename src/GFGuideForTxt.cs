/*
 * Groups a prefab name with two parallel string arrays of text names and contents. The constructor
 * stores the arrays as given.
 */
using System.Runtime.CompilerServices;

public class GFGuideForTxt
{
	public string mPrefabName;

	public string[] mPrefabTextName;

	public string[] mPrefabConent;

	public GFGuideForTxt()
	{
	}

	public GFGuideForTxt(string _prefabName, string[] _prefabTextName, string[] _prefabContent)
	{
		this.mPrefabName = _prefabName;
		this.mPrefabTextName = _prefabTextName;
		this.mPrefabConent = _prefabContent;
	}
}
