// Stand-in for DOTween (DG.Tweening): tweens and sequences that change their targets frame by frame,
// driven by a hidden DontDestroyOnLoad "[DOTween]" object on the engine's Time.deltaTime.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public abstract class Tween
    {
        internal float duration;
        internal int loops = 1;
        internal float elapsed;
        internal bool started, completed, killed;
        internal Sequence parent;
        internal TweenCallback onComplete;

        internal float FullDuration
        {
            get { return loops < 0 ? float.PositiveInfinity : duration * loops; }
        }

        internal virtual bool TargetGone
        {
            get { return false; }
        }

        internal abstract void Startup();

        internal abstract void Render(float loopTime);

        // Puts the tween at time t after its start; a Restart loop begins again from the start value.
        internal void Goto(float t)
        {
            if (completed || killed)
            {
                return;
            }
            if (!started)
            {
                started = true;
                Startup();
            }
            if (t >= FullDuration)
            {
                Render(duration);
                completed = true;
                if (onComplete != null)
                {
                    onComplete();
                }
                return;
            }
            Render(duration > 0f ? t % duration : 0f);
        }

        public virtual void Kill(bool complete = false)
        {
            if (killed)
            {
                return;
            }
            if (complete)
            {
                Goto(float.PositiveInfinity);
            }
            killed = true;
        }
    }

    public sealed class Tweener : Tween
    {
        readonly UnityEngine.Object target;
        readonly Func<Vector3> getter;
        readonly Action<Vector3> setter;
        readonly Func<Vector3, float, Vector3> evaluate;
        Vector3 startValue;

        internal Tweener(UnityEngine.Object target, Func<Vector3> getter, Action<Vector3> setter, Func<Vector3, float, Vector3> evaluate, float duration)
        {
            this.target = target;
            this.getter = getter;
            this.setter = setter;
            this.evaluate = evaluate;
            this.duration = duration;
        }

        internal override bool TargetGone
        {
            get { return target == null; }
        }

        internal override void Startup()
        {
            if (!TargetGone)
            {
                startValue = getter();
            }
        }

        internal override void Render(float loopTime)
        {
            if (!TargetGone)
            {
                setter(evaluate(startValue, duration > 0f ? loopTime / duration : 1f));
            }
        }
    }

    public sealed class Sequence : Tween
    {
        readonly List<KeyValuePair<float, Tween>> items = new List<KeyValuePair<float, Tween>>();
        float lastInsert;

        public Sequence Append(Tween t)
        {
            return Insert(duration, t);
        }

        public Sequence Join(Tween t)
        {
            return Insert(lastInsert, t);
        }

        // As in DOTween, a sequence that has started or was killed takes nothing more; the tween
        // then plays on its own.
        Sequence Insert(float at, Tween t)
        {
            if (started || killed || t.started || t.parent != null)
            {
                return this;
            }
            t.parent = this;
            if (t.loops < 0)
            {
                t.loops = 1;
            }
            items.Add(new KeyValuePair<float, Tween>(at, t));
            lastInsert = at;
            duration = Mathf.Max(duration, at + t.FullDuration);
            return this;
        }

        internal override void Startup()
        {
        }

        /// <summary>
        /// Children are never rewound here. Once a child has completed, its Goto returns at once,
        /// so a looped sequence plays its children only in the first loop. DOTween replays them in
        /// every loop.
        /// </summary>
        internal override void Render(float loopTime)
        {
            foreach (KeyValuePair<float, Tween> item in items)
            {
                if (loopTime >= item.Key)
                {
                    item.Value.Goto(loopTime - item.Key);
                }
            }
        }

        public override void Kill(bool complete = false)
        {
            base.Kill(complete);
            foreach (KeyValuePair<float, Tween> item in items)
            {
                item.Value.Kill();
            }
        }
    }

    public static class DOTween
    {
        internal static readonly List<Tween> Tweens = new List<Tween>();
        static DOTweenUpdater updater;

        public static Sequence Sequence()
        {
            return Add(new Sequence());
        }

        internal static T Add<T>(T tween) where T : Tween
        {
            // Without the updater (a new world), earlier tweens are gone with it.
            if (updater == null)
            {
                Tweens.Clear();
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                updater = go.AddComponent<DOTweenUpdater>();
            }
            Tweens.Add(tween);
            return tween;
        }
    }

    internal class DOTweenUpdater : MonoBehaviour
    {
        void Update()
        {
            foreach (Tween t in DOTween.Tweens.ToArray())
            {
                if (t.parent != null || t.killed)
                {
                    continue;
                }
                if (t.TargetGone)
                {
                    t.Kill();
                    continue;
                }
                t.elapsed += Time.deltaTime;
                t.Goto(t.elapsed);
                if (t.completed)
                {
                    t.Kill();
                }
            }
            DOTween.Tweens.RemoveAll(t => t.parent != null || t.killed);
        }
    }

    public static class TweenSettingsExtensions
    {
        /// <summary>
        /// DOTween ignores SetLoops on a tween that has already started, but this stub changes the
        /// count at any time. A count of 0 becomes a single play, and -1 makes the tween endless.
        /// </summary>
        public static T SetLoops<T>(this T t, int loops) where T : Tween
        {
            t.loops = loops == 0 ? 1 : loops;
            return t;
        }

        public static T OnComplete<T>(this T t, TweenCallback action) where T : Tween
        {
            t.onComplete = action;
            return t;
        }
    }

    public static class ShortcutExtensions
    {
        // DOTween's default ease, Ease.OutQuad.
        static float OutQuad(float f)
        {
            return f * (2f - f);
        }

        // Shakes about the start value vibrato times, dying away to rest on it at the end.
        static Vector3 Punch(Vector3 start, Vector3 punch, int vibrato, float f)
        {
            return start + punch * (Mathf.Sin(f * vibrato * Mathf.PI) * (1f - f));
        }

        static Tweener Make(Transform t, Func<Vector3> get, Action<Vector3> set, Func<Vector3, float, Vector3> evaluate, float duration)
        {
            return DOTween.Add(new Tweener(t, get, set, evaluate, duration));
        }

        public static Tweener DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, (s, f) => Vector3.LerpUnclamped(s, endValue, OutQuad(f)), duration);
        }

        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            Vector3 end = new Vector3(endValue, endValue, endValue);
            return Make(target, () => target.localScale, v => target.localScale = v, (s, f) => Vector3.LerpUnclamped(s, end, OutQuad(f)), duration);
        }

        public static Tweener DOScaleY(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = new Vector3(target.localScale.x, v.y, target.localScale.z),
                (s, f) => new Vector3(s.x, Mathf.LerpUnclamped(s.y, endValue, OutQuad(f)), s.z), duration);
        }

        public static Tweener DOScaleZ(this Transform target, float endValue, float duration)
        {
            return Make(target, () => target.localScale, v => target.localScale = new Vector3(target.localScale.x, target.localScale.y, v.z),
                (s, f) => new Vector3(s.x, s.y, Mathf.LerpUnclamped(s.z, endValue, OutQuad(f))), duration);
        }

        /// <summary>
        /// Unlike DOTween's punch shortcuts, these have no elasticity or snapping argument, and the
        /// shake shape is the stub's own formula.
        /// </summary>
        public static Tweener DOPunchPosition(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            return Make(target, () => target.localPosition, v => target.localPosition = v, (s, f) => Punch(s, punch, vibrato, f), duration);
        }

        public static Tweener DOPunchRotation(this Transform target, Vector3 punch, float duration, int vibrato = 10)
        {
            return Make(target, () => target.localEulerAngles, v => target.localEulerAngles = v, (s, f) => Punch(s, punch, vibrato, f), duration);
        }
    }
}
