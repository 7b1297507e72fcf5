/*
 * Routes static music calls to one DemoPlayer; the first MusicManager to wake becomes the
 * instance, and any later one is ignored.
 */
using UnityEngine;

public class MusicManager : MonoBehaviour {
    public DemoPlayer eliasPlayer;

    public static MusicManager instance;

    void Awake()
    {
        if(instance == null)
        {
            instance = this;   
        }
    }

	// Use this for initialization
	void Start () 
    {
        eliasPlayer.Silence(100, 0, 0, 0);
	}

    public static void SetPresetELIAS(string preset, bool immediately)
    {
        instance.eliasPlayer.ActivateActionPreset(preset, immediately);
    }

    public static void ToSilence()
    {
        instance.eliasPlayer.Silence(100, 0, 0, 0);
    }
}
