/*
 * Tests economy saves, entity updates that depend on the game state, pooling of killed entities,
 * and where spawned pickups are placed. No frames are played between the economy calls and the
 * checks, so each call must write both the local and the server save.
 */
using UnityEngine;
using PlayFab;
using QuickPool;
using Xunit;

public class GameTests : GameTest
{
    [Fact]
    public void EconomyChangesTheCurrenciesAndSaves()
    {
        start();
        var economy = get<EconomyController>();
        economy.giveSoulCurrency(10, "test");
        economy.giveEctoplasmCurrency(4, "test");
        economy.realMoneyPurchaseSouls(5);
        economy.purchaseUsingSouls(3, "hat", "red");
        economy.purchaseUsingEctoplasm(1, "hat", "red");
        // 10 given plus 5 bought minus 3 spent gives 12.
        Assert.Equal(12, savedLocally().souls);
        // 4 given minus 1 spent gives 3, read from the first server account.
        Assert.Equal(3, savedOn(PlayFabClientAPI.accounts[0]).ectoplasm);
    }

    [Fact]
    public void EntitiesUpdateOnceAFrameOnlyWhileTheStateUpdatesThem()
    {
        start();
        var entity = get<GameController>().currentRoom.spawnEntity<PickupEntity>("Pickup", true);
        get<EntityController>().addEntity(entity);
        entity.startMoveToPlayer(new Vector2(60, 0), false);
        play(0.5f);
        // Half a second in the state that start() leaves has not moved it, because entities only
        // update in GAME_UPDATE.
        Assert.Equal(0, entity.position.x);

        get<StateController>().currentState = StateDefinition.GAME_UPDATE;
        play(1f / 60);
        // One frame in GAME_UPDATE gives exactly one update, compared to three decimal places.
        Assert.Equal(1, entity.position.x, 3);
        get<EntityController>().removeEntity(entity);
        play(1f / 60);
        // Once removed, the entity no longer updates, so a further frame leaves x unchanged.
        Assert.Equal(1, entity.position.x, 3);
    }

    [Fact]
    public void KilledEntitiesGoToTheirPoolOrAreDestroyed()
    {
        start();
        Room room = get<GameController>().currentRoom;
        PoolsManager.Instance = new PoolsManager();
        // Only "Pooled" gets a pool; "Unpooled" has none, so it takes the destroy path.
        PoolsManager.Instance.pools.Add(new Pool { name = "Pooled" });
        var pooled = room.spawnEntity<PickupEntity>("Pooled", true);
        var unpooled = room.spawnEntity<PickupEntity>("Unpooled", true);
        pooled.killed = unpooled.killed = true;
        play(1f / 60);
        Assert.False(pooled == null || pooled.gameObject.activeSelf);
        // Unity's overloaded == reports a destroyed object as null.
        Assert.True(unpooled == null);
        // The next spawn of that name reuses the same deactivated instance.
        Assert.Same(pooled, room.spawnEntity<PickupEntity>("Pooled", true));

        PoolsManager.Instance = null;
        pooled.killed = true;
        play(1f / 60);
        // With no pool manager, even the "Pooled" entity is destroyed.
        Assert.True(pooled == null);
    }

    [Fact]
    public void SpawnedPickupsAreClampedAndOnlySmallSoulsMoveToThePlayer()
    {
        start();
        for (int i = 0; i < 40; i++)
            get<EntityController>().spawnPickup(new Vector2(0, 2), new Vector2(9, -9));
        var pickups = Object.FindObjectsOfType<PickupEntity>();
        // Forty spawns make it likely that both small souls and other pickups appear.
        Assert.Equal(40, pickups.Length);
        Assert.Contains(pickups, p => p.m_data.Key == "smallSoul");
        Assert.Contains(pickups, p => p.m_data.Key != "smallSoul");
        Assert.All(pickups, p =>
        {
            Assert.Equal(p.m_data.prefab, p.name);
            Assert.Equal(new Vector2(2.125f, -2.5f), p.position);
            // Only small souls get an upward velocity; all other pickups stay still.
            Assert.Equal(p.m_data.Key == "smallSoul" ? new Vector2(0, 5) : Vector2.zero, p.m_velocity);
        });
    }
}
