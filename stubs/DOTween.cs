// Stand-in for DOTween (DG.Tweening): a small working replacement for the calls src/ makes. Tweens
// really change their values; the player loop advances them once per frame through
// DOTween.ManualUpdate on scaled time, and DOTween.Clear drops them all.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening.Plugins { /// <summary>Holds the namespace that src imports; nothing in src uses a member of it.</summary>
    public static class PluginsNamespace { } }

namespace DG.Tweening
{
    public enum Ease
    {
        Linear, InSine, OutSine, InOutSine, InQuad, OutQuad, InOutQuad, InCubic, OutCubic, InOutCubic,
        InExpo, OutExpo, InOutExpo, InBack, OutBack, InOutBack
    }
    public enum LoopType { Restart, Yoyo, Incremental }
    public enum RotateMode { Fast, FastBeyond360 }
    public enum PathType { CatmullRom }
    public enum PathMode { Ignore, Sidescroller2D }
    public enum ShakeRandomnessMode { Full }

    public delegate T DOGetter<out T>();
    public delegate void DOSetter<in T>(T pNewValue);
    public delegate void TweenCallback();

    public class Tween
    {
        const double Eps = 1e-5;
        internal readonly object target;
        internal float duration, delay;
        internal Ease ease = Ease.OutQuad; // DOTween's default ease
        internal int loops = 1;
        internal LoopType loopType;
        internal bool speedBased, started, killed;
        internal TweenCallback onComplete;
        internal GameObject link; // killed with this object (SetLink)
        readonly Func<float> startup; // captures the start value; returns the distance (for speed-based)
        readonly Action<float> apply; // sets the value at progress p (0 start, 1 end, n after n incremental loops)
        double time;

        internal Tween(object target, float duration, Func<float> startup, Action<float> apply)
        {
            this.target = target; this.duration = duration; this.startup = startup; this.apply = apply;
        }

        // Advances by dt; returns false once the tween is over (completed or its target destroyed).
        internal bool Tick(float dt)
        {
            if ((target is UnityEngine.Object o && o == null) || (link is not null && link == null)) return false;
            time += dt;
            if (time < delay - Eps) return true;
            if (!started)
            {
                started = true;
                float dist = startup();
                if (speedBased) duration = duration > 0 ? dist / duration : 0;
            }
            double t = Math.Max(0, time - delay);
            if (duration <= 0 || (loops > 0 && t >= (double)duration * loops - Eps))
            {
                apply(Progress(Math.Max(loops, 1) - 1, 1f));
                killed = true;
                onComplete?.Invoke();
                return false;
            }
            int k = (int)Math.Floor((t + Eps) / duration);
            apply(Progress(k, (float)Math.Max(0, t / duration - k)));
            return true;
        }

        float Progress(int loop, float f)
        {
            if (loopType == LoopType.Yoyo && loop % 2 == 1) f = 1 - f;
            float e = Eval(ease, f);
            return loopType == LoopType.Incremental ? loop + e : e;
        }

        internal static float Eval(Ease ease, float t)
        {
            const float c1 = 1.70158f, c2 = c1 * 1.525f, c3 = c1 + 1;
            double pi = Math.PI;
            switch (ease)
            {
                case Ease.InSine: return 1 - (float)Math.Cos(t * pi / 2);
                case Ease.OutSine: return (float)Math.Sin(t * pi / 2);
                case Ease.InOutSine: return -((float)Math.Cos(pi * t) - 1) / 2;
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return 1 - (1 - t) * (1 - t);
                case Ease.InOutQuad: return t < 0.5f ? 2 * t * t : 1 - (-2 * t + 2) * (-2 * t + 2) / 2;
                case Ease.InCubic: return t * t * t;
                case Ease.OutCubic: return 1 - (1 - t) * (1 - t) * (1 - t);
                case Ease.InOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - (float)Math.Pow(-2 * t + 2, 3) / 2;
                case Ease.InExpo: return t <= 0 ? 0 : (float)Math.Pow(2, 10 * t - 10);
                case Ease.OutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
                case Ease.InOutExpo:
                    if (t <= 0 || t >= 1) return t <= 0 ? 0 : 1;
                    return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2 : (2 - (float)Math.Pow(2, -20 * t + 10)) / 2;
                case Ease.InBack: return c3 * t * t * t - c1 * t * t;
                case Ease.OutBack: return 1 + c3 * (t - 1) * (t - 1) * (t - 1) + c1 * (t - 1) * (t - 1);
                case Ease.InOutBack:
                    return t < 0.5f
                        ? 4 * t * t * ((c2 + 1) * 2 * t - c2) / 2
                        : ((2 * t - 2) * (2 * t - 2) * ((c2 + 1) * (t * 2 - 2) + c2) + 2) / 2;
                default: return t;
            }
        }
    }

