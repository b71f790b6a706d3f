// Stand-in for DOTween (a tweening library): DOMoveY moves a transform's y over frames, at an even
// pace; a newer tween of the same transform replaces the older one.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

namespace DG.Tweening
{
    public static class ShortcutExtensions
    {
        class Tween
        {
            public float startY;
            public float endY;
            public float duration;
            public float elapsed;
        }

        static readonly Dictionary<Transform, Tween> tweens = new Dictionary<Transform, Tween>();

        public static void DOMoveY(this Transform target, float endValue, float duration)
        {
            tweens[target] = new Tween { startY = target.position.y, endY = endValue, duration = duration };
        }

        // Called by the engine's frame loop.
        internal static void Step(float deltaTime)
        {
            foreach (KeyValuePair<Transform, Tween> pair in tweens.ToList())
            {
                Tween tween = pair.Value;
                tween.elapsed += deltaTime;
                float part = System.Math.Min(tween.elapsed / tween.duration, 1);
                pair.Key.position.y = tween.startY + (tween.endY - tween.startY) * part;
                if (part >= 1)
                {
                    tweens.Remove(pair.Key);
                }
            }
        }
    }
}
