// Stand-in for DG.Tweening.LoopType (DOTween): Restart plays each loop from the start, Yoyo goes back and forth.
namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }
}
