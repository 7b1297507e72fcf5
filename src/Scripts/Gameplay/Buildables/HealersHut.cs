/*
 * Heals settlers near the hut on a fixed interval and shows a particle effect on each one healed.
 * Awake builds a pool of six hidden particle copies, Heal pairs pool slot i with settler i, and
 * Update keeps each active slot's particles following its settler.
 */
using System.Collections.Generic;
using UnityEngine;

[System.Serializable]
public class ParticleConnection
{
    // Connection from a particle system to a transform
    // that the partilce system should be playing nearby
    public ParticleSystem system;
    public Transform transform;
}

public class HealersHut : MonoBehaviour
{
    public ParticleSystem healParticles;
    private List<ParticleConnection> connections = new List<ParticleConnection>();

    public float radius;
    public int healAmount;
    public float healIntervall;
    private float timer;

    private void Awake()
    {
        // We want to heal up to 6 settlers at one time,
        // which means we need 6 particle systems
        for (int i = 0; i < 6; i++)
        {
            GameObject p = Instantiate(healParticles.gameObject, transform.position, healParticles.transform.rotation) as GameObject;
            p.transform.SetParent(transform);

            p.SetActive(false);

            ParticleSystem system = p.GetComponent<ParticleSystem>();
            ParticleConnection connection = new ParticleConnection();
            connection.system = system;
            connection.transform = null;
            connections.Add(connection);
        }
    }

    private void Update()
    {
        timer += Time.deltaTime;
        if (timer >= healIntervall)
        {
            // Subtracting the interval instead of zeroing the timer keeps leftover time; with an
            // interval of 2 and a timer of 2.1, 0.1 carries toward the next heal.
            timer -= healIntervall;
            Heal();
        }

        // If we have any transform, update the position
        // of the particle system to match the position
        // of the transform
        for (int i = 0; i < connections.Count; i++)
        {
            if (connections[i].transform != null)
            {
                connections[i].system.transform.position = connections[i].transform.position + Vector3.up * 0.25f;
            }
        }
    }

    private void OnDrawGizmos()
    {
    }

    private void Heal()
    {
        List<Entity> settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);

        // Only as many settlers as there are pool slots are checked, in list order, so with six
        // slots a seventh settler in the list is not checked.
        for (int i = 0; i < settlers.Count && i < connections.Count; i++)
        {
            Settler settler = settlers[i] as Settler;

            float distance = Vector3.Distance(settler.transform.position, transform.position);
            if (distance <= radius)
            {
                connections[i].system.gameObject.SetActive(true);
                connections[i].transform = settler.transform;
                connections[i].system.Play();

                // The template particle system is also moved to the healed settler and played, so
                // it ends up at the last settler healed in this pass.
                healParticles.transform.position = settler.transform.position + Vector3.up * 0.5f;
                healParticles.Play();

                settler.GetHealed(healAmount, false);
            }
            else
            {
                // A slot whose settler is out of range is hidden and stops tracking, so Update no
                // longer moves it.
                connections[i].system.gameObject.SetActive(false);
                connections[i].transform = null;
            }
        }
    }
}
