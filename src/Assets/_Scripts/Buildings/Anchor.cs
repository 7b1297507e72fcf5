/*
 * A refinery variant that shows its popup when the player enters and hides it on exit. It reports
 * that it can refine and that refining succeeded without doing any other work.
 */
using UnityEngine;

public class Anchor : Refinary
{
	public BuildingPopup popup;

	ToolTip winButtonToolTip;
	public ToolTip tooltip;

	GUI_BuildingManager buildManager;

	void Start ()
	{
		buildManager = FindObjectOfType<GUI_BuildingManager>();
		if(buildManager == null)
			Debug.LogError("Has no build manager");

		// Finds the first ToolTip under the popup and logs an error if there is none.
		winButtonToolTip = popup.gameObject.transform.GetComponentInChildren<ToolTip>();
		if(winButtonToolTip == null)
			Debug.LogError("Has no popup has no tooltip on the button.");
	}

	// WHEN USER ENTERS THE SPECIFIED HSCREEN
	public override void Enter ()
	{
		base.Enter();
		popup.ShowPopup();
	}

	public override void Exit ()
	{
		base.Exit();
		popup.HidePopup();
	}
	
	public override bool CanRefine()
	{
		return true;
	}
	
	public override bool Refine()
	{

		return true;
	}
}
