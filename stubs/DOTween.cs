// Small working replacement for the part of DOTween (DG.Tweening) the game uses: Image.DOFade
// tweens the image's alpha over scaled time, with OnComplete and SetEase (OutQuad by default,
// like DOTween, or InCirc). A hidden "[DOTween]" object runs the tweens each frame.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InCirc }
    public delegate void TweenCallback();

    public class Tweener
    {
        readonly Image target;
        readonly float from, to, duration;
        float elapsed;
        Ease ease = Ease.OutQuad;
        TweenCallback onComplete;

        internal Tweener(Image target, float to, float duration)
        {
            this.target = target;
            from = target.color.a;
            this.to = to;
            this.duration = duration;
        }

        public Tweener OnComplete(TweenCallback action) { onComplete = action; return this; }
        public Tweener SetEase(Ease value) { ease = value; return this; }

        /// <summary>False once the tween has ended or its target is gone.</summary>
        internal bool Advance(float step)
        {
            if (!target) return false;
            elapsed += step;
            float t = duration > 0 ? Mathf.Clamp01(elapsed / duration) : 1;
            float k = ease == Ease.InCirc ? 1 - Mathf.Sqrt(1 - t * t) : t * (2 - t);
            var c = target.color;
            target.color = new Color(c.r, c.g, c.b, from + (to - from) * k);
            if (t < 1) return true;
            onComplete?.Invoke();
            return false;
        }
    }

    public static class DOTweenModuleUI
    {
        public static Tweener DOFade(this Image target, float endValue, float duration)
        {
            var tween = new Tweener(target, endValue, duration);
            DOTweenComponent.Runner.tweens.Add(tween);
            return tween;
        }
    }

    class DOTweenComponent : MonoBehaviour
    {
        static DOTweenComponent runner;
        internal readonly List<Tweener> tweens = new List<Tweener>();

        internal static DOTweenComponent Runner
        {
            get
            {
                if (runner) return runner;
                var go = new GameObject("[DOTween]");
                DontDestroyOnLoad(go);
                return runner = go.AddComponent<DOTweenComponent>();
            }
        }

        void Update()
        {
            foreach (var tween in tweens.ToArray())
                if (!tween.Advance(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
