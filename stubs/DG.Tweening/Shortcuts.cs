// Stand-in for the DG.Tweening tweening library: shortcut tweens on engine types and tween settings.
using System;
using DG.Tweening.Core;
using DG.Tweening.Plugins.Core.PathCore;
using DG.Tweening.Plugins.Options;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        internal static TweenerCore<T1, T2, TO> Custom<T1, T2, TO>(object target, float dur, Action<TweenerCore<T1, T2, TO>> setup) where TO : struct
        {
            var tw = new TweenerCore<T1, T2, TO> { target = target, duration = dur };
            setup(tw);
            return tw;
        }

        /// <summary>A tween from the value read at startup to end (start + end when relative).</summary>
        internal static TweenerCore<T, T, TO> Make<T, TO>(object target, Func<T> get, Action<T> set, T end, float dur,
            Func<T, T, float, T> lerp, Func<T, T, T> add, Func<T, T, T> resolve = null) where TO : struct
            => Custom<T, T, TO>(target, dur, tw =>
            {
                T start = default, to = end;
                tw.startup = () => { start = get(); to = tw.relative ? add(start, end) : resolve != null ? resolve(start, end) : end; };
                tw.apply = e => set(e == 1f ? to : e == 0f ? start : lerp(start, to, e));
            });

        internal static float Lerp(float a, float b, float t) => a + (b - a) * t;
        internal static Vector2 Lerp(Vector2 a, Vector2 b, float t) => new Vector2(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t));
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float t) => new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t));
        internal static Color Lerp(Color a, Color b, float t) => new Color(Lerp(a.r, b.r, t), Lerp(a.g, b.g, t), Lerp(a.b, b.b, t), Lerp(a.a, b.a, t));
        internal static Vector2 Add(Vector2 a, Vector2 b) => new Vector2(a.x + b.x, a.y + b.y);
        internal static Vector3 Add(Vector3 a, Vector3 b) => new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
        internal static Color Add(Color a, Color b) => new Color(a.r + b.r, a.g + b.g, a.b + b.b, a.a + b.a);
        static float Delta(float a, float b) => ((b - a) % 360f + 540f) % 360f - 180f;
        static Vector3 Shortest(Vector3 a, Vector3 b) => new Vector3(a.x + Delta(a.x, b.x), a.y + Delta(a.y, b.y), a.z + Delta(a.z, b.z));

        static TweenerCore<float, float, FloatOptions> F(object target, Func<float> get, Action<float> set, float end, float dur)
            => Make<float, FloatOptions>(target, get, set, end, dur, Lerp, (a, b) => a + b);
        static TweenerCore<Vector3, Vector3, VectorOptions> V3(object target, Func<Vector3> get, Action<Vector3> set, Vector3 end, float dur, Func<Vector3, Vector3, Vector3> resolve = null)
            => Make<Vector3, VectorOptions>(target, get, set, end, dur, Lerp, Add, resolve);
        static TweenerCore<Vector2, Vector2, VectorOptions> V2(object target, Func<Vector2> get, Action<Vector2> set, Vector2 end, float dur)
            => Make<Vector2, VectorOptions>(target, get, set, end, dur, Lerp, Add);
        static TweenerCore<Color, Color, ColorOptions> C(object target, Func<Color> get, Action<Color> set, Color end, float dur)
            => Make<Color, ColorOptions>(target, get, set, end, dur, Lerp, Add);
        static Vector3 WithAxis(Vector3 v, int axis, float f) { if (axis == 0) v.x = f; else if (axis == 1) v.y = f; else v.z = f; return v; }
        static Color WithAlpha(Color c, float a) { c.a = a; return c; }

        // Transform
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOMove(this Transform t, Vector3 end, float dur, bool snapping = false)
            => V3(t, () => t.position, v => t.position = v, end, dur);
        /// <summary>
        /// snapping is accepted but ignored by every shortcut here, while DOTween rounds the
        /// tweened values to whole numbers when it is true.
        /// </summary>
        public static TweenerCore<float, float, FloatOptions> DOMoveX(this Transform t, float end, float dur, bool snapping = false)
            => F(t, () => t.position.x, f => t.position = WithAxis(t.position, 0, f), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOMoveY(this Transform t, float end, float dur, bool snapping = false)
            => F(t, () => t.position.y, f => t.position = WithAxis(t.position, 1, f), end, dur);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOLocalMove(this Transform t, Vector3 end, float dur, bool snapping = false)
            => V3(t, () => t.localPosition, v => t.localPosition = v, end, dur);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveX(this Transform t, float end, float dur, bool snapping = false)
            => F(t, () => t.localPosition.x, f => t.localPosition = WithAxis(t.localPosition, 0, f), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOLocalMoveY(this Transform t, float end, float dur, bool snapping = false)
            => F(t, () => t.localPosition.y, f => t.localPosition = WithAxis(t.localPosition, 1, f), end, dur);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, Vector3 end, float dur)
            => V3(t, () => t.localScale, v => t.localScale = v, end, dur);
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOScale(this Transform t, float end, float dur)
            => V3(t, () => t.localScale, v => t.localScale = v, new Vector3(end, end, end), dur);
        public static TweenerCore<float, float, FloatOptions> DOScaleX(this Transform t, float end, float dur)
            => F(t, () => t.localScale.x, f => t.localScale = WithAxis(t.localScale, 0, f), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOScaleY(this Transform t, float end, float dur)
            => F(t, () => t.localScale.y, f => t.localScale = WithAxis(t.localScale, 1, f), end, dur);
        /// <summary>
        /// Only RotateMode.Fast picks the shortest turn per axis: Delta sends 350 to 10 as +20,
        /// ending at 370. Every other mode lerps straight to end, so unlike DOTween the add modes
        /// are not relative here unless SetRelative is set.
        /// </summary>
        public static TweenerCore<Vector3, Vector3, QuaternionOptions> DORotate(this Transform t, Vector3 end, float dur, RotateMode mode = RotateMode.Fast)
            => Make<Vector3, QuaternionOptions>(t, () => t.eulerAngles, v => t.eulerAngles = v, end, dur, Lerp, Add, mode == RotateMode.Fast ? Shortest : null);
        public static TweenerCore<Vector3, Vector3, QuaternionOptions> DOLocalRotate(this Transform t, Vector3 end, float dur, RotateMode mode = RotateMode.Fast)
            => Make<Vector3, QuaternionOptions>(t, () => t.localEulerAngles, v => t.localEulerAngles = v, end, dur, Lerp, Add, mode == RotateMode.Fast ? Shortest : null);

        /// <summary>Shakes the local position with a fading wave and lands back on the start.</summary>
        public static TweenerCore<Vector3, Vector3, VectorOptions> DOShakePosition(this Transform t, float duration, float strength = 1f, int vibrato = 10, float randomness = 90f, bool snapping = false, bool fadeOut = true)
            => Custom<Vector3, Vector3, VectorOptions>(t, duration, tw =>
            {
                tw.ease = Ease.Linear;
                Vector3 start = default;
                tw.startup = () => start = t.localPosition;
                tw.apply = e =>
                {
                    if (e >= 1f) { t.localPosition = start; return; }
                    // randomness and snapping are ignored; the offset follows a fixed sine on x
                    // and cosine on y with z kept, where DOTween shakes toward random directions.
                    float a = strength * (fadeOut ? 1f - e : 1f), w = e * vibrato * duration * 2f * MathF.PI;
                    t.localPosition = new Vector3(start.x + a * MathF.Sin(w), start.y + a * MathF.Cos(w * 1.3f), start.z);
                };
            });

        /// <summary>Walks the local position along straight segments at constant speed; waypoint i is reported when reached (0 = start).</summary>
        public static TweenerCore<Vector3, Path, PathOptions> DOLocalPath(this Transform t, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D, int resolution = 10, Color? gizmoColor = null)
            => Custom<Vector3, Path, PathOptions>(t, duration, tw0 =>
            {
                // pathType, pathMode, resolution and gizmoColor are ignored, so a CatmullRom path
                // still runs as straight segments, unlike DOTween, which curves it.
                var tw = (Tween)tw0;
                Vector3[] pts = null; float[] cum = null; int lastWp = -1;
                tw0.startup = () =>
                {
                    pts = new Vector3[path.Length + 1];
                    pts[0] = t.localPosition;
                    Array.Copy(path, 0, pts, 1, path.Length);
                    cum = new float[pts.Length];
                    for (int i = 1; i < pts.Length; i++)
                    {
                        Vector3 d = new Vector3(pts[i].x - pts[i - 1].x, pts[i].y - pts[i - 1].y, pts[i].z - pts[i - 1].z);
                        cum[i] = cum[i - 1] + MathF.Sqrt(d.x * d.x + d.y * d.y + d.z * d.z);
                    }
                };
                tw0.apply = e =>
                {
                    int last = pts.Length - 1, seg = 0;
                    float dist = e * cum[last];
                    while (seg < last - 1 && dist >= cum[seg + 1]) seg++;
                    float len = last == 0 ? 0f : cum[seg + 1] - cum[seg];
                    t.localPosition = e >= 1f || last == 0 ? pts[last] : Lerp(pts[seg], pts[seg + 1], len > 0f ? Math.Min(1f, (dist - cum[seg]) / len) : 1f);
                    int wp = e >= 1f ? last : seg;
                    while (lastWp < wp) { lastWp++; tw.onWaypointChange?.Invoke(lastWp); }
                };
            });

        public static int DOKill(this Component target, bool complete = false) => DOTween.Kill(target, complete);

        // RectTransform / layout
        public static TweenerCore<float, float, FloatOptions> DOAnchorPosX(this RectTransform t, float end, float dur, bool snapping = false)
            => F(t, () => t.anchoredPosition.x, f => t.anchoredPosition = new Vector2(f, t.anchoredPosition.y), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOAnchorPosY(this RectTransform t, float end, float dur, bool snapping = false)
            => F(t, () => t.anchoredPosition.y, f => t.anchoredPosition = new Vector2(t.anchoredPosition.x, f), end, dur);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOSizeDelta(this RectTransform t, Vector2 end, float dur, bool snapping = false)
            => V2(t, () => t.sizeDelta, v => t.sizeDelta = v, end, dur);
        public static TweenerCore<Vector2, Vector2, VectorOptions> DOPreferredSize(this LayoutElement l, Vector2 end, float dur, bool snapping = false)
            => V2(l, () => new Vector2(l.preferredWidth, l.preferredHeight), v => { l.preferredWidth = v.x; l.preferredHeight = v.y; }, end, dur);

        // Colours and fades
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this Graphic g, Color end, float dur) => C(g, () => g.color, c => g.color = c, end, dur);
        public static TweenerCore<Color, Color, ColorOptions> DOColor(this SpriteRenderer r, Color end, float dur) => C(r, () => r.color, c => r.color = c, end, dur);
        public static TweenerCore<float, float, FloatOptions> DOFade(this Graphic g, float end, float dur) => F(g, () => g.color.a, a => g.color = WithAlpha(g.color, a), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOFade(this SpriteRenderer r, float end, float dur) => F(r, () => r.color.a, a => r.color = WithAlpha(r.color, a), end, dur);
        public static TweenerCore<float, float, FloatOptions> DOFade(this CanvasGroup g, float end, float dur) => F(g, () => g.alpha, a => g.alpha = a, end, dur);
        public static TweenerCore<float, float, FloatOptions> DOFade(this AudioSource s, float end, float dur) => F(s, () => s.volume, v => s.volume = v, end, dur);
        public static TweenerCore<float, float, FloatOptions> DOIntensity(this Light l, float end, float dur) => F(l, () => l.intensity, v => l.intensity = v, end, dur);
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween { t.loops = loops; t.loopType = loopType; return t; }
        public static T SetRelative<T>(this T t, bool isRelative = true) where T : Tween { t.relative = isRelative; return t; }
        public static T SetUpdate<T>(this T t, bool isIndependentUpdate) where T : Tween { t.unscaled = isIndependentUpdate; return t; }
        public static T SetId<T>(this T t, object id) where T : Tween { t.id = id; return t; }
        public static T SetTarget<T>(this T t, object target) where T : Tween { t.target = target; return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T OnStart<T>(this T t, TweenCallback action) where T : Tween { t.onStart = action; return t; }
        public static T OnUpdate<T>(this T t, TweenCallback action) where T : Tween { t.onUpdate = action; return t; }
        public static T OnKill<T>(this T t, TweenCallback action) where T : Tween { t.onKill = action; return t; }
        public static T OnWaypointChange<T>(this T t, TweenCallback<int> action) where T : Tween { t.onWaypointChange = action; return t; }
        public static T Play<T>(this T t) where T : Tween { t.playing = true; return t; }
        public static T Pause<T>(this T t) where T : Tween { t.playing = false; return t; }
    }
}

namespace DG.Tweening.Plugins.Options
{
    public struct FloatOptions { }
    public struct VectorOptions { }
    public struct ColorOptions { }
    public struct QuaternionOptions { }
    public struct PathOptions { }
}

namespace DG.Tweening.Plugins.Core.PathCore
{
    /// <summary>Type marker for path tweens (the waypoints live in the tween).</summary>
    public class Path { }
}

namespace DG.Tweening.Plugins
{
    /// <summary>Type marker for path tweens.</summary>
    public class PathPlugin { }
}
