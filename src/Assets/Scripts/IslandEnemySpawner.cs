/*
 * Runs the enemy waves of one night on an island. InitiateNightWaves moves to the next night,
 * queues its waves and starts SpawnWave after 2 seconds. Each SpawnWave takes one wave off the
 * queue, creates every group's enemies around a random tagged spawn point, sends them to raid the
 * storage, and schedules the next wave after timeBetweenWaves. When the queue empties, isActive is
 * cleared and IsBeetlesDead polls, first after 10 seconds and then every 5, until all island
 * enemies are dead; it then starts the morning. EnemyWave also keeps its own cursor for handing
 * out enemy prefabs one at a time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class IslandEnemySpawner : MonoBehaviour
{
	/// <summary>
	/// Cached by the instance property and found with FindObjectOfType on first access, or again
	/// after the cached object is destroyed.
	/// </summary>
	private static IslandEnemySpawner theInstance;
	/// <summary>
	/// Starts at -1 so that the first FillSpawnQueue moves to night 0.
	/// </summary>
	int nightIndex = -1;

	public List<Night> nightsList;
	public float timeBetweenWaves;

	[Header("Delay till morning = Base delay + Delay per beetle")]
	[Tooltip("The base delay before the night becomes day.")]
	public float morningBaseDelay;

	public bool isActive;
	public Queue<EnemyWave> spawnWaveQueue;
	List<Transform> spawnPoints;
	Vector3 storagePos;


	public static IslandEnemySpawner instance
	{
		get
		{
			if (theInstance == null)
			{
				theInstance = FindObjectOfType<IslandEnemySpawner>();
			}
			return theInstance;
		}
	}

	void Awake()
	{
		spawnWaveQueue = new Queue<EnemyWave>();
		spawnPoints = new List<Transform>();
		// Iterating a Transform visits only its direct children, so only immediate children tagged
		// SpawnPoint are collected.
		foreach (Transform child in transform)
		{
			if (child.tag == "SpawnPoint")
				spawnPoints.Add(child.transform);
		}
	}

	void FillSpawnQueue()
	{
		nightIndex++;
		// Past the last night, an error is logged and the last night is reused. For example, with
		// 3 nights the fourth call clamps index 3 back to 2 and queues night 2's waves again.
		if (nightIndex < 0 || nightIndex >= nightsList.Count)
		{
			Debug.LogError("No more nights with waves.");
			nightIndex = nightsList.Count - 1;
		}
		foreach (EnemyWave enemyWave in nightsList[nightIndex].waves)
		{
			spawnWaveQueue.Enqueue(enemyWave);
		}
	}

	// Use this for initialization
	void Start()
	{
		storagePos = StorageManager.instance.GetClosestBaseStorage(transform.position).transform.position;
	}

	// Update is called once per frame
	void Update()
	{
	}

	public void InitiateNightWaves()
	{
		// While isActive is set, a second call cannot queue another night.
		if (!isActive)
		{
			FillSpawnQueue();
			StartCoroutine(WaitToSpawn(2.0f));
			isActive = true;
		}
	}

	private IEnumerator WaitToSpawn(float wait)
	{
		yield return new WaitForSeconds(wait);
		SpawnWave();
	}

	private IEnumerator IsBeetlesDead(float wait)
	{
		yield return new WaitForSeconds(wait);
		// Once every island enemy is dead, this starts the morning and stops all of this
		// component's coroutines, which ends the polling chain. Otherwise it starts a new check 5
		// seconds later.
		if (EntityManager.instance.IsEnemiesOnIslandDead())
		{
			DayNightManager.instance.InitiateMorning(0.0f);
			Debug.Log("All enemies are dead, Initiating morning");
			StopAllCoroutines();
		}
		else
		{
			Debug.Log("Beetles are not all dead, waiting for 5 sec");
			StartCoroutine(IsBeetlesDead(5.0f));
		}
	}

	public Transform GetRandomSpawnpoint()
	{
		if (spawnPoints == null)
		{
			return null;
		}
		int spawnCount = spawnPoints.Count;
		// Returns null when no child was tagged, and SpawnWave uses the returned point directly,
		// so a wave needs at least one spawn point.
		if (spawnCount <= 0)
		{
			return null;
		}
		int random = UnityEngine.Random.Range(0, spawnCount);
		return spawnPoints[random];
	}

	public void SpawnWave()
	{
		if (spawnWaveQueue.Count > 0)
		{
			EnemyWave newWave = spawnWaveQueue.Dequeue();

			int enemySum = 0;

			Vector3 storagePos = StorageManager.instance.GetStoragePosition();
			
			foreach (EnemyGroup group  in newWave.enemyGroups)
			{
				Transform point = GetRandomSpawnpoint();
				// All enemies in one group share the single point picked above.
				for (enemySum = 0; enemySum < group.count; enemySum++)
				{
					// Integer Random.Range excludes its maximum, so the offsets run from -6 to 5
					// on x and z and from -3 to 4 on y around the point.
					Vector3 spawnPos = point.position + new Vector3(UnityEngine.Random.Range(-6,6), UnityEngine.Random.Range(-3,5), UnityEngine.Random.Range(-6, 6));
					point.LookAt(StorageManager.instance.GetStoragePosition(), Vector3.up);
					point.rotation = new Quaternion(0, point.rotation.y, 0, point.rotation.w);
					GameObject enemy = Instantiate(group.EnemyPrefab, spawnPos, point.rotation) as GameObject;
					Enemy raidingBeetle = enemy.GetComponent<Enemy>();
					raidingBeetle.RaidStorage();
				}
			}


			// After the last wave is spawned, no further wave is scheduled, and the survivor check
			// starts 10 seconds later.
			if (spawnWaveQueue.Count == 0)
			{
				isActive = false;
				Debug.Log("Checking if they are dead");
				StartCoroutine(IsBeetlesDead(10.0f));
				return;
			}
		}
		else
		{
			// Reached when SpawnWave runs with an empty queue: morning starts at once, without
			// waiting for enemies to die.
			isActive = false;
			DayNightManager.instance.InitiateMorning(0.0f);
			Debug.Log("End of waves for the night");
			return;
		}
		StopCoroutine(WaitToSpawn(timeBetweenWaves));
		// Schedules the next wave, so waves follow one another every timeBetweenWaves seconds
		// until the queue empties.
		StartCoroutine(WaitToSpawn(timeBetweenWaves));
	}

	public void CheckAliveBeetlesOnIsland()
	{

	}
	public float GetWaveDelta()
	{

		// Gives the fraction of tonight's waves already taken off the queue. For example, 4 waves
		// with 1 still queued gives (4-1)/4 = 0.75. The float cast avoids integer division.
		return (float)(nightsList[nightIndex].waves.Count - spawnWaveQueue.Count) / nightsList[nightIndex].waves.Count;
	}
}
[Serializable]
public class EnemyGroup
{
	public GameObject EnemyPrefab;
	public int count;
}

[Serializable]
public class EnemyWave
{
	public List<EnemyGroup> enemyGroups;

	[HideInInspector]
	public int squadItr;
	EnemyGroup currentSquad;
	int enemyCounter;
	[HideInInspector]
	public bool waveDone;
	[HideInInspector]
	public float enemyInterval = 1.0f;
	public float waitTime = 5.0f;

	public void SetCurrentSquad(EnemyGroup squad)
	{
		currentSquad = squad;
	}
	public void Reset()
	{
		squadItr = 0;
		waveDone = false;
		enemyCounter = 0;
	}
	/// <summary>
	/// Walks the groups in order. enemyCounter counts within the current group, and reaching that
	/// group's count moves on to the next group; waveDone is set after the last group. For example,
	/// groups A of 2 and B of 1 return A, A, B, and waveDone is set on the third call.
	/// </summary>
	public GameObject GetNextEnemy()
	{
		currentSquad = enemyGroups[squadItr];
		enemyCounter++;
		if (enemyCounter >= currentSquad.count)
		{
			squadItr++;
			enemyCounter = 0;
			if (squadItr >= enemyGroups.Count)
			{
				waveDone = true;
			}
		}
		GameObject enemy = currentSquad.EnemyPrefab;
		Debug.Log("squadItr: "  + squadItr);
		Debug.Log("enemyCounter: " + enemyCounter);
		return enemy;
	}
}
