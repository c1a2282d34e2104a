/*
 * Moves its object along its local x at 5 units per second every frame.
 */
using UnityEngine;

public class Test : MonoBehaviour
{
    void Update()
    {
        transform.Translate(Vector3.right * Time.deltaTime * 5f);
    }
}
