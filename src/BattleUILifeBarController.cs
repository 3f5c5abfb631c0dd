/*
 * Draws a life bar that follows one character. Init binds the gun, places the segment dividers,
 * parents the bar under the battle UI and sets the no-ammo and no-MRE markers for friendly
 * characters. Update repositions the bar every frame, and UpdateInfo sets the fill.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class BattleUILifeBarController : MonoBehaviour {
	public Gun gun;
	public Image barLife;
	public GameObject goNoAmmo;
	public GameObject goNoMre;

	public Transform source;
	public Image[] arrLine;
	public Text textDebug;
    public GameObject armorImage;

    public float offsetX = -138.5f;

    void Update () {
        // The bar's first child is hidden while a boss cut-in plays.
        transform.GetChild(0).gameObject.SetActive(!BattleBossSkillBackgroundController.playCutIn);

        Vector2 vec2Point = Camera.main.WorldToViewportPoint(source.position + new Vector3(0, 1.75f));
		transform.localPosition = new Vector3((vec2Point.x - 0.5f) * 2048f, (vec2Point.y - 0.5f) * MyMonoBehaviour.ScreenHeight, 0f);
	}

	public void UpdateInfo(bool isFriendly){
        if (isFriendly) {
            if (GameData.currentSelectedMissionInfo != null && GameData.currentSelectedMissionInfo.duplicateType == 3) {
                // Friendly bars read ExGun.GetLife, using the Simultor sub-type when duplicateType
                // is 3 and None otherwise. Enemy bars use gun.life. The fill is life / maxLife.
                barLife.fillAmount = (float)((ExGun)gun).GetLife(SubGunType.Simultor) / gun.maxLife;
            } else {
				barLife.fillAmount = (float)((ExGun)gun).GetLife(SubGunType.None) / gun.maxLife;
            }
        } else {
            barLife.fillAmount = (float)gun.life / gun.maxLife;
        }
	}

	public void Init(BattleCharacterController character){
        gun = character.gun;

        // Places number - 1 dividers, using integer division 277 / number. With number 5 the step
        // is 55, so the dividers sit at -83.5, -28.5, 26.5 and 81.5.
        for (int i = 0; i < gun.number - 1; i++){
            arrLine[i].transform.localPosition = new Vector3(offsetX + (277 / gun.number) * (i + 1), -4.5f);
        }

        source = character.transform;
		transform.SetParent(BattleController.Instance.objectUI.transform, false);

        if (character is BattleFriendlyCharacterController){
            if (character.isOutOfAMMO){
                goNoAmmo.SetActive(true);
            }

            if (character.isOutOfMRE){
                goNoMre.SetActive(true);
            }
        }

        armorImage.SetActive(gun.armor > 0);
        UpdateInfo(character.isFriendly);
	}
}
