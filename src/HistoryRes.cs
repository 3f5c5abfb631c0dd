/*
 * Serializable history entry holding an integer vison, a log string and a list of name strings,
 * abNames.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class HistoryRes
{
	public int vison;

	public string log;

	public List<string> abNames = new List<string>();

	public HistoryRes()
	{
	}
}
