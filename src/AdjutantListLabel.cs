/*
 * Fills one reusable list cell for either an NPC or a gun. UpdateInfo first destroys the portrait
 * left by the previous entry, then shows NPC data, gun data or the empty state; if both are given,
 * the NPC wins. _ShowGunElems switches the gun-only widgets, the text colour and the background
 * between the two layouts.
 */
using GF.Battle;
using UnityEngine;
using UnityEngine.UI;

public class AdjutantListLabel : MonoBehaviour {

    public GameObject[] arrGoRank;

    public GameObject goNormal;

    public GameObject goEmpty;

    public Text textType;

    public Text textName;

    public Text textId;

    public Text textEmptyId;

    public Image imageType;

    public Image imageMainBg;

    public Image imageNameBackground;

    public Transform transformPicMask;

    public Sprite[] arrBackground;

    public Sprite[] arrGunType;

    public Texture2D MaskTex;

    /// <summary>
    /// Portrait created by the last UpdateInfo. It is destroyed at the start of the next call, so a
    /// reused label never stacks portraits.
    /// </summary>
    CommonPicController picController;

    public void OnClick () {

    }

    void _ShowGunElems (bool show) {
        textId.gameObject.SetActive (show);
        imageType.gameObject.SetActive (show);
        textType.color = show ? Color.white : Color.black;
        // The rank markers share one parent. That parent is toggled only when the array is
        // non-empty and the first marker has a parent.
        if (arrGoRank.Length > 0 && arrGoRank[0].transform.parent != null) {
            arrGoRank[0].transform.parent.gameObject.SetActive (show);
        }

        // arrBackground needs at least two sprites: index 0 for guns and index 1 for NPCs.
        imageMainBg.sprite = show ? arrBackground[0] : arrBackground[1];
    }

    public void UpdateInfo (GunInfo gunInfo, NpcInfo npcInfo) {

        if (picController != null) {
            Utility.Destroy (picController.gameObject);
            picController = null;
        }

        // npcInfo is checked first, so an NPC is shown even when gunInfo is also set.
        if (npcInfo != null) {
            _ShowGunElems (false);

            goNormal.SetActive (true);
            goEmpty.SetActive (false);

            textName.text = npcInfo.name;
            textType.text = npcInfo.title;

            picController = CommonController.LoadSmallPic (npcInfo.code, transformPicMask);
            picController.ShowTuJian (MaskTex, 0.65f, 0.35f);
            picController.transform.localPosition = Vector3.zero;
            picController.transform.localScale = new Vector3 (1f, 0.65f, 1f);
        } else if (gunInfo != null) {
            _ShowGunElems (true);

            goNormal.SetActive (true);
            goEmpty.SetActive (false);
            textName.text = gunInfo.name;
            Data.SetTextGunType (gunInfo.type, textType);
            // Ranks 2 to 6 tint the type icon and the name strip. Any other rank leaves the
            // colours from the previous entry shown in this label.
            switch (gunInfo.rank) {
                case 2:
                    imageType.color = Color.white;
                    imageNameBackground.color = Color.white;
                    break;
                case 3:
                    imageType.color = new Color32 (111, 221, 203, 255);
                    imageNameBackground.color = new Color32 (111, 221, 203, 255);
                    break;
                case 4:
                    imageType.color = new Color32 (210, 224, 92, 255);
                    imageNameBackground.color = new Color32 (210, 224, 92, 255);

                    break;
                case 5:
                    imageType.color = new Color32 (255, 180, 0, 255);
                    imageNameBackground.color = new Color32 (255, 180, 0, 255);
                    break;
                case 6:
                    imageType.color = new Color32 (255, 79, 0, 255);
                    imageNameBackground.color = new Color32 (255, 79, 0, 255);
                    break;
            }

            textId.text = gunInfo.id.ToString ();
            picController = CommonController.LoadSmallPic (gunInfo, transformPicMask);
            picController.ShowTuJian (MaskTex, 0.65f, 0.35f);
            picController.transform.localPosition = Vector3.zero;
            picController.transform.localScale = new Vector3 (1f, 0.65f, 1f);
            // Gun type numbers start at 1 here: type 1 uses arrGunType[0].
            imageType.sprite = arrGunType[(int) gunInfo.type - 1];

            // Shows rank minus 2 markers: rank 5 turns on markers 0 to 2, and rank 2 turns all of
            // them off.
            for (int i = 0; i < arrGoRank.Length; i++) {
                arrGoRank[i].SetActive (i < (gunInfo.rank - 2));
            }
        } else {
            goNormal.SetActive (false);
            goEmpty.SetActive (true);
        }
    }
}
