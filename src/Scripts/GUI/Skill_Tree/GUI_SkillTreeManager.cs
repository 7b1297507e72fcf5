/*
 * Runs the skill tree screen for one settler. ShowTAB picks one of the settler's three trees. Each
 * button handler forwards the click to that tree along with the matching button, then calls
 * RefreshGUI, which sets every button's sprite and enabled state from the tree.
 * settlerToSpecialize must be set before Start, because Start opens the Combat tab and every
 * handler reads it. The button lists are indexed in parallel with the tree's skill lists.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// The enum order matches the tab indices 0 to 2 passed to ShowTAB.
/// </summary>
enum SkillTab { Combat, Gathering, Healing }

public class GUI_SkillTreeManager : MonoBehaviour
{
    public Settler settlerToSpecialize;
    public Text pointsLeftText;

    public List<Button> columnButtons = new List<Button>();
    public List<Button> topRowButtons = new List<Button>();
    public List<Button> bottomRowButtons = new List<Button>();

    /// <summary>
    /// Selects which tree the Specialize handlers and RefreshGUI act on.
    /// </summary>
    SkillTab currentTab;

    // Use this for initialization
    void Start()
    {
        ShowTAB(0);
    }

    public void ShowTAB(int tabIndex)
    {
        // An index outside 0 to 2 still becomes currentTab but matches no case, so nothing
        // refreshes and later clicks do nothing.
        currentTab = (SkillTab)tabIndex;
        switch (currentTab)
        {
            case SkillTab.Combat: RefreshGUI(settlerToSpecialize.skillTreeCollection.combatTree); break;
            case SkillTab.Gathering: RefreshGUI(settlerToSpecialize.skillTreeCollection.gatheringTree); break;
            case SkillTab.Healing: RefreshGUI(settlerToSpecialize.skillTreeCollection.healingTree); break;
        }
    }

    public Settler GetSettlerToSpecialize()
    {
        return settlerToSpecialize;
    }

    public void SpecializeAbillity(int column)
    {
        switch (currentTab)
        {
            case SkillTab.Combat:
                // columnButtons[column] is read before the tree range-checks column, so an
                // out-of-range index throws here instead of being ignored.
                settlerToSpecialize.skillTreeCollection.combatTree.SpecializeAbillity(column, columnButtons[column]);
                // Refreshing right after the attempt updates sprites and enabled states at once,
                // so a maxed skill or a passed advanced index disables its button.
                RefreshGUI(settlerToSpecialize.skillTreeCollection.combatTree);
                break;
            case SkillTab.Gathering:
                settlerToSpecialize.skillTreeCollection.gatheringTree.SpecializeAbillity(column, columnButtons[column]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.gatheringTree);
                break;
            case SkillTab.Healing:
                settlerToSpecialize.skillTreeCollection.healingTree.SpecializeAbillity(column, columnButtons[column]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.healingTree);
                break;
        }
    }
    public void SpecializeTopRow(int index)
    {
        switch (currentTab)
        {
            case SkillTab.Combat:
                settlerToSpecialize.skillTreeCollection.combatTree.SpecializeTopRow(index, topRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.combatTree);
                break;
            case SkillTab.Gathering:
                settlerToSpecialize.skillTreeCollection.gatheringTree.SpecializeTopRow(index, topRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.gatheringTree);
                break;
            case SkillTab.Healing:
                settlerToSpecialize.skillTreeCollection.healingTree.SpecializeTopRow(index, topRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.healingTree);
                break;
        }

    }
    public void SpecializeBottomRow(int index)
    {
        switch (currentTab)
        {
            case SkillTab.Combat:
                settlerToSpecialize.skillTreeCollection.combatTree.SpecializeBottomRow(index, bottomRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.combatTree);
                break;
            case SkillTab.Gathering:
                settlerToSpecialize.skillTreeCollection.gatheringTree.SpecializeBottomRow(index, bottomRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.gatheringTree);
                break;
            case SkillTab.Healing:
                settlerToSpecialize.skillTreeCollection.healingTree.SpecializeBottomRow(index, bottomRowButtons[index]);
                RefreshGUI(settlerToSpecialize.skillTreeCollection.healingTree);
                break;
        }
    }

    void RefreshGUI(GUI_SkillTree tree)
    {
        if (tree == null)
        {
            return;
        }
        // Each button list needs at least as many entries as the tree has skills. Null buttons or
        // skills are skipped and keep their old state.
        for (int i = 0; i < tree.columnSkills.Count; i++)
        {
            var button = columnButtons[i];
            var skill = tree.columnSkills[i];

            if (button != null)
            {
                if (skill != null)
                {
                    // A column button stays clickable while its skill has ranks left.
                    columnButtons[i].interactable = tree.columnSkills[i].IsInteractable();
                    skill.RefreshSprite(button);
                }
            }

        }
        for (int i = 0; i < tree.topRowSkills.Count; i++)
        {
            var button = topRowButtons[i];
            var skill = tree.topRowSkills[i];

            if (button != null)
            {
                if (skill != null)
                {
                    // An advanced button needs ranks left and five points spent. If the other row
                    // was chosen, it is disabled; otherwise only the button at advancedIndex stays
                    // enabled. Example: after five column ranks, top[0] and bottom[0] are open.
                    // Accepting top[0] sets TopRow and advancedIndex to 1, so every bottom button
                    // closes and only top[1] opens.
                    bool isInteractable = skill.IsInteractable() && tree.CanSpeciallizeAdvanced();
                    if(tree.advancedSpecilization != AdvancedSpecialization.None && tree.advancedSpecilization == AdvancedSpecialization.BottomRow)
                    {
                        isInteractable = false;
                    }
                    else if(tree.advancedIndex != i)
                    {
                        isInteractable = false;
                    }

                    topRowButtons[i].interactable = isInteractable;
                    // The sprite is refreshed even when the button is disabled, so it always shows
                    // the next rank to buy.
                    skill.RefreshSprite(button);
                }
            }

        }
        for (int i = 0; i < tree.bottomRowSkills.Count; i++)
        {
            var button = bottomRowButtons[i];
            var skill = tree.bottomRowSkills[i];

            if (button != null)
            {
                if (skill != null)
                {
                    // Same rule as the top row, with the rows swapped.
                    bool isInteractable = skill.IsInteractable() && tree.CanSpeciallizeAdvanced();
                    if (tree.advancedSpecilization != AdvancedSpecialization.None && tree.advancedSpecilization == AdvancedSpecialization.TopRow)
                    {
                        isInteractable = false;
                    }
                    else if (tree.advancedIndex != i)
                    {
                        isInteractable = false;
                    }

                    bottomRowButtons[i].interactable = isInteractable;
                    skill.RefreshSprite(button);
                }
            }

        }

    }
}
