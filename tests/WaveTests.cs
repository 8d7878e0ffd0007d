/*
 * Plays the game scene with the WaveSystem on and checks wave timing, spawn positions, how the
 * wave counts grow and the rewards for clearing a wave. Play.Field reads the WaveSystem's private
 * spawn list and counts. The last test also opens the results scene to check how the static
 * WaveCount.waveCount becomes text, and that a new game resets it.
 */
using System.Collections.Generic;
using System.Linq;
using DamageNumbersPro;
using UnityEngine;
using Xunit;

public class WaveTests
{
    [Fact]
    public void Wave1IsAnnouncedAtThreeSecondsAndSpawnsItsCountsOneASecondAtSpawnPoints()
    {
        Scenes s = Play.Game();
        // The private spawn list is read as positions, so that each spawned enemy can be matched
        // to one of them.
        List<Vector3> spawnPoints = Play.Field<List<GameObject>>(s.waveSystem, "enemySpawns").Select(p => p.transform.position).ToList();
        // No number at 2.9 s and "Wave 1" by 3.1 s place the announcement at three seconds.
        Engine.Play(2.9f);
        Assert.Empty(Object.FindObjectsOfType<DamageNumber>());
        Engine.Play(0.2f);
        Assert.Equal("Wave 1", Object.FindObjectOfType<DamageNumber>().topText);
        Assert.Equal("waveAnnounceAudioClip", Play.Clip(s.waveSystem.GetComponent<AudioSource>()));

        List<Enemy> spawned = new List<Enemy>();
        while (spawned.Count < 3)
        {
            Engine.Frame();
            foreach (Enemy e in Object.FindObjectsOfType<Enemy>().Except(spawned))
            {
                spawned.Add(e);
                // The nth new enemy must appear at 3 + n seconds: the first at about 4 s and the
                // third at about 6 s, within 0.05 s.
                Assert.Equal(3f + spawned.Count, Time.time, 0.05f);
                Assert.Contains(e.transform.position, spawnPoints);
            }
        }
        // One thief among three matches the starting counts of one thief and two others.
        Assert.Single(spawned.OfType<ThiefEnemy>());

        // A wave asked for while enemies are alive starts nothing.
        s.waveSystem.StartWave();
        Engine.Play(1.5f);
        Assert.Equal(3, Object.FindObjectsOfType<Enemy>().Length);
        Assert.Single(Object.FindObjectsOfType<DamageNumber>());
    }

    [Fact]
    public void WavesGrowByAThiefWhileThreeTimesTheThievesFitInTheOthersAndFasterEveryFourGrowths()
    {
        Scenes s = Play.Game();
        (int, int) Counts() => (Play.Field<int>(s.waveSystem, "maxThiefEnemyCount"), Play.Field<int>(s.waveSystem, "maxOtherEnemyCount"));
        Assert.Equal((1, 2), Counts());
        // At first each growth adds one: the first goes to the others and the second to the
        // thieves.
        s.waveSystem.GrowWaves();
        Assert.Equal((1, 3), Counts());
        s.waveSystem.GrowWaves();
        Assert.Equal((2, 3), Counts());
        // From (2, 3), three growths add 1 + 1 + 2 units: one thief and three others.
        for (int i = 0; i < 3; i++) s.waveSystem.GrowWaves();
        // Four growths of one, then the fifth adds two.
        Assert.Equal((3, 6), Counts());
        // Four more growths add 2 + 2 + 2 + 3 = 9 units: two thieves and seven others.
        for (int i = 0; i < 4; i++) s.waveSystem.GrowWaves();
        // Three from the ninth.
        Assert.Equal((5, 13), Counts());
    }

    [Fact]
    public void ClearingWave1PaysTicketsHealsTheMachineAndCountsForTheResults()
    {
        Scenes s = Play.Game();
        s.tower.ChangeHealth(-50);
        // The 6.1 s cover the announcement at 3 s and the three spawns up to 6 s, so all of wave 1
        // is out before it is killed.
        Engine.Play(6.1f);
        foreach (Enemy e in Object.FindObjectsOfType<Enemy>()) e.ChangeHealth(-100);
        Engine.Play(0.1f);
        Assert.Contains(Object.FindObjectsOfType<DamageNumber>(), n => n.topText == "Wave 1 Cleared");
        Assert.Equal("waveCompleteAudioClip", Play.Clip(s.waveSystem.GetComponent<AudioSource>()));
        Assert.InRange(s.tower.playerTickets, 2, 5);
        // After the earlier 50 damage and the clear, the machine's bar is expected at 0.55.
        Assert.Equal(0.55f, s.tower.moneyBarFill.fillAmount);

        Scenes results = Scenes.Results();
        Engine.Frame();
        // The results text follows WaveCount.waveCount on each frame: 1 gives "wave", and a count
        // of 2 set directly gives "waves" on the next frame.
        Assert.Equal("you beat 1 wave.", results.text.text);
        WaveCount.waveCount = 2;
        Engine.Frame();
        Assert.Equal("you beat 2 waves.", results.text.text);

        // A new game starts the count again.
        Play.Game();
        results = Scenes.Results();
        Engine.Frame();
        // With the count reset by the new game, the text is empty.
        Assert.Equal("", results.text.text);
    }
}
