/*
 * One text entry with an id, content, font and size. The JSON constructor never sets belong, which
 * stays null. The explicit constructor defaults belong to "OHTER".
 */
using LitJson;
using System;

public class GfLanguage
{
	public string belong;

	public int id;

	public string content;

	public string font;

	public int size;

	public GfLanguage()
	{
	}

	public GfLanguage(int _lineID, string _belong = "OHTER", string _content = "", string _font = "JDJYX", int _size = 40)
	{
		this.belong = _belong;
		this.id = _lineID;
		this.content = _content;
		this.font = _font;
		this.size = _size;
	}

	public GfLanguage(LitJson.JsonData jsonData)
	{
		this.id = jsonData["id"].Int;
		this.content = jsonData["content"].String;
		this.font = jsonData["font"].String;
		this.size = jsonData["size"].Int;
	}
}
