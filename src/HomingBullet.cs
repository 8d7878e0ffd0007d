/*
 * Steers a projectile toward the nearest Enemy, turning faster the longer it lives, and deals 5
 * damage to objects tagged Enemy. Start and Update both scan every Enemy for the closest one. With
 * no Enemy present, it flies along moveDirection.
 */
using UnityEngine;

public class HomingBullet : MonoBehaviour
{
    public float moveSpeed = 7f, rotationSpeed = 200f;
    private Rigidbody2D rb;
    public Vector2 moveDirection;
    public Transform target;

    private void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
    }

    void Start()
    {
        // The 8-second lifetime applies whether or not a target is found.
        Destroy(this.gameObject, 8);

        if(FindObjectOfType<Enemy>() == null)
            return;

        if(FindObjectOfType<Enemy>() != null){
            target = FindObjectOfType<Enemy>().transform;
        }
            
        // The loop starts from the first Enemy found and switches only to one strictly closer, so
        // on a tie the first pick stays.
        foreach (var item in FindObjectsOfType<Enemy>())
        {
            if(Vector2.Distance(item.transform.position, transform.position) < Vector2.Distance(target.position,  transform.position))
                target = item.transform;
        }
        if(target != null){
            rb.velocity = moveDirection * moveSpeed;
        }
    }

    void Update()
    {
        // The turn limit grows by 100 degrees per second each second: from 200, it is 400 after 2
        // seconds.
        rotationSpeed += Time.deltaTime * 100;
        if(FindObjectOfType<Enemy>() == null){
            rb.velocity = moveDirection * moveSpeed;
            return;
        }

        target = FindObjectOfType<Enemy>().transform;
        foreach (var item in FindObjectsOfType<Enemy>())
        {
            if(Vector2.Distance(item.transform.position, transform.position) < Vector2.Distance(target.position,  transform.position))
                target = item.transform;
        }
        if(target != null){
            Vector2 direction = (target.position - transform.position).normalized;
            // The angle is a z rotation in degrees. RotateTowards turns at most rotationSpeed
            // times deltaTime toward it, and the velocity follows the bullet's turned right axis.
            float angle = Mathf.Atan2(direction.y, direction.x) * Mathf.Rad2Deg;
            Quaternion rotation = Quaternion.Euler(new Vector3(0f, 0f, angle));

            transform.rotation = Quaternion.RotateTowards(transform.rotation, rotation, rotationSpeed * Time.deltaTime);

            rb.velocity = transform.right * moveSpeed;
        }
    }

    private void OnTriggerEnter2D(Collider2D other)
    {
        if(other.gameObject.CompareTag("Enemy")){
            other.gameObject.GetComponent<Enemy>().ChangeHealth(-5);

            Destroy(this.gameObject);
        }
    }
}
