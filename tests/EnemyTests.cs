/*
 * Checks the survival level's enemies: chasing and knock-back on touch, per-bullet damage and
 * death, power-up drops, splitting, ranged fire and bullet removal. Most tests start a run with a
 * seed from Host.SeedFor, so the level's random rolls come out as the test wants. They wait 4.1 s
 * for the first spawn, then drive contacts and frames through Engine.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    [Fact]
    public void EnemiesChaseTheFormAndBackOffAfterTouchingIt()
    {
        Host.Play();
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        GameObject player = Host.Form.gameObject;
        float start = Vector3.Distance(enemy.transform.position, player.transform.position);
        Engine.Run(1);
        float near = Vector3.Distance(enemy.transform.position, player.transform.position);
        // The enemy closes 3.5 units in one second, the same rate as the boss.
        Assert.Equal(start - 3.5f, near, 2);
        Vector3 away = Vector3.Normalize(enemy.transform.position - player.transform.position);
        // The enemy's forward is expected to match the unit vector from the form to the enemy,
        // within 0.01.
        Assert.True(Vector3.Distance(away, enemy.transform.forward) < 0.01f);

        Engine.Contact(player, enemy);
        // On touch the enemy's velocity is expected to equal that unit vector away from the form.
        // A second later it is farther away, and three seconds after that it has come back more
        // than 3 units closer.
        Assert.Equal(away, enemy.GetComponent<Rigidbody>().velocity);
        Engine.Run(1);
        float knocked = Vector3.Distance(enemy.transform.position, player.transform.position);
        Assert.True(knocked > near);
        Engine.Run(3);
        Assert.True(Vector3.Distance(enemy.transform.position, player.transform.position) < knocked - 3);
    }

    [Fact]
    public void EachBulletHurtsAnEnemyOnceUntilItDies()
    {
        // Host.SeedFor picks the first seed whose first roll, out of 0 to 9, is 6 or more. The
        // spawn tests tie a roll of 6 to a melee enemy.
        Host.Play(Host.SeedFor(r => r.Next(0, 10) >= 6));
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        GameObject bullet = Host.Shoot();
        // The same bullet touching twice counts as one hit. With the two bullets from Host.Hit the
        // enemy has three hits and lives, and a fourth bullet kills it.
        Engine.Contact(bullet, enemy);
        Engine.Contact(bullet, enemy);
        Host.Hit(enemy, 2);
        Engine.Run(0.02f);
        Assert.True(enemy != null);

        Host.Hit(enemy, 1);
        Engine.Run(0.02f);
        Assert.True(enemy == null);
        EnvironmentController level = Host.Find<EnvironmentController>("Environment");
        // The level's audio source plays a single clip, and that clip is one of its enemy death
        // sounds.
        Assert.Contains(Assert.Single(level.GetComponent<AudioSource>().played), level.enemyDeathSound);
    }

    /// <summary>
    /// Rolls run from 0 to 9. A zero on the speed roll drops the speed pickup and a zero on the
    /// damage roll drops the damage pickup, with the other roll held at 1.
    /// </summary>
    [Theory]
    [InlineData(0, 1, "Speed pickup")]
    [InlineData(1, 0, "Damage pickup")]
    public void ADeadEnemyDropsEachPowerUpOnARollOfZero(int speedRoll, int damageRoll, string dropped)
    {
        Host.Play();
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        // Four bullets kill the enemy. The seed is set only after the bullets land, so the draws
        // made in the next frame, where the death is handled, follow the wanted rolls.
        Host.Hit(enemy, 4);
        // The death sound draws first, then the two rolls.
        UnityEngine.Random.InitState(Host.SeedFor(r => r.Next(0, 2) >= 0 && r.Next(0, 10) == speedRoll && r.Next(0, 10) == damageRoll));
        Engine.Run(0.02f);

        Assert.Equal(dropped, Assert.Single(Engine.objects, o => o.tag.EndsWith("pickup")).tag);
        // The pickup is expected at a height of 0.5 + 0.57 = 1.07, to four decimals.
        Assert.Equal(0.5f + 0.57f, Host.Tag(dropped).transform.position.y, 4);
    }

    [Fact]
    public void ASplittingEnemyLeavesTwoHalvesThatDoNotSplit()
    {
        // This test relies on a first roll of 4 giving a splitting enemy.
        Host.Play(Host.SeedFor(r => r.Next(0, 10) == 4));
        Engine.Run(4.1f);
        Host.Hit(Host.Tag("Enemy"), 4);
        Engine.Run(0.02f);

        GameObject[] halves = Engine.objects.Where(o => o.tag == "Enemy").ToArray();
        Assert.Equal(2, halves.Length);
        // The two halves are expected 2 units apart on both x and z, each at half scale.
        Assert.True(Vector3.Distance(new Vector3(2, 0, 2), halves[1].transform.position - halves[0].transform.position) < 1e-4f);
        Assert.Equal(new Vector3(0.5f, 0.5f, 0.5f), halves[0].transform.localScale);
        Engine.Run(0.02f);
        // A half takes two bullets: it is alive after one and gone after the second. It does not
        // split, so the other half is left as the only enemy.
        Host.Hit(halves[0], 1);
        Engine.Run(0.02f);
        Assert.True(halves[0] != null);
        Host.Hit(halves[0], 1);
        Engine.Run(0.02f);
        Assert.True(halves[0] == null);
        Assert.Single(Engine.objects, o => o.tag == "Enemy");
    }

    [Fact]
    public void ARangedEnemyFiresAtTheFormEveryOneToThreeSeconds()
    {
        // A ranged enemy at any point, and after its first shot, of any sound, the longest wait.
        Host.Play(Host.SeedFor(r => r.Next(0, 10) == 0 && r.Next(0, 4) >= 0 && r.Next(0, 1) == 0 && r.Next(-10, 11) == 10));
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        // No bullet exists 0.8 s after the spawn. Until then steps frames until the first shot
        // appears.
        Engine.Run(0.8f);
        Assert.Null(Host.Tag("Bullet"));
        Host.Until(() => Host.Tag("Bullet") != null);

        Vector3 aim = Vector3.Normalize(Host.Form.transform.position - enemy.transform.position);
        // The bullet is expected to move at 5 units per second along the line from the enemy to
        // the form.
        Assert.True(Vector3.Distance(aim * 5, Host.Tag("Bullet").GetComponent<Rigidbody>().velocity) < 1e-4f);
        Assert.Contains("Shoot", enemy.GetComponent<Animator>().triggers);
        AudioSource sound = enemy.GetComponent<AudioSource>();
        Assert.Single(sound.played);
        // With the wait the seed picks, the second sound has not played 2.9 s after the first shot
        // and has played by 3.1 s.
        Engine.Run(2.9f);
        Assert.Single(sound.played);
        Engine.Run(0.2f);
        Assert.Equal(2, sound.played.Count);
    }

    [Fact]
    public void ABulletIsRemovedAtItsFirstContact()
    {
        Host.Play();
        GameObject bullet = Host.Shoot();
        Engine.Run(0.1f);
        Assert.True(bullet != null);

        // A bullet still exists after 0.1 s of flight, and touching the floor removes it within
        // one frame.
        Engine.Contact(bullet, Scenes.Find("Floor"));
        Engine.Run(0.02f);
        Assert.True(bullet == null);
    }
}
