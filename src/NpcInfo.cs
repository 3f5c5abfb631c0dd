/*
 * Reads an NPC's id, name, code and title from one JSON row. GetID returns id as a long.
 */
using System;
using System.Runtime.CompilerServices;

public class NpcInfo : tBaseData
{
	public int id;

	public string name;

	public string code;

	public string title;

	public NpcInfo(LitJson.JsonData jsonData)
	{
		this.id = jsonData["id"].Int;
		this.name = jsonData["name"].String;
		this.code = jsonData["code"].String;
		this.title = jsonData["title"].String;
	}

	public long GetID()
	{
		return (long)this.id;
	}
}
