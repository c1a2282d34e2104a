/*
 * Fires in bursts: each accepted Shoot fires bulletsPerTime base shots timeBetweenBullets apart,
 * then waits timeBetweenShots.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
public class MachineGunBullet : Bullet
{
    public int bulletsPerTime;

    public float timeBetweenBullets;

    public float timeBetweenShots;

    private bool canShoot = true;
    public override void Shoot()
    {
        if(canShoot)
        {
            Debug.Log("Raffica");
            StartCoroutine(ShootTimes());
        }
        
    }

    public IEnumerator ShootTimes()
    {
        // canShoot stays false for the burst and the cooldown; 3 bullets 0.1 s apart with a 1 s
        // cooldown block it for 1.3 s.
        canShoot = false;
        for (int i = 0; i < bulletsPerTime; i++)
        {
            base.Shoot();
            yield return new WaitForSeconds(timeBetweenBullets);
        }

        yield return new WaitForSeconds(timeBetweenShots);

        canShoot = true;
    }
}
