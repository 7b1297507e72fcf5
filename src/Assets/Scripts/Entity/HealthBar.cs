/*
 * Creates a bar object from a prefab above this object in Awake. UpdateBar clamps a 0 to 1 fill
 * value, then either hides the bar's renderer or resizes, recolors and shifts the bar to show that
 * value.
 */
using UnityEngine;

public class HealthBar : MonoBehaviour {
    private Transform m_healthBar;
    public GameObject m_healthBarPrefab;
    public float m_maxWidth = 1.0f;
    public float m_diameter = 0.2f;
    public float m_elevation = 3.0f;
    public float m_testPercent = 1.0f;

    private const float m_factorH = 0.4f;
    private const float m_factorS = 2.0f;
    private const float m_factorV = 0.7f;
    private bool m_displayHealthbar = true;
    private float m_percent = 1.0f;

    void Awake() {
        // The bar is created with no parent, so it only moves when Awake or UpdatePosition sets
        // its position.
        m_healthBar = GameObject.Instantiate(m_healthBarPrefab).transform;
        m_healthBar.position = transform.position + Vector3.up * m_elevation;
        m_healthBar.localScale = new Vector3(m_diameter, m_maxWidth, m_diameter);
    }

    void Update() {
    }

    void UpdatePosition() {
        // For example, with m_percent 0.5 and m_maxWidth 1, offset is 0.5: the bar's y scale
        // halves to 0.5 and the bar shifts 0.5 toward negative x.
        float offset = (1 - m_percent) * m_maxWidth;
        // Hue is percent times 0.4, so it runs from 0.4 at full health down to 0 at empty.
        m_healthBar.gameObject.GetComponent<MeshRenderer>().material.color = Color.HSVToRGB(m_percent * m_factorH, m_factorS, m_factorV);
        m_healthBar.localScale = new Vector3(m_diameter, m_maxWidth * m_percent, m_diameter);
        m_healthBar.position = transform.position + Vector3.up * m_elevation - Vector3.right * offset;
    }

    public void SetDisplayHealthbar(bool display) {
        m_healthBar.gameObject.GetComponent<MeshRenderer>().enabled = display;
    }

    public void UpdateBar(float percent) {
        m_percent = Mathf.Clamp(percent, 0.0f, 1.0f);

        if (percent == 0 || !m_displayHealthbar) {
            SetDisplayHealthbar(false);
        } else {
            UpdatePosition();
        }
    }
}
