/*
 * Moves a gravity-free Rigidbody in the world XY plane from the Horizontal and Vertical input
 * axes, keeping it inside a box centred on the origin and tilting it toward its motion. Each
 * frame, Update keeps the main audio playing and then, only while CanMove is true, reads input
 * into currentDirection, zeroes any axis that would leave the box, translates, and rotates from
 * that same corrected direction. Start copies screenCostrain into a static field.
 */
using UnityEngine;

public class PlayerMovemement : MonoBehaviour
{
    public static Vector3 screenStaticCostrain;
    [Header("Input Variable")]
    public float controllerDeadzone;
    [Header("Movement Variable")]
    public float speed;
    public Vector3 screenCostrain;
    [Header("Roll Pitch Variable")]
    public float rotationSpeed;
    public float rollTreshHold;
    public float pitchTreshHold;
    public AudioSource audioSourceMain, audioSourceMoving;
    private AudioController audioController;

    private Rigidbody rb;
    private Vector3 currentDirection;

    public bool CanMove { get; set; }

    private void Awake()
    {
        rb = GetComponent<Rigidbody>();
    }

    private void Start()
    {
        SetUpRigidBody();
        screenStaticCostrain = screenCostrain;
        CanMove = true;
    }

    void Update()
    {
        if (!audioSourceMain.isPlaying) audioSourceMain.Play();
        if (!CanMove) return;

        WaitInput();
        MovePlayer();
        ManageRotation();
    }

    private void SetUpRigidBody()
    {
        rb.useGravity = false;
        // All rotation axes are frozen so physics never spins the body; its rotation comes only
        // from ManageRotation.
        rb.constraints = RigidbodyConstraints.FreezeRotationY;
        rb.constraints |= RigidbodyConstraints.FreezeRotationX;
        rb.constraints |= RigidbodyConstraints.FreezeRotationZ;
    }
    private void WaitInput()
    {
        Vector3 newDirection = Vector3.zero;

        // An axis whose magnitude is within the deadzone stays zero; with a deadzone of 0.2, an
        // axis value of 0.15 gives no movement.
        if (Mathf.Abs(Input.GetAxis("Horizontal")) > controllerDeadzone)
        {
            newDirection.x = Input.GetAxis("Horizontal");
        }
        if (Mathf.Abs(Input.GetAxis("Vertical")) > controllerDeadzone)
        {
            newDirection.y = Input.GetAxis("Vertical");
        }

        currentDirection = newDirection;
    }
    private void MovePlayer()
    {
        CorrectDirection();

        transform.Translate(currentDirection * Time.deltaTime * speed, Space.World);
    }
    private void CorrectDirection()
    {
        // Uses the same step as MovePlayer and compares absolute values, so the box is
        // ±screenCostrain. With a limit of 10 at x 9.95 and a step of 0.1, the predicted x is
        // 10.05, so x movement is dropped for that frame.
        Vector3 posFuture = transform.position + currentDirection * Time.deltaTime * speed;
        float x = Mathf.Abs(posFuture.x);
        float y = Mathf.Abs(posFuture.y);
        if(x > screenCostrain.x)
        {
            currentDirection.x = 0.0f;
        }
        if(y > screenCostrain.y)
        {
            currentDirection.y = 0.0f;
        }
    }
    private void ManageRotation()
    {
        // Vertical input tilts around X and horizontal input around Z, and zero input targets no
        // rotation, so the object levels out again.
        float roll = currentDirection.y * rollTreshHold;
        float pitch = currentDirection.x * pitchTreshHold;

        Vector3 angle = new Vector3(roll, 0.0f, pitch);
        Quaternion rotation = Quaternion.Euler(angle);


        transform.rotation = Quaternion.Slerp(transform.rotation, rotation, Time.deltaTime * rotationSpeed);

    }
}
