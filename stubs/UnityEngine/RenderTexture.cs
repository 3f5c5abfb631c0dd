// Stand-in for UnityEngine.RenderTexture (Unity engine): a render target of a given size; nothing is rendered.
namespace UnityEngine
{
    public class RenderTexture : Texture
    {
        internal RenderTexture() { }
    }
}
