/*
 * One set-list cell that shows the furniture icon, plus a dark overlay when no owned furniture has
 * this info id.
 */
using UnityEngine;
using UnityEngine.UI;

public class SuitInfoItem : MonoBehaviour {

    public Image picImage;
    public Transform blackImage;

    public void Init(FurnitureInfo info)
    {
        Furniture fu = GameData.listFurniture.Find(ins => ins.info.id == info.id);
        blackImage.gameObject.SetActive(fu == null);
        CommonController.LoadImageIcon(picImage, "Pics/Icons/Furniture/" + info.code + "_icon",true);
    }
    
}
