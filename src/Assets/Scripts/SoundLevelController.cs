/*
 * Turns the noise made by gathering resources into enemy spawns. AddSound adds the value
 * configured for each resource type to a running level. When the level reaches the threshold, it
 * tries to spawn a random enemy group at an off-camera BeetleSpawner and then resets the level.
 * Each group is laid out in a square grid, and every enemy is sent to travel toward the source of
 * the sound.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class SoundTypeData
{
	public ResourceType resourceType;
	public int m_soundValue;
}

[RequireComponent(typeof(AudioSource))]
public class SoundLevelController : MonoBehaviour
{
	public int currentSoundLevel;
	public int soundThreashold;

	public List<SoundTypeData> m_soundTypeData;

	public static SoundLevelController m_instance;
	public float spawnRadius;

	public EnemyGroup[] enemyGroups;

	private AudioSource spawnAudioSource;

	public BeetleSpawner[] beetleSpawners;

	void Awake()
	{
		// The first controller to wake becomes the shared instance, and later ones do not replace
		// it.
		if (m_instance == null)
		{
			m_instance = this;
		}
		spawnAudioSource = gameObject.GetComponent<AudioSource>();
		if (spawnAudioSource == null)
		{
			Debug.Log("SoundLevelController has no audiosource");
		}
	}

	void Start()
	{
		currentSoundLevel = 0;
		// Every active BeetleSpawner in the scene at start is collected, and SpawnEnemy needs at
		// least one.
		beetleSpawners = FindObjectsOfType<BeetleSpawner>();
	}

	void Update()
	{
	}

	public void AddSound(Transform soundTransform, ResourceType resourceType)
	{
		// Only the first matching entry counts. An unlisted resource type adds nothing, but the
		// threshold is still checked.
		for (int i = 0; i < m_soundTypeData.Count; ++i)
		{
			if (m_soundTypeData[i].resourceType == resourceType)
			{
				currentSoundLevel += m_soundTypeData[i].m_soundValue;
				break;
			}
		}

		if (currentSoundLevel >= soundThreashold)
		{
			SpawnEnemy(soundTransform);
			// The level drops to zero after any spawn attempt. For example, with a threshold of
			// 10, a level of 8 plus 5 reaches 13, a spawn is tried, and the level returns to 0
			// even if nothing spawned.
			currentSoundLevel = 0;
		}
	}

	void OnDrawGizmos()
	{
	}

	public void SpawnEnemy(Transform soundTransform)
	{
		Vector3 pos = beetleSpawners[UnityEngine.Random.Range(0, beetleSpawners.Length)].transform.position;

		// If the randomly chosen spawner is visible, another random pick is tried as long as some
		// spawner is off screen. When all spawners are visible, nothing spawns.
		if (!IsOnScreen(pos))
		{
			StaticAudioPlayer.PlaySound(MiscSounds.BEAR_SPAWN, pos, 1.0f, 1.0f);
			SpawnEnemyGroup(enemyGroups[UnityEngine.Random.Range(0, enemyGroups.Length)], pos, soundTransform);
		}
		else if (Array.Exists(beetleSpawners, spawner => !IsOnScreen(spawner.transform.position)))
		{
			SpawnEnemy(soundTransform);
		}
	}

	static bool IsOnScreen(Vector3 pos)
	{
		Vector3 screenPos = Camera.main.WorldToViewportPoint(pos);
		// Viewport x and y between 0 and 1, with positive z, mean the point is in front of the
		// main camera and inside its view. Points exactly on the edges count as off screen.
		return screenPos.z > 0 && screenPos.x > 0 && screenPos.x < 1 && screenPos.y > 0 && screenPos.y < 1;
	}

	public void SpawnEnemyGroup(EnemyGroup enemyGroup, Vector3 spawnPoint, Transform moveDestination)
	{
		// The grid side is the rounded square root of the count. For example, 5 enemies give a
		// side of 2, so enemy i sits at column i % 2 and row i / 2, which makes 3 rows, shifted
		// back by half the side times the spacing.
		int squareSize = (int)Mathf.Round(Mathf.Sqrt(enemyGroup.count));

		for (int i = 0; i < enemyGroup.count; ++i)
		{
			float spacing = 1.2f;
			Vector3 offset = spawnPoint;
			offset -= Vector3.right * squareSize / 2.0f * spacing;
			offset += Vector3.right * (i % squareSize) * spacing;
			offset -= Vector3.forward * squareSize / 2.0f * spacing;
			offset += Vector3.forward * (i / squareSize) * spacing;

			SpawnEnemy(enemyGroup.EnemyPrefab, offset, moveDestination);
		}
	}
	public void SpawnEnemy(GameObject prefab, Vector3 spawnPoint, Transform moveDestination)
	{
		GameObject enemy = Instantiate(prefab, spawnPoint, Quaternion.Euler(Vector3.zero)) as GameObject;
		Enemy enemyUnit = enemy.GetComponent<Enemy>();
		enemyUnit.locationStatus = LocationStatus.IN_JUNGLE;
		// Each enemy is marked as in the jungle, and its travel state targets the sound's position
		// at the moment of spawning.
		enemyUnit.state_travel.Initialize(enemyUnit, moveDestination.position, false);
	}
}
