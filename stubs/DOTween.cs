// Stand-in for the tween library (DG.Tweening): the tweens Transformer starts, run frame by frame
// on scaled time by a component that outlives scene loads, as the library's own does.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        internal Component target;
        internal float duration, delay, elapsed;
        internal Action begin;
        internal Action<float> apply;
        bool begun;

        public Tweener SetDelay(float delay)
        {
            this.delay = delay;
            return this;
        }

        // Returns false once the tween is done or its target is gone.
        internal bool Advance(float dt)
        {
            if (target == null)
                return false;
            elapsed += dt;
            if (elapsed < delay)
                return true;
            if (!begun)
            {
                begun = true;
                begin();
            }
            float t = duration <= 0f ? 1f : Mathf.Clamp((elapsed - delay) / duration, 0f, 1f);
            apply(t);
            return t < 1f;
        }
    }

    public class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent instance;
        readonly List<Tweener> tweens = new List<Tweener>();

        internal static Tweener Add(Component target, float duration, Action begin, Action<float> apply)
        {
            if (instance == null)
            {
                GameObject go = new GameObject("[DOTween]");
                UnityEngine.Object.DontDestroyOnLoad(go);
                instance = go.AddComponent<DOTweenComponent>();
            }
            Tweener tween = new Tweener { target = target, duration = duration, begin = begin, apply = apply };
            instance.tweens.Add(tween);
            return tween;
        }

        void Update()
        {
            tweens.RemoveAll(t => !t.Advance(Time.deltaTime));
        }
    }

    public static class ShortcutExtensions
    {
        // Swings the scale out by punch and back, vibrato times.
        public static Tweener DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato)
        {
            // The swing here keeps its full size until it snaps back, where DOTween's punch dies
            // away, and these tweens run linearly, unlike DOTween's default OutQuad ease.
            Vector3 start = Vector3.zero;
            return DOTweenComponent.Add(target, duration, () => start = target.localScale,
                t => target.localScale = t < 1f ? start + punch * Mathf.Sin(Mathf.PI * vibrato * t) : start);
        }

        public static Tweener DOBlendableLocalRotateBy(this Transform target, Vector3 byValue, float duration)
        {
            Quaternion start = Quaternion.identity;
            // Each rotation is rebuilt from its own start, so overlapping tweens override rather
            // than add up as DOTween's blendable ones do.
            return DOTweenComponent.Add(target, duration, () => start = target.localRotation,
                t => target.localRotation = start * Quaternion.Euler(byValue * t));
        }

        public static Tweener DOAnchorPos(this RectTransform target, Vector2 endValue, float duration)
        {
            Vector2 start = default;
            return DOTweenComponent.Add(target, duration, () => start = target.anchoredPosition,
                t => target.anchoredPosition = start + (endValue - start) * t);
        }
    }
}
