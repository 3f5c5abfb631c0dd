/*
 * Shows one gun slot in the auto-mission team view. The slot shows either the empty state or the
 * gun's picture, type icon, rarity frame and team number. Init must run first, because a click
 * forwards the stored slot position to the echelon controller.
 */
using DG.Tweening;
using GF.Battle;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;



public class MissionSelectionAutoMissionCharacterLableController : CommonCharacterLabelControler
{
    public int currentPosition;
    public int currentTeamId;
  
    private MissionSelectionEchelonController msec;
    public Sprite[] arrSpriteTeamId;
    public Image imageTeamId;

    public void Init(int id, MissionSelectionEchelonController msec)
    {
        currentPosition = id;
        this.msec = msec;
    }

    public override void UpdateInfo(Gun gun)
    {
        this.gun = gun;

        // Destroys the previous picture so that repeated updates do not stack pictures under
        // transformPicMask.
        if (picController != null)
        {
            Destroy(picController.gameObject);
            picController = null;
        }
        if (gun == null)
        {
            goNormal.SetActive(false);
            goEmpty.SetActive(true);
            // An empty slot resets its team to 0 and returns before any gun field is touched.
            currentTeamId = 0;
            return;
        }
        picController = CommonController.LoadSmallPic(gun, transformPicMask, new Vector2(0, 0));
        // Gun types start at 1, so type 1 uses sprite index 0.
        imageType.sprite = arrSpriteType[(int)gun.info.type - 1];
        // The rank bar is 27 units wide per rank, so rank 5 gives a width of 135 and a height of
        // 28.
        transformRank.sizeDelta = new Vector2(27 * gun.info.rank, 28);

        // Ranks 2 and 3 hide the frame again below, and ranks 4 to 6 use frame sprites 0 to 2. Any
        // other rank keeps the frame sprite it already had.
        imageHighRankFrame.gameObject.SetActive(true);
        
        var color = new Color();
        switch (gun.info.rank)
        {
            case 2:
                imageHighRankFrame.gameObject.SetActive(false);
                color = Color.white;
                break;

            case 3:
                imageHighRankFrame.gameObject.SetActive(false);
                color = new Color32(111, 221, 203, 255);
                break;
            
            case 4:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[0];
                color = new Color32(210, 224, 92, 255);
                break;

            case 5:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[1];
                color = new Color32(255, 180, 0, 255);
                break;

            case 6:
                imageHighRankFrame.sprite = arrSpriteHighRankFrame[2];
                color = new Color32(255, 79, 0, 255);
                break;
            default:

                break;
        }

        goNormal.SetActive(true);
        goEmpty.SetActive(false);
        // Team ids start at 1, so team 1 uses sprite index 0.
        imageTeamId.sprite = arrSpriteTeamId[gun.teamId - 1];
    }

    public void OnPointerClick()
    {
        msec.ShowTeamInfo(currentPosition);
    }
}
