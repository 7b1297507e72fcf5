/*
 * Turns mouse and keyboard input into settler selection and orders. Each frame Update first
 * handles the attack-move key and drops destroyed settlers from selectedSettlers. Then, when the
 * pointer is off the UI and the game is in its default state, it casts a camera ray against layers
 * in a fixed priority. The first hit sets the cursor state and, on a click, calls an Order method
 * that gives the target to every selected settler or only to the first. ChangeMouseSprite shows
 * the cursor texture built in Start, and number keys store or recall ten control groups.
 */
using UnityEngine;
using System.Collections.Generic;
using System;


public class SettlerSelection : MonoBehaviour 
{
	[Header("Cursor sprites")]
	public CursorSprite[] cursorSprites;
	public Sprite denyCursorSprite;
	/// <summary>
	/// Built in Start from denyCursorSprite; ChangeMouseSprite shows it in place of any state
	/// cursor while denyCursor is set.
	/// </summary>
	[HideInInspector] public Texture2D denyTexture;
	/// <summary>
	/// Set during the ray checks when the hovered target can't take the order: a full elevator, or
	/// a collectable that no selected settler has room for.
	/// </summary>
	private bool denyCursor;

	//settlers select
	public List<Settler> selectedSettlers = new List<Settler>();

	//helper variables
	public float settlerStandingOffset = 2f;

	//control groups
	private List<ControlGroup> controlGroups = new List<ControlGroup>();

	//attack travel
	private bool attackTravel;

	//cursor
	private CursorState currentCursorState;

	//doubleclick
	private bool doubleClicked;



	void Start ()
	{
		//generate all 10 control groups
		controlGroups.Add (new ControlGroup (1));
		// Keys 1 to 9 and then 0 map to these ten groups; lookups match ControlGroup.index, so
		// list position does not matter.
		controlGroups.Add (new ControlGroup (2));
		controlGroups.Add (new ControlGroup (3));
		controlGroups.Add (new ControlGroup (4));
		controlGroups.Add (new ControlGroup (5));
		controlGroups.Add (new ControlGroup (6));
		controlGroups.Add (new ControlGroup (7));
		controlGroups.Add (new ControlGroup (8));
		controlGroups.Add (new ControlGroup (9));
		controlGroups.Add (new ControlGroup (0));

		//put each settler in its own control group
		var i = 0;
		foreach (Settler s in EntityManager.instance.GetAllEntitesOfType(EntityType.Settler)) 
		{
			// Only the first ten settlers returned get a starting group and the rest start
			// ungrouped; with three settlers, groups 1, 2 and 3 hold one each and the others are
			// empty.
			if (i >= controlGroups.Count) {
				break;
			}
			controlGroups [i].AddSettler (s);
			i++;
		}

		//generate all cursors
		foreach (CursorSprite cursor in cursorSprites) 
		{
			// Cursor.SetCursor takes a standalone Texture2D, so the sprite's region is copied out
			// of its source texture; GetPixels throws unless that texture is readable.
			cursor.mouseTexture = new Texture2D((int)cursor.mosueSprite.rect.width, (int)cursor.mosueSprite.rect.height);
			Color[] pixels = cursor.mosueSprite.texture.GetPixels((int)cursor.mosueSprite.textureRect.x, 
				(int)cursor.mosueSprite.textureRect.y, 
				(int)cursor.mosueSprite.textureRect.width, 
				(int)cursor.mosueSprite.textureRect.height);
			cursor.mouseTexture.SetPixels(pixels);
			cursor.mouseTexture.Apply();
		}

		//deny cursor
		denyTexture = new Texture2D((int)denyCursorSprite.rect.width, (int)denyCursorSprite.rect.height);
		Color[] denyPixels = denyCursorSprite.texture.GetPixels((int)denyCursorSprite.textureRect.x, 
			(int)denyCursorSprite.textureRect.y, 
			(int)denyCursorSprite.textureRect.width, 
			(int)denyCursorSprite.textureRect.height);
		denyTexture.SetPixels(denyPixels);
		denyTexture.Apply ();
	}


