/*
 * Holds a carnival tab whose tasks are resolved from GameData.listCarnivalTask by comma-separated
 * ids, so tasks must load first. isLock stays true while startTime is later than the current
 * timestamp.
 */
using LitJson;

public class CarnivalLabelInfo : tBaseData
{
    public long id;
    /// 开始时间
    public int startTime;
    public string text;
    public tBaseDatas<CarnivalTaskInfo> listCarnivalTasks = new tBaseDatas<CarnivalTaskInfo>();

    public bool isLock 
    {
        // A start time equal to now counts as unlocked.
        get { return startTime > GameData.GetCurrentTimeStamp(); }
    }

    public CarnivalLabelInfo(JsonData jsonData)
    {
        id = jsonData["id"].Int;
        startTime = jsonData["start_time"].Int;
        text = jsonData["label_text"].String;

        string[] _tempTask = jsonData["carnival_tasks"].String.Split(',');
        for (int j = 0; j < _tempTask.Length; j++)
        {
            listCarnivalTasks.Add(GameData.listCarnivalTask.GetDataById(System.Convert.ToInt32(_tempTask[j])));
        }
    }

    public long GetID() 
    {
        return id;
    }
}
