/*
 * Spawns animals in timed stages described by levelDifficultyData, starting once a PLAY_LEVEL
 * scene finishes loading. ConfigNewStage loads a stage's delay range and slots, and LateUpdate
 * arms delaySpawnTimer for the next slot. The timer callback starts a SpawnNew coroutine for every
 * animal type in that slot before advancing. Each SpawnNew picks a point in one of spawnAreas away
 * from pending spawns, shows a warning, and creates the animal three seconds later. A game-over
 * event stops pending coroutines and halts scheduling. GenerateSpawnArea separately builds four
 * trigger strips around the parent's box.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class SpawnController : MonoBehaviour
{
    /// <summary>
    /// A running count used only to give each spawned animal a distinct name suffix.
    /// </summary>
    private int iterator;
    public LevelSpawnPattern levelDifficultyData;
    public List<BoxCollider2D> spawnAreas = new List<BoxCollider2D>();
    public GameObject animalPrefab;
    private int currentStage;
    private int currentSlot;
    private float minDelay;
    private float maxDelay;
    private bool randomOrder;
    private ScalableTimer delaySpawnTimer = new ScalableTimer();
    private List<LevelSpawnPattern.SpawnSlot> currentStageSpawnSlots;
    private bool _bGameOver;
    public List<IEnumerator> invokeRepeatCoroutinesList = new List<IEnumerator>();
    /// <summary>
    /// True while a configured stage still has slots to run; LateUpdate schedules nothing when it
    /// is false.
    /// </summary>
    private bool _bStageConfiged;
    /// <summary>
    /// Set while a timer is pending, so LateUpdate arms only one at a time.
    /// </summary>
    private bool _bWaitForSpawn;
    /// <summary>
    /// Points whose warning is showing and whose animal has not yet appeared; new points must keep
    /// clear of them.
    /// </summary>
    private List<Vector2> lastSpawns = new List<Vector2>();
    private AnimalSpawnWarningController spawnMarker;
    private float colliderWidth = 2f;
    private float colliderHeight = 2f;

// ----------------------------------------------------------------------------

    #region Unity Methods

    private void Awake()
    {
        Singleton.ScenesManager.OnSceneLoad += ScenesManager_OnSceneLoad;
    }

    private void OnDestroy()
    {
        if (Singleton.IsValid)
        {
            Singleton.GameManager.OnGameOver -= GameManager_OnGameOver;
            Singleton.ScenesManager.OnSceneLoad -= ScenesManager_OnSceneLoad;
            delaySpawnTimer.OnScalableTimeElapsed -= DelaySpawnTimer_OnScalableTimeElapsed;
            delaySpawnTimer.Terminate();
        }
    }

    private void Start()
    {
        Singleton.GameManager.OnGameOver += GameManager_OnGameOver;

        spawnMarker = FindObjectOfType<AnimalSpawnWarningController>();
    }

    private void ScenesManager_OnSceneLoad(ScenesManager.ESceneType scene, ScenesManager.LevelStatePhase phase)
    {
        if (scene == ScenesManager.ESceneType.PLAY_LEVEL  &&
            phase == ScenesManager.LevelStatePhase.END)
        {
            // Unsubscribing makes the setup run only for the first matching load.
            Singleton.ScenesManager.OnSceneLoad -= ScenesManager_OnSceneLoad;

            ConfigNewStage(true);

        }
    }

    private void ConfigNewStage(bool firstTime = false)
    {
        if (firstTime)
        {
            currentStage = 0;
        }
        else
        {
            // A repeatForever stage runs again, reshuffled if random, instead of advancing.
            if (levelDifficultyData.stages[currentStage].repeatForever == false)
            {
                currentStage++;
            }
        }

        currentSlot = 0;

        // Past the last stage it returns with _bStageConfiged still false, so spawning ends for
        // the level.
        if (currentStage >= levelDifficultyData.stages.Count)
        {
            return;
        }

        minDelay = levelDifficultyData.stages[currentStage].minSpawnDelay;
        maxDelay = levelDifficultyData.stages[currentStage].maxSpawnDelay;
        currentStageSpawnSlots = levelDifficultyData.stages[currentStage].stageSlots;

        if (levelDifficultyData.stages[currentStage].randomOrder)
        {
            // Shuffles the slots in place with Fisher–Yates. The int Range excludes its upper
            // bound, so index i itself may be picked. This reorders the stage's own stageSlots
            // list, since the variable refers to it.
            for (int i = 0; i < currentStageSpawnSlots.Count; i++)
            {
                LevelSpawnPattern.SpawnSlot swappedSlot = currentStageSpawnSlots[i];

                int randomIndex = UnityEngine.Random.Range(i, currentStageSpawnSlots.Count);

                currentStageSpawnSlots[i] = currentStageSpawnSlots[randomIndex];
                currentStageSpawnSlots[randomIndex] = swappedSlot;
            }
        }

        _bStageConfiged = true;

    }

    private void LateUpdate()
    {
        if (_bWaitForSpawn == false && _bStageConfiged && _bGameOver == false)
        {
            if (currentSlot >= currentStageSpawnSlots.Count)
            {
                _bStageConfiged = false;

                // If another stage exists, ConfigNewStage sets _bStageConfiged again; otherwise
                // LateUpdate stays idle.
                ConfigNewStage();
            }
            else
            {
                _bWaitForSpawn = true;

                float delayToSpawn = UnityEngine.Random.Range(minDelay, maxDelay);

                // The handler is added for each schedule and removed in the callback, so one
                // subscription exists per pending timer.
                delaySpawnTimer.OnScalableTimeElapsed += DelaySpawnTimer_OnScalableTimeElapsed;
                delaySpawnTimer.Start(delayToSpawn);
            }
        }
    }
    
    #endregion

    #region Events

    private void DelaySpawnTimer_OnScalableTimeElapsed()
    {
        if (_bGameOver == false)
        {
            delaySpawnTimer.OnScalableTimeElapsed -= DelaySpawnTimer_OnScalableTimeElapsed;
            delaySpawnTimer.Terminate();

            // All animals in one slot start in the same frame, each in its own coroutine.
            foreach (Animal.AnimalType animal in currentStageSpawnSlots[currentSlot].animalType)
            {
                StartCoroutine("SpawnNew", animal);
            }

            currentSlot++;
            _bWaitForSpawn = false;
        }
        else
        {
            delaySpawnTimer.OnScalableTimeElapsed -= DelaySpawnTimer_OnScalableTimeElapsed;
            delaySpawnTimer.Terminate();
            // Only the wait flag is cleared; the game-over check in LateUpdate prevents a new
            // schedule.
            _bWaitForSpawn = false;
        }
    }

    private void GameManager_OnGameOver(bool gameOver)
    {
        // Stopping the coroutines drops animals whose warning is already showing. A later event
        // with false lets LateUpdate schedule again.
        StopAllCoroutines();

        _bGameOver = gameOver;
    }

    #endregion

    private IEnumerator SpawnNew(Animal.AnimalType animalType)
    {
        iterator++;
        int animalNumber = iterator;
        Vector2 newSpawnPoint = Vector2.zero;

        // Draws points until none lies within twice the animal's alarm radius of a pending spawn.
        // With radius 1.5, the points must be at least 3 units apart.
        do
        {
            newSpawnPoint = GenerateRandomPosition();
        } while (IsNewSpawnPointNeeded(newSpawnPoint, Singleton.DataManager.ConfigManager.Viewer.GetAnimalAlarmRadius(animalType) * 2));

        spawnMarker.SpawnWarning(newSpawnPoint);
        lastSpawns.Add(newSpawnPoint);
        // WaitForSeconds counts scaled time, so the warning lasts three game seconds.
        yield return new WaitForSeconds(3);
        lastSpawns.Remove(newSpawnPoint);

        GameObject animal = Instantiate(animalPrefab);
        animal.GetComponent<Animal>().Init(animalType);
        animal.transform.position = newSpawnPoint;
        animal.transform.right = Vector3.zero - transform.position;

        animal.name = animal.GetComponent<Animal>().GetAnimalType() + "_" + animalNumber;

        animal.GetComponent<Animal>().SetDirection((Vector2.zero - newSpawnPoint).normalized);
        SoundManager.PlaySFX("Exclamation_mark");
    }

    private Vector2 GenerateRandomPosition()
    {
        BoxCollider2D spawnArea = spawnAreas[UnityEngine.Random.Range(0, spawnAreas.Count)];
        Vector2 spawnPoint = Vector2.zero;

        // Picks a uniform point inside the box centred on the area's transform position, using the
        // collider size but not its offset. An area at (10, 0) sized (2, 8) yields x in 9..11 and
        // y in -4..4.
        spawnPoint.x = spawnArea.transform.position.x + UnityEngine.Random.Range(-spawnArea.size.x / 2f, spawnArea.size.x / 2f);
        spawnPoint.y = spawnArea.transform.position.y + UnityEngine.Random.Range(-spawnArea.size.y / 2f, spawnArea.size.y / 2f);

        return spawnPoint;
    }

    private bool IsNewSpawnPointNeeded(Vector2 v2, float minDistance)
    {
        if (lastSpawns.Count > 0)
        {
            foreach (Vector2 lastSpawn in lastSpawns)
            {
                if (Vector2.Distance(v2, lastSpawn) < minDistance)
                {
                    return true;
                }
            }
            return false;
        }
        else
        {
            return false;
        }
    }

    public void GenerateSpawnArea()
    {
        // GetComponentsInChildren also returns this object's own collider, hence the check that
        // keeps it.
        foreach (var delColider in GetComponentsInChildren<BoxCollider2D>())
        {
            if (delColider.gameObject != gameObject)
            {
                DestroyImmediate(delColider.gameObject);
            }
        }

        // GetComponentInParent starts its search on this object itself before moving to parents.
        Vector2 parentPos = transform.parent.position.ToVector2() + GetComponentInParent<BoxCollider2D>().offset;
        Vector2 parentSize = GetComponentInParent<BoxCollider2D>().size;

        //Right
        {
            var go = new GameObject("SpawnRight");
            go.transform.SetParent(transform);
            var spawnColider = go.AddComponent<BoxCollider2D>();
            spawnColider.size = new Vector2(colliderWidth, parentSize.y);
            spawnColider.isTrigger = true;
            // Each strip sits just outside one edge. For a parent box 20 wide, the right strip, 2
            // wide, is centred 11 units right of the box centre.
            go.transform.position = new Vector2(parentSize.x / 2f + colliderWidth / 2f, 0) + parentPos;
        }
        //Left
        {
            var go = new GameObject("SpawnLeft");
            go.transform.SetParent(transform);
            var spawnColider = go.AddComponent<BoxCollider2D>();
            spawnColider.size = new Vector2(colliderWidth, parentSize.y);
            spawnColider.isTrigger = true;
            go.transform.position = new Vector2(-(parentSize.x / 2f + colliderWidth / 2f), 0) + parentPos;
        }
        //Top
        {
            var go = new GameObject("SpawnTop");
            go.transform.SetParent(transform);
            var spawnColider = go.AddComponent<BoxCollider2D>();
            spawnColider.size = new Vector2(parentSize.x, colliderHeight);
            spawnColider.isTrigger = true;
            go.transform.position = new Vector2(0, parentSize.y / 2f + colliderHeight / 2f) + parentPos;
        }
        //Bottom
        {
            var go = new GameObject("SpawnBottom");
            go.transform.SetParent(transform);
            var spawnColider = go.AddComponent<BoxCollider2D>();
            spawnColider.size = new Vector2(parentSize.x, colliderHeight);
            spawnColider.isTrigger = true;
            go.transform.position = new Vector2(0, -(parentSize.y / 2f + colliderHeight / 2f)) + parentPos;
        }
    }
}
