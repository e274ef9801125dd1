// Stand-in for DOTween (DG.Tweening): the tween with its chained settings, the eases and the loop
// type.
using System;

namespace DG.Tweening
{
    public enum Ease { Linear, InCubic, InBack, InOutElastic, OutQuad }

    public enum LoopType { Yoyo }

    public delegate void TweenCallback();

    // A tween starts running when it is made. Once its delay has passed it reads the target's value
    // (begin returns the setter that goes from that value, at progress 0, to the end value, at 1),
    // then each frame sets the target at the eased progress. It stops quietly once its target is
    // destroyed.
    public class Tween
    {
        const double Epsilon = 1e-5;

        readonly UnityEngine.Object target;
        readonly float duration;
        readonly Func<Action<float>> begin;
        Action<float> apply;
        float delay;
        int loops = 1;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;
        double elapsed;
        internal bool dead;

        internal Tween(UnityEngine.Object target, float duration, Func<Action<float>> begin)
        {
            this.target = target;
            this.duration = duration;
            this.begin = begin;
            TweenRunner.Add(this);
        }

        public Tween SetEase(Ease ease) { this.ease = ease; return this; }

        public Tween SetDelay(float delay) { this.delay = delay; return this; }

        // Each leg counts as one loop: 2 goes there and back. A negative count loops without end.
        // Yoyo is the only loop type.
        public Tween SetLoops(int loops, LoopType loopType) { this.loops = loops == 0 ? 1 : loops; return this; }

        public Tween OnComplete(TweenCallback action) { onComplete = action; return this; }

        internal void Advance(float deltaTime)
        {
            if (target == null) { dead = true; return; }
            elapsed += deltaTime;
            double time = elapsed - delay;
            if (time < -Epsilon) return;
            if (apply == null) apply = begin();
            if (loops > 0 && time >= (double)duration * loops - Epsilon)
            {
                dead = true;
                apply(loops % 2 == 0 ? 0f : 1f);
                if (onComplete != null) onComplete();
                return;
            }
            if (duration <= 0f) { dead = true; apply(1f); return; }
            double legs = Math.Max(0.0, time) / duration;
            long leg = (long)legs;
            float legTime = (float)(legs - leg);
            apply(Evaluate(ease, leg % 2 == 0 ? legTime : 1f - legTime));
        }

        // The eased progress at time t, both from 0 to 1; it can leave 0..1 on the way.
        internal static float Evaluate(Ease ease, float t)
        {
            if (t <= 0f) return 0f;
            if (t >= 1f) return 1f;
            switch (ease)
            {
                case Ease.Linear: return t;
                case Ease.InCubic: return t * t * t;
                case Ease.InBack: return t * t * (2.70158f * t - 1.70158f);
                case Ease.InOutElastic: return t < 0.5f ? ElasticIn(2f * t) / 2f : 1f - ElasticIn(2f - 2f * t) / 2f;
                default: return t * (2f - t);
            }
        }

        // A sine of period 0.45 (in half-durations), growing as 2^(10(u-1)), which is 1 at u = 1.
        static float ElasticIn(float u)
        {
            const double period = 0.45;
            return (float)(-Math.Pow(2.0, 10.0 * (u - 1.0)) * Math.Sin((u - 1.0 - period / 4.0) * 2.0 * Math.PI / period));
        }
    }
}
