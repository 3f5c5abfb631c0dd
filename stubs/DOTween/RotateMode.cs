// Stand-in for DG.Tweening.RotateMode (DOTween): Fast takes the shortest way, FastBeyond360 the given angles, LocalAxisAdd adds them on the local axes.
namespace DG.Tweening
{
    public enum RotateMode
    {
        Fast,
        FastBeyond360,
        LocalAxisAdd
    }
}
