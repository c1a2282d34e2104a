/*
 * Fires by cloning this template bullet at its own position and rotation, enabling the clone's
 * collider and first child, then handing over the lifetime and starting the clone moving.
 */
using UnityEngine;

public class MonsterBullet : Bullet
{
    public override void Shoot()
    {
        var instantiatedBullet = Instantiate(gameObject, transform.position, transform.rotation);
        instantiatedBullet.GetComponent<SphereCollider>().enabled = true;
        instantiatedBullet.transform.GetChild(0).gameObject.SetActive(true);

        var bullet = instantiatedBullet.GetComponent<MonsterBullet>();
        bullet.SetLifeTime(lifeTime);
        bullet.MoveForward();
    }
}
