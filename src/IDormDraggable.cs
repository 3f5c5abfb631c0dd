using UnityEngine;

/// <summary>
/// Something in the dorm that DormInteractionController can pick up with a raycast: a character or
/// a piece of furniture. Positions are cells of the board the object stands on.
/// </summary>
public interface IDormDraggable
{
    /// <summary>
    /// Asked for every raycast hit on the object's collider; only a true answer starts a drag.
    /// </summary>
    bool CanDragOnRaycast(RaycastHit hit);

    void OnDragBegin(BoardVector pos);

    void OnDragging(BoardVector pos);

    void OnDragEnd(BoardVector pos);

    /// <summary>
    /// A press and release without a drag.
    /// </summary>
    void OnClick();

    /// <summary>
    /// The board whose cells the drag position is measured on.
    /// </summary>
    DormFurnitureBoardController GetBoard();

    /// <summary>
    /// The collider the drag raycast hits.
    /// </summary>
    Collider GetCollider();
}
