// Stand-in for the DG.Tweening tweening library: tweens and sequences stepped by the host's frame loop.
using System;
using System.Collections.Generic;
using DG.Tweening.Core;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();
    public delegate void TweenCallback<in T>(T value);

    /// <summary>
    /// Ease has fewer curves than DOTween, which also has the Quart, Expo, Circ, InOutElastic,
    /// InOutBounce and Flash families, so from InQuint on these members carry other numbers than
    /// the library's.
    /// </summary>
    public enum Ease { Unset, Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic, InQuint, OutQuint, InOutQuint, InElastic, OutElastic, InBack, OutBack, InOutBack, InBounce, OutBounce }
    public enum LoopType { Restart, Yoyo, Incremental }
    /// <summary>
    /// RotateMode has only two members here; DOTween also has WorldAxisAdd and LocalAxisAdd.
    /// </summary>
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { Linear, CatmullRom }
    public enum PathMode { Ignore, Full3D, TopDown2D, Sidescroller2D }
    public enum LogBehaviour { Default, Verbose, ErrorsOnly }

    public abstract class Tween
    {
        internal const float Eps = 1e-4f;
        public TweenCallback onComplete, onUpdate, onStart, onKill;
        public float timeScale = 1f;
        internal TweenCallback<int> onWaypointChange;
        internal object id, target;
        internal float delay, duration, pos;
        internal int loops = 1;
        internal LoopType loopType;
        internal Ease ease = Ease.OutQuad;
        internal bool relative, unscaled, active = true, playing = true, started, complete;
        internal Sequence parent;

        protected Tween() { DOTween.Add(this); }

        public float Duration(bool includeLoops = true) => !includeLoops ? duration : loops < 0 ? float.PositiveInfinity : duration * loops;
        public bool IsActive() => active;
        public bool IsPlaying() => active && playing && !complete;

        public void Kill(bool complete = false)
        {
            if (!active) return;
            if (complete) Complete();
            if (!active) return;
            active = false;
            DOTween.Remove(this);
            onKill?.Invoke();
        }

        public void Complete() { if (active && !complete && loops >= 0) Goto(delay + Duration()); }

        internal abstract void Startup();
        internal abstract void ApplyAt(float t, int loop);

        /// <summary>Moves the tween to time p (delay included) and fires its callbacks.</summary>
        internal void Goto(float p)
        {
            if (!active || (complete && parent == null)) return;
            pos = p;
            if (!started && p < delay - Eps) return;
            if (!started) { started = true; Startup(); onStart?.Invoke(); }
            float local = Math.Max(0f, p - delay);
            bool done = loops >= 0 && local >= Duration() - Eps;
            int loop; float lt;
            if (done) { loop = Math.Max(loops, 1) - 1; lt = 1f; }
            else if (duration <= 0f) { loop = 0; lt = 1f; }
            else { loop = (int)(local / duration); lt = Math.Min(1f, local / duration - loop); }
            ApplyAt(loopType == LoopType.Yoyo && loop % 2 == 1 ? 1f - lt : lt, loop);
            onUpdate?.Invoke();
            if (done && !complete)
            {
                complete = true;
                onComplete?.Invoke();
                if (parent == null) Kill();
            }
        }

        internal void Step()
        {
            float dt = unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            Goto(pos + dt * timeScale);
        }
    }

    public abstract class Tweener : Tween { }

    public sealed class Sequence : Tween
    {
        readonly List<(float at, Tween tween, TweenCallback cb)> items = new List<(float, Tween, TweenCallback)>();
        readonly HashSet<int> fired = new HashSet<int>();
        float lastInsert;
        int lastLoop;

        internal Sequence() { ease = Ease.Linear; }

        public Sequence Append(Tween t) => Insert(duration, t);
        public Sequence Join(Tween t) => Insert(lastInsert, t);
        public Sequence AppendInterval(float d) { duration += d; return this; }
        public Sequence AppendCallback(TweenCallback cb) => InsertCallback(duration, cb);
        public Sequence PrependInterval(float d) { Shift(d); return this; }

        public Sequence Prepend(Tween t)
        {
            Shift(t.delay + t.Duration());
            return Insert(0f, t);
        }

        public Sequence Insert(float at, Tween t)
        {
            DOTween.Remove(t);
            t.parent = this;
            lastInsert = at;
            items.Add((at, t, null));
            duration = Math.Max(duration, at + t.delay + t.Duration());
            Sort();
            return this;
        }

        public Sequence InsertCallback(float at, TweenCallback cb)
        {
            items.Add((at, null, cb));
            duration = Math.Max(duration, at);
            Sort();
            return this;
        }

        void Shift(float d)
        {
            for (int i = 0; i < items.Count; i++) items[i] = (items[i].at + d, items[i].tween, items[i].cb);
            duration += d;
        }

        void Sort()
        {
            // stable: items at the same time keep their insertion order
            for (int i = 1; i < items.Count; i++)
                for (int j = i; j > 0 && items[j - 1].at > items[j].at; j--) (items[j - 1], items[j]) = (items[j], items[j - 1]);
        }

        internal override void Startup() { }

        /// <summary>
        /// The sequence's own ease is never applied here: t arrives linear from Goto and maps
        /// straight to local time, whereas DOTween eases a whole sequence by its ease setting.
        /// </summary>
        internal override void ApplyAt(float t, int loop)
        {
            if (loop != lastLoop)
            {
                lastLoop = loop;
                fired.Clear();
                foreach (var it in items) if (it.tween != null) it.tween.complete = false;
            }
            float local = t * duration;
            for (int i = 0; i < items.Count; i++)
            {
                var it = items[i];
                if (it.tween != null)
                {
                    if (it.tween.started || local >= it.at - Eps) it.tween.Goto(Math.Max(0f, local - it.at));
                }
                else if (!fired.Contains(i) && local >= it.at - Eps)
                {
                    fired.Add(i);
                    it.cb?.Invoke();
                }
            }
        }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();

        static DOTween()
        {
            Host.AfterUpdate += StepAll;
            Host.OnReset += () => { foreach (var t in tweens) t.active = false; tweens.Clear(); };
        }

        internal static void Add(Tween t) => tweens.Add(t);

        internal static void Remove(Tween t) => tweens.Remove(t);

        static void StepAll()
        {
            foreach (var t in tweens.ToArray())
            {
                if (!t.active || !t.playing) continue;
                if (t.target is UnityEngine.Object o && o == null) { t.active = false; Remove(t); continue; }
                try { t.Step(); }
                catch (Exception e) { t.active = false; Remove(t); Debug.LogError(e.ToString()); }
            }
        }

        /// <summary>
        /// All three arguments are ignored and nothing is configured or returned, whereas DOTween's
        /// Init applies them and returns an object for further settings.
        /// </summary>
        public static void Init(bool? recycleAllByDefault = null, bool? useSafeMode = null, LogBehaviour? logBehaviour = null) { }

        public static Sequence Sequence() => new Sequence();

        public static TweenerCore<float, float, Plugins.Options.FloatOptions> To(DOGetter<float> getter, DOSetter<float> setter, float endValue, float duration)
            => ShortcutExtensions.Make<float, Plugins.Options.FloatOptions>(null, () => getter(), v => setter(v), endValue, duration, ShortcutExtensions.Lerp, (a, b) => a + b);

        public static TweenerCore<Vector3, Vector3, Plugins.Options.VectorOptions> To(DOGetter<Vector3> getter, DOSetter<Vector3> setter, Vector3 endValue, float duration)
            => ShortcutExtensions.Make<Vector3, Plugins.Options.VectorOptions>(null, () => getter(), v => setter(v), endValue, duration, ShortcutExtensions.Lerp, ShortcutExtensions.Add);

        public static int Kill(object targetOrId, bool complete = false)
        {
            int n = 0;
            foreach (var t in tweens.ToArray())
                if (Equals(t.target, targetOrId) || Equals(t.id, targetOrId)) { t.Kill(complete); n++; }
            return n;
        }

        public static int KillAll(bool complete = false)
        {
            var all = tweens.ToArray();
            foreach (var t in all) t.Kill(complete);
            return all.Length;
        }
    }

    internal static class EaseCurve
    {
        public static float Evaluate(Ease e, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1f;
            switch (e)
            {
                case Ease.Linear: return t;
                case Ease.InSine: return 1f - MathF.Cos(t * MathF.PI / 2f);
                case Ease.OutSine: return MathF.Sin(t * MathF.PI / 2f);
                case Ease.InOutSine: return -(MathF.Cos(MathF.PI * t) - 1f) / 2f;
                case Ease.InQuad: return t * t;
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - MathF.Pow(-2f * t + 2f, 2f) / 2f;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1f - MathF.Pow(1f - t, 3f);
                case Ease.InOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - MathF.Pow(-2f * t + 2f, 3f) / 2f;
                case Ease.InQuint: return MathF.Pow(t, 5f);
                case Ease.OutQuint: return 1f - MathF.Pow(1f - t, 5f);
                case Ease.InOutQuint: return t < 0.5f ? 16f * MathF.Pow(t, 5f) : 1f - MathF.Pow(-2f * t + 2f, 5f) / 2f;
                case Ease.InElastic: return -MathF.Pow(2f, 10f * t - 10f) * MathF.Sin((t * 10f - 10.75f) * (2f * MathF.PI / 3f));
                case Ease.OutElastic: return MathF.Pow(2f, -10f * t) * MathF.Sin((t * 10f - 0.75f) * (2f * MathF.PI / 3f)) + 1f;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1f + c3 * MathF.Pow(t - 1f, 3f) + c1 * MathF.Pow(t - 1f, 2f);
                case Ease.InOutBack:
                    return t < 0.5f ? MathF.Pow(2f * t, 2f) * ((c2 + 1f) * 2f * t - c2) / 2f
                                    : (MathF.Pow(2f * t - 2f, 2f) * ((c2 + 1f) * (t * 2f - 2f) + c2) + 2f) / 2f;
                case Ease.InBounce: return 1f - Bounce(1f - t);
                case Ease.OutBounce: return Bounce(t);
                default: return 1f - (1f - t) * (1f - t);
            }
        }

        static float Bounce(float t)
        {
            const float n = 7.5625f, d = 2.75f;
            if (t < 1f / d) return n * t * t;
            if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
            if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
            t -= 2.625f / d; return n * t * t + 0.984375f;
        }
    }
}

namespace DG.Tweening.Core
{
    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);

    /// <summary>A tween of one value: start is read when the delay ends, then each step sets the eased value.</summary>
    public class TweenerCore<T1, T2, TPlugOptions> : Tweener where TPlugOptions : struct
    {
        internal Action startup;
        internal Action<float> apply;
        internal override void Startup() => startup?.Invoke();
        internal override void ApplyAt(float t, int loop) => apply(t >= 1f ? 1f : t <= 0f ? 0f : EaseCurve.Evaluate(ease, t));
    }
}

namespace DG.Tweening.Core.Enums
{
    public enum UpdateMode { Update, Goto, IgnoreOnUpdate }
}
