/*
 * A Bullet on a template object fires copies of itself. Shoot clones the template, plays a shared
 * sound, enables the clone's collider and first child, and schedules its destruction after
 * lifeTime. The clone then moves along its local x each frame.
 */
using UnityEngine;
public class Bullet : MonoBehaviour
{
    public float speed;
    public float lifeTime;
    public int damage;

    private AudioSource shotSound;

    private bool canMove;


    protected void Update()
    {
        if (canMove)
        {
            MoveForward();
        }
    }

    public virtual void Shoot()
    {
        var bullet = GameObject.Instantiate(this.gameObject);
        bullet.transform.position = this.transform.position;

        // The sound source is looked up by name on the first shot only and reused afterwards.
        if (shotSound == null)
        {
            shotSound = GameObject.Find("AmenSound").GetComponent<AudioSource>();
        }

        shotSound.Play();

        bullet.GetComponent<SphereCollider>().enabled = true;
        bullet.transform.GetChild(0).gameObject.SetActive(true);
        var bulletScript = bullet.GetComponent<Bullet>();
        bulletScript.SetLifeTime(lifeTime);
        // Sets canMove on the clone, so its Update keeps moving it from then on.
        bulletScript.MoveForward();

        
    }

    protected void MoveForward()
    {
        canMove = true;
        this.transform.Translate(Vector3.right * Time.deltaTime * speed, Space.Self);
        
    }

    public void SetLifeTime(float lifeTime)
    {
        Destroy(this.gameObject, lifeTime);
    }
}
