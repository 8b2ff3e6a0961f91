/*
 * Fades a canvas group: it sets the start alpha at once, then tweens the alpha to p_to over
 * p_duration seconds.
 */
using UnityEngine;
using DG.Tweening;

public class UIBackground : MonoBehaviour
{
    public CanvasGroup m_canvasGroup;

    public void fade(float p_from, float p_to, float p_duration)
    {
        m_canvasGroup.alpha = p_from;
        m_canvasGroup.DOFade(p_to, p_duration);
    }
}
