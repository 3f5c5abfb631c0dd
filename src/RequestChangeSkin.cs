/// <summary>
/// Posts a gun_with_user_id and skin_id pair to the change-cloth endpoint. The class defines no
/// reply handling of its own, so whatever tBaseRquest does with the reply applies.
/// </summary>
public class RequestChangeSkin : tBaseRquest<RequestChangeSkin>
{
	private long gunId;

	private int skinId;

	public RequestChangeSkin(long gunId, int skinId)
	{
		this.gunId = gunId;
		this.skinId = skinId;
	}

	public override void Request()
	{
		this.writer.WriteObjectStart();
		this.writer.WritePropertyName("gun_with_user_id");
		this.writer.Write(this.gunId);
		this.writer.WritePropertyName("skin_id");
		this.writer.Write(this.skinId);
		this.writer.WriteObjectEnd();
		ConnectionController.CreateConnection(RequestUrls.ChangeCloth, Data.GetLang(LanguageConfig.ELANS_TYPE_CONNECTION.换装中), this.sb, new ConnectionController.WWWResultHandler(this.Handler), null, false);
	}
}
