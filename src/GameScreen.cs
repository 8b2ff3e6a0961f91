/*
 * Each frame places the game view at a random offset within a range made of the shake, scaled by
 * SHAKE_PIXELS, plus the tremble in pixels. A tremble holds until its timer runs out, then falls
 * by 20 pixels a second.
 */
using UnityEngine;

// the game view, displaced by shakes and trembles that decay to rest
public class GameScreen : Controller
{
    public const float SHAKE_PIXELS = 10;
    public const float SHAKE_DECAY = 2;

    public RectTransform m_gameView;

    private float m_shake;
    private float m_tremble;
    private float m_trembleTimer;

    public void shake(float p_force)
    {
        // Keeps the stronger of the current and new force, so a weak shake never cuts a strong one
        // short.
        m_shake = Mathf.Max(m_shake, p_force);
    }

    public void tremble(int p_maxPixelDisplacement, float p_timeUntilDecay)
    {
        m_tremble = p_maxPixelDisplacement;
        m_trembleTimer = p_timeUntilDecay;
    }

    private void Update()
    {
        m_shake = Mathf.Max(0, m_shake - SHAKE_DECAY * Time.deltaTime);
        m_trembleTimer -= Time.deltaTime;
        if (m_trembleTimer <= 0)
            m_tremble = Mathf.Max(0, m_tremble - SHAKE_DECAY * SHAKE_PIXELS * Time.deltaTime);

        // Shake 1 and tremble 4 give a range of 14, so each axis gets an offset between -14 and
        // 14; at rest the range is 0 and the view sits at the origin.
        float range = m_shake * SHAKE_PIXELS + m_tremble;
        m_gameView.anchoredPosition = new Vector2(Random.Range(-range, range), Random.Range(-range, range));
    }
}
