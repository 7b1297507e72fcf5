/*
 * Each frame sets the fog-of-war alpha within radius of this object's position on the shared
 * VolumetricFog instance.
 */
using UnityEngine;
using VolumetricFogAndMist;

public class FogOfWarAgent : MonoBehaviour {

    public float fogNewAlpha;
    public float radius = 20;

	// Update is called once per frame
	void Update () {
        VolumetricFog fog = VolumetricFog.instance;
        fog.SetFogOfWarAlpha(gameObject.transform.position, radius, fogNewAlpha);
	}
}
