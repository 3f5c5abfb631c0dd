/*
 * Displays one catalogue entry. ShowItems shows the full view (name, type, rank colours, small
 * picture, rank marks) when gunInfo is set, or the empty placeholder otherwise. It stores the
 * active object in currentObj, which the list toggles by position. A click opens the gun status
 * window only for filled entries.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class IllustratedBookCharacterListLabelController : MonoBehaviour
{
	public GunInfo gunInfo;
	public GameObject[] arrGoRank;
	public GameObject goNormal;
	public GameObject goEmpty;
	public Sprite[] arrGunType;
	public Text textType;
	public Text textName;
	public Text textId;
	public Text textEmptyId;
	public Texture2D MaskTex;
	public Image imageType;
	public Image imageNameBackground;
	public Transform transformPicMask;
	public GameObject prefabGunIllustration;
	public GameObject currentObj;

	public void OnClick()
	{
		if (gunInfo != null)
		{
			_tBaseUIInstanceDynamic<FormationCharacterStatusController>.Open("GunState");
			_tBaseUIInstance<FormationCharacterStatusController>.Instance.Initdata(null, gunInfo);
		}
	}

	public void ShowItems ()
	{
		if (gunInfo != null)
		{
			goNormal.SetActive(true);
			goEmpty.SetActive(false);
			currentObj = goNormal;
			textName.text = gunInfo.name;
			Data.SetTextGunType(gunInfo.type, textType);
			// Rank 2 is white and ranks 3 to 6 get fixed tints on both the type icon and the name
			// background; any other rank keeps its current colours.
			switch (gunInfo.rank) 
			{
			case 2 :
				imageType.color = Color.white;
				imageNameBackground.color = Color.white;
				break;
			case 3 :
				imageType.color = new Color32(111, 221, 203, 255);
				imageNameBackground.color = new Color32(111, 221, 203, 255);
				
				break;
			case 4:
				imageType.color = new Color32(210, 224, 92, 255);
				imageNameBackground.color = new Color32(210, 224, 92, 255);
				break;
			case 5 :
				imageType.color = new Color32(255, 180, 0 , 255);
				imageNameBackground.color = new Color32(255, 180, 0, 255);
				break;
			case 6:
				imageType.color = new Color32(255, 79, 0, 255);
				imageNameBackground.color = new Color32(255, 79, 0, 255);
				break;
			}
			textId.text = gunInfo.id.ToString();
			CommonPicController pictureController = CommonController.LoadSmallPic(gunInfo, transformPicMask);
			pictureController.ShowTuJian(MaskTex, 0.65f, 0.35f);
			pictureController.transform.localScale = new Vector3(1, 0.65f, 1);

			// The sprite index is the type minus one, so type 1 uses the first sprite.
			imageType.sprite = arrGunType[(int)gunInfo.type - 1];
			// Marks are hidden from index 3 down to rank minus 2. Rank 4 hides marks 3 and 2 and
			// leaves two shown, rank 6 hides none, and rank 2 hides all four.
			for (int i = 3; i >= (gunInfo.rank - 2); i--)
				arrGoRank[i].SetActive(false);
		}
		else
		{
			currentObj = goEmpty;
			goNormal.SetActive(false);
			goEmpty.SetActive(true);
		}
	}

	public void ShowEmptyItems()
	{
		// A label that has gun data is left unchanged.
		if(gunInfo == null)
		{
			currentObj = goEmpty;
			goNormal.SetActive(false);
			goEmpty.SetActive(true);
		}
	}
}
