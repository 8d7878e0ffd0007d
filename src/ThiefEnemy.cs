/*
 * Drives a thief that runs at speed 3 toward the Tower's child named MiddlePoint. Once it is
 * within stealDistance, it stops and drains tower health. Update measures the distance and
 * switches Chase to Steal, and FixedUpdate applies the velocity for the current state. Nothing in
 * this class moves a thief from Steal back to Chase.
 */
using UnityEngine;

public class ThiefEnemy : Enemy
{
    private Transform tower;

    private int timesDamaged;

    [SerializeField] private float stealDistance = 1.5f;
    private float stealCooldown = 2;
    
    public enum ThiefState
    {
        Chase,
        Steal
    }

    private ThiefState thiefState;

    void Awake()
    {
        rb = GetComponent<Rigidbody2D>();
        anim = GetComponent<AnimationSwitch>();
    }

    void Start()
    {
        tower = FindObjectOfType<Tower>().transform.Find("MiddlePoint");
    }

    void Update()
    {
        SetAnim();

        if(Vector2.Distance(tower.transform.position, transform.position) < stealDistance && thiefState == ThiefState.Chase)
            thiefState = ThiefState.Steal;
    }

    void FixedUpdate()
    {
        switch(thiefState)
        {
            case ThiefState.Chase:
                Chase();
                break;
            case ThiefState.Steal:
                Steal();
                break;
        }
    }

    private void Chase()
    {
        rb.velocity = (tower.transform.position - transform.position).normalized * 3;
    }

    private void Steal()
    {
        rb.velocity = Vector2.zero;

        // Inside FixedUpdate, Time.deltaTime is the fixed step. With the starting value 2, the
        // first ChangeHealth(-5) lands about two seconds after stealing begins, then again every
        // two seconds.
        if(stealCooldown <= 0)
        {
            tower.GetComponentInParent<Tower>().ChangeHealth(-5);
            stealCooldown = 2;
            timesDamaged++;
        }
        else
            stealCooldown -= Time.deltaTime;
    }

    private void Run()
    {
        rb.velocity = (transform.position - tower.transform.position).normalized * 3;
    }
}
