using DamageNumbersPro;
using UnityEngine;

/// <summary>
/// The revolver the player shoots at their own head: it loads a bullet every reloadTime seconds and
/// fires by itself at 6, or on the right button. A live chamber hurts, an empty one buffs, and the
/// bullets left leave as homing bullets.
/// </summary>
public class PlayerHeadshotGun : MonoBehaviour
{
    public int bulletsInMag;

    [SerializeField] private float reloadTime = 5f;
    [SerializeField] private int damage = 2;

    /// <summary>
    /// The revolver's Animator; its "Headshot" animation calls CallHeadshot.RunHeadshot.
    /// </summary>
    [SerializeField] private Animator revolverAnimator;
    [SerializeField] private GameObject homingBulletPrefab;
    [SerializeField] private Transform bulletSpawnPoint;
    [SerializeField] private GameObject textPrefab;

    private float reloadTimer;

    private PlayerHealth playerHealth;
    private PlayerMovement playerMovement;
    private PlayerShoot playerShoot;
    private AllAudioSources _allAudioSources;
    private AudioSource _audioSource;

    private void Awake()
    {
        playerHealth = GetComponent<PlayerHealth>();
        playerMovement = GetComponent<PlayerMovement>();
        playerShoot = GetComponent<PlayerShoot>();
        _allAudioSources = FindObjectOfType<AllAudioSources>();
        _audioSource = GetComponent<AudioSource>();
    }

    void Update()
    {
        reloadTimer += Time.deltaTime;

        if (reloadTimer >= reloadTime && bulletsInMag < 6)
        {
            reloadTimer = 0;
            bulletsInMag++;
            _allAudioSources.GetAudioRevolverReload(_audioSource);

            if (bulletsInMag == 6)
                Fire();
        }

        if (Input.GetMouseButtonDown(1))
            Fire();
    }

    private void Fire()
    {
        _allAudioSources.GetAudioSpinRevolver(_audioSource);
        revolverAnimator.SetTrigger("Headshot");
    }

    public void Headshot()
    {
        // The chamber under the hammer is live with a chance of bulletsInMag in 6.
        if (Random.Range(0, 6) < bulletsInMag)
        {
            _allAudioSources.GetAudioRevolverGun(_audioSource);
            playerHealth.ChangeHealth(-damage);
            bulletsInMag--;
        }
        else
        {
            _allAudioSources.GetAudioEmptyRevolver(_audioSource);
            Buff();
        }

        // The bullets left fly out in a ring around the player.
        for (int i = 0; i < bulletsInMag; i++)
        {
            HomingBullet homingBullet = Instantiate(homingBulletPrefab, bulletSpawnPoint.position, Quaternion.identity).GetComponent<HomingBullet>();
            homingBullet.moveDirection = Quaternion.Euler(0, 0, i * 360f / bulletsInMag) * Vector2.right;
        }

        _allAudioSources.GetAudioEjectRevolver(_audioSource);
        bulletsInMag = 0;
    }

    /// <summary>
    /// One random buff, 5 percent (or 1 health) for each bullet in the cylinder plus the empty one.
    /// </summary>
    private void Buff()
    {
        int percent = (bulletsInMag + 1) * 5;
        string text;

        switch (Random.Range(1, 4))
        {
            case 1:
                playerHealth.ChangeHealth(bulletsInMag + 1);
                text = "+" + (bulletsInMag + 1).ToString() + " Health!";
                break;
            case 2:
                playerMovement.ChangeSpeed(playerMovement.startMoveSpeed * percent / 100f);
                text = "+" + percent.ToString() + "% Speed!";
                break;
            default:
                playerShoot.ChangeShootSpeed(-playerShoot.startShootSpeed * percent / 100f);
                text = "+" + percent.ToString() + "% Shooting Speed!";
                break;
        }

        DamageNumber damageNumber = Instantiate(textPrefab, transform.position, Quaternion.identity).GetComponent<DamageNumber>();
        damageNumber.leftText = text;
        damageNumber.gameObject.transform.localScale = Vector3.one * 0.75f;
    }
}
