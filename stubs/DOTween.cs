// Stand-in for DOTween: tweens that interpolate from the value at their start to the end value, on
// scaled or unscaled time, and sequences of intervals and callbacks, driven by the frame loop.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening.Core;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear, OutQuad, InOutCubic, InExpo, InQuart, OutExpo, OutQuart }

    public enum LoopType { Restart, Yoyo }

    public enum RotateMode { Fast, LocalAxisAdd }

    public class Tween
    {
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal bool unscaled, relative;
        internal int loops = 1;
        internal LoopType loopType;
        internal TweenCallback onComplete;
        internal Func<bool, Action<float>> begin;
        Action<float> apply;

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }
        public Tween SetUpdate(bool isIndependentUpdate) { unscaled = isIndependentUpdate; return this; }
        public Tween SetRelative(bool isRelative) { relative = isRelative; return this; }
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops; this.loopType = loopType; return this; }
        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        /// <summary>Moves the tween on by one frame; false once it has completed.</summary>
        internal bool Update()
        {
            if (apply == null) apply = begin?.Invoke(relative) ?? (p => { });
            elapsed += unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            float total = loops < 0 ? float.PositiveInfinity : loops * duration;
            bool done = elapsed >= total - 1e-4f;
            float loop = done ? loops : duration > 0 ? elapsed / duration : 1;
            int index = Math.Max(0, (int)Math.Ceiling(loop) - 1);
            float t = loop - index;
            Fire(done ? total : elapsed);
            apply(Evaluate(loopType == LoopType.Yoyo && index % 2 == 1 ? 1 - t : t));
            if (done) onComplete?.Invoke();
            return !done;
        }

        internal virtual void Fire(float time) { }

        float Evaluate(float t)
        {
            switch (ease)
            {
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(2 - 2 * t, 3) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InQuart: return t * t * t * t;
                case Ease.OutQuart: return 1 - (float)Math.Pow(1 - t, 4);
                default: return t;
            }
        }
    }

    public class Sequence : Tween
    {
        readonly List<(float at, TweenCallback callback)> callbacks = new List<(float, TweenCallback)>();

        public Sequence AppendInterval(float interval) { duration += interval; return this; }
        public Sequence AppendCallback(TweenCallback callback) { callbacks.Add((duration, callback)); return this; }

        internal override void Fire(float time)
        {
            while (callbacks.Count > 0 && callbacks[0].at <= time + 1e-4f)
            {
                var callback = callbacks[0].callback;
                // Each callback is removed once it fires, so a sequence set to loop runs its
                // callbacks only on the first pass, whereas DOTween replays them on every loop.
                callbacks.RemoveAt(0);
                callback();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> tweens = new List<Tween>();

        public static Sequence Sequence()
        {
            var sequence = new Sequence { ease = Ease.Linear };
            tweens.Add(sequence);
            return sequence;
        }

        public static Tween To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration) =>
            Add(() => getter(), x => setter(x), endValue, (a, b) => a + b, (a, b, p) => a + (b - a) * p, duration);

        internal static Tween Add<T>(Func<T> get, Action<T> set, T end, Func<T, T, T> plus, Func<T, T, float, T> lerp, float duration)
        {
            var tween = new Tween { duration = duration };
            tween.begin = relative =>
            {
                T from = get(), to = relative ? plus(from, end) : end;
                return p => set(lerp(from, to, p));
            };
            tweens.Add(tween);
            return tween;
        }

        internal static void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.Update()) tweens.Remove(tween);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOMoveY(this Transform target, float endValue, float duration) =>
            DOTween.To(() => target.position.y, y => target.position = new Vector3(target.position.x, y, target.position.z), endValue, duration);

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast) =>
            DOTween.Add(() => target.eulerAngles, e => target.rotation = Quaternion.Euler(e.x, e.y, e.z), endValue,
                (a, b) => a + b, (a, b, p) => a + (b - a) * p, duration).SetRelative(mode == RotateMode.LocalAxisAdd);

        public static Tween DOColor(this Image target, Color endValue, float duration) =>
            DOTween.Add(() => target.color, c => target.color = c, endValue, null, Color.LerpUnclamped, duration);
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
}

namespace DG.Tweening.Plugins.Options
{
    /// <summary>Named by the scripts' usings only; the stand-in needs no tween options.</summary>
    public struct FloatOptions { }
}
