/*
 * Two end-to-end checks drive the host through typed commands using Session. The first starts at
 * the menu scene, presses Start and orders a settler to a point, then reads the printed state. The
 * second starts the game scene directly and compares live objects.
 */
using UnityEngine;
using Xunit;

// The start: the README's example session, played through the host's scenes.
public class HostTests
{
	[Fact]
	public void ExampleSessionSelectsASettlerAndSendsItToAPoint()
	{
		string menu = Session.Play(0, "state");
		Assert.Contains("scene: MainMenuScene", menu);
		string game = Session.Then("button Start", "wait 1", "mouse 332 332", "left", "state", "mouse 345 345", "right", "wait 6", "state");
		Assert.Contains("scene: GameScene", game);
		Assert.Contains("base storage: food 8", game);
		Assert.Contains("tutorial: ReviveSettlers", game);
		Assert.Contains("selected: Ada", game);
		// Six seconds after the right click, Ada should stand idle at the island height of 65,
		// with x and z between 340.0 and 349.9 around the clicked point.
		Assert.Matches(@"settler Ada: ON_ISLAND \(34\d\.\d, 65\.0, 34\d\.\d\) Idle", game);
	}

	[Fact]
	public void HealthbarFollowsTheWalkingSettlerAndTheDayPasses()
	{
		Session.Play(1, "mouse 332 332", "left", "mouse 345 345", "right", "wait 6");
		Settler ada = Session.Find<Settler>(s => s.name == "Ada");
		Vector3 screen = Camera.main.WorldToScreenPoint(ada.transform.position);
		Vector3 bar = ada.healthBar.GetComponentInChildren<RectTransform>().position;
		Assert.InRange(bar.x - screen.x, -1f, 1f);
		Assert.InRange(bar.y - screen.y, 0f, 120f);
		float before = GUIManager.instance.dayNightSlider.value;
		Session.Then("wait 3");
		Assert.True(GUIManager.instance.dayNightSlider.value > before);
	}
}
