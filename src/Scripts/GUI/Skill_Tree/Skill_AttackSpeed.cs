/*
 * Three-rank skill that swaps its button sprite to match the next rank to buy.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_AttackSpeed : GUI_Skill
{
    [Range(0.0f, 1.0f)]
    public float rank1Percentage;

    [Range(0.0f, 1.0f)]
    public float rank2Percentage;

    [Range(0.0f, 1.0f)]
    public float rank3Percentage;

    public Sprite rank1Sprite;
    public Sprite rank2Sprite;
    public Sprite rank3Sprite;

    // Use this for initialization
    void Start()
    {
        currentUpgrade = 0;
        // These are set in Start, so until Start runs upgradeCount is 0 and Specialize refuses.
        upgradeCount = 3;

    }

    protected override void Upgrade(Button button, Settler settlerToSpecialize)
    {
        base.Upgrade(button, settlerToSpecialize);
    }
    public override void RefreshSprite(Button button)
    {
        base.RefreshSprite(button);
        // currentUpgrade counts the ranks bought, so case 0 shows the first rank. At 3, no case
        // matches and the sprite is left as it was.
        switch (currentUpgrade)
        {
            case 0: button.image.sprite = rank1Sprite; break;
            case 1: button.image.sprite = rank2Sprite; break;
            case 2: button.image.sprite = rank3Sprite; break;
        }
    }
}
