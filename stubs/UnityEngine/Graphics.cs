// Stand-in for UnityEngine.Graphics (Unity engine): drawing calls; rendering is no-op.
namespace UnityEngine
{
    public static class Graphics
    {
        public static void Blit(Texture source, RenderTexture dest) { }
        public static void Blit(Texture source, RenderTexture dest, Material mat) { }
    }
}
