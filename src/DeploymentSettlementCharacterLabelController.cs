/*
 * Fills one character label in the deployment settlement list from a battle gun, or shows the
 * empty state when the gun is null. For a gun it sets the name, level, life bar, type icon tinted
 * by rank, rank strip, number, status and team badges, then rebuilds the small portrait.
 */
using System;
using GF;
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class DeploymentSettlementCharacterLabelController : CommonCharacterListLabelControler
{
	public void UpdateInfo(GF.Battle.Gun gun)
	{
		if (gun == null)
		{
			goNormal.SetActive(false);
			goEmpty.SetActive(true);
			return;
		}
		goNormal.SetActive(true);
		textName.text = gun.info.name;
		textLevel.text = gun.level.ToString();
		// The float casts avoid integer division; life 30 of maxLife 200 gives 0.15, which is
		// below 0.2, so the bar turns red.
		imageLIFE.fillAmount = (float)gun.life / (float)gun.maxLife;
		if (imageLIFE.fillAmount > 0.2f)
		{
			imageLIFE.color = ColorData.green;
		}
		else
		{
			imageLIFE.color = Color.red;
		}
		imageDamaged.gameObject.SetActive(gun.isDamaged);
		// Type values start at 1, so the sprite index is type minus 1.
		imageType.sprite = arrSpriteType[(int)(gun.info.type - 1)];
		// Each rank adds 27 units of width; rank 5 gives 135.
		transformRank.sizeDelta = new Vector2(27 * gun.info.rank, 28f);
		// Ranks 2 and 3 hide the frame again, and ranks 4 to 6 use frame sprites 0 to 2.
		imageHighRankFrame.gameObject.SetActive(true);
		Color color = default(Color);
		switch (gun.info.rank)
		{
		case 2:
			imageHighRankFrame.gameObject.SetActive(false);
			color = Color.white;
			break;
		case 3:
			imageHighRankFrame.gameObject.SetActive(false);
			color = new Color32(111, 221, 203, byte.MaxValue);
			break;
		case 4:
			imageHighRankFrame.sprite = arrSpriteHighRankFrame[0];
			color = new Color32(210, 224, 92, byte.MaxValue);
			break;
		case 5:
			imageHighRankFrame.sprite = arrSpriteHighRankFrame[1];
			color = new Color32(byte.MaxValue, 180, 0, byte.MaxValue);
			break;
		case 6:
			imageHighRankFrame.sprite = arrSpriteHighRankFrame[2];
			color = new Color32(byte.MaxValue, 79, 0, byte.MaxValue);
			break;
		}
		imageType.color = color;
		// Number 1 shows no badge, and numbers 2 to 5 use sprites 0 to 3.
		imageNumber.gameObject.SetActive(true);
		switch (gun.number)
		{
		case 1:
			imageNumber.gameObject.SetActive(false);
			break;
		case 2:
			imageNumber.sprite = arrSpriteNumber[0];
			break;
		case 3:
			imageNumber.sprite = arrSpriteNumber[1];
			break;
		case 4:
			imageNumber.sprite = arrSpriteNumber[2];
			break;
		case 5:
			imageNumber.sprite = arrSpriteNumber[3];
			break;
		}
		if (gun.status != GunStatus.normal)
		{
			imageStatus.gameObject.SetActive(true);
			// The status value indexes the sprite array directly.
			imageStatus.sprite = arrSpriteStatus[(int)gun.status];
		}
		else
		{
			imageStatus.gameObject.SetActive(false);
		}
		// A teamId of 0 means no team, and team 1 uses sprite 0.
		if (gun.teamId != 0)
		{
			imageTeam.gameObject.SetActive(true);
			Sprite[] array = ((!gun.IsLeader()) ? arrSpriteTeam : arrSpriteTeamLeader);
			imageTeam.sprite = array[gun.teamId - 1];
		}
		else
		{
			imageTeam.gameObject.SetActive(false);
		}
		if (picController != null)
		{
			// The old portrait is destroyed first, so repeated calls don't stack portraits.
			UnityEngine.Object.Destroy(picController.gameObject);
		}
		picController = CommonController.LoadSmallPic(gun, transformPicMask, Vector2.zero, null);
		picController.SwitchDamaged(gun.isDamaged, null);
	}
}
