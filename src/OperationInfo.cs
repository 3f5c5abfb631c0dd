/*
 * Data record for one operation: resource costs, gun-type counts and an item pool string. ToString
 * shows the id as a group and index pair.
 */
using LitJson;
using UnityEngine;

public class OperationInfo
{
	public int id;

	public string name;

	public int duration;

	public int mp;

	public int ammo;

	public int mre;

	public int part;

	public int minLeaderLevel;

	public int minGun;

	public int handgun;

	public int submachinegun;

	public int sniperRifle;

	public int assaultRifle;

	public int machinegun;

	public int shotgun;

	public int grenadeLauncher;

	public string stringItemPool;

	internal string description;

	public override string ToString()
	{
		// Ids are taken in groups of four, starting from zero. For id 6: num=5, 5/4=1, 5%4+1=2,
		// giving "1 - 2". Id 1 gives "0 - 1".
		int num = this.id - 1;
		int num2 = num / 4;
		int num3 = num % 4 + 1;
		return string.Format("{0} - {1}", num2.ToString(), num3.ToString());
	}
}
