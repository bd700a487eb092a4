// Stand-in for DOTween (DG.Tweening): tweens advance in the engine stand-in's frame loop with real
// interpolation, end exactly on their target, then run their completion callback; shakes return to
// where they began; a tween whose target was destroyed is dropped.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public delegate void TweenCallback();

    public class Tween
    {
        public TweenCallback onComplete;
        internal UnityEngine.Object target;
        internal float duration, elapsed;
        internal Action<float> apply;
    }
    public class Tweener : Tween
    {
        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
    }

    public static class DOTween
    {
        internal static List<Tween> tweens = new List<Tween>();
        static System.Random random = new System.Random();

        internal static Tweener To(UnityEngine.Object target, float duration, Action<float> apply)
        {
            Tweener t = new Tweener { target = target, duration = duration, apply = apply };
            tweens.Add(t);
            return t;
        }
        internal static void Step(float dt)
        {
            foreach (Tween t in tweens.ToArray())
            {
                if (!tweens.Contains(t)) continue;
                if (t.target == null) { tweens.Remove(t); continue; }
                t.elapsed += dt;
                float k = t.duration <= 0 ? 1 : Math.Min(1, t.elapsed / t.duration);
                // Out-quad easing, DOTween's default; 1 lands exactly on the end value.
                t.apply(k >= 1 ? 1 : 1 - (1 - k) * (1 - k));
                if (k < 1) continue;
                tweens.Remove(t);
                if (t.onComplete != null) t.onComplete();
            }
        }
        internal static float Lerp(float a, float b, float k) { return k >= 1 ? b : a + (b - a) * k; }
        internal static Vector3 Lerp(Vector3 a, Vector3 b, float k) { return new Vector3(Lerp(a.x, b.x, k), Lerp(a.y, b.y, k), Lerp(a.z, b.z, k)); }
        // A random offset that fades out, and is gone at the end.
        internal static Vector3 Shake(float strength, float k)
        {
            if (k >= 1) return Vector3.zero;
            float s = strength * (1 - k);
            return new Vector3((float)(random.NextDouble() * 2 - 1) * s, (float)(random.NextDouble() * 2 - 1) * s, 0);
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOMove(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = t.position;
            return DOTween.To(t, duration, k => t.position = DOTween.Lerp(from, to, k));
        }
        public static Tweener DOMoveY(this Transform t, float to, float duration)
        {
            float from = t.position.y;
            return DOTween.To(t, duration, k => t.position = new Vector3(t.position.x, DOTween.Lerp(from, to, k), t.position.z));
        }
        public static Tweener DOLocalMoveY(this Transform t, float to, float duration)
        {
            float from = t.localPosition.y;
            return DOTween.To(t, duration, k => t.localPosition = new Vector3(t.localPosition.x, DOTween.Lerp(from, to, k), t.localPosition.z));
        }
        public static Tweener DOLocalRotate(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = t.localEulerAngles;
            return DOTween.To(t, duration, k => t.localEulerAngles = DOTween.Lerp(from, to, k));
        }
        public static Tweener DOScale(this Transform t, Vector3 to, float duration)
        {
            Vector3 from = t.localScale;
            return DOTween.To(t, duration, k => t.localScale = DOTween.Lerp(from, to, k));
        }
        /// <summary>
        /// vibrato, randomness and fadeOut are ignored here: the offset is fresh random noise every
        /// frame and always fades out. DOTween uses vibrato for how many shakes occur and
        /// randomness for their spread, and fades only when fadeOut is true.
        /// </summary>
        public static Tweener DOShakeScale(this Transform t, float duration, float strength, int vibrato = 10, float randomness = 90, bool fadeOut = true)
        {
            Vector3 from = t.localScale;
            return DOTween.To(t, duration, k => t.localScale = from + DOTween.Shake(strength, k));
        }
        public static Tweener DOShakePosition(this Transform t, float duration, float strength, int vibrato = 10)
        {
            // vibrato is ignored here too, whereas DOTween uses it to set how many shakes occur.
            Vector3 from = t.position;
            return DOTween.To(t, duration, k => t.position = from + DOTween.Shake(strength, k));
        }
        public static Tweener DOFade(this CanvasGroup g, float to, float duration)
        {
            float from = g.alpha;
            return DOTween.To(g, duration, k => g.alpha = DOTween.Lerp(from, to, k));
        }
        public static Tweener DOFade(this Graphic g, float to, float duration)
        {
            float from = g.color.a;
            return DOTween.To(g, duration, k => g.color = new Color(g.color.r, g.color.g, g.color.b, DOTween.Lerp(from, to, k)));
        }
        public static Tweener DOColor(this SpriteRenderer r, Color to, float duration)
        {
            Color from = r.color;
            return DOTween.To(r, duration, k => r.color = k >= 1 ? to : Color.Lerp(from, to, k));
        }
        public static Tweener DOFloat(this Material m, float to, string property, float duration)
        {
            float from = m.GetFloat(property);
            return DOTween.To(m, duration, k => m.SetFloat(property, DOTween.Lerp(from, to, k)));
        }
        // Stops the target's tweens where they are, without completing them.
        public static int DOKill(this Component target)
        {
            return DOTween.tweens.RemoveAll(t => t.target == target);
        }
    }
}
