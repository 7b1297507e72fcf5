/*
 * Spawns a wave of enemies when a settler comes within triggerRadius. On each fixed step,
 * CheckTrigger scans the settlers, and a settler inside the radius who is not incapacitated starts
 * WaitForSpawnTimer if canSpawn is set. That coroutine clears canSpawn and sets waitingToSpawn,
 * waits, runs SpawnBeetle, waits again, then clears waitingToSpawn. canSpawn is set again only
 * after a scan finds nobody in range, so a settler must leave the radius before another wave can
 * come.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BeetleSpawner : MonoBehaviour {
	public LocationStatus spawnLocation = LocationStatus.IN_JUNGLE;


	public ParticleSystem spawnEffectPrefab;
	/// <summary>
	/// Each spawn point maps to its own effect instance, so SpawnBeetle plays the effect at the
	/// point it picks.
	/// </summary>
	Dictionary<Transform, ParticleSystem> spawnEffects;

    public float triggerRadius = 2.0f;
    [Tooltip("Time till they spawn after trigger is triggered")]
    public float initialSpawnDelay;
    [Tooltip("Time between each beetle spawn"), Range(0.0f, 1.0f)]
    public float spawnInterval = 0.1f;
    public float waitBetweenSpawns;
    bool canSpawn = true;

	[Space(10)]
    public EnemyWave[] enemyWave;

    /// <summary>
    /// Holds the direct children tagged SpawnPoint; it must not be empty when SpawnBeetle picks
    /// from it.
    /// </summary>
    List<Transform> spawnPoints = null;

    bool waitingToSpawn;
    bool isWithinTrigger;
    bool m_active = true;
    float timer;

	AudioSource spawnAudioSource;

	void Awake(){
        spawnPoints = new List<Transform>();
        foreach (Transform child in transform)
        {
			if(child.tag == "SpawnPoint"){
				spawnPoints.Add(child.transform);
			}
        }

		spawnEffects = new Dictionary<Transform, ParticleSystem>();
		foreach(Transform spawnPoint in spawnPoints){
			ParticleSystem spawneff = Instantiate(spawnEffectPrefab, spawnPoint.position, spawnPoint.rotation) as ParticleSystem;
			spawnEffects.Add(spawnPoint, spawneff);
		}

		spawnAudioSource = this.gameObject.GetComponent<AudioSource>();
		if(spawnAudioSource == null){Debug.Log("spawnAudioSource has no audiosource");}

	}

    void FixedUpdate()
    {
        CheckTrigger();
    }

    public bool GetActive()
    {
        return m_active;
    }

    public void SetActive(bool active)
    {
        m_active = active;
    }

    void CheckTrigger()
    {
        if (!waitingToSpawn && m_active)
        {
            timer += Time.fixedDeltaTime;
            if (timer < 1)
            {
                timer = 0.0f;
                isWithinTrigger = false;
                foreach (Settler settler in EntityManager.instance.GetAllEntitesOfType(EntityType.Settler))
                {
                    float dist = Vector3.Distance(settler.transform.position, transform.position);
                    if (dist < triggerRadius)
                    {
                        isWithinTrigger = true;
                        // The scan stops at the first settler in range, even an incapacitated one,
                        // who still counts as inside the trigger.
                        if (settler.currentStateName != EntityState.Incapacitated && canSpawn)
                        {
							StartCoroutine(WaitForSpawnTimer());
                        }
                        break;
                    }
                }

                if (!isWithinTrigger)
                {
                    canSpawn = true;
                }
            }
        }
    }

    void OnDrawGizmos()
    {
        Color c;
        if (m_active) { c = Color.blue; }
        else { c = Color.red; }
        c.a = 0.3f;

        Gizmos.color = c;
        Gizmos.DrawSphere(transform.position, triggerRadius);
    }

    public IEnumerator WaitForSpawnTimer()
    {
        canSpawn = false;
        waitingToSpawn = true;
        yield return new WaitForSeconds(initialSpawnDelay);
        yield return StartCoroutine(SpawnBeetle());
        yield return new WaitForSeconds(waitBetweenSpawns);
        waitingToSpawn = false;
        StopAllCoroutines();
    }

	IEnumerator SpawnBeetle()
    {
        // The int overload of Random.Range excludes its upper bound, so every wave can be picked.
        EnemyWave waveToSpawn = enemyWave[Random.Range(0, enemyWave.Length)];
		
		for(int i = 0; i < waveToSpawn.enemyGroups.Count; i++){
			for(int j = 0; j < waveToSpawn.enemyGroups[i].count; j++){
				Transform spawnpoint = spawnPoints[Random.Range(0, spawnPoints.Count)];


				// The wait comes before each enemy, so a group of 5 at 0.1 s takes about 0.5 s.
				yield return new WaitForSeconds(spawnInterval);

				spawnEffects[spawnpoint].Play();

				GameObject enemy = Instantiate(waveToSpawn.enemyGroups[i].EnemyPrefab, spawnpoint.position + spawnpoint.forward, spawnpoint.rotation) as GameObject;
				Enemy enemyScript = enemy.GetComponent<Enemy>();
				enemyScript.locationStatus = spawnLocation;
				enemyScript.state_idle.Initialize(enemyScript);
			}
		}
        
    }
}
