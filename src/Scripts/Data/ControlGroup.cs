/*
 * Holds a numbered set of settlers, writing the group number onto each settler's label when it is
 * added.
 */
using UnityEngine;
using System.Collections.Generic;

public class ControlGroup {

	public int index;

	public List<Settler> settlers = new List<Settler>();

	public ControlGroup(int index)
	{
		this.index = index;
	}

	public void AddSettler(Settler settler)
	{
		settler.controlGroupNumber.text = index.ToString();
		settlers.Add (settler);
	}

	public void RemoveSettler(Settler settler)
	{
		// Skips non-members so their labels stay unchanged.
		if (settlers.Contains (settler)) {
			settler.controlGroupNumber.text = ".";
			settlers.Remove (settler);
		}
	}

}
