/*
 * Temporarily overrides the sorting order of this object's sprite or mesh renderer, then restores
 * the saved order.
 */
using UnityEngine;

namespace GF.Battle
{
    public class SortOrderDynamic : MonoBehaviour
    {
        private Renderer mRender;
        int mOriginOrder;

        public void SwitchOrder(bool spritRenderer, int order)
        {
            if (spritRenderer)
            {
                mRender = gameObject.GetComponent<SpriteRenderer>();
            }
            else
            {
                mRender = gameObject.GetComponent<MeshRenderer>();
            }
            if (mRender != null)
            {
                // The saved order is overwritten on each call, so a second SwitchOrder before
                // SwtichBack saves the overridden order instead of the original.
                mOriginOrder = mRender.sortingOrder;
                mRender.sortingOrder = order;
            }
        }

        public void SwtichBack()
        {
            if (mRender != null)
            {
                mRender.sortingOrder = mOriginOrder;
                // Dropping the reference makes a repeated SwtichBack do nothing.
                mRender = null;
            }
        }
    }
}
