/*
 * Each test builds a fresh game scene with Play.Game(false), so no waves run and the only enemies
 * are ones the test spawns. Input is held, pressed or moved through Engine, and time advances with
 * Engine.Frame and Engine.Play. The tests then check positions, health, live objects and the last
 * clip an AudioSource played. Tests never run in parallel, because they share the one scene.
 */
using System.Linq;
using DamageNumbersPro;
using UnityEngine;
using Xunit;

public class PlayerTests
{
    [Fact]
    public void HoldingWMovesUpAtMoveSpeedAndSpaceDashesFaster()
    {
        Scenes s = Play.Game(false);
        PlayerMovement movement = s.player.GetComponent<PlayerMovement>();
        Engine.Hold(KeyCode.W);
        // One frame with W already held is taken before y is sampled, so the one-second play after
        // it measures only steady movement.
        Engine.Frame();
        float y = s.player.transform.position.y;
        Engine.Play(1f);
        // A full second at moveSpeed should raise y by exactly moveSpeed, within 0.01, with x
        // untouched.
        Assert.Equal(y + movement.moveSpeed, s.player.transform.position.y, 0.01f);
        Assert.Equal(0f, s.player.transform.position.x);

        Play.Press(KeyCode.Space);
        y = s.player.transform.position.y;
        Engine.Frame();
        // The dash frame must move more than twice a normal frame's step of moveSpeed * deltaTime.
        Assert.True(s.player.transform.position.y - y > movement.moveSpeed * Time.deltaTime * 2);
        Assert.Equal("dashAudioClip", Play.Clip(s.player.GetComponent<AudioSource>()));

        Engine.Release(KeyCode.W);
        Engine.Play(0.5f);
        y = s.player.transform.position.y;
        // After half a second without W, one more frame must leave y exactly unchanged, so the
        // dash has ended and nothing drifts.
        Engine.Frame();
        Assert.Equal(y, s.player.transform.position.y);

        // A change of 100 is expected to stop at maxMoveSpeed rather than pass it.
        movement.ChangeSpeed(100f);
        Assert.Equal(movement.maxMoveSpeed, movement.moveSpeed);
    }

    [Fact]
    public void HoldingTheLeftButtonFiresAtTheMouseEveryShootSpeedAndHitsAnEnemy()
    {
        Scenes s = Play.Game(false);
        PlayerShoot shoot = s.player.GetComponent<PlayerShoot>();
        AudioSource source = s.player.GetComponent<AudioSource>();
        // Counts every CoinGun clip in the source's whole play history, so shots are counted by
        // their sound.
        int Shots() => source.played.Count(c => c.name.StartsWith("CoinGun"));
        // The thief sits half a unit right of the origin with the mouse on it, so a single click's
        // bullet reaches it within 1.5 s and leaves it at 7 health.
        Enemy thief = Play.Spawn(s.thiefEnemy, 0.5f, 0f).GetComponent<Enemy>();
        Engine.MoveMouse(0.5f, 0f);
        Play.Press(KeyCode.Mouse0);
        Engine.Play(1.5f);
        Assert.Equal(7, thief.GetHealth());

        Engine.Hold(KeyCode.Mouse0);
        // Collect keeps each Bullet that lived during the held second, even one destroyed before
        // the second ends.
        Bullet[] bullets = Play.Collect<Bullet>(1f).ToArray();
        // At 0, 0.3, 0.6 and 0.9 s, from the muzzle at (0.5, -3) straight up to the mouse.
        Assert.Equal(4, bullets.Length);
        Assert.All(bullets, b => Assert.Equal(Bullet.BulletType.Player, b.bulletType));
        Assert.All(bullets, b => Assert.Equal(new Vector2(0f, 1f), b.moveDirection.normalized));

        // The tutorial's trick: a huge cooldown stops the gun, and a short one counts at once.
        shoot.shootSpeed = 9999;
        // The shot count is taken once the 9999 cooldown is set, so any later shot shows up as a
        // difference.
        int shots = Shots();
        Engine.Play(1f);
        Assert.Equal(shots, Shots());
        shoot.shootSpeed = 0.2f;
        // With a 0.2 s cooldown, 0.2 s of play must give exactly one more shot, not zero and not
        // two.
        Engine.Play(0.2f);
        Assert.Equal(shots + 1, Shots());

        // ChangeShootSpeed(-10) is expected to land on maxShootSpeed, not on a value below it.
        shoot.ChangeShootSpeed(-10f);
        Assert.Equal(shoot.maxShootSpeed, shoot.shootSpeed);
    }

