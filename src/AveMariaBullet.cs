/*
 * Runs a three-step chained attack. Calls to Shoot in the right order move currentState from None
 * through AveMaria and PienaDiGrazia to SignoreConTe. The first two steps each restart a
 * shootDelay timer, which fires the laser at the level reached if no further step arrives; the
 * last step fires at once. ShootLaser works out the spread and extra duration of three horizontal
 * rays from the state. TurnOffLaser then raycasts every frame, destroys what the rays hit and
 * returns the state to None. The shooting flag blocks new steps while a laser runs.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class AveMariaBullet : Bullet
{
    /// <summary>
    /// Seconds ResetStateCor waits before firing; it also scales the ray spread and the extra laser
    /// time in ShootLaser.
    /// </summary>
    public float shootDelay;
    /// <summary>
    /// Percentage of shootDelay added to the laser's duration at level 2; level 3 divides by 50
    /// instead of 100, so it adds twice as much.
    /// </summary>
    public float lifeTimeIncrement;
    /// <summary>
    /// Step of the chain reached so far; None when idle, and set back to None by TurnOffLaser.
    /// </summary>
    private BulletType currentState = BulletType.None;
    private IEnumerator ResetStateCoroutine;

    public GameObject auraVfx;
    public ParticleSystem auraParticle;
    public ParticleSystem startParticle;

    [Header("Ray Parameter")]
    public float rayPointOffset;
    /// <summary>
    /// Percentage of shootDelay that multiplies rayPointOffset to place the top and bottom rays.
    /// </summary>
    public float rayPointDelayIncrement;
    public AveMaray_Vfx rayVfx;

    
    // Audio
    AudioSource Ave1;
    AudioSource Ave2;
    AudioSource Ave3;
    AudioSource AveLaser;

    private ParticleSystem.MainModule starsMainModule;

    private bool shooting;
    /// <summary>
    /// Aligns with the parent's forward and hides the ray and aura. GameObject.Find returns null
    /// for an absent name, so objects named Ave1, Ave2, Ave3 and AveLoop, each with an AudioSource,
    /// must exist in the scene when this is enabled.
    /// </summary>
    private void OnEnable()
    {
        transform.forward = transform.parent.forward;
        rayVfx.gameObject.SetActive(false);
        auraVfx.SetActive(false);

        // Audio
        Ave1 = GameObject.Find("Ave1").GetComponent<AudioSource>();
        Ave2 = GameObject.Find("Ave2").GetComponent<AudioSource>();
        Ave3 = GameObject.Find("Ave3").GetComponent<AudioSource>();
        AveLaser = GameObject.Find("AveLoop").GetComponent<AudioSource>();
    }

    public void Shoot(BulletType bulletType)
    {
        // While a laser is active every call is ignored, so a chain cannot restart mid-fire.
        if (shooting)
            return;

        // EmissionModule writes through to the particle system, so setting rateOverTime on this
        // local changes the aura.
        ParticleSystem.EmissionModule emissionModule = auraParticle.emission;
        switch (bulletType)
        {

            case BulletType.AveMaria:
                auraVfx.SetActive(true);
                // Stopping coroutines cancels any pending ResetStateCor, so AveMaria always starts
                // a fresh shootDelay window.
                StopAllCoroutines();
                currentState = BulletType.AveMaria;
                startParticle.gameObject.SetActive(false);

                emissionModule.rateOverTime = 5;
                StartCoroutine(ResetStateCor());
                
                //Audio
                if (Ave1 != null)
                    Ave1.Play();
   
                break;


            // Out of order this case does nothing, and the pending laser still fires.
            case BulletType.PienaDiGrazia:
                if (currentState == BulletType.AveMaria)
                {
                    // Replacing the AveMaria timer gives the player a new full shootDelay window
                    // for the third step.
                    StopAllCoroutines();
                    currentState = BulletType.PienaDiGrazia;
                    startParticle.gameObject.SetActive(true);
                    StartCoroutine(ResetStateCor());

                    //Audio
                    if (Ave2 != null)
                        Ave2.Play();
                }
                break;

            case BulletType.SignoreConTe:
                if (currentState == BulletType.PienaDiGrazia)
                {
                    // The last step cancels the pending timer and fires at once instead of
                    // waiting.
                    StopAllCoroutines();
                    currentState = BulletType.SignoreConTe;
                    emissionModule.rateOverTime = 10;
                    ShootLaser();

                    //Audio
                    if (Ave3 != null)
                        Ave3.Play();

                    AveLaser.Play();
                }
                break;
        }

        
    }

    /// <summary>
    /// After shootDelay seconds, fires at whatever level currentState holds; Shoot cancels this
    /// when the chain advances.
    /// </summary>
    private IEnumerator ResetStateCor()
    {
        yield return new WaitForSeconds(shootDelay);
        ShootLaser();
    }

    /// <summary>
    /// Level 1 keeps both values at zero, so all three rays start at the bullet and last lifeTime.
    /// With shootDelay 2, rayPointDelayIncrement 50 and lifeTimeIncrement 25, level 2 gives
    /// multiplier 1 and 0.5 s extra, and level 3 gives 2 and 1 s.
    /// </summary>
    private void ShootLaser()
    {
        float rayOffsetMultiplier = 0;
        float rayChargerTime = 0;
        if (currentState == BulletType.AveMaria)
        {
            rayVfx.SetLevel(1);
        }

        else if (currentState == BulletType.PienaDiGrazia)
        {
            rayOffsetMultiplier = shootDelay * rayPointDelayIncrement / 100f;
            rayChargerTime = shootDelay * lifeTimeIncrement / 100f;
            rayVfx.SetLevel(2);
        }
        else if (currentState == BulletType.SignoreConTe)
        {
            rayOffsetMultiplier += shootDelay * rayPointDelayIncrement / 50f;
            rayChargerTime += shootDelay * lifeTimeIncrement / 50f;
            rayVfx.SetLevel(3);
        }

   
        // The top and bottom origins lie rayPointOffset × multiplier above and below the centre,
        // along world up and down.
        Vector3 raypPos = transform.position+Vector3.up * rayPointOffset * rayOffsetMultiplier;
        Vector3 rayNegPos = transform.position + Vector3.down * rayPointOffset * rayOffsetMultiplier;
        StartCoroutine(TurnOffLaser(lifeTime+rayChargerTime,rayNegPos,raypPos));
    }

    /// <summary>
    /// The first 0.5 s only shows the ray VFX. The deadline is measured from the start, so that
    /// half second counts toward the duration.
    /// </summary>
    private IEnumerator TurnOffLaser(float duration,Vector3 botRayPosition,Vector3 topRayPosition)
    {
        shooting = true;
        var timer = Time.time;
        rayVfx.gameObject.SetActive(true);
        if (currentState == BulletType.SignoreConTe)
        {
            // Only level 3 shakes the camera; the main camera must carry a CameraShake.
            Camera.main.GetComponent<CameraShake>().shakeDuration = .5f; 
        }

        yield return new WaitForSeconds(.5f);

        while (Time.time < timer+duration)
        {


            // All three rays point along world +X, whatever the bullet's rotation.
            Ray topRay = new Ray(topRayPosition, Vector3.right);
            Ray botRay = new Ray(botRayPosition, Vector3.right);
            Ray midRay = new Ray(transform.position, Vector3.right);

            // The range stops at the x of PlayerMovemement.screenStaticCostrain, measured from the
            // bullet.
            float maxDistance = PlayerMovemement.screenStaticCostrain.x - transform.position.x;
            RaycastHit hit;
            // Each ray takes only its first hit per frame; any collider not named "Player" is
            // destroyed and reported through OnEnemyDeath with 0.
            if (Physics.Raycast(topRay, out hit, maxDistance))
            {
                if (hit.collider.name != "Player")
                {
                    Destroy(hit.collider.gameObject);
                    EventManager.OnEnemyDeath.Invoke(0);
                    Destroy(hit.collider.gameObject);
                }
                

            }
            if (Physics.Raycast(botRay, out hit, maxDistance))
            {
                if (hit.collider.name != "Player")
                {
                    Destroy(hit.collider.gameObject);
                    EventManager.OnEnemyDeath.Invoke(0);
                    Destroy(hit.collider.gameObject);
                }

            }
            if (Physics.Raycast(midRay, out hit, maxDistance))
            {
                if (hit.collider.name != "Player")
                {
                    Destroy(hit.collider.gameObject);
                    EventManager.OnEnemyDeath.Invoke(0);
                    Destroy(hit.collider.gameObject);
                }

            }

            yield return null;
        }
        // Hides the ray and aura, clears shooting and returns to None, so a new chain can start.
        rayVfx.gameObject.SetActive(false);
        shooting = false;
        auraVfx.SetActive(false);
        currentState = BulletType.None;
    }
}
