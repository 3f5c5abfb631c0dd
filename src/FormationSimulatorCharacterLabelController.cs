/*
 * Shows one gun's card in a five-slot simulator formation and lets the player drag it sideways to
 * another slot. UpdateInfo fills the card from the gun's stats, rank, equipment, copy number and
 * status, or shows the empty look when there is no gun. The drag handlers share a state flag, the
 * dragged gun's location and the label positions held on UISimulatorFormation.Instance. They must
 * run in the order begin, drag, end, because each one checks the state the previous one set. After
 * the end, the flag returns to NoneDrag 0.3 s later.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;

public class FormationSimulatorCharacterLabelController : FormationCharacterLabelController
{
    public void UpdateInfo(int index)
    {
        // A negative index keeps the slot already stored, so the card can be refreshed without
        // passing its position.
        if (index >= 0) 
        {
            this.index = index;
        }

        // The picture controller from an earlier call is destroyed first, so repeated refreshes
        // don't stack pictures.
        if (picController != null)
        {
            Destroy(picController.gameObject);
            picController = null;
        }

        // With no gun the card shows only the empty look, and none of the stat, rank or status
        // setup below runs.
        if (gun == null)
        {
            goNormal.SetActive(false);
            goEmpty.SetActive(true);
            return;
        }

        base.UpdateInfo(gun);

        imageLIFE.fillAmount = (float)gun.maxLife / (float)gun.maxLife;

        if (imageLIFE.fillAmount > 0.2)
            imageLIFE.color = ColorData.green;
        else
            imageLIFE.color = Color.red;

        textAMMO.text = gun.maxAmmo.ToString();
        textMRE.text = gun.maxMre.ToString();
       
        Data.SetTextGunType(gun.info.type, textType); 
        // The type enum is used 1-based here: type 1 picks arrSpriteType[0].
        imageType.sprite = arrSpriteType[(int)gun.info.type - 1];
        // The rank strip is 26 wide per rank at a fixed height of 28, so rank 5 gives 130 by 28.
        transformRank.sizeDelta = new Vector2(gun.info.rank * 26, 28.0f);

        imageHighRankFrame.gameObject.SetActive(true);

        // This starts as (0,0,0,0). A rank outside 2 to 6 leaves it that way and keeps the frame
        // visible with whatever sprite it had.
        Color color = new Color();
        // Ranks 2 and 3 hide the high-rank frame, while ranks 4 to 6 pick frames 0 to 2 and keep
        // it shown.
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
        imageNameFrame.color = color;
        imageType.color = color;

        imageNumber.gameObject.SetActive(true);

        Equip gunEquip;
        for (int i = 0; i < arrGunEquipRank.Length; i++)
        {
            // Equipment slots are 1-based: slotWithGun 1 colors arrGunEquipRank[0]. A slot with no
            // equipment gets the fixed fallback color.
            gunEquip = gun.equipList.Find(e => e.slotWithGun - 1 == i);
            if (gunEquip != null)
                arrGunEquipRank[i].color = ColorData.EquipRankColor(gunEquip.info.rank);
            else
                arrGunEquipRank[i].color = new Color32(34, 34, 34, 255);
        }

        // Number 1 hides the badge, and 2 to 5 pick sprites 0 to 3. Any other number keeps the
        // badge visible with its previous sprite, since it was switched on just above.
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
            default:
                break;
        }

        textPow.text = gun.pow.ToString();        
        textHit.text = gun.hit.ToString();
        textDodge.text = gun.dodge.ToString();
        textRange.text = gun.range.ToString();
        textRate.text = gun.rate.ToString();
        textSpeed.text = gun.speed.ToString();

        if (!UISimulatorFormation.isExist)//为了隐藏状态 
        {
            imageStatus.gameObject.SetActive(true);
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
        }
        else
        {
            imageStatus.gameObject.SetActive(false);
        }
    }

    public void OnClickCharacterLabel()
    {
        // The formation screen takes a 1-based slot, so index 2 is reported as 3.
        UISimulatorFormation.Instance.OnClickCharacterLabel(index + 1);
    }

	/// <summary>
	/// Raises the begin drag event.
	/// </summary> 
	public override void OnBeginDrag(PointerEventData eventData)
    {
        // A drag starts only from NoneDrag. This lets one label move at a time and blocks a new
        // start during the 0.3 s after an end.
        if (UISimulatorFormation.Instance.isFormationLabelChanging != OnDragState.NoneDrag)
            return;

        UISimulatorFormation.Instance.isFormationLabelChanging = OnDragState.OnBeginDrag;
        // Records which gun is dragged. An empty label records 0, which lets any label pass the
        // location check in OnDrag.
        if (gun == null)
            UISimulatorFormation.Instance.currentDragLocationId = 0;
        else
            UISimulatorFormation.Instance.currentDragLocationId = gun.location;

        // Enlarges the label slightly and moves it last among its siblings, so it draws above the
        // others while dragged.
        this.GetComponent<RectTransform>().localScale = new Vector3(1.05f, 1.05f, 1.0f);
        transform.SetAsLastSibling();
    }
   
	/// <summary>
	/// Raises the drag event.
	/// </summary>
	public override void OnDrag(PointerEventData eventData)
    {        
        // The first drag event moves the state on; drag events outside a begun drag are ignored.
        if (UISimulatorFormation.Instance.isFormationLabelChanging == OnDragState.OnBeginDrag)
            UISimulatorFormation.Instance.isFormationLabelChanging = OnDragState.OnDrag;

        if (UISimulatorFormation.Instance.isFormationLabelChanging != OnDragState.OnDrag)
            return;

        // Only the label whose gun matches the recorded location follows the pointer.
        if (UISimulatorFormation.Instance.currentDragLocationId != 0 && UISimulatorFormation.Instance.currentDragLocationId != gun.location)
            return;
        // Only x follows the pointer, converted to world space by the main camera, while y and z
        // stay put.
        transform.position = new Vector3(Camera.main.ScreenToWorldPoint(eventData.pointerCurrentRaycast.screenPosition).x, transform.position.y, transform.position.z);
        // World x is cut into five slots at -4.5, -1.9, 0.7 and 3.3. For example, x = 0 is not
        // below -1.9 but is below 0.7, so it lands in slot 3.
        if (transform.position.x < -4.5f)
            currentLocation = 1;
        else if (transform.position.x < -1.9f)
            currentLocation = 2;
        else if (transform.position.x < 0.7f)
            currentLocation = 3;
        else if (transform.position.x < 3.3f)
            currentLocation = 4;
        else
            currentLocation = 5;
        
        // When the pointer is over another slot, the formation screen is asked to move labels
        // between that 0-based slot and this one.
        if (index != currentLocation - 1)
            UISimulatorFormation.Instance.LerpFormationLabelPosition(currentLocation - 1, index);
    }

	/// <summary>
	/// Raises the end drag event.
	/// </summary>
	public override void OnEndDrag(PointerEventData eventData)
    {
        if (UISimulatorFormation.Instance.isFormationLabelChanging != OnDragState.OnDrag)
            return;

        UISimulatorFormation.Instance.isFormationLabelChanging = OnDragState.OnEndDrag;
        // The flag stays OnEndDrag for 0.3 s until DelayDragEvent resets it, which blocks new
        // drags meanwhile.
        Invoke("DelayDragEvent", 0.3f);
        RectTransform rectTransform = GetComponent<RectTransform>();
        // The label snaps to the stored position for its index at normal scale before the
        // formation screen finishes the drop.
        rectTransform.anchoredPosition = UISimulatorFormation.Instance.arrFormationLabelLocalPosition[index];
        rectTransform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
        UISimulatorFormation.Instance.EndDragHandle();
    }

    void DelayDragEvent() 
    {
        UISimulatorFormation.Instance.isFormationLabelChanging = OnDragState.NoneDrag;
    }

    public void ShowCharacterDetails()    
    {
        // Hides the formation view before opening the status screen for this gun.
        UISimulatorFormation.Instance.goFormation.SetActive(false);
        FormationCharacterStatusController.Open("GunState");
        FormationCharacterStatusController.Instance.Initdata(gun);
    }
}
