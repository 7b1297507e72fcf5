/*
 * Single-rank skill: one accepted Specialize call uses it up, and it never changes its button's
 * sprite.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_PainfulSlashes : GUI_Skill
{
    // Use this for initialization
    void Start()
    {
        currentUpgrade = 0;
        upgradeCount = 1;

    }

    protected override void Upgrade(Button button, Settler settlerToSpecialize)
    {
        base.Upgrade(button, settlerToSpecialize);
    }
}
