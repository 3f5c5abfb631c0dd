/*
 * Sends the chosen adjutant's gun id, skin id and damage flag to the server. When the reply passes
 * CheckONE, it shows a success message, stores the adjutant on the user record and refreshes the
 * home screen. The AdjutantInfo passed to the constructor is kept until that success and then
 * released.
 */
using UnityEngine;

public class RequestChangeAdjutant : tBaseRquest<RequestChangeAdjutant>
{
	private AdjutantInfo mAdjutantInfo;

	public RequestChangeAdjutant(AdjutantInfo info)
	{
		this.mAdjutantInfo = info;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("gun_id");
		this.writer.Write(this.mAdjutantInfo.GetID());
		this.writer.WritePropertyName("skin_id");
		this.writer.Write(this.mAdjutantInfo.skinid);
		this.writer.WritePropertyName("is_sexy");
		// isDamage is sent as an integer: true becomes 1 and false becomes 0.
		this.writer.Write((!this.mAdjutantInfo.isDamage ? 0 : 1));
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.ChangeAdjutant, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.更换副官), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		if (!ConnectionController.CheckONE(www.text))
		{
			return;
		}
		CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_OTHER.更换副官成功));
		GameData.userRecord.adjutant = this.mAdjutantInfo;
		this.mAdjutantInfo = null;
		_tBaseUIInstance<HomeController>.Instance.UpdateAdjutant();
	}
}
