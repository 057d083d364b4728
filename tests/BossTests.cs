/*
 * Drives the boss level through the Host helpers. The boss closes on the active form, attacks when
 * it is within reach, goes berserk once it is hurt enough and dies to bullets, after which the
 * level plays a death sound and moves on to the victory screen. A second test checks what a boss
 * touch costs each form, up to the player's death.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BossTests
{
    [Fact]
    public void TheBossChasesAttacksAndFallsToBullets()
    {
        Host.Boss();
        GameObject boss = Host.Tag("Boss");
        BossController controller = boss.GetComponent<BossController>();
        Animator animator = boss.GetComponent<Animator>();
        float start = Vector3.Distance(boss.transform.position, Host.Form.transform.position);
        Engine.Run(1);
        // In one second the boss closes 3.5 units, so the expected distance is start minus 3.5,
        // compared to two decimals.
        Assert.Equal(start - 3.5f, Vector3.Distance(boss.transform.position, Host.Form.transform.position), 2);
        Assert.Empty(animator.triggers);

        Host.Until(() => Vector3.Distance(boss.transform.position, Host.Form.transform.position) < 4.9f);
        Assert.Single(animator.triggers, trigger => trigger.StartsWith("Regular attack"));
        Assert.Equal(25, controller.damage);
        // At 25 damage a bullet, 24 bullets take 600 and leave 400. At that point the boss is
        // expected to fire Bezerk and double its damage from 25 to 50.
        Host.Hit(boss, 24);
        Engine.Run(0.02f);
        Assert.Equal(400, controller.health);
        Assert.Contains("Bezerk", animator.triggers);
        Assert.Equal(50, controller.damage);

        // Sixteen more bullets take the last 400 of health.
        Host.Hit(boss, 16);
        Engine.Run(0.02f);
        Assert.True(boss == null);
        BossLevelController level = Host.Find<BossLevelController>("Environment");
        Assert.Equal(level.bossDeathSound, Assert.Single(level.GetComponent<AudioSource>().played));
        // The boss level is still active 0.4 s after the death, and the victory screen has opened
        // by 0.6 s.
        Engine.Run(0.4f);
        Assert.Equal("Boss Level", SceneManager.activeScene);
        Engine.Run(0.2f);
        Assert.Equal("Victory Screen", SceneManager.activeScene);
    }

    [Fact]
    public void TheBossTouchCostsItsDamageTwiceForTheFastFormUntilDeath()
    {
        Host.Boss();
        GameObject boss = Host.Tag("Boss");
        Engine.Contact(Host.Form.gameObject, boss);
        // A touch costs the heavy form the boss's 25. The fast form loses twice that, 50, going
        // from 75 to 25.
        Assert.Equal(75, Host.Form.health);
        Host.Switch();
        Engine.Run(0.02f);
        Engine.Contact(Host.Form.gameObject, boss);
        Assert.Equal(25, Host.Form.health);

        // Waiting 0.42 s lets the next touch count, and that touch takes the last 25.
        Engine.Run(0.42f);
        Engine.Contact(Host.Form.gameObject, boss);
        Engine.Run(0.1f);
        BossLevelController level = Host.Find<BossLevelController>("Environment");
        Assert.True(level.player == null);
        Assert.True(Scenes.Find("Death Screen").activeInHierarchy);
        Assert.Equal(level.playerDeathSound, Assert.Single(level.GetComponent<AudioSource>().played));
        // A switch after the death leaves the level with no player.
        Host.Switch();
        Assert.True(level.player == null);
    }
}
