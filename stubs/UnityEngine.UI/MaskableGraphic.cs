// Stand-in for UnityEngine.UI.MaskableGraphic (Unity engine): a Graphic that masks can clip.
namespace UnityEngine.UI
{
    public class MaskableGraphic : Graphic
    {
    }
}
