/*
 * Base of entities: a position, a killed flag and a per-frame update that does nothing unless
 * overridden.
 */
using UnityEngine;

public class Entity : MonoBehaviour
{
    public bool killed;
    public Vector2 position;

    public virtual void update(float p_delta) { }
}
