// Plain stand-in for DOTween that lets the scripts run, written for this project.
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening
{
    public class Tweener
    {
        readonly Transform _target;
        readonly float _from, _to, _duration;
        float _elapsed;

        internal Tweener(Transform target, float to, float duration)
        {
            _target = target;
            // Only x is read as the start and all three axes get one value, unlike DOTween, which
            // eases each axis from its own start.
            _from = target.localScale.x;
            _to = to;
            _duration = duration;
        }

        internal bool Step(float deltaTime)
        {
            if (_target == null) return true;
            _elapsed += deltaTime;
            float t = _duration > 0f ? Mathf.Clamp01(_elapsed / _duration) : 1f;
            float s = _from + (_to - _from) * t * (2f - t);
            _target.localScale = new Vector3(s, s, s);
            return t >= 1f;
        }
    }

    public static class ShortcutExtensions
    {
        public static Tweener DOScale(this Transform target, float endValue, float duration)
        {
            TweenRunner runner = target.GetComponent<TweenRunner>();
            if (runner == null) runner = target.gameObject.AddComponent<TweenRunner>();
            Tweener tween = new Tweener(target, endValue, duration);
            runner.tweens.Add(tween);
            return tween;
        }
    }

    class TweenRunner : MonoBehaviour
    {
        internal readonly List<Tweener> tweens = new List<Tweener>();

        void Update()
        {
            foreach (Tweener tween in tweens.ToArray())
                if (tween.Step(Time.deltaTime)) tweens.Remove(tween);
        }
    }
}
