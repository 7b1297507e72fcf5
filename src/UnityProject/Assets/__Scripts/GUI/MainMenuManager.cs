/*
 * Loads the scene named by gameSceneName when StartGame is called.
 */
using UnityEngine.SceneManagement;
using UnityEngine;

public class MainMenuManager : MonoBehaviour
{
    public string gameSceneName = "SceneName";

    public void StartGame()
    {
        SceneManager.LoadScene(gameSceneName);
    }
}