    public class Tweener : Tween
    {
        internal Tweener(object target, float duration, Func<float> startup, Action<float> apply)
            : base(target, duration, startup, apply) { }
    }

    public static class DOTween
    {
        static readonly List<Tween> tweens = new List<Tween>();
        /// <summary>
        /// Shakes draw their directions from this fixed-seed generator, so they repeat exactly from
        /// run to run. DOTween's own shakes use Unity's random numbers.
        /// </summary>
        internal static System.Random rng = new System.Random(1);

        /// <summary>
        /// Does nothing in this stub and returns nothing. DOTween's Init sets up the engine and
        /// returns an object for further settings.
        /// </summary>
        public static void Init() { }

        public static Tweener To(DOGetter<int> getter, DOSetter<int> setter, int endValue, float duration)
        {
            int s = 0;
            return Add(new Tweener(null, duration, () => { s = getter(); return Math.Abs(endValue - s); },
                p => setter((int)Math.Round(s + (endValue - s) * (double)p))));
        }

        // Host entry point: called by the player loop once per frame after LateUpdate. deltaTime is
        // scaled (0 while paused). Tweens made during this call start on the next one.
        public static void ManualUpdate(float deltaTime)
        {
            // DOTween's ManualUpdate also takes an unscaled delta and advances only tweens set to
            // manual updating. Here every live tween advances by the single scaled delta.
            for (int i = 0, n = tweens.Count; i < n && i < tweens.Count; i++)
            {
                Tween t = tweens[i];
                if (t.killed) continue;
                try { if (!t.Tick(deltaTime)) t.killed = true; }
                catch (Exception e) { t.killed = true; Debug.LogWarning("DOTween: a tween error was caught and the tween killed: " + e); }
            }
            tweens.RemoveAll(t => t.killed);
        }

        // Host entry point: kills every tween (used when the engine resets).
        public static void Clear()
        {
            foreach (Tween t in tweens) t.killed = true;
            tweens.Clear();
            // Reseeding makes shakes after a reset repeat the same sequence; DOTween's Clear has
            // no such step.
            rng = new System.Random(1);
        }

        internal static T Add<T>(T t) where T : Tween { tweens.Add(t); return t; }

        internal static int Kill(object target)
        {
            // Tweens are matched by reference and are only killed, never completed. DOTween's
            // DOKill takes a flag to complete them first, which this stub lacks.
            int n = 0;
            foreach (Tween t in tweens)
                if (!t.killed && ReferenceEquals(t.target, target)) { t.killed = true; n++; }
            return n;
        }

        internal static Tweener Float(object target, Func<float> get, Action<float> set, float end, float duration, bool snap = false)
        {
            float s = 0;
            return Add(new Tweener(target, duration, () => { s = get(); return Math.Abs(end - s); },
                p => { float v = s + (end - s) * p; set(snap ? (float)Math.Round(v) : v); }));
        }

        // end maps the captured start value to the end value (rotations adjust it to the shortest way).
        internal static Tweener Vector(object target, Func<Vector3> get, Action<Vector3> set, Func<Vector3, Vector3> end, float duration, bool snap = false)
        {
            Vector3 s = default, e = default;
            return Add(new Tweener(target, duration, () => { s = get(); e = end(s); return Vector3.Distance(s, e); },
                p =>
                {
                    Vector3 v = s + (e - s) * p;
                    set(snap ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v);
                }));
        }

