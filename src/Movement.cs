/*
 * Moves a transform either from two input axes or along a fixed AutomaticDirection, optionally
 * turning it to face the way it moves. When independent is set it drives itself from Update;
 * otherwise another script must call ManageMovement each frame.
 */
using UnityEngine;
public class Movement : MonoBehaviour
{
    public bool independent;
    public bool automaticMovement;
    public bool rotateWithMovement;


    private Vector3 automaticDirection;
    public Vector3 AutomaticDirection
    {
        get { return automaticDirection; }
        // When rotateWithMovement is set, the setter turns the object to face the new direction at
        // once.
        set { automaticDirection = value; if (rotateWithMovement) transform.LookAt(transform.position + automaticDirection); }
    }


    public float speed;
    [Space]
    [Header("Input")]
    public string horizontalAxis;
    public string verticalAxis;
    private Vector3 inputDirection;



    private void Start()
    {
        if (independent)
            InitRotation();
    }

    private void Update()
    {
        if (independent) ManageMovement();
    }

    public void ManageMovement()
    {
        if (!automaticMovement)
        {
            // Dead zone: the combined axis vector must be longer than 0.1 before the object moves
            // or turns.
            if (GetInputDirection().magnitude > 0.1f)
            {
                Move(inputDirection, speed, Space.World);
                if (rotateWithMovement)
                {
                    transform.LookAt(transform.position + inputDirection);
                }
            }
        }
        else
        {
            Move(automaticDirection, speed, Space.World);
        }
    }

    public Vector3 GetInputDirection()
    {
        // The horizontal axis maps to x and the vertical axis to y; z is always 0, so input moves
        // stay in the XY plane.
        inputDirection = new Vector3(Input.GetAxis(horizontalAxis), Input.GetAxis(verticalAxis), 0);
        return inputDirection;
    }

    public void Move(Vector3 direction, float speed, Space space)
    {
        this.transform.Translate(direction * speed * Time.deltaTime, space);
    }

    /// <summary>
    /// Faces automaticDirection whenever movement is automatic, without checking
    /// rotateWithMovement.
    /// </summary>
    public void InitRotation()
    {
        if (automaticMovement)
        {
            transform.LookAt(transform.position + automaticDirection);
        }
    }


}
