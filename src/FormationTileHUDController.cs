/*
 * A per-tile HUD. The arrGoCurrent entries show buffs the tile's gun currently receives,
 * arrGoEffect shows what a source gun grants, and imageGunType shows the gun type the source
 * affects. Reset hides everything and, unless BattleMoniController.instance is set, redraws the
 * current buffs. As a result, every UpdateData pass in FormationSettingController also refreshes
 * them.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class FormationTileHUDController : MonoBehaviour
{
    public FormationTileController parentController;
    public GameObject[] arrGoEffect;
    public GameObject[] arrGoCurrent;
    public Sprite[] arrSpriteGunType;
    public Image imageGunType;

    private void Start()
    {
        Reset();
    }

    public void Reset(SubGunType subGunType = SubGunType.None)
    {
        this.imageGunType.gameObject.SetActive(false);
        
        foreach (GameObject go in this.arrGoEffect)
        {
            go.SetActive(false);
        }

        foreach (GameObject go in this.arrGoCurrent)
        {
            go.SetActive(false);
        }

        if (!BattleMoniController.instance)
        {
            UpdateCurrentInfo();
        }
    }

    public void UpdateCurrentInfo()
    {
        Gun gun = parentController.gun;

        if (gun == null)
        {
            return;
        }

        // The mode comes from whether the simulator formation exists, not from the editor's own
        // subGunType.
        SubGunType subGunType = UISimulatorFormation.isExist ? SubGunType.Simultor : SubGunType.None;

        gun.UpdateEffectGridBuff(subGunType);
        
        // There are eight buff slots, and index i matches effect type i + 1.
        for (int i = 0; i < 8; i++)
        {
            int buff = ((ExGun)gun).GetArrEffcetGridBuff(subGunType)[i];
            
            // When a selected gun reaches this tile and applies to its type, its share is
            // subtracted. This keeps it out of the current-buff row while arrGoEffect shows it
            // separately.
            if (buff != 0 && FormationSettingController.Instance.CurrentSelectedTile != null)
            {
                Gun selectedGun = FormationSettingController.Instance.CurrentSelectedTile.gun;

                if (selectedGun != null)
                {
                    foreach (GridPos gridPos in selectedGun.info.listEffectGridPos)
                    {
                        int tmpSelectedGunPos = ((ExGun)selectedGun).GetTmpPos(subGunType).ToId25();
                        int tmpThisGunPos = ((ExGun)gun).GetTmpPos(subGunType).ToId25();

                        // Positions are 25-grid ids. With the selected gun at 7 and an offset id
                        // of 14, 7 + 14 - 13 = 8 matches a gun at 8.
                        if (tmpSelectedGunPos + gridPos.ToId() - 13 == tmpThisGunPos)
                        {
                            if (selectedGun.info.effectGridGunType == gun.info.type
                                || selectedGun.info.effectGridGunType == GunType.Multiple)
                            {
                                EffectGridEffect effect = selectedGun.info.listEffectGrid.Find(e => (int)e.type == i + 1);
                                if (effect != null)
                                {
                                    // The subtracted share is floor(effect * addition), so 10 *
                                    // 1.5 removes 15. The loop stops after the first matching
                                    // offset.
                                    buff -= Mathf.FloorToInt(effect.effect * selectedGun.GetEffectGridNumberAddition());
                                }

                                break;
                            }
                        }
                    }
                }
            }

            if (buff != 0)
            {
                GameObject go = arrGoCurrent[i];
                go.SetActive(true);
                Image image = go.GetComponentInChildren<Image>();
                Text text = go.GetComponentInChildren<Text>();
                text.text = buff.ToString() + '%';
                image.color = Color.white;
                text.color = Color.black;
            }
        }
    }

    /// <summary>
    /// Reset runs first, which also redraws current buffs. The type icon is picked by indexing
    /// arrSpriteGunType with the effect's GunType value.
    /// </summary>
    public void UpdateEffectedInfo(Gun sourceGun, Gun thisGun)
    {
        this.Reset();
        this.imageGunType.gameObject.SetActive(true);
        this.imageGunType.sprite = arrSpriteGunType[(int)sourceGun.info.effectGridGunType];

        bool isActivate = false;

        // The effect counts as active only for a gun whose type matches or when the effect type is
        // Multiple. An empty tile always shows it inactive.
        if (thisGun != null && (sourceGun.info.effectGridGunType == GunType.Multiple || sourceGun.info.effectGridGunType == thisGun.info.type))
        {
            isActivate = true;
        }

        if (isActivate)
        {
            imageGunType.color = new Color32(118, 223, 206, 0xff);
        }
        else
        {
            // Inactive effects use the same color at alpha 0x80, about half opacity.
            imageGunType.color = new Color32(118, 223, 206, 0x80);
        }

        foreach (EffectGridEffect grid in sourceGun.info.listEffectGrid)
        {
            GameObject go = this.arrGoEffect[(int)grid.type - 1];
            go.SetActive(true);
            Image image = go.GetComponentInChildren<Image>();
            Text text = go.GetComponentInChildren<Text>();
            // Each effect shows floor(effect * addition) with a percent sign, so 12 * 1.2 = 14.4
            // shows "14%".
            text.text = Mathf.FloorToInt(grid.effect * sourceGun.GetEffectGridNumberAddition()).ToString() + '%';

            if (isActivate)
            {
                image.color = new Color32(118, 223, 206, 0xff);
                text.color = Color.black;
            }
            else
            {
                image.color = new Color32(118, 223, 206, 0x80);
                text.color = new Color(0, 0, 0, 0.5f);
            }
        }
    }
}
