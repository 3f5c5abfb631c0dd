// Stand-in for DG.Tweening.Tween (DOTween): a tween's state, stepped each frame by the DOTween runner (delay, loops, ease, direction, callbacks).
using System;

namespace DG.Tweening
{
    public abstract class Tween
    {
        internal object target;
        internal float duration;
        internal float delay;
        internal float delayElapsed;
        internal float fullPosition;
        internal int loops = 1;
        internal LoopType loopType = LoopType.Restart;
        internal Ease ease = Ease.OutQuad;
        internal bool autoKill = true;
        internal bool isPlaying = true;
        internal bool isBackwards;
        internal bool isIndependentUpdate;
        internal bool started;
        internal bool startFired;
        internal bool isComplete;
        internal bool killed;
        internal TweenCallback onStart;
        internal TweenCallback onUpdate;
        internal TweenCallback onComplete;
        internal TweenCallback onRewind;

        // Reads the start value from the target (once, when the tween first runs after its delay).
        internal abstract void Startup();
        // Writes the value at eased position t (0 = start, 1 = end) to the target.
        internal abstract void Apply(float t);

        bool TargetGone
        {
            get
            {
                UnityEngine.Object o = target as UnityEngine.Object;
                return !ReferenceEquals(o, null) && o == null;
            }
        }

        bool Finite { get { return loops >= 0; } }

        float EndPosition { get { return duration * loops; } }

        internal float FullDuration(bool includeLoops)
        {
            return !includeLoops ? duration : Finite ? EndPosition : float.PositiveInfinity;
        }

        // Sets the position without firing callbacks; the tween plays on from there only if asked.
        internal void DoGoto(float position, bool andPlay)
        {
            if (killed) return;
            EnsureStarted();
            delayElapsed = delay;
            fullPosition = Finite && position > EndPosition ? EndPosition : position;
            ApplyAt(fullPosition);
            isComplete = Finite && fullPosition >= EndPosition;
            isPlaying = andPlay;
        }

        internal void Step(float dt)
        {
            if (killed || !isPlaying) return;
            if (TargetGone)
            {
                DOTween.Remove(this);
                return;
            }
            if (!isBackwards && delayElapsed < delay)
            {
                delayElapsed += dt;
                if (delayElapsed < delay) return;
                dt = delayElapsed - delay;
            }
            EnsureStarted();
            if (!startFired)
            {
                startFired = true;
                if (onStart != null) onStart();
                if (killed || !isPlaying) return;
            }
            fullPosition += isBackwards ? -dt : dt;
            bool done = false, rewound = false;
            if (isBackwards && fullPosition <= 0f)
            {
                fullPosition = 0f;
                isPlaying = false;
                rewound = true;
            }
            else if (!isBackwards && Finite && fullPosition >= EndPosition)
            {
                fullPosition = EndPosition;
                done = true;
            }
            ApplyAt(fullPosition);
            if (onUpdate != null) onUpdate();
            if (done && !killed) Finish();
            if (rewound && onRewind != null) onRewind();
        }

        void EnsureStarted()
        {
            if (started) return;
            started = true;
            Startup();
        }

        void ApplyAt(float position)
        {
            if (TargetGone) return;
            int loop = duration > 0f ? (int)Math.Floor(position / duration) : 0;
            if (Finite && loop > loops - 1) loop = loops - 1;
            if (loop < 0) loop = 0;
            float t = duration > 0f ? (position - loop * duration) / duration : 1f;
            if (t > 1f) t = 1f;
            if (t < 0f) t = 0f;
            if (loopType == LoopType.Yoyo && loop % 2 == 1) t = 1f - t;
            Apply(EaseMath.Evaluate(ease, t));
        }

        void Finish()
        {
            isComplete = true;
            isPlaying = false;
            if (onComplete != null) onComplete();
            if (autoKill) DOTween.Remove(this);
        }

        internal void DoPlay()
        {
            if (killed || isComplete) return;
            isPlaying = true;
        }

        internal void DoPause()
        {
            if (killed) return;
            isPlaying = false;
        }

        internal void DoPlayForward()
        {
            if (killed) return;
            isBackwards = false;
            if (!isComplete) isPlaying = true;
        }

        internal void DoPlayBackwards()
        {
            if (killed) return;
            isBackwards = true;
            isComplete = false;
            isPlaying = true;
        }

        internal void DoRestart()
        {
            if (killed) return;
            if (started)
            {
                fullPosition = 0f;
                ApplyAt(0f);
            }
            delayElapsed = 0f;
            isBackwards = false;
            isComplete = false;
            isPlaying = true;
        }

        // Goes to the end value and fires OnComplete; no effect on an endless loop.
        internal void DoComplete()
        {
            if (killed || isComplete || !Finite) return;
            EnsureStarted();
            fullPosition = EndPosition;
            ApplyAt(fullPosition);
            Finish();
        }

        internal void DoKill(bool complete)
        {
            if (killed) return;
            if (complete) DoComplete();
            DOTween.Remove(this);
        }
    }

    // The easing curves as plain math on t in [0, 1].
    static class EaseMath
    {
        internal static float Evaluate(Ease ease, float t)
        {
            // The overshoot of the Back curves is fixed at 1.70158, DOTween's default, and the
            // InElastic amplitude and period are fixed too; DOTween lets SetEase change these
            // values, which this table cannot do.
            const float back = 1.70158f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: { float u = t - 1f; return u * u * u + 1f; }
                case Ease.InOutCubic: { if (t < 0.5f) return 4f * t * t * t; float u = 2f * t - 2f; return 0.5f * u * u * u + 1f; }
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: { float u = t - 1f; return 1f - u * u * u * u; }
                case Ease.InCirc: return 1f - (float)Math.Sqrt(1f - t * t);
                case Ease.OutCirc: { float u = t - 1f; return (float)Math.Sqrt(1f - u * u); }
                case Ease.InElastic:
                    {
                        if (t <= 0f || t >= 1f) return t;
                        double u = t - 1.0;
                        return (float)(-Math.Pow(2, 10 * u) * Math.Sin((u - 0.075) * 2 * Math.PI / 0.3));
                    }
                case Ease.OutBack: { float u = t - 1f; return u * u * ((back + 1f) * u + back) + 1f; }
                case Ease.InOutBack:
                    {
                        float s = back * 1.525f;
                        float u = t * 2f;
                        if (u < 1f) return 0.5f * (u * u * ((s + 1f) * u - s));
                        u -= 2f;
                        return 0.5f * (u * u * ((s + 1f) * u + s) + 2f);
                    }
                case Ease.OutBounce:
                    {
                        const float n = 7.5625f, d = 2.75f;
                        if (t < 1f / d) return n * t * t;
                        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                        t -= 2.625f / d;
                        return n * t * t + 0.984375f;
                    }
            }
            return t;
        }
    }
}
