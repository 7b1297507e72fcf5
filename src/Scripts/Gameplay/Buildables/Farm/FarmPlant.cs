/*
 * Grows one plant by scaling it each frame from its seed scale to its grown scale, then spawns a
 * copy of the prefab in its place and hides its own renderer. Once that copy is destroyed, a
 * replant is scheduled after a short delay, and PlantSeed resets the growth state.
 */
using UnityEngine;

public class FarmPlant : MonoBehaviour
{
    public Vector3 seedScale = Vector3.one / 4;
    public Vector3 grownScale = Vector3.one;
    public GameObject plantPrefab;
    public float growthTime;
    public float growthTimer;
    public bool fullyGrown;
    private bool waitingForNewSeed;
    private GameObject copyPlant;
    private MeshRenderer meshRenderer;

    private void Awake()
    {
        meshRenderer = GetComponent<MeshRenderer>();
    }

    // Update is called once per frame
    private void Update()
    {
        if (fullyGrown)
        {
            if (copyPlant == null && !waitingForNewSeed)
            {
                waitingForNewSeed = true;
                // The integer overload excludes the maximum, so the delay is 3 or 4 seconds. The
                // flag stops a new Invoke from being queued every frame while the plant waits.
                Invoke("PlantSeed", Random.Range(3, 5));
            }
            return;
        }
        growthTimer += Time.deltaTime;
        if (growthTimer >= growthTime)
            SetFullyGrown();
        float t = growthTimer / growthTime;
        Vector3 dir = grownScale - seedScale;
        transform.localScale = seedScale + dir * t;
    }

    public void SetFullyGrown()
    {
        fullyGrown = true;
        copyPlant = Instantiate(plantPrefab, transform.position, transform.rotation) as GameObject;
        copyPlant.transform.parent = transform.parent;
        copyPlant.transform.localScale = transform.localScale;
        meshRenderer.enabled = false;
    }

    public void PlantSeed()
    {
        meshRenderer.enabled = true;
        transform.localScale = seedScale;
        growthTimer = 0f;
        fullyGrown = false;
        waitingForNewSeed = false;
    }
}
