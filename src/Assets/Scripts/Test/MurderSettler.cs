/*
 * Deals maximum damage to the attached Settler on start, marks it murdered, then removes only this
 * component after five seconds.
 */
using UnityEngine;

public class MurderSettler : MonoBehaviour 
{
	// Use this for initialization
	void Start () 
	{
		Settler me = GetComponent<Settler> ();
		me.Damage (int.MaxValue, false);
		me.murdered = true;

		Destroy (this, 5);
	}
}
