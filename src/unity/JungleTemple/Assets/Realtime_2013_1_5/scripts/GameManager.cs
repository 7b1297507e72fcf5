/*
 * Holds the game's current state in a static field that every caller shares, and decides when the
 * game is lost. SetGameState lets any new state replace the current one, but leaving Loadout or
 * TargetingAbillity needs a forced call. The lose check runs three seconds after its coroutine
 * starts. When no settler is left standing, it silences the music, plays the death sound and opens
 * the Lose panel.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class GameManager : MonoBehaviour
{
    public GameState currentRawr;

    private static GameState currentState;
    public static bool MouseOverUI;

    public static void SetGameState(GameState newState, bool force = false)
    {
        if (newState == currentState)
        {
            return;
        }
        if (force)
        {
            currentState = newState;
            return;
        }
        // Without force, Loadout and TargetingAbillity are sticky: any other requested state is
        // dropped.
        if (currentState == GameState.Loadout)
        {
            return;
        }
        if (currentState == GameState.TargetingAbillity)
        {
            return;
        }
        currentState = newState;
    }

    public static GameState GetGameState()
    {
        return currentState;
    }

    // Update is called once per frame
    void Update()
    {
        currentRawr = currentState;
    }

    public static IEnumerator CheckLoseCondition_Corutine()
    {
        yield return new WaitForSeconds(3f);
        CheckLoseCondition();
    }

    private static void CheckLoseCondition()
    {
        var settlers = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
        // With an empty settler list the loop never returns early, so that case also counts as a
        // loss.
        foreach (Settler s in settlers)
        {
            if (s.currentStateName != EntityState.Incapacitated)
            {
                return;
            }
        }
        // NOTE: Lose
        MusicManager.SetPresetELIAS("silence_plain", true);
        StaticAudioPlayer.PlaySound(MiscSounds.DEATHS_SCREEN, 1f, 1f);
        GUIManager.instance.panelManager.SwitchPanel(PanelType.Lose);
    }
}
