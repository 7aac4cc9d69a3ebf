// Stand-in for DOTween (DG.Tweening): the shortcuts the game calls (DOFade, DOScale,
// DOAnchorPos3DX, DOKill), SetEase and OnComplete. A tween moves its value over its duration as
// frames pass, eased, then calls OnComplete; a tween whose target is destroyed or killed is dropped.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    /// <summary>
    /// Only four eases are defined here; real DOTween's Ease has many more, such as InOutSine.
    /// </summary>
    public enum Ease { Linear, OutQuad, InExpo, OutCubic }

    public delegate void TweenCallback();

    public class Tween
    {
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Ease ease = Ease.OutQuad;
        internal TweenCallback onComplete;
        internal Func<Action<float>> start;
        Action<float> apply;

        /// <summary>Moves the tween on; true once it has reached its end.</summary>
        internal bool Advance(float deltaTime)
        {
            apply ??= start();
            elapsed += deltaTime;
            float t = duration <= 0 ? 1 : Mathf.Clamp01(elapsed / duration);
            apply(Evaluate(t));
            return t >= 1;
        }

        float Evaluate(float t) => ease switch
        {
            Ease.Linear => t,
            Ease.InExpo => t <= 0 ? 0 : t >= 1 ? 1 : MathF.Pow(2, 10 * (t - 1)),
            Ease.OutCubic => 1 - MathF.Pow(1 - t, 3),
            _ => 1 - (1 - t) * (1 - t)
        };
    }

    public class Tweener : Tween { }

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

    public static class ShortcutExtensions
    {
        public static Tweener DOFade(this Graphic target, float endValue, float duration) => To(target, duration, () =>
        {
            float from = target.color.a;
            return t => target.color = new Color(target.color.r, target.color.g, target.color.b, from + (endValue - from) * t);
        });

        public static Tweener DOFade(this CanvasGroup target, float endValue, float duration) => To(target, duration, () =>
        {
            float from = target.alpha;
            return t => target.alpha = from + (endValue - from) * t;
        });

        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration) => To(target, duration, () =>
        {
            Vector3 from = target.localScale;
            return t => target.localScale = from + (endValue - from) * t;
        });

        public static Tweener DOAnchorPos3DX(this RectTransform target, float endValue, float duration) => To(target, duration, () =>
        {
            float from = target.anchoredPosition3D.x;
            return t => target.anchoredPosition3D = new Vector3(from + (endValue - from) * t, target.anchoredPosition3D.y, target.anchoredPosition3D.z);
        });

        /// <summary>Stops the target's tweens where they are, without their OnComplete.</summary>
        public static int DOKill(this Component target) => TweenRunner.Kill(target);

        static Tweener To(UnityEngine.Object target, float duration, Func<Action<float>> start)
        {
            var tween = new Tweener { target = target, duration = duration, start = start };
            TweenRunner.Add(tween);
            return tween;
        }
    }

    /// <summary>Updates the tweens each frame, as DOTween's own hidden object does.</summary>
    internal class TweenRunner : MonoBehaviour
    {
        static TweenRunner instance;
        static readonly List<Tween> tweens = new();

        internal static void Add(Tween tween)
        {
            if (instance == null)
            {
                tweens.Clear();
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                instance = go.AddComponent<TweenRunner>();
            }
            tweens.Add(tween);
        }

        internal static int Kill(UnityEngine.Object target) => tweens.RemoveAll(tween => tween.target == target);

        void Update()
        {
            foreach (Tween tween in tweens.ToList())
            {
                if (!tweens.Contains(tween)) continue;
                if (tween.target == null) tweens.Remove(tween);
                else if (tween.Advance(Time.deltaTime))
                {
                    tweens.Remove(tween);
                    tween.onComplete?.Invoke();
                }
            }
        }
    }
}
