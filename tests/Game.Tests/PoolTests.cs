using System.Collections.Generic;
using PathologicalGames;
using UnityEngine;
using Xunit;

public class PoolTests
{
    [Fact]
    public void PlayersBulletsShootDownAnEnemySpawnedFromThePools()
    {
        FrameLoop.Reset();
        FrameLoop.RegisterScene("Main", () =>
        {
            var go = new GameObject("GameControl");
            go.SetActive(false);   // its own Awake/Start need the whole battle scene
            GameControl.instance = go.AddComponent<GameControl>();
            GameControl.instance.enemyList = new List<GameObject>();
            GameControl.instance.loader = go.AddComponent<StageLoader>();
            Player.current = go.AddComponent<Player>();
            Player.current.cri = 0;
            Prefabs.FillReferences(go);
        });
        Application.LoadLevel("Main");
        FrameLoop.Step();

        SpawnPool planes = PoolManager.Pools["Planes"];
        var ai = planes.Spawn(planes.prefabs["AI1"]).GetComponent<SimpleAI>();
        ai.stageData = new StageData { appearance = 1, chp = 30, score = 10 };
        ai.moveType = new MoveType { mode = "1-1", p1 = "0.5,0.5", p2 = "0.5,0.5", p3 = "0.5,2", position = "9", speed = 30, waitTime = 9 };
        ai.Init();
        Enemy enemy = ai.planes[0].GetComponent<Enemy>();
        Assert.IsType<OneShooter>(enemy.shooters[0].GetComponent<SimpleShooter>());

        SpawnPool bullets = PoolManager.Pools["Bullets"];
        System.Action shoot = () =>
        {
            Transform bullet = bullets.Spawn(bullets.prefabs["WindBullet"]);
            bullet.position = enemy.transform.position + new Vector3(0, -3);
            bullet.GetComponent<SimpleBullet>().damage = 20;
            FrameLoop.Step();
            Assert.False(bullets.IsSpawned(bullet));
        };
        shoot();
        Assert.Equal(10f, enemy.hp.CHP);
        Assert.True(planes.IsSpawned(enemy.transform));
        shoot();
        Assert.Equal(0f, enemy.hp.CHP);
        Assert.False(planes.IsSpawned(enemy.transform));
        Assert.Empty(GameControl.instance.enemyList);
        Assert.Equal(10, GameControl.instance.score);
    }
}