	void Update () 
	{
		// Runs first so a right click this frame has already cancelled attack-move before the rays
		// are checked.
		AttackTravelCheck ();
		// Destroyed settlers compare equal to null in Unity, so they are dropped before any order
		// loops over the list.
		RemoveNullSettlers ();

		// Reset every frame so the default cursor shows whenever the ray checks below are skipped
		// or hit nothing.
		currentCursorState = CursorState.Default;
		if (!GameManager.MouseOverUI && GameManager.GetGameState() == GameState.Default) {
			OrderSelectedSettlersWithCursorChange ();
		}


		ChangeMouseSprite ();

		if (selectedSettlers.Count > 0) {
			GUIManager.instance.DisplaySelectedSettlers (selectedSettlers);
		} else {
			// An empty selection is passed as null rather than as an empty list.
			GUIManager.instance.DisplaySelectedSettlers (null);
		}

		ManageControlGroups ();
	}

	public void DoubleClicked()
	{
		// For 0.1 seconds after this call ClearSettlerSelection does nothing; ResetDoubleClick
		// clears the flag. A second call within that window schedules another reset, and the first
		// reset still fires.
		doubleClicked = true;
		Invoke ("ResetDoubleClick", 0.1f);
	}

	private void ResetDoubleClick()
	{
		doubleClicked = false;
	}

	public void AddSettlerToSelection(Settler settler)
	{
		// Duplicates and dead settlers are ignored; each accepted settler is highlighted and
		// SetSettlerToDisplay(0) is called.
		if (!selectedSettlers.Contains (settler) && !settler.IsDead()) {
			
			settler.highlight.SetState (true);
			selectedSettlers.Add (settler);
			GUIManager.instance.SetSettlerToDisplay (0);
		}
	}

	public void AddSettlersToSelection(List<Entity> settlers)
	{
		// The foreach casts each Entity to Settler, so every entry must be a Settler or an
		// InvalidCastException is thrown.
		foreach (Settler s in settlers) {
			AddSettlerToSelection (s);
		}
	}

	public void ClearSettlerSelection(bool forceClear = false)
	{
		// Either flag blocks clearing, forced or not, so the selection survives any clear request
		// during a double click window or while attack-move is on.
		if (doubleClicked || attackTravel) {
			return;
		}

		// Unforced clears are also ignored while the pointer is over the UI.
		if (!forceClear && GameManager.MouseOverUI) {
			return;
		}

		if (selectedSettlers.Count > 0) {
			for (int i=0; i<selectedSettlers.Count; i++) {
				selectedSettlers [i].highlight.SetState (false);
			}
			selectedSettlers.Clear ();
		}
	}

	public void RemoveSelectedSettler(Settler settlerToRemove)
	{
		// If the settler is not in the list, Remove leaves the list unchanged, but the highlight
		// is still switched off.
		settlerToRemove.highlight.SetState (false);
		selectedSettlers.Remove (settlerToRemove);
	}

	public void RemoveNullSettlers()
	{
		for (int i = 0; i < selectedSettlers.Count; i++) 
		{
			Settler settler = selectedSettlers [i];
			if (settler == null) {
				selectedSettlers.RemoveAt (i);
				// Step back after removing so the element that shifted into slot i is checked too.
				i--;
			}
		}
	}


