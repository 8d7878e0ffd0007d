/*
 * Chases the player and, within 7 units, stands still and fires rings of bullets one at a time
 * around itself, pausing between rings. It chases again only once the player is more than 10 units
 * away. The state handling follows BurstEnemy, but bullets go out in fixed directions through
 * ShootWithDir instead of at the target.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class MageEnemy : Enemy
{
    /// <summary>
    /// With 0, the loop in ShootCycle never runs, so no division happens and only the pause
    /// repeats.
    /// </summary>
    [SerializeField] int bulletsInOneCircle = 8;
    private Transform target;

    private Coroutine shootCoroutine;
    private EnemyState enemyState = EnemyState.Move;
    
    private void Start() {
        target = FindObjectOfType<PlayerMovement>().transform;
        anim = GetComponent<AnimationSwitch>();
    }

    private void Update() {
        // Between 7 and 10 units the current state is kept, so the enemy doesn't switch back and
        // forth at a single distance.
        if (Vector2.Distance(target.position, transform.position) < 7 && enemyState != EnemyState.Attack) {
            //Attack
            
            enemyState = EnemyState.Attack;
            
        }
        if (Vector2.Distance(target.position, transform.position) > 10 && enemyState != EnemyState.Move) {
            //Move
            
            enemyState = EnemyState.Move;
            
        }
        if (enemyState == EnemyState.Attack) {
            Attack();
        }

        SetAnim();
    }

    private void FixedUpdate() {
        if (enemyState == EnemyState.Move) {
            // Stopping the coroutine can end a ring partway through. The next Attack starts again
            // from angle 0.
            if (shootCoroutine != null) {
                StopCoroutine(shootCoroutine);
                shootCoroutine = null;
            }
            
            // As in BurstEnemy, Move applies moveSpeed.
            Move((target.position - transform.position).normalized);
        }
        
    }
    

    
    private void Attack()
    {
        rb.velocity = Vector2.zero;
        
        if (shootCoroutine == null) {
            shootCoroutine = StartCoroutine(ShootCycle());
        }
    }

    private IEnumerator ShootCycle()
    {
        while (true)
        {
            for (int i = 0; i < bulletsInOneCircle; i++)
            {
                // i * 360 / bulletsInOneCircle is integer maths, so angles are truncated. With 8
                // bullets they are 0, 45 and so on up to 315. With 7 they are 0, 51, 102, 154,
                // 205, 257 and 308.
                ShootWithDir(0, Quaternion.Euler(0, 0, i * 360 / bulletsInOneCircle) * Vector2.right);
                // The wait comes after each shot, so unlike BurstEnemy the first bullet fires as
                // soon as the attack begins.
                yield return new WaitForSeconds(shootSpeed);
            }
            
            yield return new WaitForSeconds(shootPause);
        }
    }

    private enum EnemyState
    {
        Move,
        Attack
    }
}
