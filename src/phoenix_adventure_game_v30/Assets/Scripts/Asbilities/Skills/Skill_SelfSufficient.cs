/*
 * Single-upgrade skill that starts at rank 0 and leaves the upgrade itself to the base GUI_Skill.
 */
using UnityEngine;
using UnityEngine.UI;

public class Skill_SelfSufficient : GUI_Skill
{	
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
