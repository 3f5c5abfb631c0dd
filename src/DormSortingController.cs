/*
 * Sets a renderer's sorting order either to a fixed value or, every frame, from the object's z
 * position plus an adjustable offset. Start applies the fixed order when that mode is on.
 * SetFixedOrder and SetDynamicOrder switch modes at run time and supply the renderer to use.
 */
using UnityEngine;

public class DormSortingController : MonoBehaviour
{
    public int fixedOrder = 0;
    public bool useFixOrder = true;
    private Renderer _renderer;
    private int offset = 0;

    private void Start()
    {
        if (useFixOrder)
        {
            _renderer = GetComponent<Renderer>();
            if (_renderer != null)
            {
                _renderer.sortingOrder = fixedOrder;
            }
        }
    }

    private void Update()
    {
        if (!useFixOrder && _renderer != null)
        {
            // A smaller z gives a higher order. Example: z = 0 with no offset gives round(80) -
            // 300 = -220, and the forward offset lowers this to -226.
            _renderer.sortingOrder = Mathf.RoundToInt((1.6f - transform.position.z) * 50) - 300 + offset;
        }
    }

    public void SetFixedOrder(Renderer _renderer, int order)                                        // 固定了层级？
    {
        useFixOrder = true;
        this._renderer = _renderer;
        this.fixedOrder = order;
        if (_renderer != null)
        {
            _renderer.sortingOrder = fixedOrder;
        }
    }

    public void SetDynamicOrder(Renderer _renderer)                                                 // 层级动态调整？
    {
        useFixOrder = false;
        this._renderer = _renderer;
    }

    public void SetOffsetForward()
    {
        offset = -6;
    }

    public void SetOffsetBackward()
    {
        offset = 6;
    }

    public void ResetOffset()
    {
        offset = 0;
    }
}
