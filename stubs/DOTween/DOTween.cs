// Stand-in for DG.Tweening.DOTween (DOTween): the list of live tweens, stepped each frame by a hidden runner object, and the calls on tweens by target.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        static DOTweenComponent runner;

        internal static void Add(Tween t)
        {
            if (runner == null)
            {
                GameObject go = new GameObject("[DOTween]");
                go.hideFlags = HideFlags.HideAndDontSave;
                UnityEngine.Object.DontDestroyOnLoad(go);
                runner = go.AddComponent<DOTweenComponent>();
            }
            tweens.Add(t);
        }

        internal static void Remove(Tween t)
        {
            t.killed = true;
            t.isPlaying = false;
            tweens.Remove(t);
        }

        internal static void Step(float deltaTime, float unscaledDeltaTime)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed) t.Step(t.isIndependentUpdate ? unscaledDeltaTime : deltaTime);
            }
        }

        /// <summary>
        /// Tweens match by target reference only, while DOTween also matches a tween's id; a null
        /// target here selects every live tween, whereas DOTween's Kill returns 0 for null.
        /// </summary>
        static int ForTarget(object target, Action<Tween> action)
        {
            int n = 0;
            foreach (Tween t in tweens.ToArray())
            {
                if (!t.killed && (target == null || ReferenceEquals(t.target, target)))
                {
                    action(t);
                    n++;
                }
            }
            return n;
        }

        public static int Kill(object target, bool complete = false)
        {
            return ForTarget(target, t => t.DoKill(complete));
        }

        public static int Complete(object target)
        {
            return ForTarget(target, t => t.DoComplete());
        }

        public static int CompleteAll()
        {
            return ForTarget(null, t => t.DoComplete());
        }

        // Whether a live tween has this target (playing, or paused as well unless alsoCheckIfIsPlaying).
        public static bool IsTweening(object target, bool alsoCheckIfIsPlaying = false)
        {
            return tweens.Exists(t => !t.killed && !t.isComplete && ReferenceEquals(t.target, target) && (t.isPlaying || !alsoCheckIfIsPlaying));
        }

        public static int Pause(object target)
        {
            return ForTarget(target, t => t.DoPause());
        }

        public static int Play(object target)
        {
            return ForTarget(target, t => t.DoPlay());
        }

        internal static int Restart(object target)
        {
            return ForTarget(target, t => t.DoRestart());
        }

        // Kills every tween without callbacks.
        public static void Clear(bool destroy = false)
        {
            // The destroy argument is ignored here; in DOTween, true also destroys its hidden
            // object.
            foreach (Tween t in tweens.ToArray()) Remove(t);
        }
    }
}
