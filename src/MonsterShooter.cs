/*
 * Gives a monster a ranged attack. At start it loads a bullet template from Resources and parents
 * it under the shooting transform. Each frame the monster is not mid-turn, it counts time, and
 * every rateoOfFire seconds it aims the spawn-point container at the player and fires a copy of
 * the template.
 */
using UnityEngine;

public class MonsterShooter : MonoBehaviour
{
    public static string bulletsPath = "Bullet/";
    /// <summary>
    /// Static, so all shooters share one reference, reassigned in each shooter's Start.
    /// </summary>
    public static GameObject player;

    public float rateoOfFire;
    public Transform spawnpointContainer;
    public Transform shootingTransform;

    private Monster monster;
    private Bullet monsterBullet;
    private float fireTimer;

    private void Start()
    {
        player = GameObject.FindGameObjectWithTag("Player");
        CreateBullet();
        monster = GetComponent<Monster>();
    }

    public void Update()
    {
        if (!monster.isRotating)
        {
            Fire();
        }
    }

    private void FollowPlayer()
    {
        spawnpointContainer.LookAt(player.transform);
    }

    public void Fire()
    {
        // Time accumulates only on frames where Fire is called, so turning pauses the countdown.
        // With rateoOfFire 2, a shot needs about two seconds of non-turning frames.
        if (fireTimer < rateoOfFire)
        {
            fireTimer += Time.deltaTime;
        }
        else
        {
            FollowPlayer();
            monsterBullet.Shoot();
            fireTimer = 0;
        }
    }

    private void CreateBullet()
    {
        // The template stays a child of shootingTransform, so each shot starts from that
        // transform's current position and rotation.
        GameObject clone = Instantiate(Resources.Load(bulletsPath + "MonsterBullet"), shootingTransform.position, shootingTransform.rotation, shootingTransform) as GameObject;
        monsterBullet = clone.GetComponent<MonsterBullet>();
    }
}
