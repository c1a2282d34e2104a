/*
 * Links voice commands and the space key to the player's weapons. At Start it creates four weapon
 * prefabs from Resources/Bullet as children and keeps their scripts, and OnFireBullet sends each
 * BulletType to the matching Shoot. The machine gun also freezes player movement for the burst.
 * MuroFede fires only after OnPowerUpFilled has armed it, and firing disarms it again.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class PlayerShooter : MonoBehaviour
{
    private static string bulletsPath = "Bullet/";

    private VoiceRecognition voiceReco;

    private PlayerMovemement playerMov;

    private PlayerHealth playerHealth;


    private AveMariaBullet aveMariaBullet;

    private Bullet amenBullet;

    private MachineGunBullet machineGunBullet;

    private MuroDellaFede muroDellaFede;

    private bool powerUpReady;

    /// <summary>
    /// OnEnable subscribes to voiceReco right after Awake, so a VoiceRecognition must sit on this
    /// object.
    /// </summary>
    private void Awake()
    {
        voiceReco = GetComponent<VoiceRecognition>();
        playerMov = GetComponent<PlayerMovemement>();
        playerHealth = GetComponent<PlayerHealth>();
    }
    void Start()
    {
        CreateBullet();
    }

    private void OnEnable()
    {
        voiceReco.FireBullet += OnFireBullet;

        EventManager.OnPowerUpFilled += OnPowerUpFilled;
    }

    private void OnDisable()
    {
        voiceReco.FireBullet -= OnFireBullet;

        EventManager.OnPowerUpFilled -= OnPowerUpFilled;
    }

    private void Update()
    {
        if(Input.GetKeyDown(KeyCode.Space))
        {
            OnFireBullet(BulletType.Amen);
        }
    }

    private void OnFireBullet(BulletType currentBulletType)
    {
        // All three chain steps go to the same AveMariaBullet, which checks whether each step
        // comes in order.
        if(currentBulletType == BulletType.AveMaria || currentBulletType == BulletType.PienaDiGrazia || currentBulletType == BulletType.SignoreConTe)
        { 
            aveMariaBullet.Shoot(currentBulletType);
        }
        else if(currentBulletType == BulletType.Amen)
        {
            amenBullet.Shoot();
        }
        else if(currentBulletType == BulletType.MachineGunBullet)
        {
            machineGunBullet.Shoot();

            // The freeze lasts bulletsPerTime × timeBetweenBullets, so 5 × 0.2 gives 1 s; the
            // cooldown timeBetweenShots is not included.
            StopMovement(machineGunBullet.bulletsPerTime * machineGunBullet.timeBetweenBullets);
        }
        else if(currentBulletType == BulletType.MuroFede)
        {
            // The shield is single-use: it needs a new OnPowerUpFilled before it can fire again.
            if (powerUpReady)
            {
                muroDellaFede.Shoot(playerHealth);
                ResetPowerUp();
            }
        }
    }



    private void  CreateBullet()
    {
        // The prefab must exist under a Resources/Bullet folder; the weapon is parented to the
        // player, so it follows the player.
        var bullet = Instantiate(Resources.Load(bulletsPath + "AveMariaBullet"), this.transform) as GameObject;
        aveMariaBullet = bullet.GetComponent<AveMariaBullet>();

        var amen = Instantiate(Resources.Load(bulletsPath + "AmenBullet"), this.transform) as GameObject;
        amenBullet = amen.GetComponent<Bullet>();

        var gun = Instantiate(Resources.Load(bulletsPath + "MachineGunBullet"), this.transform) as GameObject;
        machineGunBullet = gun.GetComponent<MachineGunBullet>();

        var muro = Instantiate(Resources.Load(bulletsPath+"MuroDellaFede"),this.transform)as GameObject;
        muroDellaFede = muro.GetComponent<MuroDellaFede>();
    }

    /// <summary>
    /// Overlapping calls each start their own timer, and the first to finish re-enables movement.
    /// </summary>
    private void StopMovement(float duration)
    {
        playerMov.CanMove = false;
        Debug.Log("duration : " + duration);
        StartCoroutine(StopMovCor(duration));
    }

    IEnumerator StopMovCor(float duration)
    {
        yield return new WaitForSeconds(duration);
        playerMov.CanMove = true;
    }

    private void OnPowerUpFilled()
    {
        powerUpReady = true;
    }

    private void ResetPowerUp()
    {
        powerUpReady = false;
    }
}