	public void OrderSelectedSettlersWithCursorChange()
	{
		currentCursorState = CursorState.Default;
		denyCursor = false;

		RaycastHit hit;
		Ray ray = Camera.main.ScreenPointToRay (Input.mousePosition);
		// Targets more than 50 units from the camera are not detected.
		float rayLength = 50f;

		//ray towards ground
		if (attackTravel && Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_ground)) 
		{
			// While enabled, attack-move takes priority over every other target; it fires on left
			// button release and switches itself off before ordering.
			currentCursorState = CursorState.AttackMove;
			if (Input.GetMouseButtonUp (0)) {
				attackTravel = false;
				OrderTravel (hit, true);
			}
		} 
		else 
		{
			//ray towards lever
			if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_lever)) 
			{
				// Levers react to a left press even when no settler is selected.
				Lever lever = hit.transform.GetComponent<Lever> ();

				if (Input.GetMouseButtonDown (0)) {
					lever.Use ();
				}
			}

			//ray towards settlers
			else if (selectedSettlers.Count > 0) 
			{
				//ray towards elevator
				if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_elevator)) 
				{
					Elevator elevator = hit.transform.GetComponent<Elevator> ();

					// A full elevator shows the deny cursor, but a right click still sends the
					// order.
					if (elevator.GetNumberOfFreeSlot () > 0) {
						currentCursorState = CursorState.Interaction;
					} else {
						denyCursor = true;
					}

					if (Input.GetMouseButtonDown (1)) {
						OrderToElevator (hit);
					}
					// Elevator, enemy and trap hits return here, so nothing further down is
					// checked for them.
					return;
				}

				//ray towards ememies
				else if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_enemy)) 
				{
					Enemy enemy = hit.transform.GetComponent<Enemy> ();

					// A dead enemy, or an enemy-layer hit without an Enemy component, ends the
					// checks with the default cursor.
					if (enemy == null || enemy.IsDead ()) {
						return;
					}

					currentCursorState = CursorState.Attack;
					if (Input.GetMouseButtonDown (1)) {
						OrderAttackEnemy (hit);
					}
					return;
				}

				//ray towards traps
				else if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_trap)) 
				{
					Trap t = hit.transform.GetComponent<Trap> ();
					// Traps that are already set are ignored and leave the default cursor.
					if (t == null || t.GetSetTrap ()) {
						return;
					}

					currentCursorState = CursorState.Interaction;

					if (Input.GetMouseButtonDown (1)) {
						OrderSetTrap (hit);
					}
					return;
				}

				//raycast towards settlers
				if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_settler)) 
				{
					// Only an incapacitated settler stops the chain here; a hit on any other
					// settler falls through to the resource check and those after it.
					Settler s = hit.transform.GetComponent<Settler> ();
					if (s == null) {
						return;
					}

					if (s.currentStateName == EntityState.Incapacitated) {
						currentCursorState = CursorState.Revive;
						if (Input.GetMouseButtonDown (1)) {
							OrderHealOrRevive (hit);
						}
						return;
					}
				}

				//ray towards resources
				if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_resource)) 
				{
					Resource r = hit.transform.GetComponent<Resource> ();

					if (r != null) {
						// The tag check and the order sit inside the loop over selected settlers.
						// With three selected, OrderGatherResource runs three times in the frame,
						// each time ordering all of them. A resource with none of these tags keeps
						// the default cursor.
						foreach (Settler s in selectedSettlers) {

							if (hit.transform.tag == "Wood") {
								currentCursorState = CursorState.Wood;
							} else if (hit.transform.tag == "Stone") {
								currentCursorState = CursorState.Stone;
							} else if (hit.transform.tag == "Iron") {
								currentCursorState = CursorState.Iron;
							} else if (hit.transform.tag == "Food") {
								currentCursorState = CursorState.Food;
							}

							if (Input.GetMouseButtonDown (1)) {
								OrderGatherResource (hit);
							}
						}
					}
				}

				//ray towards collectables
				else if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_collectable)) 
				{
					// The deny cursor shows unless at least one selected settler has free storage;
					// a right click still sends a travel order either way.
					denyCursor = true;
					foreach (Settler s in selectedSettlers) {
						if (!s.storage.IsFull()) {
							currentCursorState = CursorState.Interaction;
							denyCursor = false;
							break;
						}
					}

					if (Input.GetMouseButtonDown (1)) {
						OrderTravel (hit);
					}
				}

				//ray towards loadout building
				else if(Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_loadout)) 
				{
					currentCursorState = CursorState.Interaction;
					if (Input.GetMouseButtonDown (1)) {
						OrderLoadout (hit);
					}
				}

				//ray towards refinary
				else if(Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_refinary)) 
				{
					// The refinery's tag picks the cursor: Wood shows Plank, Stone shows CutStone,
					// Iron shows Ingot, Food shows Food, and any other tag shows Interaction.
					if (hit.transform.tag == "Wood") {
						currentCursorState = CursorState.Plank;
					} else if (hit.transform.tag == "Stone") {
						currentCursorState = CursorState.CutStone;
					} else if (hit.transform.tag == "Iron") {
						currentCursorState = CursorState.Ingot;
					} else if (hit.transform.tag == "Food") {
						currentCursorState = CursorState.Food;
					} else {
						currentCursorState = CursorState.Interaction;
					}

					if (Input.GetMouseButtonDown (1)) {
						OrderRefine (hit);
					}
				}

				//ray towards buildings
				else if(Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_buildings)) 
				{
					currentCursorState = CursorState.Interaction;
					if (Input.GetMouseButtonDown (1)) {
						OrderConstructBuilding (hit);
					}
				}

				//ray towards tower
				else if(Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_tower)) 
				{
					currentCursorState = CursorState.Interaction;
					if (Input.GetMouseButtonDown (1)) {
						OrderEnterTower (hit);
					}
				}

				//ray towards basestorage
				else if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_baseStorage)) 
				{
					currentCursorState = CursorState.Interaction;
					if (Input.GetMouseButtonDown (1)) {
						OrderDeposit (hit);
					}
				}

				//ray towards ground
				else if (Physics.Raycast (ray, out hit, rayLength, SelectionController.Mask_ground)) 
				{
					// Ground is checked last, so any earlier layer the ray hits takes its place.
					currentCursorState = CursorState.Default;
					if (Input.GetMouseButtonDown (1)) {
						OrderTravel (hit);
					}
				}
			}
		}
	}

	private void ChangeMouseSprite()
	{
		// Falls back to the first entry when no sprite matches the state, so cursorSprites must
		// hold at least one element.
		Texture2D cursorTexture = cursorSprites [0].mouseTexture;
		CursorMode mode = CursorMode.Auto;
		// A zero hotspot puts the click point at the texture's top-left corner.
		Vector2 hotSpot = Vector2.zero;

		foreach (CursorSprite c in cursorSprites) {
			if (c.cursorState == currentCursorState) {
				cursorTexture = c.mouseTexture;
				break;
			}
		}

		// The deny texture overrides whichever state cursor was matched.
		if (denyCursor) {
			cursorTexture = denyTexture;
		}

		Cursor.SetCursor (cursorTexture, hotSpot, mode);
	}

	private bool IsInLayerMask(GameObject obj, LayerMask layerMask) 
	{
		// Shifts the object's layer index into a bit and tests it against the mask bits; for
		// example, layer 8 gives 256.
		int bitObj = 1 << obj.layer;
		if ((layerMask.value & bitObj) > 0) {
			return true;
		}
		return false;
	}


	//CONTROL GROUPS
	private void ManageControlGroups()
	{
		bool controlDown = Input.GetKey (KeyCode.LeftControl);
		int number = -1;

		// Keys are checked in order and a later match overwrites an earlier one, so if 3 and 7 go
		// down in the same frame, 7 wins; 0 is checked last.
		number = Input.GetKeyDown (KeyCode.Alpha1) ? 1 : number;
		number = Input.GetKeyDown (KeyCode.Alpha2) ? 2 : number;
		number = Input.GetKeyDown (KeyCode.Alpha3) ? 3 : number;
		number = Input.GetKeyDown (KeyCode.Alpha4) ? 4 : number;
		number = Input.GetKeyDown (KeyCode.Alpha5) ? 5 : number;
		number = Input.GetKeyDown (KeyCode.Alpha6) ? 6 : number;
		number = Input.GetKeyDown (KeyCode.Alpha7) ? 7 : number;
		number = Input.GetKeyDown (KeyCode.Alpha8) ? 8 : number;
		number = Input.GetKeyDown (KeyCode.Alpha9) ? 9 : number;
		number = Input.GetKeyDown (KeyCode.Alpha0) ? 0 : number;

		// -1 means no number key went down this frame.
		if (number < 0) {
			return;
		}

		// Ctrl plus a number with nothing selected does nothing; a number without Ctrl recalls
		// that group.
		if (controlDown && selectedSettlers.Count > 0) 
		{
			AddControlGroup (number);
		} 
		else if (!controlDown) 
		{
			SelectControlGroup (number);
		}
	}

	private void AddControlGroup(int number)
	{
		// The selected settlers are copied here while RemoveSettler is called for them on every
		// group. Then all of them are added to the group whose index matches the key.
		List<Settler> tempSettlers = new List<Settler>();

		//remove currently selected settlers from all control groups
		//put currently selected settlers in an array
		foreach (Settler s in selectedSettlers) {
			foreach (ControlGroup g in controlGroups) {
				g.RemoveSettler (s);
			}
			tempSettlers.Add (s);
		}

		//add those settlers to the new control group
		foreach (ControlGroup cg in controlGroups) {
			if (cg.index == number) {
				foreach (Settler s in tempSettlers) {
					cg.AddSettler (s);
				}
				break;
			}
		}
	}

	private void SelectControlGroup(int number)
	{
		foreach (ControlGroup cg in controlGroups) 
		{
			if (cg.index == number) 
			{
				// An empty group leaves the current selection untouched. If ClearSettlerSelection
				// returns early (double click window, attack-move, or pointer over UI), the
				// group's settlers are added to the existing selection instead of replacing it.
				if (cg.settlers.Count > 0) 
				{
					ClearSettlerSelection ();
					foreach (Settler s in cg.settlers) 
					{
						AddSettlerToSelection (s);
					}
				}
				break;
			}
		}
	}


	//ATTACK TRAVEL
	private void AttackTravelCheck()
	{
		if (Input.GetKeyDown (KeyCode.Q)) {
			attackTravel = !attackTravel;
		}

		// Any right press cancels attack-move, including a press that issues another order this
		// frame.
		if (Input.GetMouseButtonDown (1)) {
			attackTravel = false;
		}
	}




	//ISLAND INTERACTION
	private void OrderAttackEnemy(RaycastHit hit)
	{
		Enemy e = hit.transform.GetComponent<Enemy> ();
		if (e == null || e.IsDead()) {
			return;
		}

		foreach (Settler s in selectedSettlers) {
			s.SwitchToCombat (e);
		}
	}

	private void OrderConstructBuilding(RaycastHit hit)
	{
		Building b = hit.transform.GetComponent<Building> ();
		// Construction needs the base storage closest to the clicked point; without one, no order
		// is given.
		Storage bs = StorageManager.instance.GetClosestBaseStorage (hit.point);

		if (b == null || bs == null) {
			return;
		}

		foreach (Settler s in selectedSettlers) {
			s.SwitchToConstruction (b, bs);
		}
	}

	private void OrderGatherResource(RaycastHit hit)
	{
		Resource r = hit.transform.GetComponent<Resource> ();
		if (r == null) {
			return;
		}

		foreach (Settler s in selectedSettlers) {
			s.SwitchToGather (r);
		}
	}

	private void OrderTravel(RaycastHit hit, bool attackTravel = false)
	{
		//calculate number of settlers and a good spread for them
		int count = selectedSettlers.Count;
		int square = 0;
		for (int i = 0; i < count; i++) 
		{
			// Settlers fill a grid sqRt wide, where sqRt is the rounded square root of the count,
			// starting from a corner shifted back by sqRt/2 * offset/2 on x and z. With 5 settlers
			// and offset 2, sqRt is 2 and the shift is 1, so the x,z offsets are (-1,-1), (1,-1),
			// (-1,1), (1,1) and (-1,3). With no settlers the loop, and its division by sqRt, never
			// runs.
			int sqRt = (int)Mathf.Round (Mathf.Sqrt (count));
			Vector3 destination = hit.point 
				- Vector3.right * sqRt/2 * settlerStandingOffset/2 + Vector3.right * (square % sqRt) * settlerStandingOffset
				- Vector3.forward * sqRt/2 *settlerStandingOffset/2 + Vector3.forward * (square/sqRt) * settlerStandingOffset;

			// Passes the parameter, not the field of the same name.
			selectedSettlers [i].SwitchToTravel (destination, attackTravel);
			square++;
		}

		// The effect plays at the clicked point even when the count is 0.
		SettlerMoveEffect.instance.PlayAnimation (hit.point, attackTravel);
	}

	private void OrderCollect(RaycastHit hit)
	{
		Storage s = hit.transform.GetComponent<Storage> ();
		if (s == null) {
			return;
		}

		foreach (Settler settler in selectedSettlers) {
			settler.SwitchToCollect (s);
		}
	}

	private void OrderDeposit(RaycastHit hit)
	{
		// Looks up BaseStorage but stores it as Storage, so only base storages are accepted.
		Storage s = hit.transform.GetComponent<BaseStorage> ();
		if (s == null) {
			return;
		}

		foreach (Settler settler in selectedSettlers) {
			settler.SwitchToDeposit (s);
		}
	}

	private void OrderToElevator(RaycastHit hit)
	{
		Elevator e = hit.transform.GetComponent<Elevator> ();
		if (e == null) {
			return;
		}

		foreach (Settler s in selectedSettlers) {
			s.SwitchToElevator (e);
		}
	}

	private void OrderHealOrRevive(RaycastHit hit)
	{
		Settler settler = hit.transform.GetComponent<Settler> ();
		if (settler == null) {
			return;
		}
		// Dead targets get nothing; incapacitated ones are revived, damaged ones healed, and an
		// unhurt settler gets no order.
		if (settler.currentStateName == EntityState.Dead) {
			return;
		}

		if (settler.currentStateName == EntityState.Incapacitated) 
		{
			foreach (Settler s in selectedSettlers) {
				s.SwitchToRevive (settler);
			}
		}
		else if (settler.IsDamaged())
		{
			foreach (Settler s in selectedSettlers) {
				s.SwitchToHeal (settler);
			}
		}
	}

	private void OrderRefine(RaycastHit hit)
	{
		Refinary refinary = hit.transform.GetComponent<Refinary> ();
		if (refinary == null) {
			return;
		}

		// Refinery, tower and loadout orders go to the first selected settler only, and only while
		// the target is not busy.
		if (selectedSettlers.Count <= 0 || refinary.Busy) {
			return;
		}

		selectedSettlers [0].SwitchToRefine (refinary);
	}

	private void OrderEnterTower(RaycastHit hit)
	{
		Tower tower = hit.transform.GetComponent<Tower> ();
		if (tower == null) {
			return;
		}

		if (selectedSettlers.Count <= 0 || tower.busy) {
			return;
		}

		selectedSettlers [0].SwitchToTowerState (tower);
	}

	private void OrderSetTrap(RaycastHit hit)
	{
		Trap trap = hit.transform.GetComponent<Trap> ();
		if(trap == null) {
			return;
		}

		foreach(Settler s in selectedSettlers) {
			s.SwitchToSetTrap(trap);
		}
	}

	private void OrderLoadout(RaycastHit hit)
	{
		LoadoutBuilding lb = hit.transform.GetComponent<LoadoutBuilding> ();
		if(lb == null) {
			return;
		}

		if (selectedSettlers.Count <= 0 || lb.busy) {
			return;
		}

		selectedSettlers[0].SwitchToLoadout(lb);
	}
}
