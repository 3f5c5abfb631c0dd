/*
 * Unity asset that stores a list of history records together with one integer counter, nextVison.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class AssetBundleHistoryDataObject : ScriptableObject
{
	public List<HistoryRes> resRecords = new List<HistoryRes>();

	public int nextVison;

	public AssetBundleHistoryDataObject()
	{
	}
}
