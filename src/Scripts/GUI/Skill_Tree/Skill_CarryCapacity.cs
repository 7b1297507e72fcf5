/*
 * Three-rank skill that raises the settler's storage maxCapacity by a percentage for each rank and
 * swaps the button sprite to the next rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_CarryCapacity : GUI_Skill
{
    [Range(0, 100)]
    public int rank1Percentage;

    [Range(0, 100)]
    public int rank2Percentage;

    [Range(0, 100)]
    public int rank3Percentage;

    public Sprite rank1Sprite;
    public Sprite rank2Sprite;
    public Sprite rank3Sprite;

    // Use this for initialization
    void Start()
    {
        currentUpgrade = 0;
        upgradeCount = 3;
    }

    protected override void Upgrade(Button button, Settler settlerToSpecialize)
    {
        base.Upgrade(button, settlerToSpecialize);
        float percentage = 1f;
        // Specialize increments currentUpgrade only after this runs, so case 0 applies the first
        // rank.
        switch (currentUpgrade)
        {
            case 0: percentage += rank1Percentage / 100f; break;
            case 1: percentage += rank2Percentage / 100f; break;
            case 2: percentage += rank3Percentage / 100f; break;
        }

        // Each rank multiplies the current capacity, so the ranks compound, and the result rounds
        // up. For example, 45 at 10 percent gives 49.5, stored as 50.
        settlerToSpecialize.storage.maxCapacity = Mathf.CeilToInt(settlerToSpecialize.storage.maxCapacity * percentage);
    }

    public override void RefreshSprite(Button button)
    {
        base.RefreshSprite(button);
        switch (currentUpgrade)
        {
            case 0: button.image.sprite = rank1Sprite; break;
            case 1: button.image.sprite = rank2Sprite; break;
            case 2: button.image.sprite = rank3Sprite; break;
        }
    }


}
