// Stand-in for UnityEngine.Rect (Unity engine): a plain 2D rectangle.
namespace UnityEngine
{
    /// <summary>
    /// A plain rectangle whose xMax can only be read, unlike Unity's, which can also be set.
    /// </summary>
    public struct Rect
    {
        public float x;
        public float y;
        public float width;
        public float height;

        public Rect(float x, float y, float width, float height) { this.x = x; this.y = y; this.width = width; this.height = height; }

        public float xMax { get { return x + width; } }
        public Vector2 size { get { return new Vector2(width, height); } set { width = value.x; height = value.y; } }

        public bool Contains(Vector2 point) { return point.x >= x && point.x < xMax && point.y >= y && point.y < y + height; }
    }
}
