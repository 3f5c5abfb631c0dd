/*
 * Requests mails starting from Data.GetMaxMailId(), with ignore_time set to 1. It then appends
 * each returned entry to GameData.listMail and re-sorts the whole list.
 */
using LitJson;
using System;
using UnityEngine;

public class RequestMailList : tBaseRquest<RequestMailList>
{
	private Action<RequestMailList> requestMailListCallback;

	public RequestMailList()
	{
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("start_id");
		this.writer.Write(Data.GetMaxMailId());
		this.writer.WritePropertyName("ignore_time");
		this.writer.Write(1);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.GetMailList, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取邮件列表), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		// An empty reply leaves both the list and its order unchanged.
		if (jsonData.Count != 0)
		{
			for (int i = 0; i < jsonData.Count; i++)
			{
				GameData.listMail.Add(new Mail(jsonData[i]));
			}
			// Sorts by startTime in descending order; for example, times 100, 300 and 200 end up
			// as 300, 200 and 100.
			GameData.listMail.Sort((Mail left, Mail right) => (left.startTime > right.startTime ? -1 : 1));
		}
	}
}
