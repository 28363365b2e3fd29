/*
 * Spawns collectible prefabs at timed intervals. Start schedules four repeating spawn calls, each
 * with a period equal to the reciprocal of its rate. Each call picks a random point from the left
 * and right lists, instantiates the item on one side and points its ItemMovement at the other
 * side. Gem, life and bonus spawns also need their flag set, but power-ups do not. Losing focus or
 * pausing the application sets a shared flag that makes every spawn call return early without
 * cancelling the schedule, so spawning resumes when the flag clears.
 */
using System.Collections.Generic;
using UnityEngine;

public class PowerUp_Manager : MonoBehaviour
{
    [Header("Spawn rate")]
    [Range(0,5)]
    [Tooltip("Spawn rate per second")]
    public float powerUpSpawnRate;
    [Range(0,5)]
    [Tooltip("Spawn rate per second")]
    public float gemSpawnRate;
    [Range(0,5)]
    [Tooltip("Spawn rate per second")]
    public float lifeSpawnRate;
    [Range(0,5)]
    [Tooltip("Spawn rate per second")]
    public float goldSpawnRate;
    [Range(0,5)]
    [Tooltip("Spawn rate per second")]
    public float bonusSpawnRate;

    [Header("Spawn point")]
    public List<Transform> leftSpawnPointList;
    public List<Transform> rightSpawnPointList;

    [Header("Power Up Prefab")]
    public List<GameObject> powerUpPrefab;
    public GameObject gemPrefab;
    public GameObject lifePrefab;
    public GameObject bonusPrefab;

    [Header("Flag")]
    public bool isSpawnGem;
    public bool isSpawnLife;
    public bool isSpawnBonus;

    /// <summary>
    /// This flag is set by the focus and pause callbacks and checked at the top of every spawn
    /// method.
    /// </summary>
    bool isPaused;
    public void SpawnPowerUp()
    {
        if (isPaused)
            return;
        // The integer Random.Range excludes its upper bound, so each index falls inside its list.
        int randomLeft = Random.Range(0, leftSpawnPointList.Count);
        int randomRight = Random.Range(0, rightSpawnPointList.Count);
        int randomPowerUp = Random.Range(0, powerUpPrefab.Count);
        // Range(0, 100) yields 0 to 99, so values below 50 give an even chance of starting on the
        // left.
        if (Random.Range(0, 100) < 50)
        {
            var spawnedItem = Instantiate(powerUpPrefab[randomPowerUp], leftSpawnPointList[randomLeft].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            // The item's own transform is its start point, and the point chosen on the opposite
            // side is its end.
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = rightSpawnPointList[randomRight];
        }
        else
        {
            // This is the mirror case: the item starts on the right and travels to a left point.
            var spawnedItem = Instantiate(powerUpPrefab[randomPowerUp], rightSpawnPointList[randomRight].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = leftSpawnPointList[randomLeft];
        }
    }

    

    public void SpawnLife()
    {
        if (isPaused)
            return;
        // Life drops need isSpawnLife, and while it is off the repeating call still fires but
        // returns here.
        if (!isSpawnLife)
            return;
        Debug.Log("SpawnLife");
        int randomLeft = Random.Range(0, leftSpawnPointList.Count);
        int randomRight = Random.Range(0, rightSpawnPointList.Count);
        int randomPowerUp = Random.Range(0, powerUpPrefab.Count);
        if (Random.Range(0, 100) < 50)
        {
            var spawnedItem = Instantiate(lifePrefab, leftSpawnPointList[randomLeft].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = rightSpawnPointList[randomRight];
        }
        else
        {
            var spawnedItem = Instantiate(lifePrefab, rightSpawnPointList[randomRight].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = leftSpawnPointList[randomLeft];
        }
    }

    public void SpawnGem()
    {
        if (isPaused)
            return;
        if (!isSpawnGem)
            return;
        Debug.Log("SpawnGem");
        int randomLeft = Random.Range(0, leftSpawnPointList.Count);
        int randomRight = Random.Range(0, rightSpawnPointList.Count);
        if (Random.Range(0, 100) < 50)
        {
            var spawnedItem = Instantiate(gemPrefab, leftSpawnPointList[randomLeft].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = rightSpawnPointList[randomRight];
        }
        else
        {
            var spawnedItem = Instantiate(gemPrefab, rightSpawnPointList[randomRight].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = leftSpawnPointList[randomLeft];
        }
    }

    public void SpawnBonus()
    {
        if (isPaused)
            return;
        if (!isSpawnBonus)
            return;
        Debug.Log("SpawnBonus");
        int randomLeft = Random.Range(0, leftSpawnPointList.Count);
        int randomRight = Random.Range(0, rightSpawnPointList.Count);
        if (Random.Range(0, 100) < 50)
        {
            var spawnedItem = Instantiate(bonusPrefab, leftSpawnPointList[randomLeft].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = rightSpawnPointList[randomRight];
        }
        else
        {
            var spawnedItem = Instantiate(bonusPrefab, rightSpawnPointList[randomRight].position, Quaternion.identity);
            var itemMovement = spawnedItem.GetComponent<ItemMovement>();
            itemMovement.startPoint = spawnedItem.transform;
            itemMovement.endPoint = leftSpawnPointList[randomLeft];
        }
    }
    // Start is called before the first frame update
    void Start()
    {
        // All four schedules start after 0.1 s with a period of 1 / rate, so a rate of 4 repeats
        // every 0.25 s. Rates are read only here, so changing them later does not alter the
        // period.
        InvokeRepeating("SpawnPowerUp", 0.1f, 1f / powerUpSpawnRate);
        InvokeRepeating("SpawnGem", 0.1f, 1f / gemSpawnRate);
        InvokeRepeating("SpawnLife", 0.1f, 1f / lifeSpawnRate);
        InvokeRepeating("SpawnBonus", 0.1f, 1f / bonusSpawnRate);
    }

    /// <summary>
    /// Losing focus pauses spawning, and regaining focus resumes it.
    /// </summary>
    private void OnApplicationFocus(bool hasFocus)
    {
        isPaused = !hasFocus;
    }
    void OnApplicationPause(bool pauseStatus)
    {
        // This callback writes the same flag as the focus callback, so whichever of the two runs
        // last decides the state.
        isPaused = pauseStatus;
    }
}
