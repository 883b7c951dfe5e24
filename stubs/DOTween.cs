// Stand-in for DOTween (DG.Tweening): tweens that a hidden updater object advances each frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Object = UnityEngine.Object;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public enum Ease
    {
        OutQuad,
        Linear
    }

    public class Tween
    {
        internal Object target;
        internal float duration;
        internal Ease ease;
        internal Action begin;
        internal Action<float> apply;
        internal TweenCallback onStart;
        internal TweenCallback onComplete;
        private float _elapsed;
        private bool _started;
        private bool _finished;

        /// <summary>
        /// Jumps to the end and fires what has not fired; a finished tween ignores it.
        /// </summary>
        public void Complete()
        {
            if (_finished) return;
            Begin();
            apply(1);
            Finish();
        }

        /// <summary>
        /// False once the tween is over, or its target is destroyed.
        /// </summary>
        internal bool Update(float deltaTime)
        {
            if (_finished || target == null) return false;
            Begin();
            _elapsed += deltaTime;
            var t = Mathf.Clamp01(_elapsed / duration);
            apply(ease == Ease.Linear ? t : 1 - (1 - t) * (1 - t));
            if (t >= 1) Finish();
            return !_finished;
        }

        private void Begin()
        {
            if (_started) return;
            _started = true;
            begin();
            onStart?.Invoke();
        }

        private void Finish()
        {
            _finished = true;
            onComplete?.Invoke();
        }
    }

    public class Tweener : Tween
    {
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnStart<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onStart = action;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }

    /// <summary>
    /// Start values are read when a tween first updates.
    /// </summary>
    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform target, Vector3 endValue, float duration)
        {
            var from = Vector3.zero;
            return Run(target, duration, () => from = target.position, t => target.position = from + (endValue - from) * t);
        }

        /// <summary>
        /// Out to the punch and back to the start scale.
        /// </summary>
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration)
        {
            var from = Vector3.zero;
            return Run(target, duration, () => from = target.localScale, t => target.localScale = from + punch * Mathf.Sin(t * Mathf.PI));
        }

        public static Tweener DOFade(this Graphic target, float endValue, float duration)
        {
            var from = 0f;
            return Run(target, duration, () => from = target.color.a, t =>
            {
                var color = target.color;
                target.color = new Color(color.r, color.g, color.b, from + (endValue - from) * t);
            });
        }

        public static Tweener DOBlendableColor(this SpriteRenderer target, Color endValue, float duration)
        {
            var from = Color.white;
            return Run(target, duration, () => from = target.color, t => target.color = Color.Lerp(from, endValue, t));
        }

        private static Tweener Run(Object target, float duration, Action begin, Action<float> apply)
        {
            var tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            TweenUpdater.Add(tween);
            return tween;
        }
    }

    internal class TweenUpdater : MonoBehaviour
    {
        private static readonly List<Tween> Tweens = new List<Tween>();
        private static TweenUpdater _instance;

        internal static void Add(Tween tween)
        {
            if (_instance == null)
            {
                var host = new GameObject("[DOTween]");
                DontDestroyOnLoad(host);
                _instance = host.AddComponent<TweenUpdater>();
            }
            Tweens.Add(tween);
        }

        private void Update()
        {
            foreach (var tween in Tweens.ToList())
            {
                if (!tween.Update(Time.deltaTime)) Tweens.Remove(tween);
            }
        }
    }
}
