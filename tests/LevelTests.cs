/*
 * Checks the survival level's clock and rolls: when enemies and health packs spawn, which kind and
 * spawn point each pair of rolls picks, and the move to the boss level after sixty seconds with
 * the player's health carried over.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelTests
{
    [Fact]
    public void EnemiesAndHealthPacksSpawnOnTheLevelsClock()
    {
        Host.Play();
        List<int> spawnFrames = new List<int>();
        // 2990 frames of 0.02 s make 59.8 s; a frame is recorded each time the enemy count grows.
        for (int frame = 1, enemies = 0; frame <= 2990; frame++)
        {
            Engine.Run(0.02f);
            if (Engine.objects.Count(o => o.tag == "Enemy") > enemies)
            {
                spawnFrames.Add(frame);
                enemies++;
            }
        }

        // Each faster pace starts one spawn after its time has come.
        Assert.InRange(spawnFrames[0] * 0.02f, 3.98f, 4.02f);
        // Each gap is the time between consecutive spawns, rounded to 0.1 s. The expected list is
        // nine gaps of 2 s, thirteen of 1.5 s and seventeen of 1 s, so 40 spawns in all.
        IEnumerable<double> gaps = spawnFrames.Skip(1).Select((frame, i) => Math.Round((frame - spawnFrames[i]) * 0.02, 1));
        Assert.Equal(Enumerable.Repeat(2.0, 9).Concat(Enumerable.Repeat(1.5, 13)).Concat(Enumerable.Repeat(1.0, 17)), gaps);
        GameObject[] points = Host.Find<EnvironmentController>("Environment").healthSpawner;
        // Health packs are expected at spawner points 0, 1, 2, 0, 1 in that order, cycling through
        // the first three.
        Assert.Equal(new[] { 0, 1, 2, 0, 1 }.Select(i => points[i].transform.position),
            Engine.objects.Where(o => o.tag == "Health pack").Select(o => o.transform.position));
    }

    [Theory]
    [InlineData(2, 0, "ranged")]
    [InlineData(3, 1, "splitting")]
    [InlineData(5, 2, "splitting")]
    [InlineData(6, 3, "melee")]
    public void EachSpawnsKindFollowsItsRollAtARandomPoint(int roll, int point, string kind)
    {
        // The first roll, out of 0 to 9, picks the enemy kind, and the second, out of 0 to 3,
        // picks the spawn point.
        Host.Play(Host.SeedFor(r => r.Next(0, 10) == roll && r.Next(0, 4) == point));
        Host.Until(() => Host.Tag("Enemy") != null);

        GameObject enemy = Host.Tag("Enemy");
        Assert.Equal(kind, enemy.GetComponent<EnemyController>().enemyType);
        Assert.Equal(Host.Find<EnvironmentController>("Environment").enemySpawner[point].transform.position, enemy.transform.position);
    }

    [Fact]
    public void AfterSixtySecondsTheBossLevelOpensWithThePlayersHealth()
    {
        Host.Play();
        Engine.Run(4.1f);
        Engine.Contact(Host.Form.gameObject, Host.Tag("Enemy"));
        // One touch leaves 75. At 59.9 s the survival level is still running, and by 61 s the boss
        // level has opened with the 75 kept.
        Engine.Run(55.8f);
        Assert.Equal("Survival Level", SceneManager.activeScene);

        Engine.Run(1.1f);
        Assert.Equal("Boss Level", SceneManager.activeScene);
        Assert.Equal(75, Host.Form.health);
        Assert.Equal("75", Host.HealthText);
    }
}
