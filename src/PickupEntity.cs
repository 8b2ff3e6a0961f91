/*
 * An entity that drifts by its velocity each update: startMoveToPlayer sets that velocity and
 * startIdle stops it.
 */
using UnityEngine;
using GameDataEditor;

public class PickupEntity : Entity
{
    public GDEPickupData m_data;
    public Vector2 m_velocity;

    public void setPickupData(GDEPickupData p_data)
    {
        m_data = p_data;
    }

    public void startMoveToPlayer(Vector2 p_velocity, bool p_instant)
    {
        m_velocity = p_velocity;
    }

    public void startIdle()
    {
        m_velocity = Vector2.zero;
    }

    public override void update(float p_delta)
    {
        // A velocity of (2, 0) over a delta of 0.5 moves the position by (1, 0).
        position += m_velocity * p_delta;
    }
}
