using UnityEngine;

public enum ParameterType
{
	Float,
	Bool,
	Int,
	Trigger
}
