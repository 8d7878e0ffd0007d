/*
 * Chases the player object until it is within 7 units, then stands still and fires on a repeating
 * coroutine until the player is more than 10 units away. Update picks the state and starts
 * attacking. FixedUpdate moves the enemy and cancels the shooting loop, so at most one loop runs
 * at a time.
 */
using System.Collections;
using UnityEngine;

public class RangedEnemy : Enemy
{
    public Transform target;

    private Coroutine shootCoroutine;

    private enum EnemyState
    {
        Move,
        Attack
    }

    private EnemyState enemyState;

    void Start()
    {
        target = FindObjectOfType<PlayerMovement>().transform;
        anim = GetComponent<AnimationSwitch>();
    }

    void Update()
    {
        // Between 7 and 10 units the current state holds, so the enemy does not flip back and
        // forth at a single edge.
        if(Vector2.Distance(target.position, transform.position) < 7 && enemyState != EnemyState.Attack)
            enemyState = EnemyState.Attack;

        if(Vector2.Distance(target.position, transform.position) > 10 && enemyState != EnemyState.Move)
            enemyState = EnemyState.Move;

        if(enemyState == EnemyState.Attack)
            Attack();

        SetAnim();
    }

    void FixedUpdate()
    {
        if(enemyState == EnemyState.Move)
        {
            if(shootCoroutine != null)
            {
                StopCoroutine(shootCoroutine);
                shootCoroutine = null;
            }

            Move((target.position - transform.position).normalized);
        }
    }

    private void Attack()
    {
        rb.velocity = Vector2.zero;

        if(shootCoroutine == null)
            shootCoroutine = StartCoroutine(ShootCycle());
    }

    private IEnumerator ShootCycle()
    {
        while(true)
        {
            Shoot(0, target);

            yield return new WaitForSeconds(shootPause);
        }
    }
}
