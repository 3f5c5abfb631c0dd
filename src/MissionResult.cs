/*
 * Plain holder for end-of-mission figures. It has no logic, and its fields are filled elsewhere.
 */
using GF.Battle;
using LitJson;

public class MissionResult
{
	public int turn;

	public int enemyDieNumber;

	public int gunDieNumber;

	public int type5_Score;

	public Gun newGun;

	public Equip newEquip;

	public int getCoin;

	public Rank rank;

	public int userExp;

	public int gunExp;

	public int gunInMissionNum;

	public JsonData jsonGunsInMission;
}
