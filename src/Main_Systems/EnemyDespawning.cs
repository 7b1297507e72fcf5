/*
 * UpdateDespawn destroys every enemy in the jungle, but only while no living settler is there; a
 * single living jungle settler ends the call before any enemy is touched.
 */
using UnityEngine;

public class EnemyDespawning : MonoBehaviour {

    public void UpdateDespawn() {
        foreach(Entity settler in EntityManager.instance.GetAllEntitesOfType(EntityType.Settler)) {
            if(settler != null && !settler.IsDead() && settler.locationStatus == LocationStatus.IN_JUNGLE) {
                return;
            }
        }

        foreach(Entity enemy in EntityManager.instance.GetAllEntitesOfType(EntityType.Enemy)) {
            if(enemy != null && enemy.locationStatus == LocationStatus.IN_JUNGLE) {
                Destroy(enemy.gameObject);
            }
        }
    }
}
