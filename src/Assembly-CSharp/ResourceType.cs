/*
 * Serializable raw resources (wood, stone, ore, food) and their refined forms.
 */
using System;

[Serializable]
public enum ResourceType
{
	Wood,
	Stone,
	Ore,
	Food,
	Plank,
	Slab,
	Ingot
}
