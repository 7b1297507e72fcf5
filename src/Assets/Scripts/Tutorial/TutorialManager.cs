/*
 * Drives a tutorial made of named steps. Awake finds the scene objects it needs, and Start enters
 * the revive step. After that, outside callers report progress through the public event methods,
 * while Update polls the steps that end on a condition. SwitchState runs exit work for the old
 * step and entry work for the new one, mostly switching tutorial outlines and the arrow target.
 * Each frame, SetArrowToSelected places one arrow on each settler and turns it by
 * arrowDestination. Finished disables the component.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.UI;

public class TutorialManager : MonoBehaviour 
{
	public TutorialState currentState;

	public Transform[] arrows;


	//FOOD WAIT
	private CameraSwitch cameraSwitch;

	/// <summary>
	/// Null hides every arrow; otherwise each settler's arrow is turned by this target.
	/// </summary>
	public Transform arrowDestination;

	public Transform reviveDestination;



	//DEPOSIT
	private Transform baseStorage;
	[Header("ArrowDestinations")]
	public Resource foodSupply;


	//TOWER
	private Transform tower;
	private SettlerSelection settlerSelection;
	private GUI_Building watchTowerButton;
	private DayNightManager daynightManager;


	//WAITING FOR NIGHT
	private bool checkForNight;
	/// <summary>
	/// Set by DepositEvent whenever it fires and not cleared afterwards, so a deposit made before
	/// the DepositFood step ends that step on its first update.
	/// </summary>
	private bool hasDeposited;


	//REVIVE SETTLER
	public Button HealButton;


	//ISLAND
	private Elevator elevator;
	public Button TABButton;
	public Transform lever;

	void Awake()
	{
		hasDeposited = false;
		checkForNight = false;

		settlerSelection = FindObjectOfType<SettlerSelection> ();
		daynightManager = FindObjectOfType<DayNightManager> ();
		cameraSwitch = FindObjectOfType<CameraSwitch> ();
		elevator = FindObjectOfType<Elevator> ();

		// Only logged: Awake carries on, and later code that uses a missing object fails at that
		// point.
		if (settlerSelection == null || daynightManager == null || cameraSwitch == null || elevator == null) {
			Debug.LogError ("ERROR, stuff is missing here!");
		}
	}


	void Start () 
	{
		//used so that start can call an event when revive is done
		//and thus change the state


		SwitchState (TutorialState.ReviveSettlers);
		// The SwitchState call above runs before these two fields are assigned, so the
		// ReviveSettlers entry and the exit of the starting state must not rely on them. If
		// currentState already equals ReviveSettlers, SwitchState returns and no revive setup
		// runs.
		watchTowerButton = GUIManager.instance.watchTowerButton;
		baseStorage = StorageManager.instance.GetClosestBaseStorage(Vector3.zero).transform;
	}


	void Update () 
	{
		//update arrows
		SetArrowToSelected ();

		switch (currentState) 
		{
		case TutorialState.GetFood:
			UpdateGetFoodState ();
			break;
		case TutorialState.DepositFood:
			UpdateDepositFoodState ();
			break;
		case TutorialState.ReviveSettlers:
			// PingPong sweeps 0 to 0.7 and back, so t goes 0 to 1 to 0 every 1.4 seconds; at 0.35
			// seconds the button is halfway between green and black.
			float t = Mathf.PingPong (Time.time, 0.7f) / 0.7f;
			HealButton.image.color = Color.Lerp (Color.green, Color.black, t);
			break;
		case TutorialState.PlaceTower:
			break;
		case TutorialState.ConstructTower:
			break;
		case TutorialState.WaitForNight:
			UpdateWaitForNightState ();
			break;
		case TutorialState.GoToLever:
			break;
		case TutorialState.GoToJungle:
			UpdateGoToJungle ();
			HealButton.image.color = Color.white;
			break;
		case TutorialState.Finished:
			break;
		}
	}


	//EVENTS
	public void LeverUsedEvent()
	{
		// Works from any step except Finished, so using the lever skips every step before
		// GoToJungle.
		SwitchState (TutorialState.GoToJungle);
	}

	public void DepositEvent()
	{
		hasDeposited = true;
	}

	public void ReviveCompleteEvent()
	{
		SwitchState (TutorialState.GetFood);
	}

	public void TowerCompleteEvent(Transform tower)
	{
		//skip this step
		if (this.currentState == TutorialState.Finished || this.currentState == TutorialState.GoToJungle) {
			// Ignored once the tutorial has reached the jungle or finished, so a tower built late
			// changes nothing.
			return;
		}

		this.tower = tower;

		arrowDestination = null;
		// The time of day changes again here, since the ConstructTower entry also calls this. The
		// night check is armed 10 seconds later; until then, dead enemies do not end the step.
		daynightManager.ChangeTimeOfDay ();
		Invoke ("CheckForNightComplete", 10f);
		SwitchState (TutorialState.WaitForNight);
	}

	public void TowerPlacedEvent(Transform tower)
	{
		//skip this step
		if (this.currentState == TutorialState.Finished || this.currentState == TutorialState.GoToJungle) {
			return;
		}

		this.tower = tower;
		SwitchState (TutorialState.ConstructTower);
	}


	//STATE UPDATES
	private void UpdateWaitForNightState()
	{
		if (checkForNight && EntityManager.instance.IsEnemiesOnIslandDead()) {
			SwitchState (TutorialState.GoToLever);
		}
	}

	private void UpdateGetFoodState()
	{
		//skips this if there is no food
		if (foodSupply == null) {
			SwitchState (TutorialState.DepositFood);
			return;
		}

		// The step ends once the food supply's storage is empty, or at once if no supply is
		// assigned.
		if (foodSupply.storage.items.Count <= 0) {
			SwitchState (TutorialState.DepositFood);
			return;
		}
	}

	private void UpdateGoToJungle()
	{
		// The TAB button pulses only while a settler is in an elevator that is not on the island.
		if (elevator.IsAnySettlerInElevator() && elevator.GetStatus() != ElevatorStatus.ON_ISLAND) {
			float t = Mathf.PingPong (Time.time, 0.7f) / 0.7f;
			TABButton.image.color = Color.Lerp (Color.white, Color.black, t);
		}

		//when on island
		if (cameraSwitch.GetCameraLocation () != CameraLocation.CAMP) {
			// Leaving the camp camera view finishes the tutorial.
			SwitchState (TutorialState.Finished);
		}
	}

	private void UpdateDepositFoodState()
	{
		if (hasDeposited) {
			SwitchState (TutorialState.PlaceTower);
		}
	}


	private void SwitchState(TutorialState newState)
	{
		// The same step is a no-op, Finished is final, and GoToJungle can only move on to
		// Finished, so late events cannot pull the tutorial backwards.
		if (currentState == newState) {
			return;
		}
		if (currentState == TutorialState.Finished) {
			return;
		}
		if (currentState == TutorialState.GoToJungle && newState != TutorialState.Finished) {
			return;
		}
		
		//OnExit
		switch (currentState) {
		case TutorialState.GetFood:		
			break;
		case TutorialState.DepositFood:
			SelectionOutline outline = baseStorage.GetComponent<SelectionOutline> ();
			if (outline != null) {
				outline.SetUsedByTutorial (false);
			}
			break;
		case TutorialState.PlaceTower:
			break;
		case TutorialState.ConstructTower:
			outline = tower.GetComponent<SelectionOutline> ();
			if (outline != null) {
				outline.SetUsedByTutorial (false);
			}
			break;

		case TutorialState.ReviveSettlers:
			//loop through list to find unconscious settler
			List<Entity> tutorialSettlers = EntityManager.instance.GetAllEntitesOfType (EntityType.Settler);
			foreach (Settler s in tutorialSettlers) {
				outline = s.GetComponent<SelectionOutline> ();
				if (outline != null) {
					outline.SetUsedByTutorial (false);
					// The outline components are destroyed, not just switched off, so settlers
					// have no SelectionOutline after this step.
					Destroy (outline);
				}
			}
			HealButton.image.color = Color.white;
			break;
		case TutorialState.GoToLever:
			outline = lever.GetComponent<SelectionOutline> ();
			if (outline != null) {
				outline.SetUsedByTutorial (false);
			}
			break;
		case TutorialState.GoToJungle:
			TABButton.image.color = Color.white;
			break;
		}


		//OnEnter
		switch (newState) 
		{
		case TutorialState.GetFood:
			// With no food supply the entry does nothing, and UpdateGetFoodState moves on in the
			// next frame.
			if (foodSupply == null) {
				break;
			}
			arrowDestination = foodSupply.transform;
			SelectionOutline sOutline = foodSupply.GetComponent<SelectionOutline> ();
			if (sOutline != null) {
				sOutline.SetUsedByTutorial (true);
			}
			break;

		case TutorialState.DepositFood:
			arrowDestination = baseStorage;
			sOutline = baseStorage.GetComponent<SelectionOutline> ();
			if (sOutline != null) {
				sOutline.SetUsedByTutorial (true);
			}
			break;

		case TutorialState.PlaceTower:
			arrowDestination = null;
			watchTowerButton.Unlock ();
			break;

		case TutorialState.ConstructTower:
			arrowDestination = tower;
			daynightManager.ChangeTimeOfDay ();
			sOutline = tower.GetComponent<SelectionOutline> ();
			if (sOutline != null) {
				sOutline.SetUsedByTutorial (true);
			}
			break;

		case TutorialState.ReviveSettlers:
			arrowDestination = reviveDestination;

			List<Entity> localSettlers = EntityManager.instance.GetAllEntitesOfType (EntityType.Settler);
			foreach (Settler s in localSettlers) {
				if(s.IsIncapacitated()) {
					sOutline = s.GetComponent<SelectionOutline> ();
					if (sOutline != null) {
						sOutline.SetUsedByTutorial (true);
					}
				}
			}

			HealButton.image.color = Color.white;
			break;

		case TutorialState.GoToLever:
			arrowDestination = lever;
			sOutline = lever.GetComponent<SelectionOutline> ();
			if (sOutline != null) {
				sOutline.SetUsedByTutorial (true);
			}
			break;

		case TutorialState.GoToJungle:
			arrowDestination = null;
			// Unlocked here as well, because reaching the jungle through the lever can skip
			// PlaceTower.
			watchTowerButton.Unlock ();
			daynightManager.InitiateMorning (0f);
			foreach (Transform t in arrows) {
				t.gameObject.SetActive (false);
			}
			break;

		case TutorialState.Finished:
			arrowDestination = null;
			HealButton.image.color = Color.white;
			TABButton.image.color = Color.white;
			// Disabling the component stops Update, so arrows and button pulses are no longer
			// driven.
			this.enabled = false;
			break;
		}

		// Assigned last so the exit switch above still sees the old step.
		currentState = newState;
	}

	//ARROWS



	private void SetArrowToSelected()
	{
		if (arrowDestination == null) {
			foreach (Transform t in arrows) {
				t.gameObject.SetActive (false);
			}
			return;
		}

		List<Entity> localSettlers = EntityManager.instance.GetAllEntitesOfType (EntityType.Settler);
		for (int i = 0; i < localSettlers.Count; i++) 
		{
			Settler s = (Settler)localSettlers [i];

			// Arrows are matched to settlers by list position, so arrows needs at least as many
			// entries as there are settlers, and every entity returned must be a Settler.
			Transform t = arrows [i];

			//dont show arrows if incapacitated
			if (s.IsIncapacitated() || s.IsInTower()) {
				t.gameObject.SetActive (false);
			} else {
				t.gameObject.SetActive (true);
			}

			// The direction is taken from the arrow's previous position before it moves, with y
			// replaced by the settler's height; the arrow's forward axis is then aligned to it.
			Vector3 newDir = t.transform.position - arrowDestination.position;
			t.position = localSettlers[i].transform.position;
			newDir.y = localSettlers[i].transform.position.y;

			t.rotation = Quaternion.LookRotation(newDir, Vector3.up);
		}
	}

	private void CheckForNightComplete()
	{
		checkForNight = true;
	}
}
