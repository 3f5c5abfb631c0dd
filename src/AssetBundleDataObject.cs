/*
 * Unity asset that groups asset bundle records into one base list and two voice lists, each list
 * with its own pair of compressed and original size totals. Alongside these it keeps history
 * records, two URL strings, a tip string list and a few loose flags and fields.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleDataObject : ScriptableObject
{
	public List<AssetBundleData> BaseAssetBundles = new List<AssetBundleData>();

	public List<AssetBundleData> JPVoiceAssetBundles = new List<AssetBundleData>();

	public List<AssetBundleData> CNVoiceAssetBundles = new List<AssetBundleData>();

	public int clientVison;

	public List<HistoryRes> resRecords = new List<HistoryRes>();

	public string resUrl;

	public string appUrl;

	public long compressDataSize;

	public long originalDataSize;

	public long compressJPVoiceDataSize;

	public long originalJPVoiceDataSize;

	public long compressCNVoiceDataSize;

	public long originalCNVoiceDataSize;

	public string daBaoTime;

	public List<string> tips = new List<string>();

	public bool hexie;

	public AssetBundleDataObject()
	{
	}
}
