// Stand-in for DOTween (DG.Tweening): the runner the engine stand-in calls once a frame, after
// LateUpdate, and on a world reset.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    internal static class TweenRunner
    {
        static List<Tween> tweens = new List<Tween>();

        internal static void Add(Tween tween) { tweens.Add(tween); }

        // Advances every tween by the frame's scaled time. Tweens made meanwhile (by a callback)
        // first run in the next frame; an exception is logged and ends only its own tween.
        internal static void Step()
        {
            float deltaTime = Time.deltaTime;
            foreach (Tween tween in tweens.ToArray())
            {
                if (tween.dead) continue;
                try
                {
                    tween.Advance(deltaTime);
                }
                catch (Exception e)
                {
                    tween.dead = true;
                    Debug.LogError(e.ToString());
                }
            }
            tweens.RemoveAll(t => t.dead);
        }

        // Drops every tween, also those a running Step has still to reach.
        internal static void Clear()
        {
            foreach (Tween tween in tweens) tween.dead = true;
            tweens.Clear();
        }
    }
}
