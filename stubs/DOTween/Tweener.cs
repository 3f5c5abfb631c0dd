// Stand-in for DG.Tweening.Tweener (DOTween): a tween of one value, which can be turned into a From tween.
namespace DG.Tweening
{
    public abstract class Tweener : Tween
    {
        internal abstract void SetFrom(bool isRelative);
    }
}
