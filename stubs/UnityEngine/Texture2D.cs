// Stand-in for UnityEngine.Texture2D (Unity engine): a blank, opaque image of a given size (missing art).
namespace UnityEngine
{
    public class Texture2D : Texture
    {
        internal Texture2D() { }
        internal Texture2D(int width, int height) { w = width; h = height; }

        public Color GetPixel(int x, int y) { return Color.white; }
    }
}
