/*
 * Base for typed server requests. Each subclass writes an optional JSON body through writer into
 * sb and calls ConnectionController with Handler. Handler stores the raw text, runs the subclass's
 * HandleData, then passes the request object itself to callback. The generic parameter lets
 * callback receive the concrete type. The subclasses here recover resources, check mail, and claim
 * draw-share and share rewards, updating GameData as they parse.
 */
using UnityEngine;
using System.Text;
using LitJson;
using System;

public abstract class tBaseRquest<T> where T : tBaseRquest<T>
{
	public StringBuilder sb;
	public JsonWriter writer;
	/// <summary>
	/// Must be set before the response arrives, since Handler calls it after every HandleData.
	/// </summary>
	public Action<T> callback;
    public string text;
    public abstract void Request();
    protected virtual void HandleData(WWW www) { }
    public tBaseRquest()
	{
		sb = new StringBuilder();
		writer = new JsonWriter(sb);
	}
    protected void Handler(WWW www)
    {
        text = www.text;
        HandleData(www);
        // The constraint T : tBaseRquest<T> makes this cast yield the concrete subclass.
        callback(this as T);
    }
}

public class RequestRecoverResource : tBaseRquest<RequestRecoverResource>
{
    public override void Request()
    {
        ConnectionController.CreateConnection(
            RequestUrls.RecoverResource,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.恢复资源_50),
            Handler);
    }
    protected override void HandleData(WWW www)
    {
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        // Adds the recovered amounts to stock and stamps lastRecoverTime.
        GameData.userInfo.mp += jsonData["recover_mp"].Int;
        GameData.userInfo.ammo += jsonData["recover_ammo"].Int;
        GameData.userInfo.mre += jsonData["recover_mre"].Int;
        GameData.userInfo.part += jsonData["recover_part"].Int;
		DormController.SettleDormFavor(jsonData);
        Data.lastRecoverTime = GameData.GetCurrentTimeStamp();
    }
}

public class RequestNewMail : tBaseRquest<RequestNewMail>
{
    public bool existsNewMail;
    public override void Request()
    {
        ConnectionController.CreateConnection(
            RequestUrls.CheckNewMail,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.检查邮件_51),
            Handler);
    }
    protected override void HandleData(WWW www)
    {
        // Expired mails are pruned locally before the flag is read.
        Data.RemoveAllExpiredMails();
        JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
        existsNewMail = jsonData["if_new_mail"].Bool;
    }
}
public class ReqeustDrawSharePrize : tBaseRquest<ReqeustDrawSharePrize>
{
    public UnityEngine.Events.UnityAction GetDrawSharePrizeCallBack;
    /// <summary>
    /// Kept apart from the base callback, which Handler still calls.
    /// </summary>
    public ReqeustDrawSharePrize(UnityEngine.Events.UnityAction callBack)
    {
        GetDrawSharePrizeCallBack = callBack;
    }
    public override void Request()
    {
        writer.WriteObjectStart();
        writer.WritePropertyName("id");
        // Body is {"id": current draw event id}; on success that event's item is added.
        writer.Write(Data.GetCurrentDrawEvent().id);
        writer.WriteObjectEnd();
        ConnectionController.CreateConnection(
            RequestUrls.DrawShareReward,
            string.Empty,
            sb,
            Handler);
    }
    protected override void HandleData(WWW www)
    {
        if (ConnectionController.CheckONE(www.text))
        {
            GameData.AddItem(Data.GetCurrentDrawEvent().itemId);
        }
    }
}
public class RequestShareReward : tBaseRquest<RequestShareReward>
{
    public override void Request()
    {
        ConnectionController.CreateConnection(
            RequestUrls.ShareReward,
            Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取分享奖励_52),
            Handler);
    }
    protected override void HandleData(WWW www)
    {
        JsonData jd = ConnectionController.DecodeAndMapJson(www.text);
        // The prize is looked up by prize_id, shown, then granted with the "Share" tag before the
        // resource bar refreshes.
        Package package = GameData.listPrize.GetDataById(jd["prize_id"].Int);
		CommonController.MessageBox(package.ToString(), null, Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.分享成功_104));
        package.GetPackage("Share");
        CommonTopController.TriggerRefershResourceEvent();
    }
}
