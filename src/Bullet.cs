/*
 * Moves a projectile in a straight line and resolves each trigger contact from the other object's
 * tag and the side that fired it. Hits on the firing side's own team, or on other tags, leave the
 * bullet flying.
 */
using UnityEngine;

public class Bullet : MonoBehaviour
{
    [SerializeField] private float moveSpeed = 7f; 
    private Rigidbody2D rb;
    public Vector2 moveDirection;
    public BulletType bulletType;

    [SerializeField] private GameObject destroyBulletPS;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // moveDirection is read only here, so it must be set before Start. Normalizing fixes the
        // speed: (3,4) becomes (0.6,0.8), times 7 gives speed 7.
        rb.velocity = moveDirection.normalized * moveSpeed;

        Destroy(this.gameObject, 5);
    }

    public enum BulletType{
        Player, Enemy
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Player") && bulletType == BulletType.Enemy){
            other.gameObject.GetComponent<PlayerHealth>().ChangeHealth(-1);
            
            Destroy(this.gameObject);
        }
        else if(other.gameObject.CompareTag("Enemy") && bulletType == BulletType.Player){
            Enemy e;
            if(other.gameObject.TryGetComponent<Enemy>(out e))
                e.ChangeHealth(-1);
            
            Destroy(this.gameObject);
        }
        else if(other.gameObject.CompareTag("Obstacle") || other.gameObject.CompareTag("Tower")){
            Destroy(this.gameObject);
        }else
            return;

        // Reached only after a destroying branch; the effect faces back along the flight path.
        GameObject dpsi = Instantiate(destroyBulletPS, transform.position, Quaternion.identity);
        dpsi.transform.up = -moveDirection;
        Destroy(dpsi, 2f);
    }
}
