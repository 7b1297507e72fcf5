/*
 * Groups a settler's three skill trees for the skill tree manager's tabs.
 */
using UnityEngine;

public class GUI_SkillTreeCollection : MonoBehaviour
{
    public GUI_SkillTree combatTree;
    public GUI_SkillTree gatheringTree;
    public GUI_SkillTree healingTree;
}
