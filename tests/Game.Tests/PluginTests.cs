/*
 * Runs two plugins on the test frame loop. A pooled bullet moves until it has covered its
 * distance, despawns itself and is handed out again with its spawn and despawn hooks run. Loom
 * holds an action queued from a worker thread until the next frame runs it on the frame thread.
 */
using System;
using System.Threading.Tasks;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PluginTests
{
    [Fact]
    public void PooledBulletFliesItsDistanceThenIsDespawnedAndReused()
    {
        FrameLoop.Reset();
        SpawnPool pool = PoolManager.Pools["Bullets"];
        Transform bullet = pool.Spawn(pool.prefabs["EnemyBullet"]);
        var sb = bullet.GetComponent<SimpleBullet>();
        sb.speed = 120;   // 4 units a frame
        sb.distance = 22;

        // Five frames at 4 units move the bullet 20 units, short of 22. The sixth step reaches 24,
        // which passes the distance, so the bullet despawns.
        FrameLoop.Run(5);
        Assert.Equal(20f, bullet.position.y, 3);
        Assert.True(pool.IsSpawned(bullet));
        FrameLoop.Step();
        Assert.False(pool.IsSpawned(bullet));
        Assert.False(bullet.gameObject.activeSelf);
        Assert.Equal(60f, sb.speed);   // its OnDespawned ran

        // The pool hands back the despawned instance itself, with its position reset, instead of
        // creating a new one.
        Assert.Same(bullet, pool.Spawn(pool.prefabs["EnemyBullet"]));
        Assert.True(bullet.gameObject.activeSelf);
        Assert.Equal(0f, bullet.position.y);
        Assert.Equal(100f, sb.distance);   // its OnSpawned ran
    }

    [Fact]
    public void LoomRunsAnActionQueuedOnAnotherThreadInTheNextFrame()
    {
        FrameLoop.Reset();
        int frameThread = Environment.CurrentManagedThreadId, ranOn = 0;
        // Wait only ensures that the queueing has finished; the queued action must not have run
        // yet.
        Task.Run(() => Loom.QueueOnMainThread(() => ranOn = Environment.CurrentManagedThreadId)).Wait();
        Assert.Equal(0, ranOn);
        FrameLoop.Step();
        Assert.Equal(frameThread, ranOn);
    }
}
