/*
 * Throws an item upward in a random horizontal direction at constant speed until it falls to
 * m_targetY. It then parks the item there, switches this script off and hands over to the
 * Animator.
 */
using UnityEngine;

public class ResourceItemMovement : MonoBehaviour {

    public float m_speedFactor = 5;
    public float m_impulseFactor = 3;
    public float m_gravityFactor = 2;
    public float m_targetY = -0.35f;
    Vector3 m_velocity, m_gravity, m_acceleration;
    float m_rotation;

	// Use this for initialization
	void Start () {
        m_rotation = Random.Range(-2f, 2f);
        transform.rotation = Quaternion.Euler(Vector3.zero);
        float rnd = Random.value;

        m_gravity = -Vector3.up * m_gravityFactor;
        m_acceleration = new Vector3(Random.Range(-5f, 5f), 5, Random.Range(-5f, 5f));
        m_acceleration *= m_impulseFactor;
	}

     //Update is called once per frame
    void Update() {

        if(transform.position.y <= m_targetY)
        {
            Vector3 newPos = new Vector3(transform.position.x, m_targetY, transform.position.z);
            transform.position = newPos;
            this.enabled = false;
            transform.GetComponent<Animator>().enabled = true;
            return;
        }

        // Gravity is added once per frame without scaling by time, and velocity is renormalised to
        // m_speedFactor, so only the direction bends. The upward push of 5 × 3 = 15 drops by 2 per
        // frame and turns negative on the eighth frame.
        m_acceleration += m_gravity;
        m_velocity += m_acceleration;
        m_velocity.Normalize();
        m_velocity *= m_speedFactor;
        transform.position += m_velocity * Time.deltaTime;
	}
}
