/*
 * Base class for enemies. It holds health, speed and fire timing, and gives subclasses helpers for
 * shooting, moving, taking damage, dying and choosing animations. BurstEnemy and MageEnemy call
 * Move from FixedUpdate, Shoot or ShootWithDir from their coroutines, and SetAnim every frame.
 * SetAnim relies on the subclass having set anim, and for BurstEnemy and RangedEnemy it reads
 * their target. Awake fills rb and the audio manager before any subclass Start runs on the same
 * object.
 */
using UnityEngine;
using MoreMountains.Feedbacks;

public class Enemy : MonoBehaviour
{
    public float shootSpeed = 0.3f;
    public float moveSpeed = 3f;
    public float shootPause = 2f;
    /// <summary>
    /// Starting health. ChangeHealth adds to it and calls Die once it reaches zero or below.
    /// </summary>
    [SerializeField] private int health = 8;
    
    public Rigidbody2D rb;

    [SerializeField] private GameObject bulletPrefab;
    [SerializeField] private GameObject bulletSpawnPoint;
    [SerializeField] private GameObject deathSound;
    [SerializeField] private GameObject deathPS;
    [SerializeField] private GameObject bloodExplosionPS;

    [SerializeField] private MMFeedbacks shootFeedback;
    [SerializeField] private MMFeedbacks damageFeedback;

    private AllAudioSources _allAudioSources;

    [SerializeField] private AudioSource _audioSource;

    public AnimationSwitch anim;

    /// <summary>
    /// Last non-idle velocity, used by SetAnim so a standing mage or thief keeps facing the way it
    /// last walked.
    /// </summary>
    public Vector3 lastMoveDir;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        _allAudioSources = FindObjectOfType<AllAudioSources>();
    }

    public void Shoot(float offsetAngle, Transform target) {
        GameObject bulletObject = Instantiate(bulletPrefab, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
        // The aim is taken from the enemy's centre, but the bullet starts at the spawn point.
        Vector3 shootDir = (target.position - transform.position).normalized;
        
        shootFeedback.PlayFeedbacks();
        _allAudioSources.GetAudioEnemyGun(_audioSource);
        
        // The offset is added in degrees. With the target straight to the right (0°) and an offset
        // of -20, the bullet heads at -20°, which is direction (0.94, -0.34).
        float angle = Mathf.Atan2(shootDir.y, shootDir.x) * Mathf.Rad2Deg + offsetAngle;
        Vector3 moveDir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
        
        bulletObject.GetComponent<Bullet>().moveDirection = moveDir;
        bulletObject.GetComponent<Bullet>().bulletType = Bullet.BulletType.Enemy;
    }
    
    /// <summary>
    /// Same as Shoot, but it takes a direction instead of a target and plays the mage sound.
    /// MageEnemy passes evenly spaced ring directions.
    /// </summary>
    public void ShootWithDir(float offsetAngle, Vector2 dir) {
        GameObject bulletObject = Instantiate(bulletPrefab, bulletSpawnPoint.transform.position, bulletSpawnPoint.transform.rotation);
        Vector3 shootDir = dir.normalized;
        shootFeedback.PlayFeedbacks();
        _allAudioSources.GetAudioMageShoot(_audioSource);
        float angle = Mathf.Atan2(shootDir.y, shootDir.x) * Mathf.Rad2Deg + offsetAngle;
        Vector3 moveDir = new Vector3(Mathf.Cos(angle * Mathf.Deg2Rad), Mathf.Sin(angle * Mathf.Deg2Rad), 0f);
        bulletObject.GetComponent<Bullet>().moveDirection = moveDir;
        bulletObject.GetComponent<Bullet>().bulletType = Bullet.BulletType.Enemy;
    }

    /// <summary>
    /// A negative amount damages and a positive one heals, with no upper cap. Destroy in Die takes
    /// effect at the end of the frame, so the damage feedback still starts on the killing hit.
    /// </summary>
    public void ChangeHealth(int amount)
    {
        health = health + amount;

        if (health <= 0)
        {
            Die();
        }

        if (amount < 0)
        {
            damageFeedback.PlayFeedbacks();
        }
        
    }
    
    public int GetHealth()
    {
        return health;
    }

  
    public void Move(Vector2 direction) {
        rb.velocity = direction * moveSpeed;
    }


    public void Die()
    {
        
        // The death sound lives on its own object so it can keep playing after this enemy is
        // destroyed. The sound object and the blood are removed after 2 seconds.
        GameObject dSound = Instantiate(deathSound);
        AllAudioSources sources = FindObjectOfType<AllAudioSources>();
        sources.GetAudioEnemyDeath(dSound.GetComponent<AudioSource>());
        Instantiate(deathPS, transform.position + Vector3.down * 0.6f, Quaternion.identity);
        GameObject blood = Instantiate(bloodExplosionPS, transform.position, Quaternion.identity);
        Destroy(blood, 2f);
        Destroy(dSound, 2f);
        Destroy(gameObject);
    }

    public void SetAnim()
    {
        // Speed below 0.1 counts as idle. The idle facing comes from the target for BurstEnemy and
        // RangedEnemy, and from lastMoveDir for MageEnemy and ThiefEnemy.
        if (rb.velocity.magnitude < 0.1f)
        {
            // This is an exact type comparison, so a class derived from one of these types matches
            // none of the branches.
            if (this.GetType() == typeof(BurstEnemy))
            {
                if ((this.gameObject.GetComponent<BurstEnemy>().target.position - transform.position).normalized.y > 0.1f)
                {
                    anim.SwitchAnimation("EnemyUpIdle", true);
                }
                else
                {
                    anim.SwitchAnimation("EnemyIdle", false);
                }
            }

            if (this.GetType() == typeof(RangedEnemy))
            {
                if ((this.GetComponent<RangedEnemy>().target.position - transform.position).normalized.y > 0.1f)
                {
                    anim.SwitchAnimation("EnemyUpIdle", true);
                }
                else
                {
                    anim.SwitchAnimation("EnemyIdle", false);
                }
            }

            if (this.GetType() == typeof(MageEnemy) || this.GetType() == typeof(ThiefEnemy))
            {
                if (lastMoveDir.y > 0.1f)
                {
                    anim.SwitchAnimation("EnemyUpIdle", true);
                }
                else
                {
                    anim.SwitchAnimation("EnemyIdle", false);
                }
            }
        }
        else
        {
            // Only upward speed above 0.1 uses the up-walk animation. Sideways and downward
            // movement both use EnemyRun.
            if (rb.velocity.y > 0.1f)
            {
                anim.SwitchAnimation("EnemyUpWalk", true);
                lastMoveDir = rb.velocity;
            }
            else
            {
                anim.SwitchAnimation("EnemyRun", false);
                lastMoveDir = rb.velocity;
            }
        }
    }
}
