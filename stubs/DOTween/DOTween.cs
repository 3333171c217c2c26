// Stand-in for DOTween (DG.Tweening): Transform.DOMove / DOLookAt / DOPath, SetEase, SetLookAt, OnComplete.
// Tweens run in the Engine's frame over their duration, linearly (the only ease the scripts set), and
// call OnComplete at the end; a tween whose target is destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease { Linear }
    public enum PathType { Linear }
    public enum PathMode { Full3D }

    public abstract partial class Tween
    {
        internal Transform m_Target;
        internal float m_Duration, m_Elapsed;
        internal TweenCallback m_OnComplete;
        internal bool m_Started;

        internal abstract void Begin();
        internal abstract void Apply(float t);
    }

    public abstract partial class Tweener : Tween
    {
        internal bool m_HasLookAt;
        internal Vector3 m_LookAt;
    }

    sealed class FuncTweener : Tweener
    {
        public Action begin;
        public Action<float> apply;
        internal override void Begin() { begin(); }
        internal override void Apply(float t)
        {
            apply(t);
            if (m_HasLookAt) m_Target.LookAt(m_LookAt);
        }
    }

    /// <summary>The running tweens; Engine.Frame advances them.</summary>
    static class TweenRunner
    {
        static readonly List<Tween> s_Tweens = new List<Tween>();

        internal static T Add<T>(T t) where T : Tween { s_Tweens.Add(t); return t; }
        internal static void Clear() { s_Tweens.Clear(); }

        internal static void Update(float dt)
        {
            foreach (Tween t in s_Tweens.ToArray())
            {
                if (t.m_Target == null) { s_Tweens.Remove(t); continue; }
                if (!t.m_Started) { t.m_Started = true; t.Begin(); }
                t.m_Elapsed += dt;
                float k = t.m_Duration <= 0f ? 1f : Mathf.Clamp01(t.m_Elapsed / t.m_Duration);
                t.Apply(k);
                if (k >= 1f)
                {
                    s_Tweens.Remove(t);
                    if (t.m_OnComplete != null)
                    {
                        try { t.m_OnComplete(); }
                        catch (Exception e) { Engine.LogException(e); }
                    }
                }
            }
        }
    }

    public static partial class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            Vector3 from = default(Vector3);
            var t = new FuncTweener { m_Target = target, m_Duration = duration };
            t.begin = () => from = target.position;
            t.apply = k => target.position = Vector3.Lerp(from, endValue, k);
            return TweenRunner.Add(t);
        }

        public static Tweener DOLookAt(this Transform target, Vector3 towards, float duration)
        {
            Quaternion from = default(Quaternion), to = default(Quaternion);
            var t = new FuncTweener { m_Target = target, m_Duration = duration };
            t.begin = () =>
            {
                from = target.rotation;
                Vector3 d = towards - target.position;
                to = d.sqrMagnitude > 0f ? Quaternion.LookRotation(d) : from;
            };
            t.apply = k => target.rotation = Quaternion.Lerp(from, to, k);
            return TweenRunner.Add(t);
        }

        /// <summary>From the current position through each waypoint, at even speed along the way.</summary>
        public static Tweener DOPath(this Transform target, Vector3[] path, float duration, PathType pathType = PathType.Linear, PathMode pathMode = PathMode.Full3D)
        {
            var points = new List<Vector3>();
            var t = new FuncTweener { m_Target = target, m_Duration = duration };
            t.begin = () => { points.Add(target.position); points.AddRange(path); };
            t.apply = k =>
            {
                float total = 0f;
                for (int i = 1; i < points.Count; i++) total += Vector3.Distance(points[i - 1], points[i]);
                float d = total * k;
                for (int i = 1; i < points.Count; i++)
                {
                    float seg = Vector3.Distance(points[i - 1], points[i]);
                    if (d <= seg || i == points.Count - 1)
                    {
                        target.position = seg > 0f ? Vector3.Lerp(points[i - 1], points[i], d / seg) : points[i];
                        return;
                    }
                    d -= seg;
                }
            };
            return TweenRunner.Add(t);
        }
    }

    public static partial class TweenSettingsExtensions
    {
        /// <summary>
        /// The ease argument is ignored here, so every tween runs linearly; DOTween applies the
        /// ease it is given.
        /// </summary>
        public static T SetEase<T>(this T t, Ease ease) where T : Tween { return t; }
        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween { t.m_OnComplete = action; return t; }

        /// <summary>Keeps the target facing the point while it moves.</summary>
        public static T SetLookAt<T>(this T t, Vector3 lookAtPosition) where T : Tweener
        {
            t.m_HasLookAt = true;
            t.m_LookAt = lookAtPosition;
            return t;
        }
    }
}
