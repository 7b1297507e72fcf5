/*
 * Reloads the current scene whenever the P key is pressed.
 */
using UnityEngine;
using UnityEngine.UI;

public class Rawr : MonoBehaviour {

    void Update()
    {
        if(Input.GetKeyDown(KeyCode.P))
            Application.LoadLevel(Application.loadedLevel);

    }
}
