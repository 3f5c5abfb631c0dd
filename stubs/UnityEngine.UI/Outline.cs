// Stand-in for UnityEngine.UI.Outline (Unity engine): an outline effect (a Shadow on every side); drawing is a no-op.
namespace UnityEngine.UI
{
    public class Outline : Shadow
    {
    }
}
