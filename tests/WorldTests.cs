/*
 * Checks the world around the player: bullet hits and lifetimes, the homing bullet, the camera
 * target and shake, the decorative machine that an enemy knocks away, and the audio helper's
 * clips. Each test starts from Play.Game(false) and builds or spawns what it needs. It then moves
 * time with Engine and asserts on what is left, on positions and health, and on what each
 * AudioSource played.
 */
using System.Linq;
using System.Reflection;
using Cinemachine;
using UnityEngine;
using Xunit;

public class WorldTests
{
    [Fact]
    public void BulletsHurtTheirTargetStopAtObstaclesAndTheMachinePassAllElseAndExpire()
    {
        Scenes s = Play.Game(false);
        PlayerHealth health = s.player.GetComponent<PlayerHealth>();
        // Fire uses the enemy bullet prefab for both sides, so only bulletType decides which side
        // a bullet hurts.
        Bullet Fire(float x, float y, Vector2 direction, Bullet.BulletType type)
        {
            Bullet bullet = Play.Spawn(s.enemyBullet, x, y).GetComponent<Bullet>();
            bullet.moveDirection = direction;
            bullet.bulletType = type;
            return bullet;
        }
        // The wall stands two units left of the bullet fired from x = -3 toward it.
        GameObject wall = new GameObject("Wall") { tag = "Obstacle" };
        wall.transform.position = new Vector3(-5f, 0f, 0f);
        wall.AddComponent<Collider2D>();

        Bullet atPlayer = Fire(0f, -1f, new Vector2(0f, -1f), Bullet.BulletType.Enemy);
        Bullet atMachine = Fire(0f, 0.5f, new Vector2(0f, 1f), Bullet.BulletType.Player);
        Bullet atWall = Fire(-3f, 0f, -Vector2.right, Bullet.BulletType.Enemy);
        // A player bullet crossing the decorative machine's row must pass through it and keep
        // flying.
        Bullet throughDeco = Fire(5f, 2.5f, Vector2.right, Bullet.BulletType.Player);
        Engine.Play(0.5f);
        Assert.Equal(health.maxHealth - 1, health.GetHealth());
        Assert.True(atPlayer == null && atMachine == null && atWall == null);
        // Each of the three hits leaves one Effect clone.
        Assert.Equal(3, Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Effect(Clone)"));
        Assert.True(throughDeco.transform.position.x > 8f);
        // The bullet is alive at 4.9 s and gone by 5.1 s, so a bullet that hits nothing lasts
        // about five seconds.
        Engine.Play(4.4f);
        Assert.False(throughDeco == null);
        Engine.Play(0.2f);
        Assert.True(throughDeco == null);
    }

    [Fact]
    public void AHomingBulletTurnsToTheNearestEnemyAndTakesFive()
    {
        Scenes s = Play.Game(false);
        Enemy near = Play.Spawn(s.thiefEnemy, 0f, -5f).GetComponent<Enemy>();
        Enemy far = Play.Spawn(s.thiefEnemy, 10f, -8f).GetComponent<Enemy>();
        // The homing bullet starts heading right, but the near thief is 3 units away and the far
        // one more than 10.
        HomingBullet bullet = Play.Spawn(s.homingBullet, 0f, -8f).GetComponent<HomingBullet>();
        bullet.moveDirection = Vector2.right;
        Engine.Play(3f);
        Assert.True(bullet == null);
        // The near thief drops from 8 to 3 and the far one keeps 8, so the bullet turns and hits
        // only the nearest enemy.
        Assert.Equal(3, near.GetHealth());
        Assert.Equal(8, far.GetHealth());
    }

    [Fact]
    public void TheCameraTargetLeansToTheMouseWithinThreshholdAndAShakeLastsShakeLength()
    {
        Scenes s = Play.Game(false);
        Transform target = Object.FindObjectOfType<CameraTarget>().transform;
        Engine.MoveMouse(1f, -2f);
        Engine.Frame();
        // Within the threshold, the target sits on the mouse.
        Assert.Equal(new Vector3(1f, -2f, 0f), target.position);
        Engine.MoveMouse(10f, -3f);
        Engine.Frame();
        // At (10, -3), x is held to 3 while y = -3 passes through unchanged.
        Assert.Equal(new Vector3(3f, -3f, 0f), target.position);

        CinemachineBasicMultiChannelPerlin perlin = Object.FindObjectOfType<CinemachineBasicMultiChannelPerlin>();
        Assert.Equal(0f, perlin.m_AmplitudeGain);
        Object.FindObjectOfType<CineMachineShake>().CamShake();
        Assert.Equal(1.2f, perlin.m_AmplitudeGain);
        // The shake is still on at 0.18 s and off by 0.22 s, so shake length falls between them.
        Engine.Play(0.18f);
        Assert.Equal(1.2f, perlin.m_AmplitudeGain);
        Engine.Play(0.04f);
        Assert.Equal(0f, perlin.m_AmplitudeGain);
    }

    [Fact]
    public void AnEnemyKnocksTheDecoMachineUpAndItLandsWithSoundAndItsColliderOn()
    {
        Scenes s = Play.Game(false);
        Transform deco = s.decoMachine.transform;
        PolygonCollider2D decoCollider = deco.GetComponent<PolygonCollider2D>();
        // The thief spawns at the machine's spot, so it hits the machine within half a second.
        Play.Spawn(s.thiefEnemy, 9.5f, 2.5f);
        Engine.Play(0.5f);
        Assert.True(deco.position.y > 190f);
        Assert.False(decoCollider.enabled);
        Engine.Play(6f);
        // After 6 s the machine has landed within 0.7 below its start, with its collider back on
        // and the landing sound played.
        Assert.InRange(deco.position.y, 2.5f - 0.7f, 2.5f);
        Assert.True(decoCollider.enabled);
        Assert.Equal("decoSlotMachineGroundSound", Play.Clip(deco.GetComponent<AudioSource>()));
    }

    [Fact]
    public void EachGetAudioPlaysItsOwnClipAndSpaceInAudioTestPlaysACoinGunClip()
    {
        Scenes s = Play.Game(false);
        AllAudioSources audio = Object.FindObjectOfType<AllAudioSources>();
        // Each GetAudio method is found by reflection and played on its own new source.
        foreach (MethodInfo method in typeof(AllAudioSources).GetMethods().Where(m => m.Name.StartsWith("GetAudio")))
        {
            string sound = method.Name.Substring("GetAudio".Length);
            AudioSource source = new GameObject(sound).AddComponent<AudioSource>();
            method.Invoke(audio, new object[] { source });
            // The source must have played exactly one clip, the one it was given.
            Assert.Equal(new[] { source.clip }, source.played);
            Assert.Contains(sound.ToLower(), source.clip.name.ToLower());
            // EnemyGun and MageShoot may shift the pitch by 0.2; the others stay within 0.1.
            float spread = sound == "EnemyGun" || sound == "MageShoot" ? 0.2f : 0.1f;
            Assert.InRange(source.pitch, 1f - spread, 1f + spread);
        }

        // Both clips of a list come up.
        AudioSource blood = s.player.GetComponent<AudioSource>();
        // Thirty calls give both clips of the Blood list many chances to be picked.
        for (int i = 0; i < 30; i++) audio.GetAudioBlood(blood);
        Assert.Equal(2, blood.played.Distinct().Count());

        Play.Press(KeyCode.Space);
        // Space in the audio test scene plays a CoinGun clip on the helper's own AudioSource.
        Assert.StartsWith("CoinGun", Play.Clip(audio.GetComponent<AudioSource>()));
    }
}
