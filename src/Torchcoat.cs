/*
 * Drives a ranged enemy through a roam, approach, attack and rest cycle, and defines a fire area
 * that burns the player. Torchcoat zeroes its rigidbody motion every frame and moves only through
 * its NavMeshAgent. One timer measures every wait and is reset at each timed transition, so it is
 * zero whenever ATTACK begins. TorchcoatFire hurts the player while they stay inside its trigger
 * and removes itself after its duration; SetTorchcoatFire must run before the player touches it.
 */
using UnityEngine;
using UnityEngine.AI;
using static UnityEngine.UI.GridLayoutGroup;

public class Torchcoat : EnemyParent
{
    [SerializeField] 
    private float maxHealth = 200f, detectionRadius = 50f, attackRadius = 10f, minProjectileForce = 10, maxProjectileForce = 30, waitBeforeAttack = 1, waitAfterAttack = 2, cooldown = 6;
    [SerializeField] 
    private Transform[] roamPositions;
    [SerializeField] 
    private Transform[] leftShootPoints = new Transform[3], rightShootPoints = new Transform[3];
    private int targetPosition = int.MaxValue;
    private float timer;
    [SerializeField] 
    private GameObject projectilePrefab;
    TorchcoatStates state;
    NavMeshAgent agent;
    private bool attacked;

    void Start()
    {
        health = maxHealth;
        agent = GetComponent<NavMeshAgent>();

        //Unparent roam points
        foreach (Transform roamPoint in roamPositions)
        {
            // Roam points start as children; detaching them keeps their world positions fixed
            // while the Torchcoat moves.
            roamPoint.parent = null;
        }
        // With the default health of 200, this gives 50.
        healthThreshold = health / 4;
    }

    void Update()
    {
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;
        SetAnimatorDamage();
        HealthCheck();

        switch (state)
        {
            case TorchcoatStates.ROAM:
                // The next roam point is chosen only on arrival. The detection check sits in the
                // else branch, so the player is noticed only while the agent still has distance to
                // cover.
                if (agent.pathStatus == NavMeshPathStatus.PathComplete && agent.remainingDistance == 0f)
                {
                    // targetPosition starts at int.MaxValue, so the first arrival wraps to index
                    // 0; with three points, the order is 0, 1, 2, 0.
                    if (targetPosition >= roamPositions.Length - 1)
                        targetPosition = 0;
                    else
                        targetPosition++;

                    agent.SetDestination(roamPositions[targetPosition].position);
                }
                else if ((player.position - transform.position).magnitude <= detectionRadius)
                {
                    state = TorchcoatStates.APPROACH;
                }
                break;

            case TorchcoatStates.APPROACH:
                agent.SetDestination(player.position);
                
                if ((player.position - transform.position).magnitude <= attackRadius)
                {
                    agent.SetDestination(transform.position);
                    animator.SetTrigger("Attack");
                    state = TorchcoatStates.ATTACK;
                }
                break;
            case TorchcoatStates.ATTACK:
                // The attack has two phases: wait waitBeforeAttack, fire once, then wait
                // waitAfterAttack before REST. With the defaults 1, 2 and cooldown 6, the
                // Torchcoat approaches again about 9 seconds after reaching the player.
                if (attacked)
                {
                    if (timer >= waitAfterAttack)
                    {
                        timer = 0;
                        state = TorchcoatStates.REST;
                        animator.SetTrigger("Idle");
                        attacked = false;
                    }
                    else
                    {
                        timer += Time.deltaTime;
                    }
                }
                else
                {
                    if (timer >= waitBeforeAttack)
                    {
                        timer = 0;
                        attacked = true;
                        Attack();
                    }
                    else
                    {
                        timer += Time.deltaTime;
                    }
                }
                break;
            case TorchcoatStates.REST:
                if (timer >= cooldown)
                {
                    state = TorchcoatStates.APPROACH;
                    timer = 0;
                }
                else
                {
                    timer += Time.deltaTime;
                }
                break;
        }
    }

    void HealthCheck()
    {
        if(health <= 0)
        {
            // DYING has no case in the switch, so no state actions run afterwards, and disabling
            // every child collider stops further hits.
            state = TorchcoatStates.DYING;
            animator.SetTrigger("Death");
            Collider[] cols = gameObject.GetComponentsInChildren<Collider>();
            foreach(Collider col in cols)
            {
                col.enabled = false;
            }
        }
    }

    private void Attack()
    {
        // The outer points (0 and 2) shoot at maxProjectileForce and the middle points (1) at the
        // average, for example (30 + 10) / 2 = 20. Unassigned points are skipped.
        float middleForce = (maxProjectileForce + minProjectileForce) / 2;
        
        if (leftShootPoints[0] != null)
            Shoot(leftShootPoints[0], maxProjectileForce);
        
        if (rightShootPoints[0] != null)
            Shoot(rightShootPoints[0], maxProjectileForce);
        
        if (leftShootPoints[1] != null)
            Shoot(leftShootPoints[1], middleForce);
        
        if (rightShootPoints[1] != null)
            Shoot(rightShootPoints[1], middleForce);
        
        if (leftShootPoints[2] != null)
            Shoot(leftShootPoints[2], maxProjectileForce);
        
        if (rightShootPoints[2] != null)
            Shoot(rightShootPoints[2], maxProjectileForce);


    }

    private void Shoot(Transform shootPoint, float force)
    {
        GameObject torchcoatProjectile = Instantiate(projectilePrefab, shootPoint.position, shootPoint.rotation);
        TorchcoatProjectile TP_script = torchcoatProjectile.GetComponent<TorchcoatProjectile>();
        // Force and hs are passed on only when the spawned projectile carries a
        // TorchcoatProjectile.
        if (TP_script != null )
        {
            TP_script.SetProjectile(force, hs);
        }

    }
}
public class TorchcoatFire : MonoBehaviour
{
    private float duration = 1, damage = 20;
    private HealthSystem hs;
    private float timer;

    void Update()
    {
        // The check runs before the increment, so the fire lasts until the first frame whose
        // accumulated time reaches duration.
        if(timer >= duration)
        {
            Destroy(gameObject);
            Destroy(this);
        }

        timer += Time.deltaTime;
    }

    public void SetTorchcoatFire(float duration, float damage, HealthSystem hs)//set fire's variables by torchcoat
    {
        this.duration = duration;
        this.damage = damage;
        this.hs = hs;
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player")
        {
            // Damage is per second: inside physics callbacks, Time.deltaTime equals the fixed
            // step, so with the defaults, a player standing in the fire for 1 second takes about
            // 20.
            hs.EnemyHit(damage * Time.deltaTime);
        }
    }
}
