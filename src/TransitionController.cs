/*
 * Animates a circle at a given point by tweening its radius with DOTween. fullRadius is half the
 * target screen's diagonal, so a circle of that radius at the centre covers the screen.
 */
using UnityEngine;
using DG.Tweening;

// the black circle of the transitions: its size is the circle's diameter
public class TransitionController : Controller
{
    public RectTransform m_circle;
    public GameObject m_overlay;

    private float fullRadius
    {
        // With the default 750 by 1334 target the diagonal is about 1530.4, so the full radius is
        // about 765.2.
        get { return m_controller.getController<ViewController>().targetScreenSize.magnitude * 0.5f; }
    }

    public void animateClose(Vector2 p_point, float p_duration, float p_radius = 0)
    {
        // Starts from the full radius each time, so the circle always shrinks to p_radius, which
        // defaults to 0, a closed circle.
        setRadius(fullRadius);
        animateCloseNoReset(p_point, p_duration, p_radius, Ease.OutQuad);
    }

    public void animateCloseNoReset(Vector2 p_point, float p_duration, float p_radius, Ease p_ease)
    {
        m_circle.anchoredPosition = p_point;
        // The getter reads the radius from the width when the tween begins, so the NoReset variant
        // continues from whatever size the circle has then.
        DOTween.To(() => m_circle.sizeDelta.x * 0.5f, setRadius, p_radius, p_duration).SetEase(p_ease);
    }

    public void animateOpen(Vector2 p_point, float p_duration)
    {
        animateCloseNoReset(p_point, p_duration, fullRadius, Ease.OutQuad);
    }

    public void setupOverlay()
    {
        m_overlay.SetActive(true);
    }

    public void deactivateOverlay()
    {
        m_overlay.SetActive(false);
    }

    private void setRadius(float p_radius)
    {
        m_circle.sizeDelta = new Vector2(p_radius * 2, p_radius * 2);
    }
}
