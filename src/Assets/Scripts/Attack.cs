/*
 * Holds the inspector-editable settings of one attack, and after Unity deserializes it, turns a
 * negative reach into a large finite value so reach checks can treat it like any other reach.
 */
using System;
using UnityEngine;

[Serializable]
public class Attack : ISerializationCallbackReceiver
{
	public string name;

	public int damage;

	[Tooltip("The animation tied to the attack, dont forget to set the frame in the animation that will trigger the damageing of the target")]
	public Animation animation;

	[Range(-1, 10)]
	[Tooltip("If set to less than 0 the reach is infinite..")]
	public float reach;

	[Tooltip("The range describe at what range the attack animation will start play at.")]
	[Range(0.5f, 10.0f)]
	public float range;

	[Tooltip("How long in seconds the entity should wait between the attack animations.")]
	public float speed;

	[Tooltip("If the attack does damage to more enteties within the reach. I false only one target will take damage.")]
	public bool areaOfEffect;

	[Tooltip("How many times this attack should be preformed befor switching to the other attack.")]
	public int timesInARow;

	public ParticleSystem attackEffect;

	public void OnBeforeSerialize()
	{
	}

	public void OnAfterDeserialize()
	{
		// Range allows values down to -1, so a reach of -1 is read at runtime as 999 and is never
		// negative.
		if (reach < 0)
		{
			reach = 999;
		}
	}
}
