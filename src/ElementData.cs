/*
 * Serializable wrapper around one string-to-string dictionary that starts empty.
 */
using System;
using System.Collections.Generic;

[Serializable]
public class ElementData
{
	public Dictionary<string, string> data = new Dictionary<string, string>();

	public ElementData()
	{
	}
}
