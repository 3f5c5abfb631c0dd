/*
 * Drives one slot card on the team formation screen. UpdateInfo fills the card from the inherited
 * gun, or shows its empty face, and plays staggered entry tweens. The drag handlers let the player
 * slide the card sideways to reorder the team. Drag state lives on FormationController.Instance:
 * isFormationLabelChanging marks a drag in progress, currentDragLocationId records the location of
 * the gun that started it, and canHandleLabelChanging gates every handler. OnBeginDrag must set
 * this state before OnDrag moves the card; OnEndDrag snaps the card back and either commits the
 * new order or restores indices from gun locations.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using GF.Battle;
using UnityEngine.UI;

public class FormationCharacterLabelController : CommonCharacterLabelControler, IDragHandler, IBeginDragHandler, IEndDragHandler
{
    public GameObject prefabCharacterDetails;
    public GameObject prefabFormationLoadingIcon;
    public GameObject loadingIcon;
    public Text textPow;
    public Text textHit;
    public Text textDodge;
    public Text textRange;
    public Text textRate;
    public Text textSpeed;
    public Image imageStatus;
    public Image imageDamaged;
    public Sprite[] arrSpriteStatus;
    public TweenPosition tweenPostin;
    public TweenPosition tweenPostin2;
    public TweenFade tweenfade;
    public Image[] arrGunEquipRank;
    public int index;
    protected int currentLocation;

    /// <summary>
    /// Any negative argument leaves this.index unchanged, and the tween branches below test the
    /// argument rather than the field. With -1 only the fade plays, with no delay. A non-negative
    /// index also plays both position tweens and staggers the fade by 0.04 s per slot, so index 3
    /// waits 0.04 + 3 * 0.04 = 0.16 s.
    /// </summary>
    public void UpdateInfo(int index)
    {
        if (index >= 0)
        {
            this.index = index;
        }
        // Any portrait left from an earlier call is destroyed and the reference cleared before the
        // card is filled again.
        if (picController != null)
        {
            Destroy(picController.gameObject);
            picController = null;
        }
        if (gun == null)
        {
            goNormal.SetActive(false);
            goEmpty.SetActive(true);
            if (index == -1)
            {
                tweenfade.delay = 0;
                tweenfade.Play();
            }
            else
            {
                tweenfade.delay = 0.04f + index * 0.04f;
                tweenPostin.Play();
                tweenPostin2.Play();
                tweenfade.Play();
            }
        }
        else
        {
            base.UpdateInfo(gun);
            // The bar fills by life / maxLife and turns red at or below 0.2, so 18 of 100 life
            // gives 0.18 and a red bar.
            imageLIFE.fillAmount = (float)gun.life / (float)gun.maxLife;
            if (imageLIFE.fillAmount > 0.2)
            {
                imageLIFE.color = ColorData.green;
            }
            else
            {
                imageLIFE.color = Color.red;
            }
            textAMMO.text = "" + gun.maxAmmo;
            textMRE.text = "" + gun.maxMre;
            Data.SetTextGunType(gun.info.type, textType);
            // Type values are one-based against the sprite array, so type 1 uses sprite 0.
            imageType.sprite = arrSpriteType[(int)gun.info.type - 1];
            // The rank strip is 26 units wide per rank, so rank 5 gives a 130 by 28 strip.
            transformRank.sizeDelta = new Vector2(26 * gun.info.rank, 28);

            // The frame is shown by default and hidden for ranks 2 and 3. Ranks 4 to 6 pick
            // sprites 0 to 2, and any other rank keeps the frame visible with whatever sprite it
            // last had.
            imageHighRankFrame.gameObject.SetActive(true);
            switch (gun.info.rank)
            {
                case 2:
                    imageHighRankFrame.gameObject.SetActive(false);
                    break;
                case 3:
                    imageHighRankFrame.gameObject.SetActive(false);
                    break;
                case 4:
                    imageHighRankFrame.sprite = arrSpriteHighRankFrame[0];
                    break;
                case 5:
                    imageHighRankFrame.sprite = arrSpriteHighRankFrame[1];
                    break;
                case 6:
                    imageHighRankFrame.sprite = arrSpriteHighRankFrame[2];
                    break;
            }


            imageNameFrame.color = ColorData.GunRankColor(gun.info.rank);
            imageType.color = ColorData.GunRankColor(gun.info.rank);

            imageNumber.gameObject.SetActive(true);
            // Indicator i matches the equipment whose slotWithGun is i + 1, because equipment
            // slots count from 1. An empty slot is drawn dark grey.
            for (int i = 0; i < arrGunEquipRank.Length; i++)
            {
                var equip = gun.equipList.Find(e => e.slotWithGun - 1 == i);
                if (equip != null)
                {
                    arrGunEquipRank[i].color = ColorData.EquipRankColor(equip.info.rank);
                }
                else
                {
                    arrGunEquipRank[i].color = new Color32(34, 34, 34, 255);
                }
            }

            // Number 1 hides the badge and numbers 2 to 5 use sprites 0 to 3. Any other number
            // leaves the badge shown with its previous sprite.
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

            textPow.text = gun.pow + "";
            textHit.text = gun.hit + "";
            textDodge.text = gun.dodge + "";
            textRange.text = gun.range + "";
            textRate.text = gun.rate + "";
            textSpeed.text = gun.speed + "";
            imageStatus.gameObject.SetActive(true);
            // The four busy states map to status sprites 0 to 3, and every other status hides the
            // badge.
            switch (gun.status)
            {
                case GunStatus.fix:
                    imageStatus.sprite = arrSpriteStatus[0];
                    break;
                case GunStatus.mission:
                    imageStatus.sprite = arrSpriteStatus[1];
                    break;
                case GunStatus.operation:
                    imageStatus.sprite = arrSpriteStatus[2];
                    break;
                case GunStatus.research:
                    imageStatus.sprite = arrSpriteStatus[3];
                    break;
                default:
                    imageStatus.gameObject.SetActive(false);
                    break;
            }
            if (index == -1)
            {
                tweenfade.delay = 0;
                tweenfade.Play();
            }
            else
            {
                tweenfade.delay = 0.04f + index * 0.04f;
                tweenPostin.Play();
                tweenPostin2.Play();
                tweenfade.Play();
            }
        }
    }

    public void OnClickCharacterLabel()
    {

        // The controller receives a one-based position, index + 1.
        FormationController.Instance.OnClickCharacterLabel(index + 1);
    }
    /// <summary>
    /// While a GuideManagerController instance exists, or while changes are locked, the drag is
    /// ignored. Only a label that begins while no drag is in progress claims it, recording its
    /// gun's location, or 0 for an empty slot. It then grows to 1.05 scale and moves last among its
    /// siblings so it draws above the other cards.
    /// </summary>
    public virtual void OnBeginDrag(PointerEventData eventData)
    {


        if (GuideManagerController.Instance)
        {
            return;
        }

        if (!FormationController.Instance.canHandleLabelChanging)
        {
            return;
        }



        if (!FormationController.Instance.isFormationLabelChanging)
        {
            FormationController.Instance.isFormationLabelChanging = true;
            if (gun == null)
            {
                FormationController.Instance.currentDragLocationId = 0;
            }
            else
            {
                FormationController.Instance.currentDragLocationId = gun.location;
            }

            GetComponent<RectTransform>().localScale = new Vector3(1.05f, 1.05f, 1);
            transform.SetAsLastSibling();

        }
    }
    public virtual void OnDrag(PointerEventData eventData)
    {


        if (GuideManagerController.Instance)
        {
            return;
        }
        if (!FormationController.Instance.canHandleLabelChanging)
        {
            return;
        }
        // Only the card whose gun started the drag follows the pointer. When the drag began on an
        // empty slot, the recorded id is 0 and this check lets any label through.
        if (FormationController.Instance.currentDragLocationId != 0 && FormationController.Instance.currentDragLocationId != gun.location)
        {
            return;
        }
        if (FormationController.Instance.isFormationLabelChanging)
        {

            // Only x tracks the pointer, converted from screen to world space through the main
            // camera; y and z stay where they are.
            transform.position = new Vector3(Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition).x, transform.position.y, transform.position.z);
                 


           
            // The world x thresholds -4.5, -1.9, 0.7 and 3.3 split the row into five slots. For
            // example, x = 1.0 lies between 0.7 and 3.3, which gives location 4, index 3.
            if (transform.position.x < -4.5f)
            {
                currentLocation = 1;
            }
            else if (transform.position.x < -1.9f)
            {
                currentLocation = 2;
            }
            else if (transform.position.x < 0.7f)
            {
                currentLocation = 3;
            }
            else if (transform.position.x < 3.3f)
            {
                currentLocation = 4;
            }
            else
            {
                currentLocation = 5;
            }
            // Once the card is over a different slot, the controller is handed the target slot
            // index and this card's current index to move the cards between them.
            if (index != currentLocation - 1)
            {
                FormationController.Instance.LerpFormationLabelPosition(this.currentLocation - 1, index);
            }
        }

    }

    /// <summary>
    /// The formation panel is hidden and the "GunState" screen is opened before its Instance is
    /// used to receive this card's gun.
    /// </summary>
    public void ShowCharacterDetails()
    {

        _tBaseUIInstance<FormationController>.Instance.goFormation.SetActive(false);
        _tBaseUIInstanceDynamic<FormationCharacterStatusController>.Open("GunState", null);
        _tBaseUIInstance<FormationCharacterStatusController>.Instance.Initdata(gun, null, null);
    }



    /// <summary>
    /// OnEndDrag has the same guards as the other handlers and acts only while a drag is in
    /// progress.
    /// </summary>
    public virtual void OnEndDrag(PointerEventData eventData)
    {


        if (GuideManagerController.Instance)
        {
            return;
        }
        if (!FormationController.Instance.canHandleLabelChanging)
        {
            return;
        }
        if (!FormationController.Instance.isFormationLabelChanging)
        {
            return;
        }



        // Further drags are locked at once, and FormationController.InvokeChangeLabelStatus is
        // scheduled for 0.4 seconds later.
        FormationController.Instance.canHandleLabelChanging = false;
        CommonController.Invoke(FormationController.Instance.InvokeChangeLabelStatus, 0.4f, this, false);




        FormationController.Instance.isFormationLabelChanging = false;
        RectTransform rectTrans = GetComponent<RectTransform>();
        // The card returns to the anchored position stored for its current index, and its scale
        // goes back to 1.
        rectTrans.anchoredPosition = FormationController.Instance.arrFormationLabelLocalPosition[index];

        rectTrans.localScale = new Vector3(1f, 1f, 1);

        // When CanUseNewChangeTeam allows it, EndDragHandle commits the change. Otherwise a
        // message is shown and the reorder is undone.
        if (FormationController.Instance.CanUseNewChangeTeam())
        {
            FormationController.Instance.EndDragHandle();
        }
        else
        {
            CommonController.MessageBox(Data.GetLang(LanguageConfig.ELANS_TYPE_FACTORY.当前队伍中有角色不在空_68));
            // For each of the five cards, if its gun belongs to the selected team, its index is
            // set back to that gun's location - 1. The labels are then redrawn for the team and
            // the drag id is cleared.
            for (int i = 0; i < 5; i++)
            {
                foreach (var gun in GameData.listGun.FindAll(g => g.teamId == _tBaseUIInstance<FormationController>.Instance.currentSelectedTeam))
                {
                    if (_tBaseUIInstance<FormationController>.Instance.arrCharacterLabel[i].gun != null)
                    {
                        if (_tBaseUIInstance<FormationController>.Instance.arrCharacterLabel[i].gun == gun)
                        {
                            _tBaseUIInstance<FormationController>.Instance.arrCharacterLabel[i].index = gun
                            .location - 1;
                        }
                    }
                }
            }
            _tBaseUIInstance<FormationController>.Instance.UpdateCharacterLabels(_tBaseUIInstance<FormationController>.Instance.currentSelectedTeam);
            _tBaseUIInstance<FormationController>.Instance.currentDragLocationId = 0;
        }

    }
}
