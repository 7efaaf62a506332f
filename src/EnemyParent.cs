/*
 * Shared enemy base: Awake finds the object named Player and caches its HealthSystem, plus this
 * object's Rigidbody and child Animator, ready before subclasses' Start.
 */
using UnityEngine;

public class EnemyParent : MonoBehaviour
{
    protected float health;
    protected float healthThreshold;
    protected Transform player;
    protected HealthSystem hs;
    protected Rigidbody rb;
    protected Animator animator;

    private void Awake()
    {
        player = GameObject.Find("Player").transform;
        hs = player.GetComponent<HealthSystem>();
        rb = GetComponent<Rigidbody>();
        animator = gameObject.GetComponentInChildren<Animator>();
    }


    public void AddDamage(float damage)
    {
        health -= damage;
    }
    protected void SetAnimatorDamage()
    {
        // Maps health to four damage levels in quarter bands; with threshold 25, health 60 gives 1
        // and health 25 gives 3.
        if(health > healthThreshold * 3)
        {
            animator.SetFloat("Damage", 0);
        }
        else if (health > healthThreshold * 2)
        {
            animator.SetFloat("Damage", 1);
        }
        else if (health > healthThreshold)
        {
            animator.SetFloat("Damage", 2);
        }
        else
        {
            animator.SetFloat("Damage", 3);
        }
    }
}
