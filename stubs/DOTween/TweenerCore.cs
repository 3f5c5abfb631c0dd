// Stand-in for DG.Tweening.Core.TweenerCore (DOTween): a tweener of one value of type T, read and written through a getter and a setter.
using System;

namespace DG.Tweening.Core
{
    public class TweenerCore<T> : Tweener
    {
        readonly Func<T> getter;
        readonly Action<T> setter;
        readonly Func<T, T, float, T> lerp;
        readonly Func<T, T, T> add;
        T startValue;
        T endValue;
        bool startSet;

        // Called at startup with the start value; may change the end value (e.g. the shortest way round).
        internal Func<T, T, T> adjustEnd;
        // Called at startup before the start value is read.
        internal Action onStartup;

        internal TweenerCore(object target, Func<T> getter, Action<T> setter, T endValue, float duration,
            Func<T, T, float, T> lerp, Func<T, T, T> add)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.endValue = endValue;
            this.duration = duration;
            this.lerp = lerp;
            this.add = add;
            DOTween.Add(this);
        }

        internal override void Startup()
        {
            if (onStartup != null) onStartup();
            if (startSet) return;
            startValue = getter();
            startSet = true;
            if (adjustEnd != null) endValue = adjustEnd(startValue, endValue);
        }

        internal override void Apply(float t)
        {
            setter(lerp(startValue, endValue, t));
        }

        // The given end value becomes the start (added to the current value if relative); the current value becomes the end.
        internal override void SetFrom(bool isRelative)
        {
            if (started) return;
            T current = getter();
            startValue = isRelative && add != null ? add(current, endValue) : endValue;
            endValue = current;
            startSet = true;
            setter(startValue);
        }
    }
}
