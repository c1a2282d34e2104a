/*
 * Adds frame time to fireTimer on each Update until it reaches rateoOfFire, then calls the virtual
 * Fire. Nothing here resets fireTimer.
 */
using UnityEngine;

public class Weapon : MonoBehaviour
{
    public float rateoOfFire;
    public Transform shootingTransform;

    public GameObject bulletPrefab;
    protected float fireTimer;

    public virtual void Update()
    {
        Prefire();
    }

    public void Prefire() 
    {
        if (fireTimer < rateoOfFire)
        {
            fireTimer += Time.deltaTime;
        }
        else
        {
            Fire();
        }
    }

    public virtual void Fire() { }
}
