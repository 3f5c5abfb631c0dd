/*
 * Serializable record for one asset bundle: its name, a hash kept both as Hash128 and as a string,
 * original and compressed sizes, and the resources it holds.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleData
{
	public string assetBundleName;

	public Hash128 hash;

	public string hashString = string.Empty;

	public long sizeOriginal;

	public long sizeCompress;

	public List<ResData> assetAllRes = new List<ResData>();

	public AssetBundleData()
	{
	}
}
