// Stand-in for UnityEngine.Sprite (Unity engine): a region of a texture; blank when the art is missing.
namespace UnityEngine
{
    public class Sprite : Object
    {
        Rect region;

        internal Sprite() { }

        public Rect textureRect { get { return region; } }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return Create(texture, rect, pivot, 100f); }
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit)
        {
            Sprite s = new Sprite();
            s.region = rect;
            s.name = texture == null ? "" : texture.name;
            return s;
        }
    }
}
