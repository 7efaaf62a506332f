/*
 * Runs an enemy through a cycle each frame: idle until a cooldown has passed and the player is in
 * range, charge while facing the player with an area-damage collider active, dash forward a fixed
 * distance, then idle again. Inherited health is checked before the state logic, so reaching zero
 * goes straight to the death branch. Collisions reported here, or forwarded by child colliders,
 * end a dash and hurt the player on contact.
 */
using UnityEngine;

public class Automabot : EnemyParent
{
    [SerializeField] private float maxHealth = 100;
    [SerializeField] private float chargeRadius = 12f;
    [SerializeField] private float chargeDuration = 3.5f;
    [SerializeField] private float chargeStopTime = 1.0f;

    float chargeStopTimer = 0;
    float chargeTimer = 0;
    [SerializeField] private float dashSpeed;
    [SerializeField] private float dashDistance;
    [SerializeField] private float dashDamage;
    float dashTime;
    [SerializeField] private float cooldownTime;
    float cooldownTimer;

    [SerializeField] private float areaDamage;
    [SerializeField] private GameObject areaDamageCollider;

    private AutomabotStates state;

    void Start()
    {
        // Stops this object's collider from colliding with the collider on its first child, so
        // that child must exist and carry a Collider.
        Physics.IgnoreCollision(transform.GetComponent<Collider>(), transform.GetChild(0).GetComponent<Collider>());
        state = AutomabotStates.IDLE;

        health = maxHealth;
        healthThreshold = health / 4;
    }
    void Update()
    {
        Debug.DrawLine(transform.position, player.position, Color.red);
        SetAnimatorDamage();
        SetAnimatorAngle();
        HealthCheck();

        // Cancels physics-driven motion every frame, so movement comes only from the dash code
        // setting the position directly.
        rb.velocity = Vector3.zero;
        rb.angularVelocity = Vector3.zero;

        if (state == AutomabotStates.IDLE)
        {
            areaDamageCollider.SetActive(false);
            float chargingDistance = (player.position - gameObject.transform.position).magnitude;
            // The timer counts up while idle whatever the distance, so a charge starts on the
            // first frame the player is within chargeRadius once cooldownTime has elapsed.
            if(cooldownTimer >= cooldownTime && chargingDistance <= chargeRadius)
            {
                state = AutomabotStates.CHARGE;
                animator.SetTrigger("Charge");
                cooldownTimer = 0;
            }
            else
            {
                cooldownTimer += Time.deltaTime;
            }
        }
        else if (state == AutomabotStates.CHARGE)
        {
            areaDamageCollider.SetActive(true);

            //Turn to player
            Vector3 direction = player.transform.position - this.transform.position;


            // Rotating with an unlimited step snaps straight to the player, and zeroing y keeps
            // the turn to yaw only.
            Vector3 desiredVector = Vector3.RotateTowards(transform.forward, direction, float.MaxValue, 0f);
            desiredVector.y = 0;
            Quaternion desiredRotation = Quaternion.LookRotation(desiredVector);

            this.transform.rotation = desiredRotation;

            if (chargeTimer >= chargeDuration)
            {
                chargeTimer = 0;
                state = AutomabotStates.DASH;
                animator.SetTrigger("Dash");
                // Dash length expressed as time, e.g. distance 10 at speed 20 gives 0.5 seconds of
                // movement.
                dashTime = dashDistance / dashSpeed;
            }
            else if (IsPlayerVisible())
            {
                chargeTimer += Time.deltaTime;
                chargeStopTimer = 0;
            }
            else
            {
                if (chargeStopTimer >= chargeStopTime)
                {
                    animator.SetTrigger("Idle");
                    state = AutomabotStates.IDLE;
                    chargeTimer = 0;
                    // Presets half the cooldown, so an abandoned charge can restart after
                    // cooldownTime / 2 more idle seconds, while after a dash the timer restarts
                    // from zero.
                    cooldownTimer = cooldownTime / 2;
                    chargeStopTimer = 0;
                }
                else
                {
                    chargeStopTimer += Time.deltaTime;
                }
            }
        }
        else if (state == AutomabotStates.DASH)
        {
            areaDamageCollider.SetActive(false);

            if (dashTime > 0)
            {
                transform.position += transform.forward * dashSpeed * Time.deltaTime;
                dashTime -= Time.deltaTime;
            }
            else
            {
                animator.SetTrigger("Idle");
                state = AutomabotStates.IDLE;
            }
        }
        else
        {
            // Reached for DEATH; disabling the component afterwards stops Update, so this branch
            // runs once.
            rb.constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY
                | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX
                | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
            this.enabled = false;
        }
    }
    private void SetAnimatorAngle()
    {
        Vector3 playerDir = (player.position - transform.position).normalized;

        float angle = Vector3.Angle(playerDir, transform.forward);

        if (angle < 45)
        {
            //Direct Front
            animator.SetFloat("Angle", 0);
        }
        else if (angle > 135)
        {
            //Direct Back
            animator.SetFloat("Angle", 1);
        }
        else
        {
            // Between 45 and 135 degrees, the sign of the dot product with the local right axis
            // picks the side.
            if (Vector3.Dot(playerDir, transform.right) > 0)
            {
                //Direct right
                animator.SetFloat("Angle", 2);
            }
            else
            {
                //Direct left
                animator.SetFloat("Angle", 3);
            }
        }
    }
    private void HealthCheck()
    {
        if(health <= 0)
        {
            state = AutomabotStates.DEATH;
            animator.SetTrigger("Death");
            foreach (Collider c in gameObject.GetComponentsInChildren<Collider>())
            {
                c.enabled = false;
            }
        }
    }
    public void OnCollisionEnter(Collision collision)
    {
        if(state == AutomabotStates.DASH)
        {
            if(collision.transform.name == "Player")
            {
                hs.EnemyHit(dashDamage);
            }
            // Any collision during a dash ends it, whether or not the player was hit.
            state = AutomabotStates.IDLE;
            animator.SetTrigger("Idle");
        }
    }
    bool IsPlayerVisible()
    {
        RaycastHit hit;

        // Unlimited-length ray along the facing; only the first collider hit counts, matched to
        // the player by name.
        if(Physics.Raycast(transform.position, transform.forward, out hit))
        {
            if(hit.collider.name == player.name)
            {
                return true;
            }
        }
        return false;
    }

    public void DealAreaDamage()
    {

        // Scaled by frame time, so calling this once per frame deals areaDamage per second.
        hs.EnemyHit(areaDamage * Time.deltaTime);

    }
}
