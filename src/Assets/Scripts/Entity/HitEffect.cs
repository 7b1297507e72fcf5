/*
 * Spawns a copy of a prefab at a transform with a random yaw, and removes it after lifeTime
 * seconds. The gizmo previews where the effect will spawn.
 */
using UnityEngine;

public class HitEffect : MonoBehaviour {
    // Setup effect objects
    public GameObject m_effectPrefab;
    public float YOffset = 0f;

    [Tooltip("How much time before the effect is removed")]
    public float lifeTime = 2f;

    void OnDrawGizmos() {
        var effectOffset = m_effectPrefab.transform.position;

        Gizmos.color = Color.red;
        Gizmos.DrawSphere(transform.position + effectOffset + Vector3.up * YOffset, 0.2f);
    }

    public void SpawnEffect(Transform transform) {
        // The prefab's own position is used as an offset from the target position, with YOffset
        // added upward.
        var effectOffset = m_effectPrefab.transform.position;

        // The random rotation about the vertical axis varies the look of repeated hits.
        Vector3 euler = new Vector3(0, Random.Range(0f, 360f), 0);

        var newEffect =
            (Instantiate(
                m_effectPrefab,
                transform.position + effectOffset + Vector3.up * YOffset,
                Quaternion.Euler(euler)
            )) as GameObject;

        Destroy(newEffect, lifeTime);
    }
}
