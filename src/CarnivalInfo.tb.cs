/*
 * Builds one carnival from a JSON row. The gift pairs go into dictRewardPrize, and label ids are
 * resolved through GameData.listCarnivallabel, so that table must be loaded before any carnival.
 */
using System.Collections.Generic;
using LitJson;

public class CarnivalInfo : tBaseData
{
    public int id;
    public string name;
    public int ptItemId;
    public Dictionary<int, int> dictRewardPrize = new Dictionary<int, int>();
    public int startTime;
    public int endTime;
    public string banner;
    public tBaseDatas<CarnivalLabelInfo> listCarnivalLabel = new tBaseDatas<CarnivalLabelInfo>();

    public CarnivalInfo(JsonData jsonData)
    {
        id = jsonData["id"].Int;
        ptItemId = jsonData["pt_item_id"].Int;
        name = jsonData["name"].String;
        banner = jsonData["banner"].String;

        // A pt_gift of "1:10,2:5" yields 1→10 and 2→5. A repeated key makes Add throw, and an
        // empty string fails in Convert.ToInt32.
        string[] _tempPackage = jsonData["pt_gift"].String.Split(',');
        for (int j = 0; j < _tempPackage.Length; j++)
        {
            string[] _package = _tempPackage[j].Split(':');
            dictRewardPrize.Add(System.Convert.ToInt32(_package[0]), System.Convert.ToInt32(_package[1]));
        }

        startTime = jsonData["start_time"].Int;
        endTime = jsonData["end_time"].Int;

        string[] _tempLabels = jsonData["label_ids"].String.Split(',');
        for (int j = 0; j < _tempLabels.Length; j++)
        {
            listCarnivalLabel.Add(GameData.listCarnivallabel.GetDataById(System.Convert.ToInt32(_tempLabels[j])));
        }
    }

    public long GetID() 
    {
        return id;
    }
}
