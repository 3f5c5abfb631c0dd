// Stand-in for DG.Tweening.ShortcutExtensions (DOTween): DO... shortcuts that tween a property of a Transform, RectTransform, UI graphic, SpriteRenderer or Material, and the by-target controls.
using System;
using System.Text;
using DG.Tweening.Core;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        static readonly System.Random scrambleRandom = new System.Random();

        // ---- value math ----

        static Func<float, float, float, float> Float(bool snapping)
        {
            return (a, b, t) =>
            {
                float v = a + (b - a) * t;
                return snapping ? (float)Math.Round(v) : v;
            };
        }

        static Func<Vector2, Vector2, float, Vector2> Vec2(bool snapping)
        {
            Func<float, float, float, float> f = Float(snapping);
            return (a, b, t) => new Vector2(f(a.x, b.x, t), f(a.y, b.y, t));
        }

        static Func<Vector3, Vector3, float, Vector3> Vec3(bool snapping)
        {
            Func<float, float, float, float> f = Float(snapping);
            return (a, b, t) => new Vector3(f(a.x, b.x, t), f(a.y, b.y, t), f(a.z, b.z, t));
        }

        static Color LerpColor(Color a, Color b, float t)
        {
            return new Color(a.r + (b.r - a.r) * t, a.g + (b.g - a.g) * t, a.b + (b.b - a.b) * t, a.a + (b.a - a.a) * t);
        }

        static float AddF(float a, float b) { return a + b; }
        static Vector2 Add2(Vector2 a, Vector2 b) { return a + b; }
        static Vector3 Add3(Vector3 a, Vector3 b) { return a + b; }

        static TweenerCore<float> FloatTween(object target, Func<float> get, Action<float> set, float end, float duration, bool snapping = false)
        {
            return new TweenerCore<float>(target, get, set, end, duration, Float(snapping), AddF);
        }

        static TweenerCore<Vector3> Vec3Tween(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, get, set, end, duration, Vec3(snapping), Add3);
        }

        // ---- Transform: position ----

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3Tween(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3Tween(target, () => target.localPosition, v => target.localPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveX(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.x,
                v => { Vector3 p = target.localPosition; p.x = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveY(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.y,
                v => { Vector3 p = target.localPosition; p.y = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOLocalMoveZ(this Transform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.localPosition.z,
                v => { Vector3 p = target.localPosition; p.z = v; target.localPosition = p; }, endValue, duration, snapping);
        }

        // Moves straight to endValue while making numJumps arcs of height jumpPower on Y.
        public static Tweener DOJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            // This returns a single Tweener with the arcs built into its lerp, whereas DOTween's
            // DOJump returns a Sequence.
            return new TweenerCore<Vector3>(target, () => target.position, v => target.position = v, endValue, duration,
                JumpLerp(jumpPower, numJumps, snapping), Add3);
        }

        public static Tweener DOLocalJump(this Transform target, Vector3 endValue, float jumpPower, int numJumps, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector3>(target, () => target.localPosition, v => target.localPosition = v, endValue, duration,
                JumpLerp(jumpPower, numJumps, snapping), Add3);
        }

        static Func<Vector3, Vector3, float, Vector3> JumpLerp(float jumpPower, int numJumps, bool snapping)
        {
            if (numJumps < 1) numJumps = 1;
            Func<Vector3, Vector3, float, Vector3> line = Vec3(snapping);
            return (a, b, t) =>
            {
                Vector3 v = line(a, b, t);
                float p = t * numJumps;
                p -= (float)Math.Floor(p);
                if (t >= 1f || t <= 0f) p = 0f;
                v.y += jumpPower * 4f * p * (1f - p);
                return v;
            };
        }

        // ---- Transform: scale ----

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return Vec3Tween(target, () => target.localScale, v => target.localScale = v, endValue, duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.x,
                v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return FloatTween(target, () => target.localScale.y,
                v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);
        }

        // ---- Transform: rotation (Euler angles in degrees) ----

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, false);
        }

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
        {
            return Rotate(target, endValue, duration, mode, true);
        }

        static Tweener Rotate(Transform target, Vector3 endValue, float duration, RotateMode mode, bool local)
        {
            if (mode == RotateMode.LocalAxisAdd)
            {
                // Adds the angles to the local rotation's Euler angles.
                Vector3 baseAngles = Vector3.zero;
                // DOTween's LocalAxisAdd turns the transform about its own local axes, as
                // Transform.Rotate in self space does; summing Euler angles here can end at a
                // different rotation once the start rotation is not identity.
                TweenerCore<Vector3> add = Vec3Tween(target, () => Vector3.zero,
                    v => target.localRotation = Quaternion.Euler(baseAngles + v), endValue, duration);
                add.onStartup = () => baseAngles = target.localRotation.eulerAngles;
                return add;
            }
            TweenerCore<Vector3> tw = local
                ? Vec3Tween(target, () => target.localRotation.eulerAngles, v => target.localRotation = Quaternion.Euler(v), endValue, duration)
                : Vec3Tween(target, () => target.rotation.eulerAngles, v => target.rotation = Quaternion.Euler(v), endValue, duration);
            if (mode == RotateMode.Fast)
            {
                tw.adjustEnd = (s, e) => new Vector3(s.x + Shortest(e.x - s.x), s.y + Shortest(e.y - s.y), s.z + Shortest(e.z - s.z));
            }
            return tw;
        }

        static float Shortest(float delta)
        {
            delta %= 360f;
            if (delta > 180f) delta -= 360f;
            if (delta < -180f) delta += 360f;
            return delta;
        }

        // ---- RectTransform ----

        public static Tweener DOAnchorPosX(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.x,
                v => { Vector2 p = target.anchoredPosition; p.x = v; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPosY(this RectTransform target, float endValue, float duration, bool snapping = false)
        {
            return FloatTween(target, () => target.anchoredPosition.y,
                v => { Vector2 p = target.anchoredPosition; p.y = v; target.anchoredPosition = p; }, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return Vec3Tween(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
        }

        public static Tweener DOSizeDelta(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return new TweenerCore<Vector2>(target, () => target.sizeDelta, v => target.sizeDelta = v, endValue, duration, Vec2(snapping), Add2);
        }

        // ---- UI graphics (Image, Text) ----

        public static Tweener DOColor(this Graphic target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, LerpColor, null);
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        public static Tweener DOText(this Text target, string endValue, float duration)
        {
            return TextTween(target, endValue, duration, false);
        }

        public static Tweener DOText(this Text target, string endValue, float duration, bool richTextEnabled, ScrambleMode scrambleMode)
        {
            // richTextEnabled is ignored here, so rich-text tags are revealed character by
            // character as plain text, while DOTween with true keeps each tag whole.
            return TextTween(target, endValue, duration, true);
        }

        // Writes endValue from its first character on; the rest shows the old text, or random digits when scrambling.
        static Tweener TextTween(Text target, string endValue, float duration, bool scramble)
        {
            endValue = endValue ?? "";
            return new TweenerCore<string>(target, () => target.text, s => target.text = s, endValue, duration, (a, b, t) =>
            {
                if (t < 0f) t = 0f;
                if (t > 1f) t = 1f;
                int n = (int)Math.Round(b.Length * t);
                StringBuilder sb = new StringBuilder(b.Substring(0, n));
                if (scramble)
                {
                    for (int i = n; i < b.Length; i++) sb.Append((char)('0' + scrambleRandom.Next(10)));
                }
                else if (a != null && a.Length > n)
                {
                    sb.Append(a.Substring(n));
                }
                return sb.ToString();
            }, null);
        }

        // ---- SpriteRenderer ----

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
        {
            return FloatTween(target, () => target.color.a,
                a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);
        }

        // ---- Material ----

        public static Tweener DOColor(this Material target, Color endValue, float duration)
        {
            return new TweenerCore<Color>(target, () => target.color, c => target.color = c, endValue, duration, LerpColor, null);
        }

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
        {
            return FloatTween(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);
        }

        public static int DOKill(this Material target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        // ---- by target ----

        public static int DOKill(this Component target, bool complete = false)
        {
            return DOTween.Kill(target, complete);
        }

        public static int DOPause(this Component target)
        {
            return DOTween.Pause(target);
        }

        public static int DOPlay(this Component target)
        {
            return DOTween.Play(target);
        }

        public static int DORestart(this Component target)
        {
            return DOTween.Restart(target);
        }
    }
}