        // Point at u in [0,1] on the Catmull-Rom segment p1..p2 (p0 and p3 are its neighbours).
        internal static Vector3 CatmullRom(Vector3 p0, Vector3 p1, Vector3 p2, Vector3 p3, float u)
        {
            float u2 = u * u, u3 = u2 * u;
            return (p1 * 2 + (p2 - p0) * u + (p0 * 2 - p1 * 5 + p2 * 4 - p3) * u2 + (p1 * 3 - p0 - p2 * 3 + p3) * u3) * 0.5f;
        }

        // Point at segment position s (0..pts.Length-1) of the Catmull-Rom curve through pts; the
        // end neighbours are mirrored.
        internal static Vector3 OnPath(Vector3[] pts, float s)
        {
            int n = pts.Length;
            if (n == 1) return pts[0];
            s = Math.Max(0, Math.Min(n - 1, s));
            int i = Math.Min((int)Math.Floor(s), n - 2);
            Vector3 p0 = i > 0 ? pts[i - 1] : pts[0] * 2 - pts[1];
            Vector3 p3 = i + 2 < n ? pts[i + 2] : pts[n - 1] * 2 - pts[n - 2];
            return CatmullRom(p0, pts[i], pts[i + 1], p3, s - i);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { t.ease = ease; return t; }
        public static T SetLoops<T>(this T t, int loops, LoopType loopType = LoopType.Restart) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops; t.loopType = loopType; return t;
        }
        public static T SetDelay<T>(this T t, float delay) where T : Tween { t.delay = delay; return t; }
        // The duration given to the DO call becomes a speed in units (or degrees) per second.
        public static T SetSpeedBased<T>(this T t, bool isSpeedBased = true) where T : Tween
        {
            if (!t.started) t.speedBased = isSpeedBased;
            return t;
        }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.onComplete = action; return t; }
        public static T SetLink<T>(this T t, GameObject gameObject) where T : Tween { t.link = gameObject; return t; }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
            => DOTween.Vector(target, () => target.position, v => target.position = v, s => endValue, duration, snapping);

        public static Tweener DOMoveX(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Float(target, () => target.position.x, v => { Vector3 p = target.position; p.x = v; target.position = p; }, endValue, duration, snapping);

        public static Tweener DOMoveY(this Transform target, float endValue, float duration, bool snapping = false)
            => DOTween.Float(target, () => target.position.y, v => { Vector3 p = target.position; p.y = v; target.position = p; }, endValue, duration, snapping);

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
            => DOTween.Vector(target, () => target.localScale, v => target.localScale = v, s => endValue, duration);

        public static Tweener DOScale(this Transform target, float endValue, float duration)
            => DOScale(target, new Vector3(endValue, endValue, endValue), duration);

        public static Tweener DOScaleX(this Transform target, float endValue, float duration)
            => DOTween.Float(target, () => target.localScale.x, v => { Vector3 s = target.localScale; s.x = v; target.localScale = s; }, endValue, duration);

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
            => DOTween.Float(target, () => target.localScale.y, v => { Vector3 s = target.localScale; s.y = v; target.localScale = s; }, endValue, duration);

        public static Tweener DORotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Vector(target, () => target.eulerAngles, v => target.eulerAngles = v, s => RotationEnd(s, endValue, mode), duration);

        public static Tweener DOLocalRotate(this Transform target, Vector3 endValue, float duration, RotateMode mode = RotateMode.Fast)
            => DOTween.Vector(target, () => target.localEulerAngles, v => target.localEulerAngles = v, s => RotationEnd(s, endValue, mode), duration);

        // FastBeyond360 turns through the given angles as they are; Fast takes the shortest way.
        static Vector3 RotationEnd(Vector3 s, Vector3 e, RotateMode mode)
        {
            if (mode == RotateMode.FastBeyond360) return e;
            return new Vector3(s.x + Shortest(s.x, e.x), s.y + Shortest(s.y, e.y), s.z + Shortest(s.z, e.z));
        }

        static float Shortest(float from, float to)
        {
            float d = (to - from) % 360;
            return d > 180 ? d - 360 : d < -180 ? d + 360 : d;
        }

        public static Tweener DOFade(this SpriteRenderer target, float endValue, float duration)
            => DOTween.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);

