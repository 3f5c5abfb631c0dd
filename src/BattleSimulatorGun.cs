/*
 * Unity component whose inspector fields describe a simulator gun; the gunuse getter builds an
 * ExGun from them on first access and reuses it afterwards.
 */
using UnityEngine;
using GF.Battle;
public class BattleSimulatorGun : MonoBehaviour {

	public string code;
	public GunInfo info;
	public int additionPow;
	public int additionDodge;
	public int additionHit;
	public int additionRate;
	public int armor;
	public int pierce;
	public int position;
	public int ammo;
	public int mre;
	public int level;
	public int number;
	public int skillLevel1 = 1;
	public int skillLevel2;
	/// <summary>
	/// Shared by all instances, so each gun built here gets its own id, counting up from 1000000.
	/// </summary>
	public static int currentId = 1000000;


	public Gun gun;
	public Gun gunuse
	{
		get { 
			if(gun == null)
				InitSimData();
			return gun;
		}
	}
	public void InitSimData(Gun baseGun = null)
	{
		gun = new ExGun();
			gun.id = currentId++;
		// A GunInfo matching code must exist, since the next line reads its code and name.
		gun.info = GameData.listGunInfo.Find (gi => gi.code == code);
		name = gun.info.code + "|" + gun.info.name + "|"+ position;
		gun.teamId = 10;
		gun.location = 1;
		gun.additionPow = additionPow;
		gun.additionHit = additionHit;
		gun.additionDodge = additionDodge;
		gun.additionRate = additionRate;
		gun.pos = new GridPos(position, GridPos.GridType.grid3x3);
		gun.ammo = ammo;
		gun.mre = mre;
		gun.number = number;
		gun.InitSkills();
		gun.GetSkill(enumSkill.eSkill1).level = skillLevel1;
		gun.GetSkill(enumSkill.eSkill2).level = skillLevel2;
			// UpdateData runs before level is set and before UpdateMemberAmount; life is then
			// filled to maxLife, and armor and piercing are set last.
			gun.UpdateData();
		gun.level = level;
		gun.UpdateMemberAmount();

		gun.life = gun.maxLife;
		gun.armor = armor;
			gun.piercing = pierce;
	}
}
