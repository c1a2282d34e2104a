/*
 * Returns its object to the parent ObjectPool once its local x is at or below xLimit, checked
 * every frame.
 */
using UnityEngine;

public class PooledObject : MonoBehaviour
{
    public float xLimit;

    private ObjectPool pool;
    private void Awake()
    {
        pool = transform.GetComponentInParent<ObjectPool>();
    }
    void Start()
    {
        
    }

    void Update()
    {
        if (transform.localPosition.x <= xLimit)
        {
            pool.Pool(this.gameObject);
        }
    }
}
