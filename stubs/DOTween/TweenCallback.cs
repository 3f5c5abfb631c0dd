// Stand-in for DG.Tweening.TweenCallback (DOTween): the callback of OnStart, OnUpdate and OnComplete.
namespace DG.Tweening
{
    public delegate void TweenCallback();
}
