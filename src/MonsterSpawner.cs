using UnityEngine;

#region Monster Spawn Data
/// <summary>
/// Spawn Event class, for Spawn Event Array
/// </summary>
[System.Serializable]
public class SpawnEvent
{
    /// <summary>
    /// Delay in seconds after the previous spawn, or after Start for the first event.
    /// </summary>
    public float time;
    public MonsterType monsterType;
    public SpawnPoint spawnPoint;

    /// <summary>
    /// Cast to an index into monsterTypes, so this order must match that array.
    /// </summary>
    public enum MonsterType
    {
        Regular,
        Strong
    }

    public enum SpawnPoint
    {
        /// <summary>
        /// Cast to an index into spawnLocations; CheckConsistency requires exactly 7 entries.
        /// </summary>
        TopCorner, Top, MidTop, Mid, MidBottom, Bottom, BottomCorner
    }
}
#endregion

public class MonsterSpawner : MonoBehaviour
{
    #region Member Variables
    [Header("Monster Data")]
    public Transform[] monsterTypes;


    [Header("Location Data")]
    public GameObject[] spawnLocations;

    [Header("Event Data")]
    public SpawnEvent[] spawnEvents;
    #endregion

    #region Methods
    // Spawns an Instantiated Monster
    private void SpawnMonster(int MonsterTypeID, int SpawnLocationID)
    {
        var monsterType = monsterTypes[MonsterTypeID];

        var spawnPosition = spawnLocations[SpawnLocationID].transform.position;
        var spawnRotation = spawnLocations[SpawnLocationID].transform.rotation;
        spawnPosition.x = 10f;//we want all the monsters to be spawn at the same distance from the scene

        Instantiate(monsterType, spawnPosition, spawnRotation);
    }

    //Check data consistency
    private void CheckConsistency()
    {
        // Each check only disables the component, which stops Update, so a bad setup spawns
        // nothing.
        if (monsterTypes.Length != 2)
        {
            Debug.LogError("Monster types not defined, spawner disabled!");
            enabled = false;
        }

        if (spawnLocations.Length != 7)
        {
            Debug.LogError("Monster spawn locations not defined, spawner disabled!");
            enabled = false;
        }

        if (spawnEvents.Length <= 0)
        {
            Debug.LogError("Monster spawn events not defined, spawner disabled!");
            enabled = false;
        }
    }
    #endregion

    #region Behaviour Implemenations
    public bool allMonstersSpawned { get; set; }
    private float lastEventTime;
    private int nextEventId;
    private SpawnEvent nextEvent;

    private void Start()
    {
        CheckConsistency();
        lastEventTime = Time.time;
        nextEventId = 0;
        allMonstersSpawned = false;
    }

    /// <summary>
    /// Handles at most one event per frame, and delays chain: times 2 then 3 spawn at about 2 s and
    /// 5 s.
    /// </summary>
    private void Update()
    {
        // Get Time
        float currentTime = Time.time;

        // Get Next Event
        nextEvent = spawnEvents[nextEventId];

        // Check if its time for next event
        if (currentTime >= lastEventTime + nextEvent.time)
        {
            // Spawn Monster
            SpawnMonster((int)nextEvent.monsterType, (int)nextEvent.spawnPoint);

            // Update for next event
            lastEventTime = Time.time;
            nextEventId++;
        }

        // Check if spawn for all events done
        if (nextEventId >= spawnEvents.Length)
        {
            // Checked right after the last spawn, so the flag is set at once and Update stops
            // before indexing past the array.
            allMonstersSpawned = true;
            enabled = false;
        }
    }
    #endregion
}
