/*
 * Selection and command tests each start scene 1 through Session.Play and feed mouse, key, hover
 * and button commands. They check either the "selected:", "cursor:" and "layer:" lines printed by
 * the state command, or live components found with Session.Find. Small helpers look up a settler,
 * its popup or its selection circle by name. RideDown moves Ada and Cy into the jungle for the
 * combat and cursor tests. Results depend on the order of commands and on the waits, because
 * walks, popup animations and double clicks all run on game time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Selecting settlers, giving orders, the camera: played in the game scene as a player would.
// Island: Ada (332, 332), Bo downed (336, 330), Cy (330, 336), a tree at (355, 325), stone at (320, 320),
// base storage at (340, 348), the elevator's jungle stop at (372, 340), jungle beetles near (410, 318).
public class SelectionTests
{
	static string Last(string output, string prefix)
	{
		// This takes the last printed line with the prefix, so a later "state" in one call wins
		// over earlier ones. Trailing carriage returns are stripped so either line ending compares
		// equal. Last throws when no line matches, which fails the test.
		return output.Split('\n').Select(l => l.TrimEnd('\r')).Last(l => l.StartsWith(prefix));
	}

	/// <summary>
	/// Session.Find searches only active objects and throws if no settler has the name.
	/// </summary>
	static Settler S(string name) { return Session.Find<Settler>(x => x.name == name); }

	/// <summary>
	/// Popups with no settler are skipped before their name is compared.
	/// </summary>
	static GUI_CharacterPopup PopupOf(string name) { return Session.Find<GUI_CharacterPopup>(p => p.GetSettler() != null && p.GetSettler().name == name); }

	/// <summary>
	/// The tests take the highlight child of the selection circle being active as the sign that a
	/// settler is shown as selected.
	/// </summary>
	static bool Circle(string name) { return S(name).GetComponent<SelectionCircle>().highlightCircle.activeSelf; }

	// The lever brings the elevator up from the jungle; Ada and Cy, boxed at once, walk onto it, fill its two slots
	// and the lever takes them down.
	static void RideDown()
	{
		Session.Play(1, "wait 7", "mouse 369 345", "left", "mouse 326 326", "drag 340 340", "mouse 364 338", "right", "wait 8",
			"mouse 372 340", "right", "wait 4", "mouse 369 345", "left", "wait 7");
		// The elevator must have finished its trip down before the beetles are placed.
		Assert.Equal(ElevatorStatus.IN_JUNGLE, Object.FindObjectOfType<Elevator>().GetStatus());
		// the elevator's trip up with no one below cleared the jungle: beetles of the raids' kind stand where its own stood
		Enemy beetle = Resources.FindObjectsOfTypeAll<Enemy>().First(e => e.name == "Beetle" && !e.gameObject.activeInHierarchy);
		foreach (Vector3 at in new[] { new Vector3(410f, 0f, 318f), new Vector3(412f, 0f, 320f) })
			Object.Instantiate(beetle, at, Quaternion.identity).locationStatus = LocationStatus.IN_JUNGLE;
		Assert.Equal(LocationStatus.IN_ELEVATOR, S("Ada").locationStatus);
		Assert.Equal(LocationStatus.IN_ELEVATOR, S("Cy").locationStatus);
	}

	[Fact]
	public void ClickShiftClickDoubleClickAndBoxSelectSettlers()
	{
		// The half-second waits throughout keep one click from pairing with the previous one as a
		// double click.
		Assert.Equal("selected: Ada", Last(Session.Play(1, "wait 1", "mouse 332 332", "left", "wait 0.5", "state"), "selected:"));
		Assert.True(Circle("Ada"));
		Assert.False(Circle("Cy"));
		Assert.Equal(PopupState.Visible, PopupOf("Ada").state);
		Assert.Equal(PopupState.Hidden, PopupOf("Cy").state);
		// The bottom-left inventory bar takes the capacity of the one selected settler.
		Assert.Equal(S("Ada").storage.maxCapacity, GUIManager.instance.bottomLeftInventory.capacityBar.maxCapacity);

		// Holding Shift adds Cy to the selection instead of replacing it.
		Assert.Equal("selected: Ada, Cy", Last(Session.Then("hold LeftShift", "mouse 330 336", "left", "release LeftShift", "state"), "selected:"));
		// A left click on empty ground clears the selection and hides the circles.
		Assert.Equal("selected: ", Last(Session.Then("mouse 350 320", "left", "state"), "selected:"));
		Assert.False(Circle("Ada"));
		// Two clicks with no wait between them make a double click. It selects all three settlers,
		// downed Bo included, unlike the box below.
		Assert.Equal("selected: Ada, Bo, Cy", Last(Session.Then("wait 0.5", "mouse 330 336", "left", "left", "state"), "selected:"));
		// the box skips downed Bo
		Assert.Equal("selected: Ada, Cy", Last(Session.Then("wait 0.5", "mouse 350 320", "left", "mouse 326 326", "drag 340 340", "state"), "selected:"));
		// a click after a box is a click again
		Assert.Equal("selected: Ada", Last(Session.Then("wait 0.5", "mouse 332 332", "left", "state"), "selected:"));
		// on the jungle layer the same box takes no island settler
		Assert.Equal("selected: ", Last(Session.Then("button SwitchLayerButton", "mouse 326 326", "drag 340 340", "state"), "selected:"));
	}

	[Fact]
	public void ControlGroupsTakeTheSelectionAndSelectItAgain()
	{
		Session.Play(1, "wait 1");
		// Before any grouping, each settler shows a group digit from 1 to 3 in name order.
		Assert.Equal(new[] { "1", "2", "3" }, new[] { "Ada", "Bo", "Cy" }.Select(n => S(n).controlGroupNumber.text));
		Session.Then("mouse 332 332", "left", "wait 0.5", "hold LeftShift", "mouse 330 336", "left", "release LeftShift",
			"hold LeftControl", "key Alpha5", "release LeftControl");
		// Ctrl+5 with Ada and Cy selected moves both into group 5, while Bo keeps 2.
		Assert.Equal(new[] { "5", "2", "5" }, new[] { "Ada", "Bo", "Cy" }.Select(n => S(n).controlGroupNumber.text));
		Assert.Equal("selected: ", Last(Session.Then("mouse 350 320", "left", "state"), "selected:"));
		// Pressing 5 alone brings the group back after the selection was cleared.
		Assert.Equal("selected: Ada, Cy", Last(Session.Then("key Alpha5", "state"), "selected:"));
		// group 1 was left empty: its digit changes nothing
		Assert.Equal("selected: Ada, Cy", Last(Session.Then("key Alpha1", "state"), "selected:"));
	}

	[Fact]
	public void RightClickOnTheGroundSpreadsTheSelectedAroundThePoint()
	{
		Session.Play(1, "wait 1", "mouse 332 332", "left", "wait 0.5", "hold LeftShift", "mouse 330 336", "left", "release LeftShift",
			"mouse 345 345", "right");
		// Single fails if there is not exactly one move effect under the effect object.
		Animator effect = SettlerMoveEffect.instance.GetComponentsInChildren<Animator>().Single(a => a.name.StartsWith("MoveEffect"));
		// The effect sits half a unit above the ground height of 65, at the clicked x and z.
		Assert.Equal(new Vector3(345f, 65.5f, 345f), effect.transform.position);
		string state = Session.Then("wait 6", "state");
		Assert.Matches(@"settler Ada: ON_ISLAND \(34\d\.\d, 65\.0, 34\d\.\d\) Idle", state);
		Assert.Matches(@"settler Cy: ON_ISLAND \(34\d\.\d, 65\.0, 34\d\.\d\) Idle", state);
		Vector3 a = S("Ada").transform.position, c = S("Cy").transform.position;
		// The two must end 1.5 to 3 apart, with their midpoint within 1.5 of the clicked point, so
		// they do not stack on one spot.
		Assert.InRange(Vector3.Distance(a, c), 1.5f, 3f);
		Assert.InRange(Vector3.Distance((a + c) / 2f, new Vector3(345f, 65f, 345f)), 0f, 1.5f);
		// Once the walk has finished, the move effect is switched off.
		Assert.False(effect.gameObject.activeSelf);
	}

	[Fact]
	public void AttackMoveTurnsToFightAnEnemyPassedOnTheWay()
	{
		RideDown();
		// her popup centres the camera on her; she steps out, the popup again, then Q and a left click far beyond the beetles
		Session.Then("button Popup0", "mouse 390 338", "right", "wait 7", "button Popup0", "key Q", "mouse 432 314", "left");
		// Right after the order she is travelling, not yet fighting.
		Assert.Equal(EntityState.Travel, S("Ada").currentStateName);
		string state = Session.Then("wait 8", "state");
		// A y of 0.0 with IN_JUNGLE shows she fights on the jungle ground.
		Assert.Matches(@"settler Ada: IN_JUNGLE \(\d+\.\d, 0\.0, \d+\.\d\) Combat", state);
		// The beetles stand about 22.4 units from (432, 314). Ending 15 to 40 short of the target
		// shows she stopped on the way to fight.
		Assert.InRange(Vector3.Distance(S("Ada").transform.position, new Vector3(432f, 0f, 314f)), 15f, 40f);
	}

	[Fact]
	public void CharacterPopupsShowTheirSettlerAndAClickSelectsAndCentresOnIt()
	{
		Session.Play(1, "wait 1");
		GUI_CharacterPopup ada = PopupOf("Ada"), bo = PopupOf("Bo"), cy = PopupOf("Cy");
		Assert.Equal("Ada", ada.name.text);
		// A fresh settler's hp bar reads 100.
		Assert.Equal(100f, ada.hpBar.slider.value);
		Assert.Equal(S("Ada").storage.maxCapacity, ada.carryCapacityBar.maxCapacity);
		Assert.Same(S("Ada").handItem.icon, ada.handEquipmentImage.sprite);
		Assert.Same(S("Ada").bodyItem.abilityIcon, ada.bodyEquipmentButton.image.sprite);
		Assert.True(ada.handEquipmentButton.interactable);
		Assert.False(ada.downedImage.gameObject.activeSelf);
		// Downed Bo shows the downed image, and his hand equipment button is disabled.
		Assert.True(bo.downedImage.gameObject.activeSelf);
		Assert.False(bo.handEquipmentButton.interactable);

		string name = cy.popupParent.name;
		// The hover and leave commands name the popup parent's GameObject.
		Session.Then("hover " + name, "wait 1");
		// Hovering raises the popup only part way, with its parent between 15 and 25 up.
		Assert.Equal(PopupState.SemihVisible, cy.state);
		Assert.InRange(cy.popupParent.anchoredPosition.y, 15f, 25f);
		Session.Then("leave " + name, "wait 1");
		Assert.Equal(PopupState.Hidden, cy.state);

		// clicked while the jungle is shown: back to the island, Cy alone selected, the camera over Cy
		string state = Session.Then("mouse 332 332", "left", "button SwitchLayerButton", "button " + name, "state");
		Assert.Equal("selected: Cy", Last(state, "selected:"));
		// The view is back on the island, and the switch button now offers the jungle.
		Assert.Equal("layer: ON_ISLAND, switch button to_jungle", Last(state, "layer:"));
		Assert.Equal("Camera_Island", Camera.main.name);
		// Only x and z are compared, so the camera's own height is left out of the check.
		Assert.Equal(new Vector2(330f, 336f), new Vector2(Camera.main.transform.position.x, Camera.main.transform.position.z));
	}

	[Fact]
	public void TheCursorTellsWhatARightClickWouldDo()
	{
		// Six cursor readings are taken. The tree with nothing selected gives Default. With Ada
		// selected, the tree gives Wood, the stone Stone, the base storage Interaction, downed Bo
		// Revive and empty ground Default.
		string state = Session.Play(1, "wait 1", "mouse 355 325", "state", "mouse 332 332", "left", "mouse 355 325", "state", "mouse 320 320", "state",
			"mouse 340 349", "state", "mouse 336 330", "state", "mouse 350 320", "state");
		Assert.Equal(new[] { "Default", "Wood", "Stone", "Interaction", "Revive", "Default" },
			state.Split('\n').Where(l => l.StartsWith("cursor: ")).Select(l => l.Substring(8).TrimEnd('\r')));
		RideDown();
		// Ada's popup shows her in the jungle
		Assert.Equal("cursor: Attack", Last(Session.Then("button Popup0", "mouse 410 318", "state"), "cursor:"));
		// Pointing at the elevator's stop gives the deny cursor.
		Assert.Equal("cursor: deny", Last(Session.Then("mouse 372 340", "state"), "cursor:"));
	}

	/// <summary>
	/// Lit looks for a child renderer whose material int _HighlightOpacity is exactly 1. It checks
	/// the key first, so a material without it counts as unlit.
	/// </summary>
	static bool Lit(Component c) { return c.GetComponentsInChildren<Renderer>().Any(r => r.material.ints.ContainsKey("_HighlightOpacity") && r.material.ints["_HighlightOpacity"] == 1); }

	[Fact]
	public void OnlyTheObjectUnderTheMouseIsOutlined()
	{
		Session.Play(1, "wait 1", "mouse 355 325");
		// The tree is the Resource within one unit of (355, 65, 325).
		Resource tree = Session.Find<Resource>(r => Vector3.Distance(r.transform.position, new Vector3(355f, 65f, 325f)) < 1f);
		Assert.True(Lit(tree));
		Assert.False(Lit(S("Ada")));
		Session.Then("mouse 332 332");
		Assert.False(Lit(tree));
		// Moving the mouse to Ada moves the outline from the tree to her alone.
		Assert.True(Lit(S("Ada")));
		Assert.False(Lit(S("Cy")));
	}

	[Fact]
	public void TheSwitchButtonShowsTheOtherLayerWithItsSunAmbienceAndHealthbars()
	{
		// The 2.5-second waits let the layer switch finish before the camera, sun and sound are
		// read.
		Session.Play(1, "wait 1", "button SwitchLayerButton", "wait 2.5");
		Assert.Equal("Camera_Jungle", Camera.main.name);
		Assert.Equal("to_island", GUIManager.instance.switchButton.sprite.name);
		Assert.False(DayNightManager.instance.islandSunObject.gameObject.activeSelf);
		Assert.True(DayNightManager.instance.jungleSunObject.gameObject.activeSelf);
		Assert.Equal(AmbientSounds.JUNGLE_DAY, AmbientAudio.GetCurrent());
		// On the jungle layer the island settlers' health bars hide while the beetle's shows, and
		// a click where Ada stands selects no one.
		Assert.False(S("Ada").healthBar.parentObject.activeSelf);
		Enemy beetle = Session.Find<Enemy>(e => e.name == "Beetle");
		Assert.True(beetle.healthBar.parentObject.activeSelf);
		Assert.Equal("selected: ", Last(Session.Then("mouse 332 332", "left", "state"), "selected:"));

		Session.Then("button SwitchLayerButton", "wait 2.5");
		Assert.Equal("Camera_Island", Camera.main.name);
		Assert.Equal("to_jungle", GUIManager.instance.switchButton.sprite.name);
		Assert.True(DayNightManager.instance.islandSunObject.gameObject.activeSelf);
		Assert.Equal(AmbientSounds.ISLAND, AmbientAudio.GetCurrent());
		Assert.True(S("Ada").healthBar.parentObject.activeSelf);
		// Switching back reverses each of these.
		Assert.False(beetle.healthBar.parentObject.activeSelf);
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void AnAttackedSettlersPopupRisesWithTheAlertForTwoSecondsAndASelectedOneStaysUp()
	{
		// Ada is selected first, so the two attacked settlers differ only in whether they are
		// selected.
		Session.Play(1, "wait 1", "mouse 332 332", "left");
		S("Ada").Damage(5, false);
		S("Cy").Damage(5, false);
		Session.Then("wait 1.5");
		// At 1.5 seconds after the hits, Cy's alert and half-raised popup are still up. By 2.2
		// seconds both are gone, while selected Ada's popup stays Visible throughout.
		Assert.True(PopupOf("Cy").alertAttackImage.gameObject.activeSelf);
		Assert.Equal(PopupState.SemihVisible, PopupOf("Cy").state);
		Assert.Equal(PopupState.Visible, PopupOf("Ada").state);
		Session.Then("wait 0.7");
		Assert.False(PopupOf("Cy").alertAttackImage.gameObject.activeSelf);
		Assert.Equal(PopupState.Hidden, PopupOf("Cy").state);
		Assert.Equal(PopupState.Visible, PopupOf("Ada").state);
	}

	[Fact]
	public void SettlersGoneSideBySideInOneFrameLeaveTheSelection()
	{
		Assert.Equal("selected: Ada, Bo, Cy", Last(Session.Play(1, "wait 1", "mouse 330 336", "left", "left", "state"), "selected:"));
		Object.Destroy(S("Ada").gameObject);
		Object.Destroy(S("Bo").gameObject);
		// gone at the end of the first frame, out of the selection in the next
		Engine.Step(Host.FrameTime);
		Engine.Step(Host.FrameTime);
		// Only Cy is left of the three.
		Assert.Single(Object.FindObjectOfType<SettlerSelection>().selectedSettlers);
	}

	[Fact]
	public void ADownedSettlerIsNotClickedAndClicksOverAThirdOfASecondApartAreNoDoubleClick()
	{
		// Clicking downed Bo selects nobody.
		Assert.Equal("selected: ", Last(Session.Play(1, "wait 1", "mouse 336 330", "left", "state"), "selected:"));
		// Clicks 0.3 seconds apart count as a double click. Clicks further apart, as here, are
		// single clicks and leave Ada alone, not all three.
		Assert.Equal("selected: Ada", Last(Session.Then("wait 0.5", "mouse 332 332", "left", "wait 0.3", "left", "state"), "selected:"));
	}

	[Fact]
	public void QAgainOrARightClickCallsTheAttackMoveOff()
	{
		// Pressing Q twice cancels the attack move, so the next left click on the ground issues no
		// order and Ada stays Idle.
		Session.Play(1, "wait 1", "mouse 332 332", "left", "key Q", "key Q", "mouse 345 345", "left", "wait 1");
		Assert.Equal(EntityState.Idle, S("Ada").currentStateName);
		Session.Then("mouse 332 332", "left", "key Q", "mouse 345 345", "right");
		// Pressing Q and then right-clicking gives a normal move instead.
		Assert.Equal(EntityState.Travel, S("Ada").currentStateName);
		Animator[] effects = SettlerMoveEffect.instance.GetComponentsInChildren<Animator>();
		Assert.Contains(effects, a => a.name.StartsWith("MoveEffect"));
		// No attack-move effect appears near the clicked x of 345.
		Assert.DoesNotContain(effects, a => a.name.StartsWith("AttackMoveEffect") && a.transform.position.x > 344f);
	}
}
