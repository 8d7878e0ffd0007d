/*
 * Chases the player in a straight line. Once within 5 units it stands still and fires repeated
 * five-bullet fans aimed at the player. It goes back to chasing only when the player is more than
 * 8 units away. Update chooses the state and starts the shooting, and FixedUpdate moves the enemy
 * and stops the shooting coroutine.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BurstEnemy : Enemy
{
    /// <summary>
    /// Public because Enemy.SetAnim reads it to pick the idle facing.
    /// </summary>
    public Transform target;

    private Coroutine shootCoroutine;
    private EnemyState enemyState = EnemyState.Move;
    
    private void Start() {
        target = FindObjectOfType<PlayerMovement>().transform;
        anim = GetComponent<AnimationSwitch>();
    }

    private void Update() {
        // The gap between 5 and 8 units stops the state from flickering. At 6 units a chasing
        // enemy keeps chasing and an attacking one keeps firing.
        if (Vector2.Distance(target.position, transform.position) < 5f && enemyState != EnemyState.Attack) {
            //Attack
            
            enemyState = EnemyState.Attack;
            
        }
        if (Vector2.Distance(target.position, transform.position) > 8f && enemyState != EnemyState.Move) {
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
            // Leaving Attack cuts a fan off partway. Clearing the handle lets the next Attack
            // start a fresh cycle.
            if (shootCoroutine != null) {
                StopCoroutine(shootCoroutine);
                shootCoroutine = null;
            }
            
            // Move multiplies the direction by moveSpeed.
            Move((target.position - transform.position).normalized);
        }
        
    }
    

    
    private void Attack()
    {
        rb.velocity = Vector2.zero;
        
        // Attack runs every frame while attacking, so this null check keeps only one ShootCycle
        // running.
        if (shootCoroutine == null) {
            shootCoroutine = StartCoroutine(ShootCycle());
        }
    }

    private IEnumerator ShootCycle()
    {
        while (true)
        {
            for (int i = 0; i < 5; i++)
            {
                // The wait comes before each shot, so the first bullet leaves shootSpeed seconds
                // after the attack starts (0.3 with the field default).
                yield return new WaitForSeconds(shootSpeed);
                // Offsets for i = 0..4 are -20, -10, 0, 10 and 20 degrees, so the fan is centred on
                // the line to the target.
                Shoot((i - 2f) * 10f, target);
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
