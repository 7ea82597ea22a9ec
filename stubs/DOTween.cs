// Small working replacement for DOTween (DG.Tweening), which no package registry serves: the
// tweens the scripts start, advanced each frame by scaled time, and DOTweenAnimation.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Object target;
        internal Vector3 from, to;
        internal Func<Vector3> get;
        internal Action<Vector3> set;
        internal float duration, elapsed;
        internal bool snapping, started;
    }

    /// <summary>Runs the tweens; the engine stand-in steps it once a frame.</summary>
    public static class TweenRunner
    {
        static readonly List<Tweener> tweens = new List<Tweener>();

        public static bool Active { get { return tweens.Count > 0; } }

        internal static Tweener Add(Object target, Func<Vector3> get, Action<Vector3> set, Vector3 to, float duration, bool snapping)
        {
            var t = new Tweener { target = target, get = get, set = set, to = to, duration = duration, snapping = snapping };
            if (duration <= 0f) set(Snap(to, snapping));
            else tweens.Add(t);
            return t;
        }

        static Vector3 Snap(Vector3 v, bool snapping)
        {
            return snapping ? new Vector3((float)Math.Round(v.x), (float)Math.Round(v.y), (float)Math.Round(v.z)) : v;
        }

        public static void Step(float deltaTime)
        {
            foreach (Tweener t in tweens.ToArray())
            {
                if (t.target == null) { tweens.Remove(t); continue; }
                if (!t.started) { t.started = true; t.from = t.get(); }
                t.elapsed += deltaTime;
                float p = Math.Min(1f, t.elapsed / t.duration);
                t.set(Snap(Vector3.Lerp(t.from, t.to, 1f - (1f - p) * (1f - p)), t.snapping));
                if (p >= 1f) tweens.Remove(t);
            }
        }

        public static void Clear() { tweens.Clear(); }

        internal static bool Running(Tweener t) { return t != null && tweens.Contains(t); }

        internal static void Kill(Tweener t) { tweens.Remove(t); }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, () => target.anchoredPosition, v => target.anchoredPosition = v, endValue, duration, snapping);
        }

        public static Tweener DOAnchorPos3D(this RectTransform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, () => target.anchoredPosition3D, v => target.anchoredPosition3D = v, endValue, duration, snapping);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            return TweenRunner.Add(target, () => target.localScale, v => target.localScale = v, Vector3.one * endValue, duration, false);
        }

        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration, bool snapping = false)
        {
            return TweenRunner.Add(target, () => target.position, v => target.position = v, endValue, duration, snapping);
        }
    }

    /// <summary>Moves its own RectTransform's anchored position between where it started and endValueV3.</summary>
    public class DOTweenAnimation : MonoBehaviour
    {
        /// <summary>
        /// DOTween's DOTweenAnimation offers many tween types chosen in the inspector. This stub
        /// only ever moves the anchored position.
        /// </summary>
        public Vector3 endValueV3;
        public float duration = 1f;
        Vector3 start;
        float progress;
        int direction;
        Tweener current;

        void Awake() { start = transform.anchoredPosition3D; }

        public void DOPlay() { Play(1); }

        public void DOPlayBackwards() { Play(-1); }

        public void DORestart(bool fromHere = false)
        {
            TweenRunner.Kill(current);
            current = null;
            progress = 0f;
            transform.anchoredPosition3D = start;
            Play(1);
        }

        /// <summary>Already where it is told to go, or on its way there: nothing new starts.</summary>
        void Play(int dir)
        {
            float end = dir > 0 ? 1f : 0f;
            if (direction == dir && TweenRunner.Running(current)) return;
            TweenRunner.Kill(current);
            current = null;
            direction = dir;
            if (progress == end) return;
            current = TweenRunner.Add(this, () => new Vector3(progress, 0f, 0f), v => Apply(v.x), new Vector3(end, 0f, 0f), duration * Math.Abs(end - progress), false);
        }

        void Apply(float p)
        {
            progress = p;
            transform.anchoredPosition3D = Vector3.Lerp(start, endValueV3, p);
        }
    }
}
