/*
 * Flies an enemy by moving its transform directly in three phases, ascending, cruising and
 * descending, with the NavMeshAgent disabled. When raiding, it climbs near its current spot, lands
 * on a navmesh point sampled ahead and switches to Raid after a second on the ground. Otherwise it
 * turns away from storage, flies off and destroys the enemy on landing. landingPoint is public
 * because the escape state walks to it.
 */
using UnityEngine;

public class State_Enemy_FlySpawn : State<Enemy> 
{
    private enum FlyingState
    {
        Acending,
        Flying,
        Decending,
        None
    }
    private FlyingState flyingState;
    private NavMeshHit navHit;
    private bool hasLanded = false;
    private float targetY = 72;
    private float YOffset = 2;
    private float XZOffset = 5;
    private float landTimer = 0;
    private RaycastHit rayHit;
    private Vector3 acendingPoint;
    public Vector3 landingPoint;
    private bool isRaiding;

    public State_Enemy_FlySpawn()
    {
        
    }
    public void Initialize(Enemy enemy, bool isRaiding)
    {
        this.isRaiding = isRaiding;
        enemy.audioContainer.StartFlyingSound();
        enemy.animController.SetAnimation(EnemyAnimationStates.Flying);
        enemy.Wings(true);
        // Each flight cruises at height 68, replacing the field's initial value.
        targetY = 68;
        flyingState = FlyingState.Acending;
        // The agent is off so the MoveTowards calls in Update are the only thing moving the
        // transform; Exit turns it back on.
        enemy.gameObject.GetComponent<NavMeshAgent>().enabled = false;
        acendingPoint = enemy.transform.position;
        acendingPoint.y = targetY;

        if (isRaiding)
        {
            acendingPoint.x += Random.Range(-XZOffset, XZOffset);
            acendingPoint.y += Random.Range(-YOffset, YOffset);
            acendingPoint.z += Random.Range(-XZOffset, XZOffset);
        }
        else if(!isRaiding)
        {
            enemy.transform.LookAt(StorageManager.instance.GetStoragePosition());
            // Reversing forward after LookAt leaves the enemy facing directly away from the
            // storage position.
            enemy.transform.forward = enemy.transform.forward * -1;
        }
    }

    public override EntityState Update(Enemy enemy)
    {
        if(flyingState == FlyingState.Acending)
        {
            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, acendingPoint, enemy.GetSpeed() * Time.deltaTime);
            // The climb counts as done within 5 units of the target height, before that point is
            // actually reached.
            if (Mathf.Abs(enemy.transform.position.y - acendingPoint.y) < 5)
            {
                if (isRaiding)
                {
                    
                    // If no navmesh point lies within 100 units, landingPoint keeps its earlier
                    // value.
                    if (NavMesh.SamplePosition(enemy.transform.position + enemy.transform.forward * 4, out navHit, 100, NavMesh.AllAreas))
                        landingPoint = navHit.position;
                }
                else if(!isRaiding)
                {
                    landingPoint = enemy.transform.position + enemy.transform.forward * 20;
                } 
                // Forcing the target height keeps the cruise level at altitude.
                landingPoint.y = targetY;
                flyingState = FlyingState.Flying;
            }
        }
        else if(flyingState == FlyingState.Flying)
        {
            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, landingPoint, enemy.GetSpeed() * Time.deltaTime);
            Debug.DrawLine(enemy.transform.position, landingPoint, Color.green);
            if(Vector3.Distance(enemy.transform.position, landingPoint) < 2)
            {
                flyingState = FlyingState.Decending;
                if (isRaiding)
                {
                    // Area mask 1 limits this sample to the first navmesh area, unlike the
                    // AllAreas search used while climbing.
                    if (NavMesh.SamplePosition(enemy.transform.position + enemy.transform.forward * 6, out navHit, 100, 1))
                    {
                        landingPoint = navHit.position;
                    } 
                }
                else if(!isRaiding)
                {
                    landingPoint = enemy.transform.position + enemy.transform.forward * 20;
                    landingPoint.y = 30;

                }
                
            }
        }
        else if(flyingState == FlyingState.Decending)
        {
            enemy.transform.position = Vector3.MoveTowards(enemy.transform.position, landingPoint, enemy.GetSpeed() * Time.deltaTime);
            Debug.DrawLine(enemy.transform.position, landingPoint, Color.green);
            if (Mathf.Abs(enemy.transform.position.y - landingPoint.y) < 2)
            {
                enemy.animController.SetAnimation(EnemyAnimationStates.Idle);
            }
            // Exact equality works because MoveTowards returns the target itself once it is within
            // one step.
            if (enemy.transform.position == landingPoint)
            {
                enemy.Wings(false);
                if (isRaiding)
                {
                    // landTimer builds up over frames spent on the landing point; past 1 second
                    // the raid starts.
                    landTimer += Time.deltaTime;
                    if (landTimer > 1)
                        return EntityState.Raid;
                }
                else if(!isRaiding)
                {
                    enemy.stolenFoodMesh.SetActive(false);
                    Object.Destroy(enemy.gameObject);
                }
                
            }
        }
        return EntityState.None;
    }

    public override void Exit(Enemy enemy)
    {
        enemy.GetComponent<NavMeshAgent>().enabled = true;
        enemy.Wings(false);
        enemy.audioContainer.StopFlyingSound();
    }
}
