/*
 * Requests an emergency repair for a gun at a map spot by sending the gun's id and the spot id. A
 * non-empty reply can update the endless score of the current mission.
 */
using GF.Battle;
using LitJson;
using System;
using System.Collections.Generic;
using UnityEngine;

public class RequestMissionFix : tBaseRquest<RequestMissionFix>
{
	public int spotId;

	private DrawEventInfo info;

	public List<Package> listPackage = new List<Package>();

	public GF.Battle.Gun gun;

	public RequestMissionFix(GF.Battle.Gun gun, int spotId)
	{
		this.gun = gun;
		this.spotId = spotId;
	}

	public override void Request()
	{
		this.info = Data.GetCurrentDrawEvent();
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("gun_with_user_id");
		this.writer.Write(this.gun.id);
		this.writer.WritePropertyName("spot_id");
		this.writer.Write(this.spotId);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.MissionFix, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.正在请求紧急修复), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		// An empty reply goes to the base class handling. Otherwise type5_score is copied to
		// endlessScore, but only when the key exists and a mission action is active.
		if (jsonData.Count == 0)
		{
			base.HandleData(www);
		}
		else if (jsonData.Contains("type5_score") && GameData.missionAction != null)
		{
			GameData.missionAction.endlessScore = jsonData["type5_score"].Int;
		}
	}
}
