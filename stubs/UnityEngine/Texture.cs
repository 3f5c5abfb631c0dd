// Stand-in for UnityEngine.Texture (Unity engine): an image's size; no pixels are drawn.
namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w = 1, h = 1;
        public virtual int width { get { return w; } }
        public virtual int height { get { return h; } }
    }
}
