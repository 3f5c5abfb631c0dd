/*
 * Reports a click on Kalina to the server and then updates the cached favor info locally, without
 * reading the reply body.
 */
using UnityEngine;

public class RequestClickKalina : tBaseRquest<RequestClickKalina>
{
	public RequestClickKalina()
	{
	}

	public override void Request()
	{
		ConnectionController.CreateConnection(RequestUrls.DormKalinaFavor, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.好感度上升中), new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}

	protected override void HandleData(WWW www)
	{
		KalinaFavorInfo currentFavorValue = GameData.kalinaFavorInfo;
		// Favor grows by oneClickValue per click; for example, 40 plus 5 gives 45, and
		// favorClickedNum rises by one.
		currentFavorValue.currentFavorValue = currentFavorValue.currentFavorValue + GameData.kalinaFavorInfo.oneClickValue;
		KalinaFavorInfo favorClickedNum = GameData.kalinaFavorInfo;
		favorClickedNum.favorClickedNum = favorClickedNum.favorClickedNum + 1;
	}
}
