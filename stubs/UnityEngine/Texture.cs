// Stand-in for UnityEngine.Texture (Unity engine): an image's size (a missing picture's: 256 x 256, so that what shows it, a piece
// of furniture, has a size to point at); no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w = 256, h = 256;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }
}
