/*
 * Three-rank skill that swaps its button sprite to match the next rank to buy; the inspector sets
 * a speed value for each rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_GatheringSpeed : GUI_Skill
{
    public Sprite rank1Sprite;
    public Sprite rank2Sprite;
    public Sprite rank3Sprite;

    public int rank1Speed = 2;
    public int rank2Speed = 3;
    public int rank3Speed = 3;

    // Use this for initialization
    void Start()
    {
        currentUpgrade = 0;
        upgradeCount = 3;

    }

    protected override void Upgrade(Button button, Settler settlerToSpecialize)
    {
        base.Upgrade(button, settlerToSpecialize);
    }
    public override void RefreshSprite(Button button)
    {
        base.RefreshSprite(button);
        // Case 0 is the first rank to buy. Once all three ranks are bought, no case matches and
        // the sprite is left unchanged.
        switch (currentUpgrade)
        {
            case 0: button.image.sprite = rank1Sprite; break;
            case 1: button.image.sprite = rank2Sprite; break;
            case 2: button.image.sprite = rank3Sprite; break;
        }
    }
}
