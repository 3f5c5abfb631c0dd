/*
 * One board cell, holding its grid position, gun, spine and HUD, and handling pointer events. A
 * click selects the tile through FormationSettingController.Instance. A drag moves the spine with
 * the pointer, and a drop on another tile asks the controller to swap the two. Ending a drag snaps
 * the spine back to its offset.
 */
using UnityEngine;

using GF.Battle;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityEngine.Events;

public class FormationTileController : _tBaseUIElement<FormationTileController>,
    IInitializePotentialDragHandler,
    IBeginDragHandler,
    IEndDragHandler,
    IDragHandler,
    IPointerClickHandler,
    IDropHandler
{
    public FormationTileHUDController effectedHud;
    public FormationTileHUDController currentHud;
    public GridPos pos;
    public Image imageTile;
    public Image imageCurrentSelected;
    public Gun gun;
    public SkeletonAnimation spine;
    public Transform ImageTilesHolder;

    private TilePrefabController tiles
    {
        get
        {
            return this.uiHolder.GetUIElement<TilePrefabController>("TileGridLayout");
        }
    }

    protected override void InitUIElements()
    {
       // The small tile preview starts hidden.
       ImageTilesHolder.gameObject.SetActive(false);
    }

    public void Reset()
    {
        // Both overlays become fully transparent. They are shown again only by setting a color:
        // yellow in UpdateEffect, white for the selection.
        imageTile.color = new Color(0, 0, 0, 0);
        imageCurrentSelected.color = new Color(0, 0, 0, 0);
    }

    public void AlignSpine()
    {
        if (this.spine != null)
        {
            this.spine.transform.localPosition = new Vector3(0, -120, -100);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (this.spine == null)
        {
            return;
        }

        this.spine.state.SetAnimation(0, "move", true);
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (this.spine == null)
        {
            return;
        }

        // Only x and y follow the pointer; the spine keeps its z depth.
        Vector3 position = Camera.main.ScreenToWorldPoint(eventData.position);

        Transform trans = this.GetComponentInChildren<SkeletonAnimation>().transform;

        trans.position = new Vector3(position.x, position.y, trans.position.z);
    }

    /// <summary>
    /// This runs on the tile under the pointer, while pointerDrag is the tile the drag began on. An
    /// empty source is ignored. A drop onto the source tile only sets its animation: attack if it
    /// is the selected tile, wait if not. Any other target resets the source to wait and swaps the
    /// tiles.
    /// </summary>
    public void OnDrop(PointerEventData eventData)
    {
        FormationTileController from = eventData.pointerDrag.GetComponent<FormationTileController>();

        if (from.gun == null)
        {
            return;
        }

        if (FormationSettingController.Instance.CurrentSelectedTile == this)
        {
            from.spine.state.SetAnimation(0, "attack", true);
        }
        else
        {
            from.spine.state.SetAnimation(0, "wait", true);
        }

        if (eventData.pointerDrag == this.gameObject)
        {
            return;
        }

        from.spine.state.SetAnimation(0, "wait", true);

        FormationSettingController.Instance.ExchangeCharacter(from, this);
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        this.AlignSpine();
    }

    public void OnInitializePotentialDrag(PointerEventData eventData)
    {
        
    }

    public void OnPointerClick(PointerEventData eventData)
    {
        FormationSettingController.Instance.SelectCharacter(this);
    }

    /// <summary>
    /// Marks this tile as reached by the given gun's grid effect and shows the values on its HUD.
    /// </summary>
    public void UpdateEffect(Gun gun)
    {
        this.imageTile.color = Color.yellow;
        this.effectedHud.UpdateEffectedInfo(gun, this.gun);
    }

    /// <summary>
    /// The preview is filled only when the tile holds a gun; otherwise it is hidden.
    /// </summary>
    internal void ShowRightTopSmallTile()
    {
        if (gun != null)
        {
            tiles.Init(gun.info);
        }
        else
        {
            ImageTilesHolder.gameObject.SetActive(false);
        }
    }
}
