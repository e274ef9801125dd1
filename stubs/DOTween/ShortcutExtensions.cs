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
            return new Tween(target, duration, () =>
            {
                float from = target.volume;
                return p => target.volume = Lerp(from, endValue, p);
            });
        }

        public static Tween DOFade(this CanvasGroup target, float endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                float from = target.alpha;
                return p => target.alpha = Lerp(from, endValue, p);
            });
        }

        // Only the alpha changes.
        public static Tween DOFade(this Graphic target, float endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                float from = target.color.a;
                return p =>
                {
                    Color c = target.color;
                    c.a = Lerp(from, endValue, p);
                    target.color = c;
                };
            });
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
            return new Tween(target, duration, () =>
            {
                float from = target.value;
                return p => target.value = Lerp(from, endValue, p);
            });
        }

        public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.localPosition;
                return p => target.localPosition = Lerp(from, endValue, p);
            });
        }

        public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                float from = target.localPosition.x;
                return p =>
                {
                    Vector3 v = target.localPosition;
                    v.x = Lerp(from, endValue, p);
                    target.localPosition = v;
                };
            });
        }

        public static Tween DOScale(this Transform target, float endValue, float duration)
        {
            return target.DOScale(new Vector3(endValue, endValue, endValue), duration);
        }

        public static Tween DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tween(target, duration, () =>
            {
                Vector3 from = target.localScale;
                return p => target.localScale = Lerp(from, endValue, p);
            });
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
