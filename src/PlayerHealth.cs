using UnityEngine;

/// <summary>
/// The player's health: hits and heals stay within 0..maxHealth, and reaching 0 opens the death
/// transition.
/// </summary>
public class PlayerHealth : MonoBehaviour
{
    public int maxHealth = 10;
    private int health;

    [SerializeField] private GameObject deathTransition;

    private AllAudioSources _allAudioSources;
    private AudioSource _audioSource;

    private void Awake()
    {
        health = maxHealth;
        _allAudioSources = FindObjectOfType<AllAudioSources>();
        _audioSource = GetComponent<AudioSource>();

        deathTransition.SetActive(false);
    }

    public void ChangeHealth(int amount)
    {
        health = Mathf.Clamp(health + amount, 0, maxHealth);

        if (amount < 0)
        {
            _allAudioSources.GetAudioBlood(_audioSource);
            FindObjectOfType<CineMachineShake>().CamShake();
        }

        if (health <= 0)
            deathTransition.SetActive(true);
    }

    public void ChangeMaxHealth(int amount)
    {
        maxHealth += amount;
    }

    public int GetHealth()
    {
        return health;
    }
}
