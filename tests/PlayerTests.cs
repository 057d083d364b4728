/*
 * Checks the player's heavy and fast forms: movement, aiming, jumping, shooting, damage taken,
 * pick-ups, switching and the camera. Host.Form is whichever form is tagged Player, so after
 * Host.Switch it names the other form, while references taken earlier still point to the old one.
 * Expected velocities follow one pattern: a force times the 0.02 s frame, times 0.98 for each
 * frame that passes.
 */
using UnityEngine;
using UnityEngine.InputSystem;
using UnityEngine.SceneManagement;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void MovementPushesTheHeavyFormUpToItsCap()
    {
        Host.Play();
        Rigidbody body = Host.Form.GetComponent<Rigidbody>();
        Host.Form.OnMovement(new InputValue(new Vector2(0, 1)));
        Engine.Run(0.02f);

        // One frame of forward input gives 25 × 0.02 × 0.98 = 0.49 on z. After 3 s the speed
        // levels off between 8.5 and 9.5.
        Assert.Equal(new Vector3(0, 0, 25 * 0.02f * 0.98f), body.velocity);
        Engine.Run(3);
        Assert.InRange(body.velocity.magnitude, 8.5f, 9.5f);
    }

    [Fact]
    public void SpeedPowerUpFastFormAndSwitchHoldChangeMovement()
    {
        Host.Play();
        Engine.Contact(Host.Form.gameObject, Host.Drop("Speed pickup"));
        Engine.Run(0.02f);
        Host.Form.OnMovement(new InputValue(new Vector2(1, 0)));
        Engine.Run(0.02f);
        // With the speed power-up the heavy form pushes with 37.5, one and a half times its 25.
        Assert.Equal(37.5f * 0.02f * 0.98f, Host.Form.GetComponent<Rigidbody>().velocity.x, 4);
        Engine.Run(3);
        Assert.InRange(Host.Form.GetComponent<Rigidbody>().velocity.magnitude, 17.5f, 18.8f);

        // The new form is held still and its input dropped, then the power-up runs out.
        Host.Switch();
        Host.Form.OnMovement(new InputValue(new Vector2(1, 0)));
        // Input sent right after the switch has no effect, so 2 s later the fast form is still at
        // rest.
        Engine.Run(2);
        Rigidbody fast = Host.Form.GetComponent<Rigidbody>();
        Assert.Equal(new Vector3(0, 0, 0), fast.velocity);
        Host.Form.OnMovement(new InputValue(new Vector2(1, 0)));
        Engine.Run(0.02f);
        // Once the power-up has run out, the fast form pushes with 50, giving 50 × 0.02 × 0.98 =
        // 0.98. Its top speed falls in the same 17.5 to 18.8 range as the boosted heavy form.
        Assert.Equal(50 * 0.02f * 0.98f, fast.velocity.x, 4);
        Engine.Run(3);
        Assert.InRange(fast.velocity.magnitude, 17.5f, 18.8f);
    }

    [Fact]
    public void MouseTurnsTheFormUprightTowardThePointUnderIt()
    {
        Host.Play();
        // A mouse at screen point 1920, 540 is expected to turn the form to face +x with no tilt.
        Host.Form.OnMouse(new InputValue(new Vector2(1920, 540)));
        Engine.Run(0.02f);

        Vector3 facing = Host.Form.transform.forward;
        Assert.Equal(1, facing.x, 3);
        Assert.Equal(0, facing.y, 3);
        Assert.Equal(0, facing.z, 3);
    }

    [Fact]
    public void JumpingLiftsTheFormOnceFromTheFloorWithinATenthOfASecond()
    {
        Host.Play();
        PlayerController form = Host.Form;
        Rigidbody body = form.GetComponent<Rigidbody>();
        form.OnJumping();
        Engine.Run(0.2f);
        Engine.Contact(form.gameObject, Scenes.Find("Floor"));
        Engine.Run(0.02f);
        // After the first jump and 0.2 s in the air, touching the floor is expected to leave no
        // vertical speed.
        Assert.Equal(0, body.velocity.y);

        // From the floor a jump adds 300 × 0.02 × 0.98 = 5.88 upward. A second press one frame
        // later adds nothing, so only the extra 0.98 factor applies, giving 5.7624.
        form.OnJumping();
        Engine.Run(0.02f);
        Assert.Equal(300 * 0.02f * 0.98f, body.velocity.y, 4);
        form.OnJumping();
        Engine.Run(0.02f);
        Assert.Equal(300 * 0.02f * 0.98f * 0.98f, body.velocity.y, 4);
    }

    [Fact]
    public void ShootingFiresABulletAlongTheFacingWithASound()
    {
        Host.Play();
        PlayerController form = Host.Form;
        GameObject bullet = Host.Shoot();

        Assert.Equal(form.transform.position, bullet.transform.position);
        // The bullet starts at the form's position, moving at 20 along its facing with 25 damage,
        // and the form plays one of its shooting sounds once.
        Assert.Equal(form.transform.forward * 20, bullet.GetComponent<Rigidbody>().velocity);
        Assert.Equal(25, bullet.GetComponent<BulletController>().bulletDamage);
        Assert.Contains(Assert.Single(form.GetComponent<AudioSource>().played), form.shootingSound);
    }

    [Fact]
    public void BulletDamageFollowsTheFormAndTheDamagePowerUp()
    {
        Host.Play();
        Engine.Contact(Host.Form.gameObject, Host.Drop("Damage pickup"));
        Engine.Run(0.02f);
        // The damage power-up raises the heavy form's bullet from 25 to 37.5. The fast form fires
        // half of each: 18.75 under the power-up and 12.5 after it expires, within 5 s. The fast
        // form's bullets are scaled to 0.1.
        Assert.Equal(37.5f, Host.Shoot().GetComponent<BulletController>().bulletDamage);

        Host.Switch();
        Engine.Run(0.02f);
        GameObject small = Host.Shoot();
        Assert.Equal(18.75f, small.GetComponent<BulletController>().bulletDamage);
        Assert.Equal(0.1f, small.transform.localScale.x);
        Engine.Run(5);
        Assert.Equal(12.5f, Host.Shoot().GetComponent<BulletController>().bulletDamage);
    }

    [Fact]
    public void EnemyTouchesHurtUntilTheFormDiesOnce()
    {
        Host.Play();
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        GameObject player = Host.Form.gameObject;
        AudioSource levelSound = Scenes.Find("Environment").GetComponent<AudioSource>();
        Engine.Contact(player, enemy);
        // On touch the form is pushed away from the enemy at speed 2, and the health text drops to
        // 75.
        Assert.Equal(Vector3.Normalize(player.transform.position - enemy.transform.position) * 2, player.GetComponent<Rigidbody>().velocity);
        Engine.Run(0.02f);
        Assert.Equal("75", Host.HealthText);

        // Each 0.42 s wait lets the next touch count, so three more touches take the remaining 75
        // and kill the form.
        for (int touch = 0; touch < 3; touch++)
        {
            Engine.Run(0.42f);
            Engine.Contact(player, enemy);
        }
        Engine.Run(1);
        Assert.True(player == null);
        Assert.True(Scenes.Find("Death Screen").activeInHierarchy);
        // The level plays its player death sound exactly once, and the Death Screen object is
        // active.
        Assert.Equal(Scenes.Find("Environment").GetComponent<EnvironmentController>().playerDeathSound, Assert.Single(levelSound.played));

        // Once the form is gone, a switch changes nothing and the level stays past its 60 s.
        Host.Switch();
        // The run passes 60 s (about 4.1 + 0.02 + 3 × 0.42 + 1 + 56 ≈ 62.4) without moving to the
        // boss level.
        Engine.Run(56);
        Assert.True(Host.Find<EnvironmentController>("Environment").player == null);
        Assert.Equal("Survival Level", SceneManager.activeScene);
    }

    [Fact]
    public void HitImmunityBulletsAndTheFastFormSetTheCost()
    {
        Host.Play();
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        Engine.Contact(Host.Form.gameObject, enemy);
        // A second enemy touch at once is ignored, so health stays at 75. The form's own bullet
        // still costs 25 right after.
        Engine.Contact(Host.Form.gameObject, enemy);
        Assert.Equal(75, Host.Form.health);
        Engine.Contact(Host.Form.gameObject, Host.Shoot());
        Assert.Equal(50, Host.Form.health);

        Host.Switch();
        Engine.Run(0.02f);
        Engine.Contact(Host.Form.gameObject, enemy);
        // After the switch the fast form loses 50 to the same enemy, twice the heavy form's cost,
        // leaving 0.
        Assert.Equal(0, Host.Form.health);
    }

    [Fact]
    public void PickUpsGrantTheirPowerOnceAndAreRemoved()
    {
        Host.Play();
        PlayerController form = Host.Form;
        GameObject speed = Host.Drop("Speed pickup");
        GameObject damage = Host.Drop("Damage pickup");
        Engine.Contact(form.gameObject, speed);
        Engine.Contact(form.gameObject, damage);
        // Each pick-up sets its own timer to 5.
        Assert.Equal(5, form.speedModifierTimer);
        Assert.Equal(5, form.damageModifierTimer);

        Engine.Run(10);
        GameObject pack = Host.Tag("Health pack");
        Engine.Contact(form.gameObject, pack);
        Engine.Contact(form.gameObject, pack);
        Engine.Run(0.02f);
        // By 10 s a health pack has spawned. Touched twice, it counts once and adds 25 to the 100,
        // giving 125.
        Assert.Equal(125, form.health);
        Assert.True(speed == null && damage == null && pack == null);
        Assert.Equal(form.powerupSound, form.GetComponent<AudioSource>().played);
    }

    [Fact]
    public void SwitchCarriesHealthPowerUpAndPlaceAndTheLevelFollows()
    {
        Host.Play();
        Engine.Run(4.1f);
        GameObject enemy = Host.Tag("Enemy");
        PlayerController heavy = Host.Form;
        Engine.Contact(heavy.gameObject, enemy);
        Engine.Contact(heavy.gameObject, Host.Drop("Speed pickup"));
        Engine.Run(0.2f);
        Vector3 place = heavy.transform.position;
        Host.Switch();

        PlayerController fast = Host.Form;
        Assert.NotSame(heavy, fast);
        // The fast form appears at the heavy form's x and z at half its height, and takes over its
        // 75 health and speed timer. One frame later both the level and the enemy target the fast
        // form.
        Assert.Equal(new Vector3(place.x, place.y / 2, place.z), fast.transform.position);
        Assert.Equal(75, fast.health);
        Assert.Equal(heavy.speedModifierTimer, fast.speedModifierTimer);
        Engine.Run(0.02f);
        Assert.Same(fast.gameObject, Host.Find<EnvironmentController>("Environment").player);
        Assert.Same(fast.gameObject, enemy.GetComponent<EnemyController>().player);
    }

    [Fact]
    public void InTheBossLevelSwitchReachesItsControllerAndLiftsTheForm()
    {
        Host.Boss();
        GameObject heavy = Host.Form.gameObject;
        // In the boss level a heavy form at height 0.2 becomes a fast form at 0.5, and switching
        // back puts the heavy form at 1.
        heavy.transform.position = new Vector3(1, 0.2f, 1);
        Host.Switch();
        Engine.Run(0.02f);

        GameObject fast = Host.Form.gameObject;
        Assert.Same(fast, Host.Find<BossLevelController>("Environment").player);
        Assert.Equal(new Vector3(1, 0.5f, 1), fast.transform.position);
        Host.Switch();
        Assert.Equal(new Vector3(1, 1, 1), heavy.transform.position);
    }

    [Fact]
    public void CameraFollowsTheFormAndStaysWhenItIsGone()
    {
        Host.Play();
        Host.Switch();
        Engine.Run(0.2f);
        PlayerController form = Host.Form;
        form.OnMovement(new InputValue(new Vector2(1, 1)));
        Engine.Run(1);
        Transform camera = Scenes.Find("Main Camera").transform;
        // The camera sits 10 up and 7 back on z from the form. After four of the form's own
        // bullets remove it, the camera stays where it was.
        Assert.Equal(new Vector3(form.transform.position.x, 10, form.transform.position.z - 7), camera.position);

        Host.Hit(form.gameObject, 4);
        Engine.Run(0.02f);
        Vector3 last = camera.position;
        Engine.Run(1);
        Assert.Equal(last, camera.position);
    }
}
