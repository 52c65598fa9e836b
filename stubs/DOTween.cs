// Stand-in for DOTween (DG.Tweening): tweens of a transform's scale and a light's intensity,
// each with an ease and a completion callback, advanced with the scene's frames.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InCubic, OutCubic }

    public delegate void TweenCallback();

    public class Tween
    {
        private static readonly List<Tween> running = new();
        private readonly float duration;
        private readonly Action<float> apply;
        private float elapsed;
        internal Ease ease;
        internal TweenCallback onComplete;

        internal Tween(float duration, Action<float> apply)
        {
            (this.duration, this.apply) = (duration, apply);
            running.Add(this);
        }

        internal static void Reset() => running.Clear();

        internal static void Step(float dt)
        {
            foreach (var tween in running.ToList())
            {
                tween.elapsed += dt;
                var t = Mathf.Clamp01(tween.elapsed / tween.duration);
                tween.apply(tween.ease switch {
                    Ease.InCubic => t * t * t,
                    Ease.OutCubic => 1 - (1 - t) * (1 - t) * (1 - t),
                    _ => 1 - (1 - t) * (1 - t),
                });
                if (t < 1)
                    continue;
                running.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    public static class ShortcutExtensions
    {
        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            var start = target.localScale;
            return new Tween(duration, t => target.localScale = start + (endValue - start) * t);
        }

        public static Tween DOIntensity(this Light target, float endValue, float duration)
        {
            var start = target.intensity;
            return new Tween(duration, t => target.intensity = start + (endValue - start) * t);
        }
    }

    public static class TweenSettingsExtensions
    {
        public static T SetEase<T>(this T tween, Ease ease) where T : Tween
        {
            tween.ease = ease;
            return tween;
        }

        public static T OnComplete<T>(this T tween, TweenCallback action) where T : Tween
        {
            tween.onComplete = action;
            return tween;
        }
    }
}
