/*
 * Registers with the Settler on its parent at Start. When used, it blocks further uses until
 * cooldown seconds have passed, then a delayed reset allows them again.
 */
using UnityEngine;

public class Abillity : MonoBehaviour
{
	[Tooltip("Sets which state to switch to upon abillity USE")]
	public EntityState switchToState;
	public Sprite abillityIcon;

	public float cooldown = 0;
	bool ready = false;

	Settler settler;

	void Start ()
	{
		ready = true;
		settler = transform.parent.GetComponent<Settler>();
		settler.AddAbillity(this);
	}

	public void Use()
	{
		if(!ready)
			return;
		
		ready = false;
		Invoke("ResetAbillity", cooldown);
	}

	void ResetAbillity()
	{
		ready = true;
	}

}
