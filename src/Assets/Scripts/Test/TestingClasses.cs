/*
 * Each Eat override calls its base first, so SuperSheep.Eat logs "Animal eat", "Sheep eat", then
 * "SuperSheep eat".
 */
using UnityEngine;

public class Animal
{
	public virtual void Eat()
	{
		Debug.Log ("Animal eat");
	}
}

public class Sheep : Animal
{
	public override void Eat()
	{
		base.Eat ();

		Debug.Log ("Sheep eat");
	}
}

public class SuperSheep : Sheep
{
	public override void Eat()
	{
		base.Eat ();
		Debug.Log ("SuperSheep eat");
	}
}
