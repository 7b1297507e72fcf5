/*
 * Holds the state of one skill tree: column skills that are always open, and two advanced rows of
 * which only one may be taken. The Specialize methods forward a click to the skill at an index and
 * count a point when the skill accepts. GUI_SkillTreeManager reads pointsSpent,
 * advancedSpecilization and advancedIndex to decide which buttons are enabled.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum AdvancedSpecialization { None, TopRow, BottomRow }

public class GUI_SkillTree : MonoBehaviour
{
    /// <summary>
    /// Counts accepted advanced upgrades; the manager enables only the advanced button at this
    /// index.
    /// </summary>
    [HideInInspector]
    public int advancedIndex = 0;

    /// <summary>
    /// Stays None until the first advanced click, then locks the tree to that row.
    /// </summary>
    [HideInInspector]
    public AdvancedSpecialization advancedSpecilization;
    GUI_SkillTreeManager skillTreeManager;
    /// <summary>
    /// Counts accepted upgrades of any kind; five of them unlock the advanced rows.
    /// </summary>
    int pointsSpent;

    public List<GUI_Skill> columnSkills = new List<GUI_Skill>();
    public List<GUI_Skill> topRowSkills = new List<GUI_Skill>();
    public List<GUI_Skill> bottomRowSkills = new List<GUI_Skill>();

    protected virtual void Awake()
    {
        skillTreeManager = FindObjectOfType<GUI_SkillTreeManager>();
        advancedSpecilization = AdvancedSpecialization.None;
    }

    public void SpecializeAbillity(int column, Button button)
    {
        if(column < 0 || column >= columnSkills.Count)
        {
            return;
        }
        GUI_Skill skill = columnSkills[column];
        if(skill != null)
        {
            if(skill.Specialize(button, skillTreeManager.GetSettlerToSpecialize()))
            {
                SpendPoint();
            }
        }
    }

    public void SpecializeTopRow(int index, Button button)
    {
        if (index < 0 || index >= topRowSkills.Count)
        {
            return;
        }
        // The first top-row call fixes the choice even if the skill then refuses the upgrade.
        // Later bottom-row calls fall through with no effect.
        if (advancedSpecilization == AdvancedSpecialization.None)
        {
            advancedSpecilization = AdvancedSpecialization.TopRow;
        }
        if (advancedSpecilization == AdvancedSpecialization.TopRow)
        {
            GUI_Skill skill = topRowSkills[index];
            if (skill != null)
            {
                if (skill.Specialize(button, skillTreeManager.GetSettlerToSpecialize()))
                {
                    SpendPoint();
                    // This counts ranks, not skills. For example, one upgrade of a three-rank
                    // skill at index 0 moves the enabled button to index 1.
                    advancedIndex++;
                }
            }
        }
    }

    public void SpecializeBottomRow(int index, Button button)
    {
        if (index < 0 || index >= bottomRowSkills.Count)
        {
            return;
        }
        if (advancedSpecilization == AdvancedSpecialization.None)
        {
            advancedSpecilization = AdvancedSpecialization.BottomRow;
        }
        if (advancedSpecilization == AdvancedSpecialization.BottomRow)
        {
            GUI_Skill skill = bottomRowSkills[index];
            if (skill != null)
            {
                if (skill.Specialize(button, skillTreeManager.GetSettlerToSpecialize()))
                {
                    SpendPoint();
                    advancedIndex++;
                }
            }
        }
    }

    public bool CanSpeciallizeAdvanced()
    {
        // The limit is applied only through button interactability in the manager; the Specialize
        // methods here do not test it.
        return pointsSpent >= 5;
    }

    public void RefreshSprites(Button button)
    {
        foreach(GUI_Skill skill in columnSkills)
        {
            skill.RefreshSprite(button);
        }
        foreach (GUI_Skill skill in topRowSkills)
        {
            skill.RefreshSprite(button);
        }
        foreach (GUI_Skill skill in bottomRowSkills)
        {
            skill.RefreshSprite(button);
        }
    }

    void SpendPoint()
    {
        pointsSpent++;
    }
}
