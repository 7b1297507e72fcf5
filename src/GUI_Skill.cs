/*
 * Base class for a skill that can be bought a set number of times: Specialize applies Upgrade and
 * advances currentUpgrade until upgradeCount is reached. Subclasses set both counters in Start and
 * override Upgrade and RefreshSprite.
 */
using UnityEngine;
using UnityEngine.UI;
[System.Serializable]
public class GUI_Skill : MonoBehaviour
{
    protected int currentUpgrade;
    protected int upgradeCount;

    public bool Specialize(Button button, Settler settlerToSpecialize)
    {
        if (currentUpgrade >= upgradeCount)
        {
            return false;
        }
        // Upgrade runs before the increment, so it sees the zero-based rank being bought.
        Upgrade(button, settlerToSpecialize);
        currentUpgrade++;

        return true;
    }

    public bool IsInteractable()
    {
        return currentUpgrade < upgradeCount;
    }

    public virtual void RefreshSprite(Button button)
    {

    }

    protected virtual void Upgrade(Button button, Settler settlerToSpecialize)
    {

    }
}
