/*
 * Describes one carnival task whose progress is read live from GameData.jsonCarnivalTaskStatisitcs
 * under its type, so tasks of the same type share one count. IsAccomplished compares that count
 * with the target from the JSON "count" field.
 */
using LitJson;

public class CarnivalTaskInfo : tBaseData
{
    public long id;
    public string gotoPage;
    public int condition;
    private int prizeId;
    public string type;
    public string title;
    public string content;

    public Package rewardPackage
    {
        get { return GameData.listPrize.GetDataById(prizeId); }
    }

    public int count
    {
        get
        {
            // A type with no statistics counts as 0, so a target of 0 is already met.
            if (!GameData.jsonCarnivalTaskStatisitcs.Contains(type))
                return 0;
            return GameData.jsonCarnivalTaskStatisitcs[type].Int;
        }
    }

    public CarnivalTaskInfo(JsonData jsonData)
    {
        id = jsonData["id"].Int;
        type = jsonData["type"].String;
        condition = jsonData["count"].Int;
        title = jsonData["title"].String;
        content = jsonData["content"].String;
        prizeId = jsonData["prize_id"].Int;
    }

    public long GetID()
    {
        return id;
    }

    public bool IsAccomplished
    {
        get { return count >= condition; }
    }
}
