/*
 * Keeps a list of live entities and advances them each frame in Update. Killed entities are
 * returned to a QuickPool pool found by name, or destroyed. Entities only advance while the
 * current state allows it. onApplicationStart wraps every pickup from game data for a Selector.
 * spawnPickup takes one, spawns it in the current room, clamps its position and sets its first
 * behaviour.
 */
using System.Collections.Generic;
using UnityEngine;
using QuickPool;
using Selectionator;
using GameDataEditor;

public class EntityController : CnCController
{
	/// <summary>
	/// Set in onApplicationStart; Update does nothing before then.
	/// </summary>
	bool m_initialized = false;

    private List<Entity> entities;

	private Selector m_pickupSelector;
	private List<PickupSelector> m_pickups;

    public override void initialize()
    {
        base.initialize();

		entities = new List<Entity>();
    }

	public override void onApplicationStart() 
	{
		base.onApplicationStart();

		m_initialized = true;
		
		//Gets all the pickup data
		m_pickupSelector = new Selector(SelectionPivot.Mean, SelectionRange.All);
		m_pickups = new List<PickupSelector>();
		List<GDEPickupData> pickupsData = GDEDataManager.GetAllItems<GDEPickupData>();
		for(int i = 0; i < pickupsData.Count; i++)
		{
			PickupSelector pickup = new PickupSelector();
			pickup.data = pickupsData[i];
			pickup.gameController = m_gameController;

			m_pickups.Add(pickup);
		}
	}

    public void addEntity(Entity p_entity)
    {
        // Duplicates are ignored.
        if (entities.Contains(p_entity) == false)
        {
            entities.Add(p_entity);
        }
    }

    public void removeEntity(Entity p_entity)
    {
        if (entities.Contains(p_entity))
        {
            entities.Remove(p_entity);
        }
    }

    public void Update()
    {
		if (!m_initialized)
			return;

        CnCState state = m_stateController.getState();
		// Walking backwards means RemoveAt only shifts entries already visited, so none are
		// skipped.
		for (int i = entities.Count - 1; i > -1; i--)
        {
            // Entities whose GameObject was destroyed elsewhere compare equal to null and are
            // dropped.
            if(entities[i] == null)
            {
                entities.RemoveAt(i);
                continue;
            }

            if (entities[i].killed == true)
            {
                if (PoolsManager.Instance == null)
                {
                    Destroy(entities[i].gameObject);
                    entities.RemoveAt(i);
                }
                else
                {
                    // Pools are looked up by the entity's GameObject name.
                    Pool pool = PoolsManager.Instance[entities[i].name];
                    if (pool == null && entities.Count >= i && entities[i] != null)
                    {
                        Destroy(entities[i].gameObject);
                        entities.RemoveAt(i);
                    }
                    else
                    {
                        pool.Despawn(entities[i].gameObject);
                        entities.RemoveAt(i);
                    }
                }
            }
            else
            {
                // Killed entities are still removed while the state halts updates; only live ones
                // wait.
                if (state.updateEntities)
                    entities[i].update(GameTime.delta);
            }           
        }
    }

	public void spawnPickup(Vector2 direction, Vector2 spawnPosition) 
	{
		// One pickup is chosen by a Selector with a Mean pivot over all entries built in
		// onApplicationStart.
		PickupSelector pickup = m_pickupSelector.Single(m_pickups);
		GDEPickupData pickupData = pickup.data;

		PickupEntity entity = m_gameController.currentRoom.spawnEntity<PickupEntity>(pickupData.prefab, true);
		// The position is kept within the clamp bounds; a spawn at (3, -4) becomes (2.125, -2.5).
		entity.position = new Vector2(Mathf.Clamp(spawnPosition.x, -2.125f, 2.125f), Mathf.Clamp(spawnPosition.y, -2.5f, 3.125f));

		entity.setPickupData(pickupData);
		// A small soul heads toward the player at 5 times the unit direction, so (3, 4) gives (3,
		// 4); other pickups idle.
		if(pickupData.Key == GDEItemKeys.Pickup_smallSoul)
			entity.startMoveToPlayer(direction.normalized * 5, false);
		else
			entity.startIdle();
	}
}
