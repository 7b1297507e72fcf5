/*
 * Serializable recipe: spend amountToRefine of refineType to get amountToRecieve of resultType.
 */
using UnityEngine;

[System.Serializable]
public struct RefineInfo
{
	public ResourceType refineType;
	public ResourceType resultType;
	public int amountToRefine;
	public int amountToRecieve;
}
