/*
 * Toggles a pause menu with Escape and eases Time.timeScale toward 0 while paused and back to 1
 * otherwise. EnablePauseMenu and DisablePauseMenu always change the pause flag and the active
 * panel together. ExitToMenu sends a reset to objects tagged GameParent, restores normal time and
 * loads the main menu scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class PauseScreenManager : MonoBehaviour
{
    private bool paused = false;

    private void Start()
    {
        DisablePauseMenu();

    }
    private void Update()
    {
        // Outside the default game state, neither Escape nor the easing runs, so timeScale stays
        // where it was.
        if (GameManager.GetGameState() != GameState.Default)
        {
            return;
        }

        if (Input.GetKeyDown(KeyCode.Escape))
        {
            TogglePauseMenu();
        }

        float targetTimeScale = paused ? 0 : 1;

        if (Time.timeScale != targetTimeScale)
        {
            // A fixed 10% step is used because Time.deltaTime would be zero once paused. The snaps
            // below end the approach, e.g. 0.96 becomes 1.
            Time.timeScale = Mathf.Lerp(Time.timeScale, targetTimeScale, 0.1f);

            if (Time.timeScale > 0.95f)
            {
                Time.timeScale = 1;
            }
            else if (Time.timeScale < 0.05)
            {
                Time.timeScale = 0;
            }
        }
    }

    public void TogglePauseMenu()
    {
        if (paused)
        {
            DisablePauseMenu();
        }
        else
        {
            EnablePauseMenu();
        }
    }
    public void EnablePauseMenu()
    {
        paused = true;
        GUIManager.instance.panelManager.SwitchPanel(PanelType.Pause);
    }
    public void DisablePauseMenu()
    {
        paused = false;
        GUIManager.instance.panelManager.SwitchPanel(PanelType.INVALID);
    }

    public void ExitToMenu()
    {
        GameObject[] parents = GameObject.FindGameObjectsWithTag("GameParent");
        foreach (GameObject parent in parents)
        {
            parent.transform.BroadcastMessage("RESETGAME");
        }

        paused = false;
        Time.timeScale = 1;
        SceneManager.LoadScene("MainMenuScene");
    }
}
