/*
 * Turns a food icon's glow on or off through the animator's Glow flag and reports the length of
 * the clip playing on animator layer 0.
 */
using UnityEngine;
using UnityEngine.UI;

public class GUI_Food : MonoBehaviour
{
    public Image image;
    public RectTransform rect;
    public Animator animator;

    public bool glowing;

    public void SetGlow(bool state)
    {
        glowing = state;
        animator.SetBool("Glow", state);
    }

    public float GetClipLength()
    {
        return animator.GetCurrentAnimatorClipInfo(0)[0].clip.length;
    }
}
