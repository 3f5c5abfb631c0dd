/*
 * Shows one consumable slot of the combine screen, tracking whether the slot is open and rendering
 * an empty state, a locked state, or the gun's name, level, portrait, rank width and type icon.
 */
using UnityEngine;
using UnityEngine.UI;
using Spine.Unity;
using LitJson;

public class CombineGunItemController : CommonCharacterLabelControler
{
    public Text textFormation;
    public GameObject goLocked;
    public Text textStatus;
    public GameObject[] arrObjectRankStar;
    public Transform picHolder;
    public Texture2D texMask;

    public bool isAvailable;
    /// <summary>
    /// Locking hides the gun view; unlocking only hides the lock, leaving the normal or empty view
    /// to UpdateInfo.
    /// </summary>
    public void SetAvailable(bool isAvailable)
    {
        this.isAvailable = isAvailable;
        if (!isAvailable)
        {
            goNormal.SetActive(false);
            goLocked.SetActive(true);
        }
        else
        {
            goLocked.SetActive(false);
        }
    }

    public void UpdateInfo(GF.Battle.Gun gun)
    {
        this.gun = gun;
        // The old portrait is destroyed first so repeated calls don't pile up pictures.
        if (picController != null)
        {
            Destroy(picController.gameObject);
            picController = null;
        }
        foreach (var item in arrObjectRankStar)
        {
            item.SetActive(false);
        }
        if (gun == null)
        {
            goNormal.SetActive(false);
            goEmpty.SetActive(true);
            return;
        }
        goNormal.SetActive(true);
        goEmpty.SetActive(false);


        textName.text = gun.info.name;
        textLevel.text = gun.level.ToString();

        picController = CommonController.LoadSmallPic(gun, transformPicMask, Vector2.zero, null);
        picController.ShowTuJian(texMask, 0.65f, 0.4f);
        picController.transform.localScale = new Vector3(1, 0.6914285F, 1);//128:88

        // Width grows 27 units per rank, e.g. rank 4 gives 108.
        transformRank.sizeDelta = new Vector2(27 * (gun.info.rank), 28);
        // Type values start at 1, so type 1 maps to sprite 0.
        imageType.sprite = arrSpriteType[(int)(gun.info.type) - 1];
    }
}
