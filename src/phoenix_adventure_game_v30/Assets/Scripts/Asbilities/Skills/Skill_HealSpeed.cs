/*
 * Skill with three upgrade ranks whose button shows a different sprite for each rank. Start sets
 * the rank to 0 and the count to 3, and Upgrade runs the base upgrade before switching on the
 * current rank.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_HealSpeed : GUI_Skill
{
	public Sprite rank1Sprite;
	public Sprite rank2Sprite;
	public Sprite rank3Sprite;

	public int upgradeOneSpeed = 1;
	public int upgradeTwoSpeed = 1;
	public int upgradeThreeSpeed = 1;
	
	void Start()
	{
		currentUpgrade = 0;
		upgradeCount = 3;
	}

	protected override void Upgrade(Button button, Settler settlerToSpecialize)
	{
		base.Upgrade(button, settlerToSpecialize);
		switch(currentUpgrade)
		{
		case 0:
			break;
		case 1:
			break;
		case 2:
			break;
		}
	}

	public override void RefreshSprite (Button button)
	{
		base.RefreshSprite (button);
		// Ranks 0, 1 and 2 map to rank1Sprite, rank2Sprite and rank3Sprite. Any other value leaves
		// the sprite as the base call set it.
		switch(currentUpgrade)
		{
		case 0:
			button.image.sprite = rank1Sprite;
			break;
		case 1:
			button.image.sprite = rank2Sprite;
			break;
		case 2:
			button.image.sprite = rank3Sprite;
			break;
		}
	}
}
