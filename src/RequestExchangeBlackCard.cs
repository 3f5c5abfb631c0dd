/*
 * Exchanges one black card prize. Request sends the prize id and resets exchangeSucc. HandleData
 * stores the returned dorm_with_user_id, shows a success message, deducts the prize cost from the
 * user's balance, removes the prize from the shared list and sets exchangeSucc.
 */
using LitJson;
using System.Collections.Generic;
using UnityEngine;

public class RequestExchangeBlackCard : tBaseRquest<RequestExchangeBlackCard>
{
	private GashaPrize _exchangePrize;

	public bool exchangeSucc;

	public int exchangeId;

	public RequestExchangeBlackCard(GashaPrize prize)
	{
		this._exchangePrize = prize;
	}

	public override void Request()
	{
		// Reset on each send, so a caller sees true only after this reply has been handled.
		this.exchangeSucc = false;
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("id");
		this.writer.Write(this._exchangePrize.id);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.ExchangeBlackCard, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.黑卡兑换), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		JsonData jsonData = ConnectionController.DecodeAndMapJson(www.text);
		this.exchangeId = jsonData["dorm_with_user_id"].Int;
		CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_GASHAPON.兑换成功));
		GameData.userInfo.blackCardExchange -= this._exchangePrize.blackCardExchangeCost;
		GameData.listBlackCardPrizeInfo.Remove(this._exchangePrize);
		this.exchangeSucc = true;
	}
}
