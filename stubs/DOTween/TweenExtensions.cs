// Stand-in for DG.Tweening.TweenExtensions (DOTween): control of a running tween (play, pause, direction, position, kill).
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

        public static void Goto(this Tween t, float to, bool andPlay = false)
        {
            t.DoGoto(to, andPlay);
        }

        // The length of one loop, or of all loops (infinite for an endless tween).
        public static float Duration(this Tween t, bool includeLoops = true)
        {
            return t.FullDuration(includeLoops);
        }

        public static void Kill(this Tween t, bool complete = false)
        {
            t.DoKill(complete);
        }
    }
}
