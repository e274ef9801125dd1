// Stand-in for DOTween (DG.Tweening): the shortcut methods that tween the engine's components.
using System;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        public static Tween DOFade(this AudioSource target, float endValue, float duration)
        {
            return To(target, duration, () => target.volume, v => target.volume = v, endValue);
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return To(target, duration, () => target.alpha, v => target.alpha = v, endValue);
        }

        // Only the alpha changes.
        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            return To(target, duration, () => target.color.a, v =>
            {
                Color c = target.color;
                c.a = v;
                target.color = c;
            }, endValue);
        }

        public static Tween DOColor(this Text target, Color endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Color from = target.color;
                return p => target.color = new Color(Lerp(from.r, endValue.r, p), Lerp(from.g, endValue.g, p), Lerp(from.b, endValue.b, p), Lerp(from.a, endValue.a, p));
            });
        }

        public static Tween DOValue(this Slider target, float endValue, float duration)
        {
            return To(target, duration, () => target.value, v => target.value = v, endValue);
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localPosition, v => target.localPosition = v, endValue);
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return To(target, duration, () => target.localPosition.x, v =>
            {
                Vector3 position = target.localPosition;
                position.x = v;
                target.localPosition = position;
            }, endValue);
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return To(target, duration, () => target.localScale, v => target.localScale = v, endValue);
        }

        // Each angle takes the shorter way round.
        public static Tween DOLocalRotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.localEulerAngles;
                Vector3 turn = Turn(from, endValue);
                return p => target.localEulerAngles = p == 1f ? endValue : from + turn * p;
            });
        }

        public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.eulerAngles;
                Vector3 turn = Turn(from, endValue);
                return p => target.eulerAngles = p == 1f ? endValue : from + turn * p;
            });
        }

        // Shakes the local position in the x-y plane: vibrato shakes a second (at least one), each
        // strength away, turned about half round from the one before, give or take randomness
        // degrees; they shrink to nothing when fadeOut. Snapping rounds the offsets. It moves at an
        // even pace (linear unless SetEase says otherwise) and ends where it began.
        public static Tween DOShakePosition(this Transform target, float duration, float strength, int vibrato, float randomness = 90f, bool snapping = false, bool fadeOut = true)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                int shakes = Math.Max(1, (int)Math.Round(vibrato * duration));
                Vector3[] offsets = new Vector3[shakes + 2];
                float angle = UnityEngine.Random.Range(0f, 360f);
                for (int i = 1; i <= shakes; i++)
                {
                    float size = fadeOut ? strength * (shakes + 1 - i) / shakes : strength;
                    double radians = angle * Math.PI / 180.0;
                    Vector3 v = new Vector3((float)Math.Cos(radians) * size, (float)Math.Sin(radians) * size, 0f);
                    offsets[i] = snapping ? new Vector3(Mathf.Round(v.x), Mathf.Round(v.y), 0f) : v;
                    angle += 180f + UnityEngine.Random.Range(-randomness, randomness);
                }
                return p =>
                {
                    float x = Math.Max(0f, Math.Min(1f, p)) * (offsets.Length - 1);
                    int i = Math.Min((int)x, offsets.Length - 2);
                    target.localPosition = p >= 1f ? from : from + Lerp(offsets[i], offsets[i + 1], x - i);
                };
            }).SetEase(Ease.Linear);
        }

        // A tween from the value get reads when it starts to endValue.
        static Tween To(UnityEngine.Object target, float duration, Func<float> get, Action<float> set, float endValue)
        {
            return new Tween(target, duration, () =>
            {
                float from = get();
                return p => set(Lerp(from, endValue, p));
            });
        }

        static Tween To(UnityEngine.Object target, float duration, Func<Vector3> get, Action<Vector3> set, Vector3 endValue)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = get();
                return p => set(Lerp(from, endValue, p));
            });
        }

        // Exactly b at t = 1 and a at t = 0.
        static float Lerp(float a, float b, float t) { return t == 1f ? b : a + (b - a) * t; }

        static Vector3 Lerp(Vector3 a, Vector3 b, float t) { return new Vector3(Lerp(a.x, b.x, t), Lerp(a.y, b.y, t), Lerp(a.z, b.z, t)); }

        static Vector3 Turn(Vector3 from, Vector3 to) { return new Vector3(Turn(from.x, to.x), Turn(from.y, to.y), Turn(from.z, to.z)); }

        static float Turn(float from, float to)
        {
            float d = (to - from) % 360f;
            return d > 180f ? d - 360f : d < -180f ? d + 360f : d;
        }
    }
}
