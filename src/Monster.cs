/*
 * Drives one enemy. Each frame it drifts left, can steer vertically toward the object named
 * Player, and, for the strong type, turns to face the player. Player bullets cost one health point
 * each and raise the enemy-death event. At zero health the monster is destroyed, and if the
 * spawner has finished and this is the last tagged monster, the victory scene is added. Any
 * destruction, including leaving the screen or touching the player, releases a detached effect
 * object that lives ten seconds and plays an optional sound.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

#pragma warning disable RECS0165 // Asynchronous methods should return a Task instead of void

public class Monster : MonoBehaviour
{
    #region Monster Enum Spawn Type

    public enum MonsterType
    {
        Regular,
        Strong
    }
    #endregion

    [Header("Generic")]
    public MonsterType monsterType;

    [Header("Movement")]
    public float movementSpeedX;

    public float movementSpeedY;

    public float rotationSpeed;

    public bool moveTowardsPlayer;

    [Header("Defense")]
    public int maxHealth;

    // Movement Related
    private GameObject player;
    /// <summary>
    /// Read by MonsterShooter, which holds fire while this is true.
    /// </summary>
    public bool isRotating { get; set; }
    public float targetRotation { get; set; }
    public float leftRotation { get; set; }
    public float rightRotation { get; set; }
    private float currentRotation;

    // Behavorial
    private MonsterShooter shooter;
    private MonsterSpawner monsterSpawner;
    private int currentHealth;

    // Destroy audio
    public GameObject putto;
    public AudioSource vocina;

    private void Start()
    {
        player = GameObject.Find("Player");
        shooter = GetComponent<MonsterShooter>();
        monsterSpawner = FindObjectOfType<MonsterSpawner>();

        currentHealth = maxHealth;
        // These are Y-axis angles in degrees, and every monster starts at 180.
        leftRotation = 180.0f;
        rightRotation = 0.0f;
        currentRotation = leftRotation;
    }

    private void Update()
    {
        MoveMonster();
        RotateMonster();
    }

    // Moves monster based on desired speed
    private void MoveMonster()
    {
        // The negative sign means the monster always moves toward lower x, at movementSpeedX units
        // per second.
        var speedX = -Time.deltaTime * movementSpeedX;

        float speedY = 0;
        if (moveTowardsPlayer)
        {
            // Gaps beyond 1 either way are clamped, so pursuit tops out at movementSpeedY per
            // second up or down.
            var vectorY = player.transform.position.y - transform.position.y;
            if (vectorY > 1f)
            {
                vectorY = 1f;
            }
            else if (vectorY < -1f)
            {
                vectorY = -1f;
            }

            speedY = vectorY * Time.deltaTime * movementSpeedY;
        }

        transform.position += new Vector3(speedX, speedY, 0);

        // Past x = -10 the monster is removed, and OnDestroy still runs, so the effect object is
        // released here as well.
        if (transform.position.x < -10f)
        {
            Destroy(gameObject);
        }
    }

    private void RotateMonster()
    {
        if (monsterType == MonsterType.Strong)
        {
            // Targets the left angle while the monster is to the right of the player, and the
            // right angle otherwise.
            targetRotation = transform.position.x > player.transform.position.x ? leftRotation : rightRotation;
            if (targetRotation != currentRotation)
            {
                // A per-frame lerp fraction eases toward the target without landing on it exactly.
                // For example, rotationSpeed 5 at 60 fps closes about 8% of the gap each frame.
                currentRotation = Mathf.Lerp(currentRotation, targetRotation, rotationSpeed * Time.deltaTime);
            }

            // The ratio is -1 at 0° and 1 at 180°, so any angle strictly between 9° and 171°
            // counts as mid-turn.
            isRotating = Mathf.Abs((currentRotation - 90) / 90) < 0.9;
        }

        // Regular monsters never change currentRotation, so they keep the 180° set in Start.
        transform.rotation = Quaternion.Euler(new Vector3(0, currentRotation, 0));
    }

    private void OnTriggerEnter(Collider other)
    {
        if (other.tag == "Player")
        {
            Destroy(gameObject);
        }
        else if (other.tag == "BulletPlayer")
        {
            // Passes 0, so the power-up bar adds only its fixed amount for a hit.
            EventManager.OnEnemyDeath(0);
            Destroy(other.gameObject);
            LoseHealth();
        }
    }

    private void LoseHealth()
    {
        currentHealth--;

        if (currentHealth <= 0)
        {
            DoDeath();
        }
    }

    private void DoDeath()
    {

        // Destroy takes effect after the frame, so a count of at most one treats the dying monster
        // as the last one left.
        if (monsterSpawner.allMonstersSpawned)
        {
            GameObject[] objects = GameObject.FindGameObjectsWithTag("Monster");
            if (objects.Length <= 1)
            {
                SceneManager.LoadSceneAsync("VictoryScene", LoadSceneMode.Additive);
            }
        }

        Destroy(gameObject);
    }

    private void OnDestroy()
    {
        // Unparenting keeps the effect object alive after the monster goes, and it removes itself
        // ten seconds later.
        putto.SetActive(true);
        putto.transform.parent = null;
        Destroy(putto.gameObject, 10);
        if (vocina != null)
        {
            vocina.Play();
        }
    }
}
