using UnityEngine;

/// <summary>
/// The coin gun: while the left button is held, fires a bullet toward the mouse every shootSpeed
/// seconds. shootSpeed is a cooldown, so lower is faster, down to maxShootSpeed.
/// </summary>
public class PlayerShoot : MonoBehaviour
{
    public float shootSpeed = 0.3f;
    public float maxShootSpeed = 0.1f;
    public float startShootSpeed;

    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private Transform bulletSpawnPoint;
    [SerializeField] private Camera cam;

    private float lastShotTime = float.NegativeInfinity;

    private AllAudioSources _allAudioSources;
    private AudioSource _audioSource;

    private void Awake()
    {
        _allAudioSources = FindObjectOfType<AllAudioSources>();
        _audioSource = GetComponent<AudioSource>();

        startShootSpeed = shootSpeed;
    }

    void Update()
    {
        // Measured from the last shot with the current shootSpeed, so a new cooldown counts at once.
        if (Input.GetMouseButton(0) && Time.time - lastShotTime >= shootSpeed)
        {
            lastShotTime = Time.time;
            Shoot();
        }
    }

    private void Shoot()
    {
        Vector3 mousePosition = cam.ScreenToWorldPoint(Input.mousePosition);

        Bullet bullet = Instantiate(bulletPrefab, bulletSpawnPoint.position, Quaternion.identity).GetComponent<Bullet>();
        bullet.moveDirection = mousePosition - bulletSpawnPoint.position;
        bullet.bulletType = Bullet.BulletType.Player;

        _allAudioSources.GetAudioCoinGun(_audioSource);
    }

    public void ChangeShootSpeed(float amount)
    {
        shootSpeed = Mathf.Max(shootSpeed + amount, maxShootSpeed);
    }
}
