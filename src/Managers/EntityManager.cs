/*
 * Keeps a registry of entities grouped by EntityType and shares it through a lazily found
 * singleton. Callers register and unregister entities by type. The queries return a type's list,
 * report whether any enemy is still on the island, or find the nearest living entity or settler to
 * a point. The two nearest-entity searches also delete destroyed entries from the lists as they
 * scan them.
 */
using System.Collections.Generic;
using UnityEngine;

public class EntityManager : MonoBehaviour {

    /// <summary>
    /// Each type's list is created on its first AddEntity. Duplicate entries are not checked for.
    /// </summary>
    Dictionary<EntityType, List<Entity>> dictionary = new Dictionary<EntityType, List<Entity>>();

    private static EntityManager theInstance;
    /// <summary>
    /// Logs an error and returns null when no EntityManager exists in the scene.
    /// </summary>
    public static EntityManager instance {
        get {
            if(theInstance == null) {
                theInstance = FindObjectOfType<EntityManager>();

                if(theInstance == null) {
                    Debug.Log("Fatale error: No Entity Manager");
                }
            }
            return theInstance;
        }
    }

    public void AddEntity(EntityType type, Entity entity) {
        if(dictionary.ContainsKey(type)) {
            dictionary[type].Add(entity);
        } else {
            List<Entity> list = new List<Entity>();
            list.Add(entity);
            dictionary.Add(type, list);
        }
    }

    /// <summary>
    /// Removing an unknown type or an absent entity does nothing.
    /// </summary>
    public void RemoveEntity(EntityType type, Entity entity) {
        if(dictionary.ContainsKey(type)) {
            dictionary[type].Remove(entity);
        }
    }

    /// <summary>
    /// Returns the stored list itself, so callers who change it change the registry. An
    /// unregistered type gets a new empty list that is not stored.
    /// </summary>
    public List<Entity> GetAllEntitesOfType(EntityType type) {
        return dictionary.ContainsKey(type) ? dictionary[type] : new List<Entity>();
    }

    /// <summary>
    /// The foreach casts each Entity to Enemy. The method returns true when no enemy is registered
    /// or none is ON_ISLAND.
    /// </summary>
    public bool IsEnemiesOnIslandDead() {
        foreach(Enemy enemy in GetAllEntitesOfType(EntityType.Enemy)) {
            if(enemy.locationStatus == LocationStatus.ON_ISLAND){
                return false;
            }
        }
        return true;
    }

    /// <summary>
    /// Scans the list in order: null entries are removed with the index stepped back, dead entities
    /// are skipped, and on equal distance the first one found is kept. Returns null when the type
    /// is unknown or nothing qualifies.
    /// </summary>
    public Entity GetClosestEntity(EntityType searchLayer, Vector3 worldPosition) {
        if(dictionary.ContainsKey(searchLayer)) {
            List<Entity> entities = dictionary[searchLayer];

            float distance = float.MaxValue;
            Entity closestEntity = null;
            for(int i = 0; i < entities.Count; i++) {

                if(entities[i] == null) {
                    entities.RemoveAt(i);
                    i--;
                    continue;
                }


                if(entities[i].IsDead()) continue;

                float currentDist = Vector3.Distance(entities[i].transform.position, worldPosition);
                if(currentDist < distance) {
                    distance   = currentDist;
                    closestEntity = entities[i];
                }
            }
            return closestEntity;
        }
        return null;
    }

    public Settler GetClosestSettler(Vector3 worldPosition) {
        EntityType searchLayer = EntityType.Settler;
        if(dictionary.ContainsKey(searchLayer)) {

            List<Entity> entities = dictionary[searchLayer];

            float distance = float.MaxValue;
            Settler closestEntity = null;
            for(int i = 0; i < entities.Count; i++) {

                // The as cast gives null for destroyed entries and for entries that are not
                // Settlers, so both kinds are removed from the list.
                Settler settler = entities[i] as Settler;
                if(settler == null) {
                    entities.RemoveAt(i);
                    i--;
                    continue;
                }


                // Incapacitated settlers are skipped as well as dead ones.
                if(settler.IsDead() || settler.IsIncapacitated()) continue;

                float currentDist = Vector3.Distance(settler.transform.position, worldPosition);
                if(currentDist < distance) {
                    distance = currentDist;
                    closestEntity = settler;
                }
            }
            return closestEntity;
        }
        return null;
    }

}
