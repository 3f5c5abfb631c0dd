/*
 * Places a gun production order in a build slot. Request sends the resource costs for the chosen
 * DevelopType together with the slot and an input level. HandleData records a DevelopAction
 * holding the returned gun_id and the local time. It then deducts resources, contracts and, for
 * special production, cores from the local user info.
 */
using LitJson;
using UnityEngine;

public class RequestDevelopGun : tBaseRquest<RequestDevelopGun>
{
	private int slotId;

	private int devLevel;

	private DevelopType type;

	public RequestDevelopGun(int slotId, int devLevel, DevelopType type)
	{
		this.slotId = slotId;
		this.devLevel = devLevel;
		this.type = type;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		// SpecialGun uses the costSpDev values, and every other type, Gun included, uses the
		// costHuman values.
		if (this.type == DevelopType.SpecialGun)
		{
			this.writer.WritePropertyName("mp");
			this.writer.Write(FactoryResourceController.costSpDevMp);
			this.writer.WritePropertyName("ammo");
			this.writer.Write(FactoryResourceController.costSpDevAmmo);
			this.writer.WritePropertyName("mre");
			this.writer.Write(FactoryResourceController.costSpDevMre);
			this.writer.WritePropertyName("part");
			this.writer.Write(FactoryResourceController.costSpDevPart);
		}
		else
		{
			this.writer.WritePropertyName("mp");
			this.writer.Write(FactoryResourceController.costHumanMp);
			this.writer.WritePropertyName("ammo");
			this.writer.Write(FactoryResourceController.costHumanAmmo);
			this.writer.WritePropertyName("mre");
			this.writer.Write(FactoryResourceController.costHumanMre);
			this.writer.WritePropertyName("part");
			this.writer.Write(FactoryResourceController.costHumanPart);
		}
		this.writer.WritePropertyName("build_slot");
		this.writer.Write(this.slotId);
		this.writer.WritePropertyName("input_level");
		// input_level is 0 for Gun and devLevel + 1 for SpecialGun; for example, devLevel 2 sends
		// 3. HandleData uses devLevel itself as the index into the special input table.
		switch (this.type)
		{
			case DevelopType.Gun:
			{
				this.writer.Write(0);
				break;
			}
			case DevelopType.SpecialGun:
			{
				this.writer.Write(this.devLevel + 1);
				break;
			}
		}
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.DevelopGun, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.提交订单), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		DevelopAction developAction = new DevelopAction();
		developAction.gunId = jsonData["gun_id"].Int;
		developAction.slotId = this.slotId;
		// startTime is the local clock at the moment the reply is handled, not a time from the
		// server.
		developAction.startTime = GameData.GetCurrentTimeStamp();
		developAction.type = this.type;
		GameData.listDevelopAction.Add(developAction);
		// These local deductions repeat the costs sent in Request, so both places must use the
		// same values for each type.
		switch (this.type)
		{
			case DevelopType.Gun:
			{
				GameData.userInfo.mp -= FactoryResourceController.costHumanMp;
				GameData.userInfo.ammo -= FactoryResourceController.costHumanAmmo;
				GameData.userInfo.mre -= FactoryResourceController.costHumanMre;
				GameData.userInfo.part -= FactoryResourceController.costHumanPart;
				UserInfoData userInfoDatum = GameData.userInfo;
				// Gun production uses exactly one contract.
				userInfoDatum.contract = userInfoDatum.contract - 1;
				StatisticsController.Instance.UseContract(GoodItem.人形制造契约, 1);
				break;
			}
			case DevelopType.SpecialGun:
			{
				GameData.userInfo.mp -= FactoryResourceController.costSpDevMp;
				GameData.userInfo.ammo -= FactoryResourceController.costSpDevAmmo;
				GameData.userInfo.mre -= FactoryResourceController.costSpDevMre;
				GameData.userInfo.part -= FactoryResourceController.costSpDevPart;
				// Special production reads gunContract and core from the row at devLevel; for
				// example, a row of 20 and 3 takes 20 contracts and 3 cores from the user.
				int item = Data.GetSpecialDevInputValue()[this.devLevel].gunContract;
				int core = Data.GetSpecialDevInputValue()[this.devLevel].core;
				UserInfoData userInfoDatum1 = GameData.userInfo;
				userInfoDatum1.contract = userInfoDatum1.contract - item;
				GameData.userInfo.core -= Data.GetSpecialDevInputValue()[this.devLevel].core;
				StatisticsController.Instance.UseContract(GoodItem.人形制造契约, item);
				break;
			}
		}
	}
}
