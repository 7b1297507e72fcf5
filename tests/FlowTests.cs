/*
 * Drives the menu and game scenes with pipe-separated command scripts. It checks pause timing,
 * exits to the menu, the tutorial's steps, tooltip placement, notification stacking and reloading
 * with P. Play resets the static game state before Session.Play, and Then forwards to
 * Session.Then, so each test builds on whatever its own earlier calls left. FreshGame goes through
 * the menu so that the tutorial starts over. The other helpers read live components, drawn GUI
 * items or spawned notification panels at the moment they are called.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// Main menu, pause, the tutorial, tooltips, notifications and reload, played in the host's scenes.
public class FlowTests
{
	/// <summary>
	/// Selects the settler at (332, 332), right-clicks the downed one at (336, 330) and waits 6 s
	/// for the revive to finish.
	/// </summary>
	const string Revive = "mouse 332 332|left|mouse 336 330|right|wait 6";

	// The game state is static (it outlives scenes, as in Unity): a test starts from Default whatever the last one left.
	static string Play(int scene, string commands)
	{
		GameManager.SetGameState(GameState.Default, true);
		// Commands are split on '|', so no single command can contain a pipe.
		return Session.Play(scene, commands.Split('|'));
	}

	static string Then(string commands) { return Session.Then(commands.Split('|')); }

	// The tutorial's sent-once flags are static too: exiting to the menu resets them, as it does for a player.
	static void FreshGame() { Play(1, "wait 0.1|key Escape|button PauseExitButton|button Start|wait 1"); }

	static TutorialManager Tutorial() { return Object.FindObjectOfType<TutorialManager>(); }
	/// <summary>
	/// Matches on SettlerInfo.name, not on the GameObject's name.
	/// </summary>
	static Settler Settler(string name) { return Session.Find<Settler>(s => s.GetComponent<SettlerInfo>().name == name); }
	/// <summary>
	/// True only when every renderer under the component has _HighlightOpacity at 1; All also
	/// returns true for a component that has no renderers.
	/// </summary>
	static bool Outlined(Component c) { return c.GetComponentsInChildren<Renderer>().All(r => r.material.ints["_HighlightOpacity"] == 1); }

	[Fact]
	public void EscapePausesAndResumeRunsTimeAgain()
	{
		// Escape opens the pause panel, and timeScale eases down rather than snapping: between 0.5
		// and 0.95 at once, then 0 after 1.5 s, when the elevator stops moving. Escape again
		// closes the panel, and time returns to 1 within 1.5 s; the Resume button does the same.
		Play(1, "wait 1|key Escape");
		Assert.Contains("panel: Pause", Then("state"));
		Assert.InRange(Time.timeScale, 0.5f, 0.95f);
		Then("wait 1.5");
		Assert.Equal(0f, Time.timeScale);
		Vector3 elevator = Object.FindObjectOfType<Elevator>().elevatorMovable.position;
		Then("wait 1");
		Assert.Equal(elevator, Object.FindObjectOfType<Elevator>().elevatorMovable.position);

		Assert.Contains("panel: INVALID", Then("key Escape|state"));
		Then("wait 1.5");
		Assert.Equal(1f, Time.timeScale);

		Assert.Contains("panel: INVALID", Then("key Escape|wait 1|button ResumeButton|wait 1.5|state"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void ExitToMenuResetsTheGameAndTheTutorialFiresAgain()
	{
		FreshGame();
		Assert.Contains("tutorial: GetFood", Then(Revive + "|state"));
		// Exiting sets timeScale back to 1. Start then brings back the ReviveSettlers step with
		// the second settler downed at its starting spot.
		string menu = Then("key Escape|wait 1.5|button PauseExitButton|wait 0.2|state");
		Assert.Contains("scene: MainMenuScene", menu);
		Assert.Equal(1f, Time.timeScale);
		string again = Then("button Start|wait 1|state");
		Assert.Contains("tutorial: ReviveSettlers", again);
		Assert.Contains("settler Bo: ON_ISLAND (336.0, 65.0, 330.0) Incapacitated", again);
		Assert.Contains("tutorial: GetFood", Then(Revive + "|state"));
	}

	[Fact]
	public void TutorialLeadsFromReviveToTheJungle()
	{
		// Walks the tutorial step by step: revive, gather food at (326, 344), deposit it at (340,
		// 348), place and build the tower, get through the night, pull the lever, then switch to
		// the jungle layer.
		FreshGame();
		TutorialManager tutorial = Tutorial();
		Settler ada = Settler("Ada"), bo = Settler("Bo");
		Assert.Equal(TutorialState.ReviveSettlers, tutorial.currentState);
		Assert.True(Outlined(bo));
		Assert.False(Outlined(ada));
		// Arrow 0 sits at the first settler and points towards the downed one it must reach; arrow
		// 1 stays hidden.
		Assert.Same(bo.transform, tutorial.arrowDestination);
		Assert.True(tutorial.arrows[0].gameObject.activeSelf);
		Assert.Equal(ada.transform.position, tutorial.arrows[0].position);
		Assert.False(tutorial.arrows[1].gameObject.activeSelf);
		// While reviving is the task the heal button pulses: its colour changes within 0.3 s and
		// its red channel is 0. Once the revive is done it is plain white.
		Color pulse = tutorial.HealButton.image.color;
		Then("wait 0.3");
		Assert.NotEqual(pulse, tutorial.HealButton.image.color);
		Assert.Equal(0f, tutorial.HealButton.image.color.r);

		Then(Revive);
		Assert.Equal(TutorialState.GetFood, tutorial.currentState);
		Assert.Same(tutorial.foodSupply.transform, tutorial.arrowDestination);
		Assert.Equal(Color.white, tutorial.HealButton.image.color);
		Assert.Null(bo.GetComponent<SelectionOutline>());

		Then("mouse 326 344|right|wait 10");
		Assert.Equal(TutorialState.DepositFood, tutorial.currentState);
		BaseStorage storage = Object.FindObjectOfType<BaseStorage>();
		Assert.Same(storage.transform, tutorial.arrowDestination);
		Assert.True(Outlined(storage));

		GUI_Building towerButton = GUIManager.instance.watchTowerButton;
		// The tower's lock stays on until the food has been deposited.
		Assert.True(towerButton.lockedGameObject.activeSelf);
		Then("mouse 340 348|right|wait 6");
		Assert.Equal(TutorialState.PlaceTower, tutorial.currentState);
		Assert.False(towerButton.lockedGameObject.activeSelf);

		// Opens the build menu, picks the tower and places it with two left clicks; by then it is
		// evening.
		Then("button BuildMenuButton|button BuildTower|mouse 345 330|wait 0.5|left|mouse 346 330|left");
		Assert.Equal(TutorialState.ConstructTower, tutorial.currentState);
		Assert.Equal(TimeOfDay.Evning, DayNightManager.instance.currentTimeOfDay);
		// Selects a settler and orders it to build the tower; once the tower is finished, the step
		// is WaitForNight and night has already begun.
		Then("mouse 337.4 346.5|left|mouse 345 330|right|wait 10");
		Assert.Equal(TutorialState.WaitForNight, tutorial.currentState);
		Notification("New buildings"); // the finished tower unlocks the others
		Assert.Equal(TimeOfDay.Night, DayNightManager.instance.currentTimeOfDay);

		// The raid's two waves have landed: they are killed here rather than fought off.
		Then("wait 12");
		// Damage of int.MaxValue kills each island raider at once.
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>().Where(e => e.locationStatus == LocationStatus.ON_ISLAND))
			e.Damage(int.MaxValue, false);
		Then("wait 1");
		// One second after the kills the tutorial is still waiting; five seconds later it moves to
		// GoToLever and points at the lever above height 60.
		Assert.Equal(TutorialState.WaitForNight, tutorial.currentState);
		Then("wait 5");
		Assert.Equal(TutorialState.GoToLever, tutorial.currentState);
		Assert.Same(Session.Find<Lever>(l => l.transform.position.y > 60f).transform, tutorial.arrowDestination);

		// After the lever is pulled the time of day reads Day and every arrow is hidden; switching
		// layers then finishes the tutorial and disables its component.
		Then("mouse 369 345|left");
		Assert.Equal(TutorialState.GoToJungle, tutorial.currentState);
		Assert.Equal(TimeOfDay.Day, DayNightManager.instance.currentTimeOfDay);
		Assert.All(tutorial.arrows, a => Assert.False(a.gameObject.activeSelf));
		Then("button SwitchLayerButton");
		Assert.Equal(TutorialState.Finished, tutorial.currentState);
		Assert.False(tutorial.enabled);
	}

	/// <summary>
	/// SingleOrDefault throws if two TextAreas are drawn, so at most one tooltip may be showing at
	/// a time.
	/// </summary>
	static GUI.Drawing Tooltip() { return GUI.drawn.SingleOrDefault(d => d.kind == "TextArea"); }

	[Fact]
	public void HoveringShowsTheTooltipByTheMouseAfterItsDelayAndLeavingClearsIt()
	{
		// After 0.3 s of hovering nothing is drawn; by 0.6 s the farm's locked tooltip appears.
		Play(1, "wait 1|button BuildMenuButton|mouse 330 330|hover BuildFarm|wait 0.3");
		Assert.Null(Tooltip());
		Then("wait 0.3");
		Assert.Equal(Object.FindObjectsOfType<GUI_Building>().First(b => b.buildingType == BuildingType.Farm).lockedTooltip, Tooltip().text);
		Vector3 mouse = Input.mousePosition;
		// It sits right of the mouse by a quarter of its width and below it by its own height, in
		// GUI coordinates, where y runs down from Screen.height - mouse.y.
		Assert.Equal(mouse.x + Tooltip().position.width / 4f, Tooltip().position.x, 1);
		Assert.Equal(Screen.height - mouse.y + Tooltip().position.height, Tooltip().position.y, 1);
		Then("leave BuildFarm");
		Assert.Null(Tooltip());

		Then("hover Popup0Hand|wait 0.6");
		Assert.Equal(Settler("Ada").handItem.UIButtonToolTip, Tooltip().text);
		Then("leave Popup0Hand|hover Revive|wait 0.6");
		Assert.Equal("This settler in incapacitated\nand needs medical attention.", Tooltip().text);
		Then("leave Revive");
		Assert.Null(Tooltip());
	}

	static GUI_NotificationPanel[] Notifications() { return Object.FindObjectsOfType<GUI_NotificationPanel>(); }
	static GUI_NotificationPanel Notification(string start) { return Notifications().Single(n => n.GetComponentInChildren<Text>().text.StartsWith(start)); }
	/// <summary>
	/// The newest panel rests at y 20, and each newer panel pushes older ones down by 40, as the
	/// evening panel moving to -20 shows.
	/// </summary>
	static float Y(GUI_NotificationPanel n) { return n.rect.anchoredPosition.y; }

	// Evening and night are started with DayNightManager.ChangeTimeOfDay and the tower unlocked with GUI_Building.Unlock, as the tutorial does.
	[Fact]
	public void NotificationsSlideInStackAndLeaveAfterTheirTime()
	{
		// The evening panel slides down into y 20 within 1.7 s. The building panel, unlocked 3.2 s
		// after the change, takes that slot and pushes the evening panel down to -20.
		Play(1, "wait 1");
		Assert.Empty(Notifications());
		DayNightManager.instance.ChangeTimeOfDay();
		Then("wait 0.2");
		GUI_NotificationPanel evening = Notification("Evening falls.");
		Assert.InRange(Y(evening), 21f, 99f);
		Then("wait 1.5");
		Assert.Equal(20f, Y(evening), 0);

		Then("wait 1.5");
		GUIManager.instance.watchTowerButton.Unlock();
		Then("wait 2");
		GUI_NotificationPanel building = Notification("New buildings");
		Assert.Equal(20f, Y(building), 0);
		Assert.Equal(-20f, Y(evening), 0);

		// At 7.5 s after the change only the building panel remains, and 1.5 s later it is gone
		// too.
		Then("wait 2.3");
		Assert.Same(building, Notifications().Single());
		Then("wait 1.5");
		Assert.Empty(Notifications());

		DayNightManager.instance.ChangeTimeOfDay();
		// After 19.5 s of night the stored food has fallen to 4, and the stealing notification is
		// the only panel showing.
		string night = Then("wait 19.5|state");
		Assert.Contains("base storage: food 4,", night);
		Assert.Contains("notification: Beetles are stealing food", night);
		Assert.Single(Notifications());
	}

	[Fact]
	public void PReloadsTheScene()
	{
		Play(1, "wait 1|" + Revive);
		Settler bo = Settler("Bo");
		// P reloads the scene: the second settler is downed again at its starting spot, and the
		// old Settler reference compares equal to null because Unity's null check sees it as
		// destroyed.
		Assert.Contains("settler Bo: ON_ISLAND (336.0, 65.0, 330.0) Incapacitated", Then("key P|wait 0.5|state"));
		Assert.True(bo == null);
		Assert.Equal("GameScene", Engine.sceneName);
	}

	// Rules the jobs rest on.

	[Fact]
	public void LoseAndWinPanelsExitToTheMenuToo()
	{
		Play(1, "wait 1");
		// The Lose and Win panels are opened directly through panelManager; their exit buttons
		// also lead to the menu with timeScale at 1.
		GUIManager.instance.panelManager.SwitchPanel(PanelType.Lose);
		Assert.Contains("scene: MainMenuScene", Then("button LoseExitButton|wait 0.2|state"));
		Then("button Start|wait 1");
		GUIManager.instance.panelManager.SwitchPanel(PanelType.Win);
		Assert.Contains("scene: MainMenuScene", Then("button WinExitButton|wait 0.2|state"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void EscapeWhileTargetingAnAbilityDoesNotPause()
	{
		// Clicking Popup0Body puts the game into ability targeting; in that state Escape opens no
		// panel and time keeps running at 1.
		Assert.Contains("game state: TargetingAbillity", Play(1, "wait 1|button Popup0Body|state"));
		Assert.Contains("panel: INVALID", Then("key Escape|wait 0.5|state"));
		Assert.Equal(1f, Time.timeScale);
	}

	[Fact]
	public void LeverFirstSkipsTheTutorialToTheJungleStepWhichOnlyGoesOnToFinished()
	{
		FreshGame();
		// Pulling the lever first jumps straight to GoToJungle, hides the arrows and unlocks the
		// tower. A revive afterwards does not send the tutorial back to GetFood.
		Then("mouse 369 345|left");
		Assert.Equal(TutorialState.GoToJungle, Tutorial().currentState);
		Assert.All(Tutorial().arrows, a => Assert.False(a.gameObject.activeSelf));
		Assert.False(GUIManager.instance.watchTowerButton.lockedGameObject.activeSelf);
		Then(Revive);
		Assert.Equal(TutorialState.GoToJungle, Tutorial().currentState);
		Then("button SwitchLayerButton");
		Assert.Equal(TutorialState.Finished, Tutorial().currentState);
	}

	[Fact]
	public void TooltipLeftBeforeItsDelayNeverShowsAndFlipsNearTheScreensRightAndBottom()
	{
		// Leaving before the delay cancels the tooltip. With the mouse at (366, 320) it appears
		// left of the mouse by its full width and above it by its height.
		Play(1, "wait 1|button BuildMenuButton|mouse 366 320|hover BuildFarm|wait 0.3|leave BuildFarm|wait 0.6");
		Assert.Null(Tooltip());
		Then("hover BuildFarm|wait 0.6");
		Vector3 mouse = Input.mousePosition;
		Assert.Equal(mouse.x - Tooltip().position.width, Tooltip().position.x, 1);
		Assert.Equal(Screen.height - mouse.y - Tooltip().position.height, Tooltip().position.y, 1);
	}
}
