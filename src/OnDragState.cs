/// <summary>
/// Drag phase of a label in the simulator formation.
/// </summary>
public enum OnDragState
{
    NoneDrag,
    OnBeginDrag,
    OnDrag,
    OnEndDrag
}
