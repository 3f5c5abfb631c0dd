/*
 * Fetches achievement progress and rebuilds GameData.dictionaryAchievementProgress from scratch on
 * each reply. Every key except id and user_id becomes an integer entry.
 */
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestUpdateAchievement : tBaseRquest<RequestUpdateAchievement>
{
	public RequestUpdateAchievement()
	{
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("uid");
		this.writer.Write(ConnectionController.uid);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.UpdateAchievement, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.获取成就信息), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		GameData.dictionaryAchievementProgress = new Dictionary<string, int>();
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		foreach (string key in jsonData.Keys)
		{
			if (key.Equals("id") || key.Equals("user_id"))
			{
				continue;
			}
			// This key holds a comma-separated list, and only its count is stored, under
			// accomplish_achievement_count; for example, "3,7,," counts 2 because empty entries
			// are dropped.
			if (key.Equals("accomplish_achievement_ids"))
			{
				GameData.dictionaryAchievementProgress.Add("accomplish_achievement_count", jsonData[key].String.Split(new char[] { ',' }, StringSplitOptions.RemoveEmptyEntries).Length);
			}
			else
			{
				// Every other key is read as an integer value.
				GameData.dictionaryAchievementProgress.Add(key, jsonData[key].Int);
			}
		}
	}
}
