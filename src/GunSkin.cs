/*
 * Holds only the GunSkinInfo reference given to the constructor.
 */
using UnityEngine;

//此类为玩家拥有的枪皮信息
public class GunSkin
{
    public GunSkinInfo info;    

	public GunSkin(GunSkinInfo gunSkinInfo)
	{
        info = gunSkinInfo;
	}
}