    [Fact]
    public void TheRevolverHurtsWithSixBulletsAndBuffsWithNone()
    {
        Scenes s = Play.Game(false);
        PlayerHealth health = s.player.GetComponent<PlayerHealth>();
        PlayerHeadshotGun gun = s.player.GetComponent<PlayerHeadshotGun>();
        // With six rounds in the magazine, the right-click shot hurts the player.
        gun.bulletsInMag = 6;
        Play.Press(KeyCode.Mouse1);
        // Health is still full right after the press, because the damage waits for the animation
        // event.
        Assert.Equal(health.maxHealth, health.GetHealth());
        // The revolver's "Headshot" animation calls CallHeadshot.RunHeadshot half a second later.
        Engine.Play(0.5f);
        // A six-round shot costs 2 health, leaves five HomingBullets alive and empties the
        // magazine.
        Assert.Equal(health.maxHealth - 2, health.GetHealth());
        Assert.Equal(5, Object.FindObjectsOfType<HomingBullet>().Length);
        Assert.Equal(0, gun.bulletsInMag);

        // The player loses 5 health first, so that a healing buff is able to show.
        health.ChangeHealth(-5);
        Play.Press(KeyCode.Mouse1);
        Engine.Play(0.5f);
        PlayerMovement movement = s.player.GetComponent<PlayerMovement>();
        PlayerShoot shoot = s.player.GetComponent<PlayerShoot>();
        // An empty-magazine shot is accepted if any one of the three outcomes happened: more
        // health, a faster move or a shorter shoot cooldown.
        Assert.True(health.GetHealth() > health.maxHealth - 7 || movement.moveSpeed > movement.startMoveSpeed || shoot.shootSpeed < shoot.startShootSpeed);
        Assert.Single(Object.FindObjectsOfType<DamageNumber>(), n => n.leftText.EndsWith("!"));
        Assert.Equal(5, Object.FindObjectsOfType<HomingBullet>().Length);

        // A bullet loads every 5 seconds, and the sixth fires the revolver by itself.
        gun.bulletsInMag = 5;
        // Within 4.5 s the sixth round loads and the revolver fires by itself, costing the same 2
        // health as a manual six-round shot.
        int before = health.GetHealth();
        Engine.Play(4.5f);
        Assert.Equal(0, gun.bulletsInMag);
        Assert.Equal(before - 2, health.GetHealth());
    }

    [Fact]
    public void HealthStaysWithinZeroAndMaxAndOpensTheDeathTransitionAtZero()
    {
        Scenes s = Play.Game(false);
        PlayerHealth health = s.player.GetComponent<PlayerHealth>();
        // The death transition is the entry whose name contains "player".
        GameObject death = s.transitions.Find(t => t.name.Contains("player")).transition;
        health.ChangeHealth(-5);
        Assert.Equal(health.maxHealth - 5, health.GetHealth());
        // A hit plays a Blood clip and starts the camera shake at an amplitude of 1.2.
        Assert.StartsWith("Blood", Play.Clip(s.player.GetComponent<AudioSource>()));
        Assert.Equal(1.2f, Object.FindObjectOfType<Cinemachine.CinemachineBasicMultiChannelPerlin>().m_AmplitudeGain);
        // A heal of 100 stops at maxHealth.
        health.ChangeHealth(100);
        Assert.Equal(health.maxHealth, health.GetHealth());
        health.ChangeMaxHealth(5);
        // Health ends five below the new maximum, so raising the maximum does not fill the gap.
        Assert.Equal(health.maxHealth - 5, health.GetHealth());

        Assert.False(death.activeSelf);
        // A loss of 100 stops at 0, and reaching 0 activates the death transition.
        health.ChangeHealth(-100);
        Assert.Equal(0, health.GetHealth());
        Assert.True(death.activeSelf);
    }
}
