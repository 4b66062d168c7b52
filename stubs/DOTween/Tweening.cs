// Stand-in for DOTween (DG.Tweening), the tweening plug-in: it keeps the tween and animates nothing.
using UnityEngine;

namespace DG.Tweening
{
    public enum LoopType
    {
        Restart,
        Yoyo
    }

    public class Tweener
    {
        public Transform target;
        public Vector3 endValue;
        public float duration;
        public int loops = 1;
        public LoopType loopType;
        public bool active = true;

        public Tweener SetLoops(int loops, LoopType loopType)
        {
            this.loops = loops;
            this.loopType = loopType;
            return this;
        }

        /// <summary>
        /// Kill here only clears the active flag, whereas DOTween stops the tween and removes it.
        /// </summary>
        public void Kill()
        {
            active = false;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, Vector3 endValue, float duration)
        {
            return new Tweener { target = target, endValue = endValue, duration = duration };
        }
    }
}
