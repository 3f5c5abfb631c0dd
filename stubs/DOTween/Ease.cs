// Stand-in for DG.Tweening.Ease (DOTween): the easing curves the game names.
namespace DG.Tweening
{
    public enum Ease
    {
        Linear,
        InSine,
        InQuad,
        OutQuad,
        InOutQuad,
        InCubic,
        OutCubic,
        InOutCubic,
        InQuart,
        OutQuart,
        InCirc,
        OutCirc,
        InElastic,
        OutBack,
        InOutBack,
        OutBounce
    }
}
