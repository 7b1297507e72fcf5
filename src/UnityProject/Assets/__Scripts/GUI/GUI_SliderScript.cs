/*
 * Wraps a UI Slider with an integer value and capacity that are kept in range. OnValidate clamps
 * the inspector values and passes them through SetMaxCapacity and SetValue, so the slider matches
 * them in the editor.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_SliderScript : MonoBehaviour
{
    public Slider slider;
    public int value;
    public int maxCapacity;

    private void OnValidate()
    {
        if(maxCapacity <= 0)
        {
            maxCapacity = 1;
        }
        value = Mathf.Clamp(value, 0, maxCapacity);

        SetMaxCapacity(maxCapacity);
        SetValue(value);
    }

    public void SetValue(int currentCapacity)
    {
        // A value of zero or below hides the fill image and stores 0, so an empty bar shows no
        // sliver.
        if(currentCapacity <= 0)
        {
            slider.value = currentCapacity;
            value = 0;
            if (slider.fillRect)
            {
                slider.fillRect.gameObject.SetActive(false);
            }
            return;
        }
        else
        {
            if (slider.fillRect)
            {
                slider.fillRect.gameObject.SetActive(true);
            }
        }

        // A value above maxCapacity is ignored and the previous value stays.
        if (currentCapacity >= 0 && currentCapacity <= maxCapacity)
        {
            slider.value = currentCapacity;
            value = currentCapacity;
        }
    }
    public void SetMaxCapacity(int maxCapacity)
    {
        // A capacity of zero or below is ignored.
        if (maxCapacity > 0)
        {
            this.maxCapacity = maxCapacity;
            slider.maxValue = maxCapacity;
        }
    }
}
