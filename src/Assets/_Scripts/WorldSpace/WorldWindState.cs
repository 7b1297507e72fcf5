/*
 * Pushes the wind and shake settings to global shader properties at startup and again every frame.
 * Runtime Inspector edits therefore reach every shader that reads those property names.
 */
using UnityEngine;

public class WorldWindState : MonoBehaviour {

    public float _ShakeDisplacement = 1;
    public float _ShakeTime = 1;
    public float _ShakeWindspeed = 1;
    public float _ShakeBending = 1;
    public float WindDirectionX = 1;
    public float WindDirectionZ = 1;

	// Use this for initialization
	void Start () {
        Shader.SetGlobalFloat("_ShakeDisplacement", _ShakeDisplacement);
        Shader.SetGlobalFloat("_ShakeTime", _ShakeTime);
        Shader.SetGlobalFloat("_ShakeWindspeed", _ShakeWindspeed);
        Shader.SetGlobalFloat("_ShakeBending", _ShakeBending);
        Shader.SetGlobalFloat("WindDirectionX", WindDirectionX);
        Shader.SetGlobalFloat("WindDirectionZ", WindDirectionZ);
	}
	
	// Update is called once per frame
	void Update () {
        // Repeating these every frame keeps the globals current even when the fields change or
        // another script overwrites the same properties.
        Shader.SetGlobalFloat("_ShakeDisplacement", _ShakeDisplacement);
        Shader.SetGlobalFloat("_ShakeTime", _ShakeTime);
        Shader.SetGlobalFloat("_ShakeWindspeed", _ShakeWindspeed);
        Shader.SetGlobalFloat("_ShakeBending", _ShakeBending);
        Shader.SetGlobalFloat("WindDirectionX", WindDirectionX);
        Shader.SetGlobalFloat("WindDirectionZ", WindDirectionZ);
	}
}
