// Stand-in for DG.Tweening.TweenExtensions (DOTween): control of a running tween (play, pause, direction).
namespace DG.Tweening
{
    public static class TweenExtensions
    {
        public static T Play<T>(this T t) where T : Tween
        {
            t.DoPlay();
            return t;
        }

        public static T Pause<T>(this T t) where T : Tween
        {
            t.DoPause();
            return t;
        }

        public static void PlayForward(this Tween t)
        {
            t.DoPlayForward();
        }

        public static void PlayBackwards(this Tween t)
        {
            t.DoPlayBackwards();
        }
    }
}
