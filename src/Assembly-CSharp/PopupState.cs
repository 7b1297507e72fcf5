using UnityEngine;

public enum PopupState
{
	Hidden,
	SemihVisible,
	Visible
}
