/*
 * Shows the player's battle points, three coin balances and the countdown until the next point
 * recovery, polling once per second. When the 7200-second recovery interval has passed it stops
 * polling and requests recovery from the server, and on reply it adds the recovered points and
 * restarts polling while still below the cap.
 */
using UnityEngine;
using UnityEngine.UI;
using LitJson;

public class MissionSelectionSimCombatInfoController : MonoBehaviour
{
    public Text textRestBP;
    public Text textRestRecoverTime;
    public Text textCoin1;
    public Text textCoin2;
    public Text textCoin3;

    /// <summary>
    /// Static handle set in Awake and cleared in OnDestroy.
    /// </summary>
    public static MissionSelectionSimCombatInfoController instance;

    void Awake()
    {
        instance = this;
        InvokeRepeating("UpdateRecoverTime", 0, 1);
        UpdateInfo();
    }

    void OnDestroy()
    {
        instance = null;
    }

    public void UpdateInfo()
    {
        textRestBP.text = string.Format("{0}/{1}", GameData.userInfo.bp, UserInfo.BP_MAX);

        textCoin1.text = GameData.userInfo.coin1.ToString();
        textCoin2.text = GameData.userInfo.coin2.ToString();
        textCoin3.text = GameData.userInfo.coin3.ToString();
    }

    void UpdateRecoverTime()
    {
        if (GameData.userInfo.bp >= UserInfo.BP_MAX)
        {
            textRestRecoverTime.text = "--:--:--";
            CommonController.CancelInvoke(this);
        }
        else if (GameData.userInfo.lastBpRecoverTime + 7200 < GameData.GetCurrentTimeStamp())
        {
            CommonController.CancelInvoke(this);
            RequestRecoverBP();
        }
        else
        {
            // Remaining seconds: last recovery at 1000 and current time 5000 give 1000 + 7200 -
            // 5000 = 3200.
            textRestRecoverTime.text = GameData.FormatLongToTimeStr(GameData.userInfo.lastBpRecoverTime + 7200 - GameData.GetCurrentTimeStamp());
        }
    }

    void RequestRecoverBP()
    {
        ConnectionController.CreateConnection(RequestUrls.RecoverBp, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在获取点数_43), RequestRecoverBPHandle);
        CancelInvoke("UpdateRecoverTime");
    }

    void RequestRecoverBPHandle(WWW www)
    {
        JsonData jd = ConnectionController.DecodeAndMapJson(www.text);

        GameData.userInfo.bp += (int)jd["recover_bp"];
        // At the cap the timestamp and timer are left alone; the UpdateRecoverTime call below then
        // shows the placeholder.
        if (GameData.userInfo.bp < UserInfo.BP_MAX)
        {
            GameData.userInfo.lastBpRecoverTime = (int)jd["last_bp_recover_time"];
            InvokeRepeating("UpdateRecoverTime", 0, 1);
        }

        UpdateInfo();
        UpdateRecoverTime();
    }
}
