/*
 * Lets a user edit a navmesh scene at runtime. It adds an OffMeshLink between linkStart and
 * linkEnd at start, and N recreates it once it has been destroyed. Holding the right mouse button
 * deletes the obstacle under the cursor, and holding the left places obstaclePrefab on the ground,
 * with right taking priority.
 */
using UnityEngine;

public class NavMeshTest : MonoBehaviour 
{
    public Transform linkStart;
    public Transform linkEnd;
    public LayerMask groundMask;
    public LayerMask obstacleMask;
    public GameObject obstaclePrefab;

    private OffMeshLink link;

	// Use this for initialization
	void Start () 
    {
        CreateLink();
	}
	
	// Update is called once per frame
    void Update() 
    {
        if ( Input.GetKeyDown(KeyCode.N) && link == null)
        {
            CreateLink();
        }

        if (Input.GetMouseButton(1))
        {
            RaycastHit hit;
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, obstacleMask))
            {
                Destroy(hit.transform.gameObject);
            }
        }
        else if (Input.GetMouseButton(0))
        {
            RaycastHit hit;
            Ray mouseRay = Camera.main.ScreenPointToRay(Input.mousePosition);

            if (Physics.Raycast(mouseRay, out hit, Mathf.Infinity, groundMask))
            {
                // Both buttons act on every frame while held. This 0.4 radius check stops a held
                // left button from stacking one prefab per frame on the same spot.
                if (!Physics.CheckSphere(hit.point, 0.4f, obstacleMask))
                {
                    Instantiate(obstaclePrefab, hit.point, Quaternion.Euler(Vector3.zero));
                }
            }
        }
	}

    void CreateLink()
    {
        link = gameObject.AddComponent<OffMeshLink>();
        link.startTransform = linkStart;
        link.endTransform = linkEnd;
    }
}
