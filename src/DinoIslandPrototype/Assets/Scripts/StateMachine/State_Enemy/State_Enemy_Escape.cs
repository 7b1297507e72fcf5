/*
 * Walks an enemy back to the fly state's landingPoint, at half speed while its stolen food mesh is
 * shown, and hands over to the fly state once there.
 */
using UnityEngine;

public class State_Enemy_Escape : State<Enemy> 
{
    private bool speedReduced;

    public State_Enemy_Escape()
    {
    }
    public void Initialize(Enemy enemy)
    {
        Vector3 moveDir = StorageManager.instance.GetClosestBaseStorage(enemy.transform.position).transform.position - enemy.transform.position;
        enemy.GetComponent<NavMeshAgent>().enabled = true;
        enemy.navMeshController.SetDestination(enemy.state_flySpawn.landingPoint, 0.5f); 
        speedReduced = false;
        if(enemy.stolenFoodMesh.activeInHierarchy)
        {
            // The halving is recorded in speedReduced so Exit can undo it: a speed of 4 runs at 2
            // and returns to 4.
            enemy.navMeshController.SetSpeed(enemy.navMeshController.GetSpeed() / 2);
            speedReduced = true;
        }
        enemy.navMeshController.StartAgent();
        enemy.animController.SetAnimation(EnemyAnimationStates.Walking);
    }
    public override EntityState Update(Enemy enemy)
    {
        if (enemy.navMeshController.ReachedDestination())
        {
            // isRaiding false selects the departure flight that carries the enemy off.
            enemy.state_flySpawn.Initialize(enemy, false);
            return EntityState.Fly;
        }
        return EntityState.None;
    }
    public override void Exit(Enemy enemy)
    {
        if (speedReduced)
        {
            enemy.navMeshController.SetSpeed(enemy.navMeshController.GetSpeed() * 2);
            speedReduced = false;
        }
    }
}
