/*
 * Moves the object at a constant velocity along its local axes, scaled by the physics step.
 */
using UnityEngine;

public class ObjectConstantMovement : MonoBehaviour
{
    public float speedX;
    public float speedY;
    public float speedZ;

    private void FixedUpdate()
    {
        transform.Translate(new Vector3(speedX, speedY, speedZ) * Time.fixedDeltaTime);
    }

}
