using System.Linq;
using UnityEngine;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Spawns the enemy 4 above the player, checks that it stands and fires, still stands at the edge
    /// of its far range, and chases again beyond it; returns the bullets' angles in firing order.
    /// </summary>
    private static int[] Fire(System.Func<Scenes, GameObject> prefab, float seconds, float farRange)
    {
        Scenes s = Play.Game(false);
        Enemy enemy = Play.Spawn(prefab(s), 0f, 1f).GetComponent<Enemy>();
        int[] angles = Play.Collect<Bullet>(seconds).Select(b => (int)System.Math.Round(Mathf.Atan2(b.moveDirection.y, b.moveDirection.x) * Mathf.Rad2Deg + 360f) % 360).ToArray();
        Assert.Equal(Vector2.zero, enemy.rb.velocity);

        s.player.transform.position = new Vector3(0f, 1.5f - farRange, 0f);
        Engine.Play(0.1f);
        Assert.Equal(Vector2.zero, enemy.rb.velocity);
        s.player.transform.position = new Vector3(0f, 0.5f - farRange, 0f);
        Engine.Play(0.1f);
        Assert.True(enemy.rb.velocity.y < 0f);
        return angles;
    }

    [Fact]
    public void ShootersStopInRangeFireTheirPatternAndChaseBeyondTheirFarRange()
    {
        // The player is straight below, at 270 degrees.
        Assert.Equal(new[] { 250, 260, 270, 280, 290 }, Fire(s => s.burstEnemy, 1.6f, 8f));
        Assert.Equal(new[] { 270, 270, 270 }, Fire(s => s.rangedEnemy, 4.1f, 10f));
        Assert.Equal(new[] { 0, 45, 90, 135, 180, 225, 270, 315 }, Fire(s => s.mageEnemy, 2.2f, 10f));
    }

    [Fact]
    public void AnEnemyDiesWithItsSoundAndEffects()
    {
        Scenes s = Play.Game(false);
        Enemy enemy = Play.Spawn(s.rangedEnemy, 0f, 10f).GetComponent<Enemy>();
        Engine.Frame();
        enemy.ChangeHealth(-7);
        Engine.Frame();
        Assert.False(enemy == null);
        enemy.ChangeHealth(-1);
        Engine.Frame();
        Assert.True(enemy == null);
        Assert.StartsWith("EnemyDeath", Play.Clip(GameObject.Find("DeathSound(Clone)").GetComponent<AudioSource>()));
        Assert.Equal(2, Object.FindObjectsOfType<Transform>().Count(t => t.gameObject.name == "Effect(Clone)"));
        // The blood and the sound go after 2 seconds; the death effect stays.
        Engine.Play(2.1f);
        Assert.Null(GameObject.Find("DeathSound(Clone)"));
        Assert.Single(Object.FindObjectsOfType<Transform>(), t => t.gameObject.name == "Effect(Clone)");
    }

    [Theory]
    [InlineData(0f, 10f, "EnemyRun", false, -90f)]
    [InlineData(0f, -16f, "EnemyUpWalk", true, 90f)]
    [InlineData(0f, -6f, "EnemyUpIdle", true, 90f)]
    [InlineData(5f, -3f, "EnemyIdle", false, 180f)]
    public void AnEnemyAnimatesItsWalkOrIdleAndAimsAtThePlayer(float x, float y, string state, bool flip, float aim)
    {
        Scenes s = Play.Game(false);
        GameObject enemy = Play.Spawn(s.rangedEnemy, x, y);
        Engine.Play(0.1f);
        Assert.Equal(state, enemy.GetComponent<Animator>().GetCurrentAnimatorClipInfo(0)[0].clip.name);
        Assert.Equal(flip, enemy.GetComponent<SpriteRenderer>().flipX);
        Transform aimTransform = enemy.transform.Find("Aim");
        Assert.Equal(Mathf.Cos(aim * Mathf.Deg2Rad), aimTransform.right.x, 0.01f);
        Assert.Equal(Mathf.Sin(aim * Mathf.Deg2Rad), aimTransform.right.y, 0.01f);
        // Flipped upside down when the player is on the left.
        Assert.Equal(aim == 180f ? -1f : 1f, aimTransform.localScale.y);
    }
}
