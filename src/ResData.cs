/*
 * Serializable record linking a resource path key to its names, asset bundle, dependency path
 * keys, hash, guid and packing flag.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ResData
{
	public string pathKey;

	public string resName;

	public string abName;

	public string prefabName;

	public List<string> dependPathKeys = new List<string>();

	public int hashCode;

	public int guid;

	public bool packing;

	public ResData()
	{
	}
}