        public static Tweener DOFade(this Material target, float endValue, float duration)
            => DOTween.Float(target, () => target.color.a, a => { Color c = target.color; c.a = a; target.color = c; }, endValue, duration);

        public static Tweener DOFloat(this Material target, float endValue, string property, float duration)
            => DOTween.Float(target, () => target.GetFloat(property), v => target.SetFloat(property, v), endValue, duration);

        // Moves along a Catmull-Rom path from the current position through the waypoints at constant
        // speed; resolution is the number of samples per segment used to measure it.
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType, PathMode pathMode, int resolution = 10)
        {
            Vector3[] pts = null;
            float[] lengths = null; // cumulative length at each sample
            int res = Math.Max(1, resolution);
            Func<float> startup = () =>
            {
                pts = new Vector3[path.Length + 1];
                pts[0] = target.position;
                Array.Copy(path, 0, pts, 1, path.Length);
                int samples = (pts.Length - 1) * res;
                lengths = new float[samples + 1];
                Vector3 prev = pts[0];
                for (int j = 1; j <= samples; j++)
                {
                    Vector3 q = DOTween.OnPath(pts, (float)j / res);
                    lengths[j] = lengths[j - 1] + Vector3.Distance(prev, q);
                    prev = q;
                }
                return lengths[samples];
            };
            Action<float> apply = p =>
            {
                float total = lengths[lengths.Length - 1], d = Math.Max(0, Math.Min(1, p)) * total;
                int j = 1;
                while (j < lengths.Length - 1 && lengths[j] < d) j++;
                float seg = lengths[j] - lengths[j - 1], f = seg > 0 ? (d - lengths[j - 1]) / seg : 1;
                target.position = DOTween.OnPath(pts, (j - 1 + f) / res);
            };
            return DOTween.Add(new Tweener(target, duration, startup, apply));
        }

        public static Tweener DOShakePosition(this Transform target, float duration, float strength = 1, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
            => DOShakePosition(target, duration, new Vector3(strength, strength, strength), vibrato, randomness, snapping, fadeOut, randomnessMode);

        // Shakes localPosition in the XY plane through vibrato-per-second random offsets of the given
        // strength; each new direction turns back from the last by 180 +- randomness degrees. With
        // fadeOut the offsets shrink and it ends where it started.
        public static Tweener DOShakePosition(this Transform target, float duration, Vector3 strength, int vibrato = 10, float randomness = 90,
            bool snapping = false, bool fadeOut = true, ShakeRandomnessMode randomnessMode = ShakeRandomnessMode.Full)
        {
            Vector3 start = default;
            Vector3[] offsets = null;
            Func<float> startup = () =>
            {
                start = target.localPosition;
                int n = Math.Max(1, (int)(vibrato * duration));
                offsets = new Vector3[n + 1];
                double angle = DOTween.rng.NextDouble() * 360;
                for (int i = 1; i <= n; i++)
                {
                    if (i == n && fadeOut) break;
                    if (i > 1) angle += 180 + (DOTween.rng.NextDouble() * 2 - 1) * randomness;
                    float scale = fadeOut ? 1 - (float)i / n : 1, rad = (float)(angle * Math.PI / 180);
                    offsets[i] = new Vector3((float)Math.Cos(rad) * strength.x, (float)Math.Sin(rad) * strength.y, 0) * scale;
                }
                return 0;
            };
            Action<float> apply = p =>
            {
                float s = Math.Max(0, Math.Min(1, p)) * (offsets.Length - 1);
                int i = Math.Min((int)s, offsets.Length - 2);
                Vector3 v = start + offsets[i] + (offsets[i + 1] - offsets[i]) * (s - i);
                target.localPosition = snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
            };
            return DOTween.Add(new Tweener(target, duration, startup, apply) { ease = Ease.Linear });
        }

        // Kills the tweens whose target is this object; returns how many.
        public static int DOKill(this Component target) => DOTween.Kill(target);
    }
}
