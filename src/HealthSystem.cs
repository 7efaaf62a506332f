/*
 * Holds the player's health as a float capped at maxHealth. Each physics step picks the face
 * animation from it and triggers death once it is zero or below. EnemyHit lowers health, plays the
 * hurt clip, flashes the screen and starts a camera shake unless the camera lock is already held.
 * Death unlocks the cursor, loads the death scene and plays the death clip.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class HealthSystem : MonoBehaviour
{
    [Header("Screen shake config")]
    [Range(0f, 1f)] public float shakeDuration;
    public float shakeStrength;
    public float shakeFrequency;

    [Header("Player Max Stats")]
    public int maxHealth;

    public float health;

    public FlashScreen flash;

    [Space(5)]
    public Animator faceAnim;

    private CameraFxSystem cameraFx;

    private AudioMixerBehaviour mixer;
    private AudioSource source;
    
    public string hurtClipName = "player_hurt";
    public string deathClipName = "player_death";

    void Start()
    {
        health = maxHealth;
        cameraFx = GetComponent<CameraFxSystem>();
        
        mixer = ServiceLocatorSingleton.Instance.GetAudioMixer();
        source = GetComponent<AudioSource>();
    }
    void Update()
    {
        // Only the upper bound is clamped, so health may go negative, and AddHealth can push it
        // above maxHealth until the next Update.
        health = Mathf.Clamp(health, float.NegativeInfinity, maxHealth);
    }

    public void FixedUpdate()
    {
        AnimateFace();
        // Death comes once health is down to 0.
        if (health <= 0) Die();
    }

    private void AnimateFace()
    {
        // Compares raw health against fixed thresholds and the first match wins: 85 plays 80%HP. A
        // value of 1 or below matches no case and leaves the current animation.
        switch (health)
        {
            case > 90:
                faceAnim.Play("100%HP");
                break;
            case > 80:
                faceAnim.Play("80%HP");
                break;
            case > 70:
                faceAnim.Play("70%HP");
                break;
            case > 60:
                faceAnim.Play("60%HP");
                break;
            case > 50:
                faceAnim.Play("50%HP");
                break;
            case > 40:
                faceAnim.Play("40%HP");
                break;
            case > 30:
                faceAnim.Play("30%HP");
                break;
            case > 20:
                faceAnim.Play("20%HP");
                break;
            case > 1:
                faceAnim.Play("10%HP");
                break;
        }
    }
    
    private void Die()
    {
        Cursor.lockState = CursorLockMode.None;
        SceneManager.LoadScene("DeathVideo");
        mixer.PlaySound(deathClipName, source);
    }

    public void AddHealth(float value)
    {
        health += value;
    }

    public void AddScore(float value)
    {
    }

    public void EnemyHit(float damage)
    {
        health -= damage;
        mixer.PlaySound(hurtClipName, source);
        flash.TookDamage();

        // Returning here avoids starting a shake that would sit waiting in ShakeCamera until the
        // lock frees.
        if (cameraFx.cameraLock.IsLocked) return;
        StartCoroutine(cameraFx.ShakeCamera(shakeDuration, shakeStrength, shakeFrequency));
    }
}
