/*
 * Keeps one shared, pooled set of animated move markers and a single attack marker, each shown at
 * a clicked position and hidden again after animationTime. The first instance claims the static
 * instance and later copies destroy themselves. Replaying a marker restarts its hide timer, so it
 * stays visible for the full time after the latest play.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class SettlerMoveEffect : MonoBehaviour {

	public static SettlerMoveEffect instance;

	public GameObject moveEffectPrefab;
	public GameObject attackMoveEffectPrefab;
	private Animator attackMoveEffect;
	public int effectsInPool = 10;
	public float animationTime = 3f;

	public float yOffset = 0.5f;

	private List<Animator> pool = new List<Animator>();
	/// <summary>
	/// Maps each marker object to its pending hide coroutine, so a replay can cancel the earlier
	/// timer before it hides the marker mid-animation.
	/// </summary>
	private Dictionary<GameObject, IEnumerator> disables = new Dictionary<GameObject, IEnumerator>();

	void Awake()
	{
		if(instance == null)
		{
			instance = this;
		}else
		{
			Destroy(gameObject);
		}

		GameObject attackEffectObject = Instantiate(attackMoveEffectPrefab, transform.position, attackMoveEffectPrefab.transform.rotation) as GameObject;
		attackEffectObject.transform.SetParent(transform);
		attackMoveEffect = attackEffectObject.GetComponent<Animator>();
	}

	void Start()
	{
		GameObject poolParent = new GameObject ("MoveEffectPool");
		poolParent.transform.parent = transform;

		for(int i =0; i < effectsInPool; i++)
		{
			GameObject go = Instantiate(moveEffectPrefab, new Vector3(339.69f, 65, 339.69f), moveEffectPrefab.transform.rotation) as GameObject;
			Animator p = go.GetComponent<Animator>();
			go.transform.parent = poolParent.transform;
			go.SetActive(false);
			pool.Add(p);
		}
	}

	public void PlayAnimation(Vector3 position, bool attack = false)
	{
		Animator e = GetEffectFromPool();
		// An attack play always uses the one attack marker, so a second attack play moves it and
		// restarts its timer.
		if (attack) {
			e = attackMoveEffect;
		}
		if(e != null)
		{
			e.gameObject.SetActive(true);
			e.transform.position = position+Vector3.up*yOffset;
			e.SetTrigger("Move");
			if (disables.ContainsKey(e.gameObject)) {
				StopCoroutine(disables[e.gameObject]);
			}
			disables[e.gameObject] = Disable(animationTime, e.gameObject);
			StartCoroutine(disables[e.gameObject]);
		}
	}

	private Animator GetEffectFromPool()
	{
		for(int i = 0; i < pool.Count; i++)
		{
			Animator p = pool[i];
			if(!p.gameObject.activeInHierarchy)
			{
				return p;
			}
		}
	
		// When every marker is active, the first one is reused and jumps to the new spot. This
		// needs effectsInPool to be at least one.
		return pool[0];
	}

	IEnumerator Disable(float time, GameObject effect)
	{
		yield return new WaitForSeconds (time);
		effect.SetActive(false);
	}

}
