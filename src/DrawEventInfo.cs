/*
 * Holds one draw event parsed from JSON: ids, start and end times, resource names and the
 * on-screen position of the item count. The amount_coordinate value is a comma-separated pair,
 * e.g. "12,-30" becomes (12, -30).
 */
using System;
using LitJson;
using UnityEngine;

public class DrawEventInfo :tBaseData
{
    public int id;
    public int itemId;
    public int startTime;
    public int endTime;
    public string titleRes;
    public string itemRes;
    public string bgRes;
    public Vector2 amountCoordinate = new Vector2();

    public DrawEventInfo(JsonData jsonData)
    {
        id = jsonData["id"].Int;
        itemId = jsonData["item_id"].Int;
        startTime = jsonData["start_time"].Int;
        endTime = jsonData["end_time"].Int;
        titleRes = jsonData["title_res"].String;
        string[] str = jsonData["amount_coordinate"].String.Split(',');
        amountCoordinate = new Vector2((float)Convert.ToDouble(str[0]), (float)Convert.ToDouble(str[1]));
        bgRes = jsonData["bg_res"].String;
    }

    public long GetID()
    {
        return id;
    }
}
