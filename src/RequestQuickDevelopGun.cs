/*
 * Finishes a production slot at once. Request sends the slot id. After CheckONE passes, HandleData
 * charges quick production contracts, sets the matching DevelopAction's startTime to 0 and records
 * the contract use in the statistics.
 */
using UnityEngine;

public class RequestQuickDevelopGun : tBaseRquest<RequestQuickDevelopGun>
{
	private int slotId;

	private DevelopType type;

	public RequestQuickDevelopGun(int slotId, DevelopType type)
	{
		this.slotId = slotId;
		this.type = type;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("build_slot");
		this.writer.Write(this.slotId);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.QuickDevelopGun, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.请求快速制造), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		if (ConnectionController.CheckONE(www.text))
		{
			// Gun costs one contract and SpecialGun costs the configured
			// special_develop_quickInput value; any other type keeps the default of 1.
			int num = 1;
			switch (this.type)
			{
				case DevelopType.Gun:
				{
					num = 1;
					break;
				}
				case DevelopType.SpecialGun:
				{
					num = Data.GetInt("special_develop_quickInput");
					break;
				}
			}
			UserInfoData userInfoDatum = GameData.userInfo;
			userInfoDatum.quickDevelop = userInfoDatum.quickDevelop - num;
			// The action is matched on both slot id and type, the same pair that RequestDevelopGun
			// stores.
			GameData.listDevelopAction.Find((DevelopAction da) => da.slotId == this.slotId && da.type == this.type).startTime = 0;
			StatisticsController.Instance.UseContract(GoodItem.快速制造契约, num);
		}
	}
}
