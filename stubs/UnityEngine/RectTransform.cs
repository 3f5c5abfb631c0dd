// Stand-in for UnityEngine.RectTransform (Unity engine): a Transform with a plain 2D rectangle (size around a centred pivot).
namespace UnityEngine
{
    /// <summary>
    /// Keeps a size around a pivot that is always the centre, so rect starts at minus half the
    /// size. In Unity the pivot can be set, and sizeDelta equals the size only when the anchors
    /// meet.
    /// </summary>
    public sealed class RectTransform : Transform
    {
        public enum Axis { Horizontal = 0, Vertical = 1 }

        Vector2 size;

        internal RectTransform() { }

        public Vector2 anchoredPosition
        {
            get { return new Vector2(localPosition.x, localPosition.y); }
            set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
        }

        public Vector3 anchoredPosition3D { get { return localPosition; } set { localPosition = value; } }
        public Vector2 sizeDelta { get { return size; } set { size = value; } }

        // Lower-left and upper-right corners relative to the anchor: anchoredPosition -/+ half the size.
        public Vector2 offsetMin
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x - size.x / 2, a.y - size.y / 2); }
            set { SetCorners(value, offsetMax); }
        }

        public Vector2 offsetMax
        {
            get { Vector2 a = anchoredPosition; return new Vector2(a.x + size.x / 2, a.y + size.y / 2); }
            set { SetCorners(offsetMin, value); }
        }

        void SetCorners(Vector2 min, Vector2 max)
        {
            size = new Vector2(max.x - min.x, max.y - min.y);
            anchoredPosition = new Vector2((min.x + max.x) / 2, (min.y + max.y) / 2);
        }

        public Rect rect { get { return new Rect(-size.x / 2, -size.y / 2, size.x, size.y); } }

        public void GetLocalCorners(Vector3[] fourCornersArray)
        {
            if (fourCornersArray == null || fourCornersArray.Length < 4) { Debug.LogError("Calling GetLocalCorners with an array that is null or has less than 4 elements."); return; }
            Rect r = rect;
            float x0 = r.x, y0 = r.y, x1 = r.x + r.width, y1 = r.y + r.height;
            fourCornersArray[0] = new Vector3(x0, y0, 0);
            fourCornersArray[1] = new Vector3(x0, y1, 0);
            fourCornersArray[2] = new Vector3(x1, y1, 0);
            fourCornersArray[3] = new Vector3(x1, y0, 0);
        }

        public void SetSizeWithCurrentAnchors(Axis axis, float size)
        {
            this.size = axis == Axis.Horizontal ? new Vector2(size, this.size.y) : new Vector2(this.size.x, size);
        }

        internal override void CopyPlacement(Transform src)
        {
            base.CopyPlacement(src);
            RectTransform r = src as RectTransform;
            if (r != null) size = r.size;
        }
    }
}
