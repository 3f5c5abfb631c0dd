/*
 * Fills one gun card with its picture, rank stars, name, level, copy number and combat stats.
 * SetGun can be called again with another gun or with null.
 */
using UnityEngine;
using UnityEngine.UI;
using GF.Battle;

public class FeedGunItemController : MonoBehaviour
{
    public Gun gun;
    public Transform picHolder;
    public CommonPicController pic;
    public Text textName;
    public Text textLevel;
    public Text textNumber;
    public Text textPow;
    public Text textRange;
    public Text textHit;
    public Text textDodge;
    public Text textSpeed;
    public Text textRate;
    public GameObject[] arrObjectRankStar;

    public void SetGun(Gun gun)
    {
        this.gun = gun;

        // Stars are switched off and the old picture destroyed on every call, so a new gun never
        // inherits stars or stacks a second picture.
        foreach (GameObject star in arrObjectRankStar)
            star.SetActive(false);

        if (this.pic != null)
        {
            Destroy(this.pic.gameObject);
            this.pic = null;
        }

        if (this.gun == null)
        {
            // A null gun shows N/A for name, level and number, while the stat labels keep whatever
            // they showed before.
            textName.text = "N/A";
            textLevel.text = "N/A";
            textNumber.text = "N/A";
            return;
        }

        // Stars 0 through rank - 1 are lit, so rank 3 lights three.
        for (int i = 0; i < gun.info.rank; i++)
        {
            arrObjectRankStar[i].SetActive(true);
        }

        pic = CommonController.LoadSmallPic(gun, picHolder, new Vector2(0f, 0f), null);

        textName.text = gun.info.name;
        textLevel.text = "Lv." + gun.level.ToString();
        textNumber.text = "X" + gun.number.ToString();
        textPow.text = gun.pow.ToString();
        textRange.text = gun.range.ToString();
        textHit.text = gun.hit.ToString();
        textDodge.text = gun.dodge.ToString();
        textRate.text = gun.rate.ToString();
        textSpeed.text = gun.speed.ToString();
    }
}
