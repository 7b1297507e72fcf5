/*
 * Holds an Inspector-built list of animator parameter settings and applies each one, in list
 * order, to a single Animator when CallParameterStack is called. Every entry stores values for all
 * types. Only the value matching its ParameterType is sent, and triggers send none.
 */
using UnityEngine;
using System.Collections.Generic;

public enum ParameterType
{
	Float,
	Bool,
	Int,
	Trigger
}

[System.Serializable]
public class AnimatorConnection
{
	public string name;
	public ParameterType type;
	public float floatValue;
	public bool boolValue;
	public int intValue;
	
	public string ParameterName
	{
		get { return name;  }
	}
}

public class AnimatorController : MonoBehaviour {
	[Tooltip("Which animator to call")]
	public Animator animator;

	public List<AnimatorConnection> parameterCallStack = new List<AnimatorConnection>();

	public void CallParameterStack()
	{
        // With no Animator assigned the call does nothing instead of throwing.
        if (animator == null)
        {
            return;
        }
		foreach(AnimatorConnection ac in parameterCallStack)
		{
			switch(ac.type)
			{
			case ParameterType.Bool:
				animator.SetBool(ac.ParameterName, ac.boolValue);
				break;
			case ParameterType.Float:
				animator.SetFloat(ac.ParameterName, ac.floatValue);
				break;
			case ParameterType.Int:
				animator.SetInteger(ac.ParameterName, ac.intValue);
				break;
			case ParameterType.Trigger:
				animator.SetTrigger(ac.ParameterName);
				break;
			}
		}
	}
}
