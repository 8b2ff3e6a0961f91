// Stand-in for DOTween: tweens, sequences and delayed calls that move their values frame by frame,
// played by UnityEngine.Engine.frame.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening
{
    public enum Ease { OutQuad, InBack, OutBack }

    public class Tween
    {
        internal float m_duration, m_elapsed;
        internal int m_loops = 1;
        internal Ease m_ease = Ease.OutQuad;
        internal bool m_started, m_killed;
        internal Action m_onComplete;

        internal virtual void begin() { }
        internal virtual void apply(float p_time) { }

        // moves the tween on by p_delta; false once it has ended
        internal bool advance(float p_delta)
        {
            if (m_killed) return false;
            if (!m_started) { m_started = true; begin(); }
            m_elapsed += p_delta;
            if (m_elapsed < m_duration * m_loops)
            {
                apply(m_elapsed % m_duration);
                return true;
            }
            Kill(true);
            return false;
        }

        public bool IsActive() => !m_killed;

        public void Kill(bool p_complete = false)
        {
            if (m_killed) return;
            m_killed = true;
            if (!p_complete) return;
            if (!m_started) { m_started = true; begin(); }
            apply(m_duration);
            m_onComplete?.Invoke();
        }

        internal float eased(float p_time)
        {
            float t = m_duration > 0 ? Math.Clamp(p_time / m_duration, 0, 1) : 1;
            const float s = 1.70158f;
            switch (m_ease)
            {
                case Ease.InBack: return t * t * ((s + 1) * t - s);
                case Ease.OutBack: t -= 1; return t * t * ((s + 1) * t + s) + 1;
                default: return t * (2 - t);
            }
        }
    }

    public class Tweener : Tween
    {
        internal Func<float> m_getter;
        internal Action<float> m_setter;
        internal float m_from, m_to;

        internal override void begin() { m_from = m_getter(); }
        internal override void apply(float p_time) { m_setter(m_from + (m_to - m_from) * eased(p_time)); }
    }

    public class Sequence : Tween
    {
        List<(float start, Tween tween)> m_items = new List<(float, Tween)>();
        float m_lastStart;

        public Sequence Append(Tween p_tween) { m_lastStart = m_duration; return Join(p_tween); }

        public Sequence Join(Tween p_tween)
        {
            DOTween.s_tweens.Remove(p_tween);
            m_items.Add((m_lastStart, p_tween));
            m_duration = Math.Max(m_duration, m_lastStart + p_tween.m_duration * p_tween.m_loops);
            return this;
        }

        public Sequence AppendInterval(float p_interval) { m_duration += p_interval; return this; }

        public Sequence AppendCallback(Action p_callback)
        {
            return Append(new Tween { m_onComplete = p_callback });
        }

        internal override void apply(float p_time)
        {
            foreach (var item in m_items)
                if (p_time >= item.start) item.tween.advance(p_time - item.start - item.tween.m_elapsed);
        }
    }

    public static class DOTween
    {
        internal static List<Tween> s_tweens = new List<Tween>();

        internal static T add<T>(T p_tween) where T : Tween { s_tweens.Add(p_tween); return p_tween; }

        public static Sequence Sequence() => add(new Sequence());

        public static Tweener To(Func<float> p_getter, Action<float> p_setter, float p_to, float p_duration)
        {
            return add(new Tweener { m_getter = p_getter, m_setter = p_setter, m_to = p_to, m_duration = p_duration });
        }

        /// <summary>
        /// Tweens dropped here are not marked killed, so IsActive still gives true for them, unlike
        /// DOTween, where a killed tween is no longer active.
        /// </summary>
        public static void KillAll() { s_tweens.Clear(); }

        internal static void update(float p_delta)
        {
            foreach (Tween tween in s_tweens.ToList())
                if (!tween.advance(p_delta)) s_tweens.Remove(tween);
        }
    }

    public static class DOVirtual
    {
        public static Tween DelayedCall(float p_delay, Action p_callback)
        {
            return DOTween.add(new Tween { m_duration = p_delay, m_onComplete = p_callback });
        }
    }

    public static class TweenExtensions
    {
        /// <summary>
        /// A loop count of -1, which DOTween plays forever, is stored as it is here, and advance
        /// then ends such a tween on its first step because its duration times -1 is negative.
        /// </summary>
        public static T SetLoops<T>(this T p_tween, int p_loops) where T : Tween { p_tween.m_loops = p_loops; return p_tween; }
        public static T SetEase<T>(this T p_tween, Ease p_ease) where T : Tween { p_tween.m_ease = p_ease; return p_tween; }
        public static T OnComplete<T>(this T p_tween, Action p_action) where T : Tween { p_tween.m_onComplete = p_action; return p_tween; }

        public static Tweener DOFade(this CanvasGroup p_group, float p_to, float p_duration)
        {
            return DOTween.To(() => p_group.alpha, a => p_group.alpha = a, p_to, p_duration);
        }

        public static Tweener DOFade(this Image p_image, float p_to, float p_duration)
        {
            return DOTween.To(() => p_image.color.a, a => p_image.color = p_image.color with { a = a }, p_to, p_duration);
        }

        public static Tweener DOAnchorPosY(this RectTransform p_rect, float p_to, float p_duration)
        {
            return DOTween.To(() => p_rect.anchoredPosition.y, y => p_rect.anchoredPosition = p_rect.anchoredPosition with { y = y }, p_to, p_duration);
        }
    }
}
