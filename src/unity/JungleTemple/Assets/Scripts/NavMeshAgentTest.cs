using UnityEngine;

public class NavMeshAgentTest : MonoBehaviour 
{
    public Transform target;

    private NavMeshAgent agent;

	// Use this for initialization
	void Start () 
    {
        agent = GetComponent<NavMeshAgent>();
	}
	
	// Update is called once per frame
    void Update() 
    {
	    transform.rotation = Quaternion.Euler(0, transform.rotation.eulerAngles.y, 0);
        agent.SetDestination(target.position);

        if (Input.GetKeyDown(KeyCode.Space))
        {
            Debug.Log(agent.pathStatus);
        }
	}
}
