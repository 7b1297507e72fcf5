/*
 * Turns left-mouse input into settler selection: a quick click raycasts for one settler (a double
 * click selects every settler), while holding the button for at least 0.4 seconds draws a drag box
 * and selects the settlers whose screen positions fall inside it. OnGUI drives it each GUI pass,
 * but only in the default game state. CheckMouseHeld grows the box while the button is down, and
 * CheckMouseUp finishes the choice on release. They share rect, drawSelection and mouseHeldTimer,
 * so the release path can tell a click from a drag. A release that selects no settler hides any
 * open building popup.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class SelectionController : MonoBehaviour {

	#region Hud members

	public SettlerSelection settlerSelection;
	public Texture2D texture;
	public Rect rect;

	#endregion

	public CameraSwitch cameraSwitch;

	private Vector3 startSelection;
	private bool drawSelection;

	/// <summary>
	/// Filled once in Start and reused for every box selection afterwards.
	/// </summary>
	private List<Entity> allSettlersInGame = new List<Entity>();

	private BuildingPopup buildingPopup;

	/// <summary>
	/// Seconds the left button has been held, used to tell a click from a drag against the 0.4
	/// second threshold.
	/// </summary>
	public float mouseHeldTimer;

	#region layermasks

	public static LayerMask Mask_settler;
	public static LayerMask Mask_enemy;
	public static LayerMask Mask_buildings;
	public static LayerMask Mask_resource;
	public static LayerMask Mask_ground;
	public static LayerMask Mask_collectable;
	public static LayerMask Mask_baseStorage;
	public static LayerMask Mask_elevator;
	public static LayerMask Mask_refinary;
	public static LayerMask Mask_trap;
	public static LayerMask Mask_tower;
	public static LayerMask Mask_lever;
	public static LayerMask Mask_loadout;
	public static LayerMask Mask_BuildingPopup;

	#endregion

	private bool firstClick;
	private float firstClickTime;
	public bool doubleClick;

	/// <summary>
	/// Turns each named layer index into a one-bit mask (layer 8 becomes 256) so raycasts can be
	/// limited to that layer alone.
	/// </summary>
	void Awake()
	{
		Mask_settler = 1 << LayerMask.NameToLayer("Settlers");
		Mask_enemy = 1 << LayerMask.NameToLayer("Enemy");
		Mask_buildings = 1 << LayerMask.NameToLayer("Buildings");
		Mask_resource = 1 << LayerMask.NameToLayer("Resources");
		Mask_ground = 1 << LayerMask.NameToLayer("Ground");
		Mask_collectable = 1 << LayerMask.NameToLayer("Collectable");
		Mask_baseStorage = 1 << LayerMask.NameToLayer("BaseStorage");
		Mask_elevator = 1 << LayerMask.NameToLayer("Elevator");
		Mask_refinary = 1 << LayerMask.NameToLayer("Refinary");
		Mask_trap = 1 << LayerMask.NameToLayer("Trap");
		Mask_tower = 1 << LayerMask.NameToLayer("Tower");
		Mask_lever = 1 << LayerMask.NameToLayer("Lever");
		Mask_loadout = 1 << LayerMask.NameToLayer("Loadout");
		Mask_BuildingPopup = 1 << LayerMask.NameToLayer("BuildingPopup");
	}

	void Start () {
		allSettlersInGame = EntityManager.instance.GetAllEntitesOfType(EntityType.Settler);
	}
	
	/// <summary>
	/// Resets the timer only when the button is neither held nor released this frame, so on the
	/// release frame CheckMouseUp still sees how long it was held.
	/// </summary>
	void Update () 
	{
		if (Input.GetMouseButton (0) == false && Input.GetMouseButtonUp (0) == false) {
			mouseHeldTimer = 0f;
		}
	}

	void OnGUI()
	{
		if(GameManager.GetGameState() != GameState.Default)
		{
			return;
		}

		// Mouse-up handling is skipped over UI, but the held check below still runs so the drag
		// box keeps updating.
		if (!GameManager.MouseOverUI) 
		{
			CheckMouseUp();
		}

		CheckMouseHeld();

		if (!drawSelection) 
		{
			return;
		}

		GUI.DrawTexture(rect,texture);
	}


	/// <summary>
	/// Starts a drag on press, and once the hold passes 0.4 seconds rebuilds the box every pass and
	/// reselects settlers inside it.
	/// </summary>
	private void CheckMouseHeld()
	{
		if (Input.GetMouseButtonDown(0) && !GameManager.MouseOverUI)
		{
			startSelection = Input.mousePosition;
			if(!Input.GetKey(KeyCode.LeftShift))
			{
				//clear selection
				settlerSelection.ClearSettlerSelection(false);
			}
			
		}else if(Input.GetMouseButton(0))
		{
			mouseHeldTimer+=Time.deltaTime;
			if(mouseHeldTimer >= 0.4f)
			{
				// Builds a GUI rect from screen coordinates. Example with Screen.height 600: start
				// (100,200), cursor (60,250) gives width -40, so the position moves to (60,200)
				// and the width becomes 40. With height 50 the centre is (80,225), which flips to
				// (80,375), and the top-left becomes (60,350). That is y-down GUI space, which
				// DrawTexture and rect.Contains expect.
				Vector3 cur = Input.mousePosition;
				
				float width = cur.x - startSelection.x;
				float height = cur.y - startSelection.y;
				
				rect.position = startSelection;
				
				if(width < 0)
				{
					rect.position += new Vector2(width,0);
					width = Mathf.Abs(width);
				}
				
				if(height < 0)
				{
					rect.position += new Vector2(0,height);
					height = Mathf.Abs(height);
				}
				
				rect.size = new Vector2(width,height);
				rect.position += new Vector2(width/2,height/2);
				
				Vector3 rectPos = rect.position;
				rectPos.y = Screen.height - rectPos.y;
				rect.position = rectPos - new Vector3(rect.size.x/2, rect.size.y/2);
				
				drawSelection = true;
				
				// Clears again each pass so settlers that leave the shrinking box drop out, unless
				// Shift is adding to the selection.
				if(!Input.GetKey(KeyCode.LeftShift) && !GameManager.MouseOverUI)
				{
					//clear selection
					settlerSelection.ClearSettlerSelection(false);
				}
				
				//find selected settlers
				FindSettlersInSelectionBox ();
			}
		} else
		{
			mouseHeldTimer = 0f;
			drawSelection = false;
		}
	}

	private void CheckMouseUp()
	{
		if (Input.GetMouseButtonUp (0)) {
			// A release between 0 and 0.4 seconds counts as a click, so the box from an earlier
			// drag is zeroed and FindSettlersInSelectionBox takes its single-click branch.
			if(mouseHeldTimer != 0f && mouseHeldTimer < 0.4f)
			{
				rect.width = 0;
				rect.height = 0;
			}

			drawSelection = false;

			if (!GameManager.MouseOverUI) 
			{
				if(!FindSettlersInSelectionBox())
				{
					if(SelectBuilding())
					{
						buildingPopup.ShowPopup();
					} else 
					{
						if(buildingPopup != null)
						{
							buildingPopup.HidePopup();
							buildingPopup = null;
						}
					}
				}else
				{
					if(buildingPopup != null)
					{
						buildingPopup.HidePopup();
						buildingPopup = null;
					}
				}
			}
		}else if(Input.GetMouseButtonUp(1))
		{
			if(buildingPopup != null)
			{
				buildingPopup.HidePopup();
				buildingPopup = null;
			}
		}
	}

	/// <summary>
	/// Returns true if at least one settler was added. A small, undrawn rect means a click raycast,
	/// and anything else means a box test.
	/// </summary>
	private bool FindSettlersInSelectionBox()
	{
		bool found = false;


		if(!drawSelection && rect.width < 5 && rect.height < 5)
		{
			if(GameManager.MouseOverUI)
			{
				return false;
			}
			//settler single click
			Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
			if(!Input.GetKey(KeyCode.LeftShift))
			{
				//clear selection
				settlerSelection.ClearSettlerSelection(false);
			}
			RaycastHit hit;
			if(Physics.Raycast(r, out hit, Mathf.Infinity, Mask_settler))
			{
				Settler s = hit.transform.GetComponent<Settler>();
				// Only settlers at the same location as the camera and not incapacitated can be
				// clicked.
				if(s != null && s.locationStatus == cameraSwitch.locationStatus && !s.IsIncapacitated())
				{
					bool doubleClicked = false;
					if(!firstClick)
					{
						firstClick = true;
						firstClickTime = Time.time;
					}else
					{
						// A second click more than 0.05 s after the first ends the pending pair.
						// Clicks at 1.0 and 1.2 (0.2 s) select every settler, while clicks at 1.0
						// and 1.5 (0.5 s) just add the one settler. A second click within 0.05 s
						// leaves the pair open.
						float timeSinceFirstClick = Time.time - firstClickTime;
						if(timeSinceFirstClick > 0.05f)
						{
							firstClick = false;
							if(timeSinceFirstClick < 0.3f)
							{
								//double click selects every settler
								doubleClicked = true;
								settlerSelection.ClearSettlerSelection(false);
								settlerSelection.DoubleClicked();
								settlerSelection.AddSettlersToSelection(EntityManager.instance.GetAllEntitesOfType(EntityType.Settler));
							}
						}
					}
					//single click
					if(!doubleClicked)
					{
						settlerSelection.AddSettlerToSelection(s);
					}
					found = true;
					return found;
				}
			}
		}else
		{
			if(allSettlersInGame.Count > 0)
			{
				foreach (Settler s in allSettlersInGame) 
				{
					// Settlers in the elevator are box-selectable whatever the camera location.
					if(s.locationStatus != cameraSwitch.locationStatus && s.locationStatus != LocationStatus.IN_ELEVATOR)
					{
						continue;
					}
					if(s.IsIncapacitated())
					{
						continue;
					}
					//box selection
					Vector3 screenPos = Camera.main.WorldToScreenPoint(s.transform.position);
					// Flips world-to-screen y (origin bottom) into GUI space (origin top) to match
					// rect.
					screenPos.y = Screen.height - screenPos.y;
					if(rect.Contains(screenPos))
					{
						settlerSelection.AddSettlerToSelection(s);
						found = true;
					}
				}
			}
		}

		return found;
	}

	private bool SelectElevator()
	{
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		RaycastHit hit;
		if (Physics.Raycast (ray, out hit, Mathf.Infinity, Mask_elevator)) {
			Elevator elevator = hit.transform.GetComponent<Elevator>();
			if (elevator != null) {
				return true;
			}
		}
		return false;
	}

	private bool SelectBuilding()
	{
		return false;
	}




}
