/*
 * Runs the enemy waves. Start resets the shared WaveCount counter and, after three seconds, calls
 * StartWave, which copies the current maximum counts into per-wave counters and runs the
 * SpawnEnemies coroutine. SpawnEnemies announces the wave, spawns one enemy per interval at a
 * random spawn point, then enlarges the next wave and clears the announced flag. Update checks the
 * scene each frame, and once no enemies remain after a spawn run it shows a cleared message,
 * publishes the cleared count and rewards the Tower.
 */
using System.Collections;
using System.Collections.Generic;
using DamageNumbersPro;
using UnityEngine;

public class WaveSystem : MonoBehaviour
{
    [SerializeField]
    private int startThiefEnemyCount;
    [SerializeField]
    private int startOtherEnemyCount;
    [SerializeField]
    private int enemySpawnSec;

    [SerializeField]
    private Vector2 maxSpawnDistance;
    [SerializeField]
    private Vector2 minSpawnDistance;

    [SerializeField]
    private GameObject waveAnnounce;

    private int maxThiefEnemyCount;
    private int maxOtherEnemyCount;

    private int thiefEnemyCount;
    private int otherEnemyCount;

    private int waveGrowFactor;

    public bool activeWave;

    [SerializeField]
    private GameObject thiefEnemy;
    [SerializeField]
    private GameObject burstEnemy;
    [SerializeField]
    private GameObject rangedEnemy;
    [SerializeField]
    private GameObject mageEnemy;

    private AudioSource _audioSource;
    private AllAudioSources _allAudioSources;

    [SerializeField]
    private List<GameObject> enemySpawns = new List<GameObject>();

    public int waveCount = 1;
    private int enemyGrowFactor = 1;

    /// <summary>
    /// Starts true so that the empty scene before the first wave does not trigger a cleared
    /// message.
    /// </summary>
    bool announced = true;

    private void Start()
    {

        _audioSource = GetComponent<AudioSource>();
        _allAudioSources = FindObjectOfType<AllAudioSources>();

        maxThiefEnemyCount = startThiefEnemyCount;
        maxOtherEnemyCount = startOtherEnemyCount;
        WaveCount.waveCount = 0;

        StartCoroutine(WaitForFirstWave());
    }

    private IEnumerator WaitForFirstWave()
    {
        yield return new WaitForSeconds(3f);

        StartWave();
    }

    private void Update()
    {
        // activeWave is recomputed every frame from whether any Enemy or ThiefEnemy object exists,
        // not from the spawn counters.
        if (FindObjectOfType<Enemy>() == null && FindObjectOfType<ThiefEnemy>() == null)
        {
            activeWave = false;

            print("ANNOUNCED: " + announced);

            if (!announced)
            {
                announced = true;

                DamageNumber w = Instantiate(waveAnnounce, FindObjectOfType<Canvas>().transform).GetComponent<DamageNumber>();

                _allAudioSources.GetAudioWaveComplete(_audioSource);

                // GrowWaves has already incremented waveCount when spawning ended, so the cleared
                // wave is one less. For example, wave 1 spawns, waveCount becomes 2, and the
                // message reads "Wave 1 Cleared".
                w.topText = "Wave " + (waveCount -1).ToString() + " Cleared";
                WaveCount.waveCount = waveCount - 1;

                // The integer Random.Range excludes its upper bound, so this grants 2 to 5
                // tickets.
                FindObjectOfType<Tower>().playerTickets += Random.Range(2, 6);
                FindObjectOfType<Tower>().ChangeHealth(5);
            }
        }
        else
        {
            activeWave = true;
        }

        print(activeWave);
    }

    public void StartWave()
    {
        if (!activeWave)
        {
            thiefEnemyCount = maxThiefEnemyCount;
            otherEnemyCount = maxOtherEnemyCount;

            StartCoroutine(SpawnEnemies());
        }
    }

    private IEnumerator SpawnEnemies()
    {
        // The total is fixed here because ChooseEnemy decrements both counters as it picks.
        int enemyCount = thiefEnemyCount + otherEnemyCount;

        Instantiate(waveAnnounce, FindObjectOfType<Canvas>().transform).GetComponent<DamageNumber>().topText = "Wave " + waveCount;
        _allAudioSources.GetAudioWaveAnnounce(_audioSource);

        for (int i = 0; i < enemyCount;i++)
        {
            yield return new WaitForSeconds(enemySpawnSec);

            Instantiate(ChooseEnemy(), CalculateSpawnPos(), Quaternion.identity);
        }

        GrowWaves();
        announced = false;
    }

    private GameObject ChooseEnemy()
    {
        // Retries until the rolled type still has a count left. This requires at least one counter
        // above zero, which holds because SpawnEnemies calls it exactly as many times as the
        // starting total.
        while (true)
        {
            // Yields 0 or 1, so each type is equally likely while both still have a count left.
            int enemyType = Random.Range(0, 2);

            //Choose thief enemy
            if (enemyType == 0 && thiefEnemyCount > 0)
            {
                thiefEnemyCount--;

                return thiefEnemy;
            }

            //Choose other enemy
            if (enemyType == 1 && otherEnemyCount > 0)
            {
                otherEnemyCount--;

                // Yields 1, 2 or 3, picking burst, ranged or mage evenly.
                int randomEnemy = Random.Range(1, 4);

                switch (randomEnemy)
                {
                    case 1:
                        {
                            return burstEnemy;
                        }

                    case 2:
                        {
                            return rangedEnemy;
                        }

                    case 3:
                        {
                            return mageEnemy;
                        }
                }
            }
        }
    }

    private void ResetWaves()
    {
        waveCount = 0;
        enemyGrowFactor = 1;

        maxThiefEnemyCount = startThiefEnemyCount;
        maxOtherEnemyCount = startOtherEnemyCount;
    }

    public void GrowWaves()
    {
        // Raises the per-wave increase every fourth call. Calls 1 to 4 add one enemy each. On call
        // 5 enemyGrowFactor becomes 2, so calls 5 to 8 add two each.
        if (waveGrowFactor >= 4)
        {
            enemyGrowFactor++;
            waveGrowFactor = 0;
        }

        for (int i = 0; i < enemyGrowFactor; i++)
        {
            // Keeps thieves at about a quarter of all enemies: with 2 thieves and 6 others, 6 <= 6
            // holds, so a thief is added.
            if (maxThiefEnemyCount * 3 <= maxOtherEnemyCount)
                maxThiefEnemyCount++;
            else
                maxOtherEnemyCount++;
        }

        waveGrowFactor++;
        waveCount++;
    }

    private Vector3 CalculateSpawnPos()
    {
        int rndSpawnPoint = Random.Range(0, enemySpawns.Count);

        // Z is set to 0 so enemies lie on the 2D plane whatever the spawn point's depth.
        return new Vector3(enemySpawns[rndSpawnPoint].transform.position.x, enemySpawns[rndSpawnPoint].transform.position.y, 0);
    }
}
