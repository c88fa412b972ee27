// A stand-in for DOTween (DG.Tweening), not the real library: the tweens and shortcuts that the
// scripts in src/ call, advanced once a frame by UnityEngine.Player.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases here. DOTween's Ease begins with Unset, so the numeric values of these names
    /// differ from DOTween's.
    /// </summary>
    public enum Ease
    {
        Linear,
        InQuad,
        OutQuad,
        InOutQuad
    }

    /// <summary>
    /// Waits its delay, then goes from the value it finds to its end value over its duration,
    /// ending exactly on the end value. It stops when its target is destroyed.
    /// </summary>
    public class Tween
    {
        internal static readonly List<Tween> active = new List<Tween>();
        private readonly UnityEngine.Object target;
        private readonly float duration;
        private readonly Func<Action<float>> begin;
        private Action<float> apply;
        private Ease ease = Ease.OutQuad;
        private float delay;
        private float elapsed;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            active.Add(this);
        }

        public Tween SetEase(Ease ease)
        {
            this.ease = ease;
            return this;
        }

        public Tween SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        internal static void AdvanceAll(float deltaTime)
        {
            foreach (Tween tween in active.ToArray())
                if (!tween.Advance(deltaTime)) active.Remove(tween);
        }

        private bool Advance(float deltaTime)
        {
            if (target == null) return false;
            elapsed += deltaTime;
            if (elapsed < delay) return true;
            apply ??= begin();
            float t = duration > 0f ? Math.Min((elapsed - delay) / duration, 1f) : 1f;
            apply(Eased(t));
            return t < 1f;
        }

        private float Eased(float t)
        {
            switch (ease)
            {
                case Ease.InQuad: return t * t;
                case Ease.OutQuad: return t * (2f - t);
                case Ease.InOutQuad: return t < 0.5f ? 2f * t * t : 1f - 2f * (1f - t) * (1f - t);
                default: return t;
            }
        }

        /// <summary>
        /// Exact at both ends, so a tween ends on its end value.
        /// </summary>
        internal static float Lerp(float from, float to, float t) => from * (1f - t) + to * t;
    }

    public static class ShortcutExtensions
    {
        public static Tween DOAnchorPosX(this RectTransform target, float endValue, float duration) =>
            To(target, duration, endValue, () => target.anchoredPosition.x,
                x => target.anchoredPosition = new Vector2(x, target.anchoredPosition.y));

        public static Tween DOAnchorPosY(this RectTransform target, float endValue, float duration) =>
            To(target, duration, endValue, () => target.anchoredPosition.y,
                y => target.anchoredPosition = new Vector2(target.anchoredPosition.x, y));

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration) =>
            To(target, duration, endValue, () => target.localPosition.x,
                x => target.localPosition = new Vector3(x, target.localPosition.y, target.localPosition.z));

        public static Tween DOColor(this Image target, Color endValue, float duration) =>
            ToColor(target, duration, endValue, () => target.color, color => target.color = color);

        public static Tween DOColor(this SpriteRenderer target, Color endValue, float duration) =>
            ToColor(target, duration, endValue, () => target.color, color => target.color = color);

        private static Tween To(UnityEngine.Object target, float duration, float endValue, Func<float> get, Action<float> set) =>
            new Tween(target, duration, () =>
            {
                float from = get();
                return t => set(Tween.Lerp(from, endValue, t));
            });

        private static Tween ToColor(UnityEngine.Object target, float duration, Color endValue, Func<Color> get, Action<Color> set) =>
            new Tween(target, duration, () =>
            {
                Color from = get();
                return t => set(new Color(Tween.Lerp(from.r, endValue.r, t), Tween.Lerp(from.g, endValue.g, t),
                    Tween.Lerp(from.b, endValue.b, t), Tween.Lerp(from.a, endValue.a, t)));
            });
    }
}
