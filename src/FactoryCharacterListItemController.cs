/*
 * One row of the gun list. UpdateStatus fills the name, level, count, picture, rank stars and team
 * badge from a Gun, and a pointer click passes the row's gun to selectHandler.
 */
using GF.Battle;
using System;
using UnityEngine;
using UnityEngine.UI;

public class FactoryCharacterListItemController : MonoBehaviour, UnityEngine.EventSystems.IPointerClickHandler
{
    public delegate void SelectHandler(Gun gunData);

    public Image imageTeamIdInside;

    public CommonPicController pic;

    public Text textTeamId;

    public Text textName;

    public Text textLevel;

    public Text textNumber;

    public GameObject objectStatus;

    public GameObject objectPic;

    public GameObject objectTeamId;

    public Text textStatus;

    public GameObject[] arrObjectRankStar;

    public Transform transformPicMask;

    public Gun gun;

    public FactoryCharacterListItemController.SelectHandler selectHandler;

    /// <summary>
    /// An empty string marks the row as selectable. Any other text is shown as a message instead of
    /// selecting.
    /// </summary>
    private string canSelect = string.Empty;

    public void UpdateStatus(Gun gunData)
    {
        this.gun = gunData;
        // Destroys the previous picture before loading the new one, so a reused row never stacks
        // pictures. A null gun returns after removing the picture and leaves the texts unchanged.
        if (this.pic != null)
        {
            UnityEngine.Object.Destroy(this.pic.gameObject);
            this.pic = null;
        }
        if (this.gun == null)
        {
            return;
        }
        this.textName.text = this.gun.info.name;
        this.textLevel.text = "LV." + this.gun.level;
        this.textNumber.text = "X" + this.gun.number;
        this.pic = CommonController.LoadSmallPic(this.gun, this.transformPicMask, new Vector2(0f, 0f), null);
        // Hides all five stars, then shows the first rank of them. A rank of 3 lights stars 0 to
        // 2, and rank must not exceed the star array's length.
        for (int i = 0; i < 5; i++)
        {
            this.arrObjectRankStar[i].SetActive(false);
        }
        for (int i = 0; i < this.gun.info.rank; i++)
        {
            this.arrObjectRankStar[i].SetActive(true);
        }
        if (this.gun.teamId != 0)
        {
            this.objectTeamId.SetActive(true);
            // Only this branch changes the badge's inner colour, turning it black for guns whose
            // location is not 1.
            if (this.gun.location != 1)
            {
                this.imageTeamIdInside.color = Color.black;
            }
            this.textTeamId.text = this.gun.teamId.ToString();
        }
        else
        {
            this.objectTeamId.SetActive(false);
        }        
    }

    public void OnPointerClick(UnityEngine.EventSystems.PointerEventData eventData)
    {
        // With a selectable row and no handler attached, a click does nothing.
        if (canSelect == string.Empty)
        {
            if (this.selectHandler != null)
            {
                this.selectHandler(this.gun);
            }
        }
        else
        {
            CommonController.MessageBox(canSelect);
        }      
    }
}
