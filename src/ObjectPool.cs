using UnityEngine;

/// <summary>
/// A simple object pool so objets are not being deleted every time
/// </summary>
public class ObjectPool : MonoBehaviour
{
    PooledObject[] objects;
    Vector3 spawnPosition;
    int currentObject = 1;

    private void Awake()
    {
        objects = GetComponentsInChildren<PooledObject>();
    }


    public void Pool(GameObject pooledObject)
    {
        // Recycles by moving the object back to local x 77.36, keeping y and z, instead of
        // destroying it.
        pooledObject.transform.localPosition = new Vector3(77.36f, pooledObject.transform.localPosition.y, pooledObject.transform.localPosition.z);
    }
}
