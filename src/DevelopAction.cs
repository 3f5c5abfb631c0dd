public class DevelopAction
{
	public DevelopType type;

	public int id;

	public int slotId;

	public int startTime;

	public int gunId;

	public int equipInfoId;

	private GunInfo _gunInfo;

	private EquipInfo _equipInfo;

	/// <summary>
	/// Resolved on first read and cached, so a later change to gunId is not seen. A null result is
	/// looked up again on every read.
	/// </summary>
	public GunInfo gunInfo
	{
		get
		{
			if (this._gunInfo == null)
			{
				this._gunInfo = GameData.listGunInfo.GetDataById(this.gunId);
			}
			return this._gunInfo;
		}
	}

	public EquipInfo equipInfo
	{
		get
		{
			if (this._equipInfo == null)
			{
				this._equipInfo = GameData.listEquipInfo.Find((EquipInfo ei) => ei.id == this.equipInfoId);
			}
			return this._equipInfo;
		}
	}
}
