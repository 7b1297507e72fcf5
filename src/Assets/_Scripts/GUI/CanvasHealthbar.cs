/*
 * Sets the fill of the attached Image, where percent is a 0 to 1 fraction.
 */
using UnityEngine;
using UnityEngine.UI;
[RequireComponent(typeof(Image))]
public class CanvasHealthbar : MonoBehaviour {

    Image healthBar;


    void Awake()
    {
        healthBar = GetComponent<Image>();
    }

    public void UpdateBar(float percent)
    {
        healthBar.fillAmount = percent;
    }
}
