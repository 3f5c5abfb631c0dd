/*
 * Shows a battle message as a list row, prefixed with how long ago it happened, taken from the gap
 * between the current timestamp and the message time.
 */
using UnityEngine;
using UnityEngine.UI;

public class BattleMessage
{
    public int time;
    public string text;
}

public class DeploymentMessageItem : CommonListLabel
{
    private BattleMessage message;

    public override void InitData<T>(T data)
    {
        message = (data as BattleMessage);
        int disTime = GameData.GetCurrentTimeStamp() - message.time;
        int iDay = Mathf.Clamp(disTime / 24 / 3600, 0, 99);
        // Hours within the current day, e.g. 90000 seconds gives 90000 % 86400 = 3600, so 1.
        int iHour = Mathf.Clamp(disTime % 86400 / 3600, 0, 23);
        int iMin = Mathf.Clamp(disTime % 86400 % 3600 / 60, 0, 59);

        // Hours take precedence over minutes, and a gap under one minute falls through to the last
        // branch.
        if (iHour > 0)
        {
            transform.GetComponent<Text>().text = iHour + Data.GetLang(30034) + "  " + message.text;
        }
        else if (iMin > 0)
        {
            transform.GetComponent<Text>().text = iMin + Data.GetLang(30035) + "  " + message.text;
        }
        else
        {
            transform.GetComponent<Text>().text = Data.GetLang(30036) + "  " + message.text;
        }
    }
}
