/*
 * A room that spawns entities and hands the registered ones to its EntityController.
 */
using System;
using UnityEngine;
using QuickPool;

public class Room : MonoBehaviour
{
    public EntityController m_entityController;

    public event Action<Entity> OnRoomDestroyedEntity = (Entity p_entity) => { };

    // makes an entity of the prefab, from its pool when there is one
    public T spawnEntity<T>(string p_prefab, bool p_register) where T : Entity, new()
    {
        // When there is no pool manager, or its lookup gives null, a new bare GameObject named
        // after the prefab is made instead.
        Pool pool = PoolsManager.Instance == null ? null : PoolsManager.Instance[p_prefab];
        GameObject entityObject = pool == null ? new GameObject(p_prefab) : pool.Spawn();
        // A pooled object may already carry T, otherwise T is added; killed is reset because a
        // reused entity may still be marked killed.
        T entity = entityObject.GetComponent<T>() ?? entityObject.AddComponent<T>();
        entity.killed = false;

        if (p_register)
            m_entityController.addEntity(entity);
        return entity;
    }
}
