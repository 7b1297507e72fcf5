/*
 * Drives the game scene through Session.Play and Session.Then command scripts and checks the
 * results in two ways: against the text that a "state" command returns, and against live
 * components found in the scene. Each test opens scene 1 with Session.Play and then advances the
 * same session step by step with Session.Then, so every call continues the simulated clock from
 * where the previous one stopped. Named, Enemies and Food read the scene at the moment they are
 * called. StartNight skips straight to night. The tests cover the day cycle, raids, despawning,
 * the elevator, jungle spawners and the trigger zone.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using VolumetricFogAndMist;
using Xunit;

// Day and night, night raids, morning, the elevator, the jungle and the trigger zone, played in the game scene.
// Raid and morning tests start the night with DayNightManager.ChangeTimeOfDay (as the tutorial's tower does) instead of waiting two minutes.
public class DayNightTests
{
	/// <summary>
	/// First throws when no object in Engine.allObjects has the name, so a renamed scene object
	/// fails here rather than as a null reference later.
	/// </summary>
	static GameObject Named(string name) { return Engine.allObjects.First(g => g.name == name); }

	/// <summary>
	/// The array is a snapshot taken at call time, filtered by location; dead enemies still present
	/// in the scene are left out of it.
	/// </summary>
	static Enemy[] Enemies(LocationStatus where) { return Object.FindObjectsOfType<Enemy>().Where(e => e.locationStatus == where && !e.IsDead()).ToArray(); }

	/// <summary>
	/// Base storage's food total as StorageManager reports it; the raid test compares it across
	/// half-second steps to catch a theft.
	/// </summary>
	static int Food() { return StorageManager.instance.GetTotalResourceAmount(ResourceType.Food); }

	/// <summary>
	/// Plays one second first so that the scene is running, then advances the time of day twice.
	/// </summary>
	static void StartNight()
	{
		Session.Play(1, "wait 1");
		DayNightManager.instance.ChangeTimeOfDay();
		// The first call turns day into evening and the second turns evening into night, as the
		// single calls in the notification test show.
		DayNightManager.instance.ChangeTimeOfDay();
	}

	/// <summary>
	/// The clock reaches 10 + 1 + 78 = 89 s with the slider at 0.49, still day, and at 92 s the
	/// slider reads 0.51 and it is evening, so the paused second does not push back the boundary.
	/// </summary>
	[Fact]
	public void DayTurnsToEveningOnTimeThoughPausedAndEveningToNight()
	{
		Session.Play(1, "wait 10");
		DayNightManager.instance.Pause();
		Session.Then("wait 1");
		DayNightManager.instance.Resume(); // the day runs on to its end
		string day = Session.Then("wait 78", "state");
		Assert.Contains(", Day, slider 0.49 (sun)", day);
		Light sun = Named("Sun_Island").GetComponent<Light>();
		// The sun Light is read once here so its fade can be followed through evening and night.
		Assert.Equal(1f, sun.intensity, 2);

		string dusk = Session.Then("wait 3", "state");
		Assert.Contains(", Evning, slider 0.51 (sunset)", dusk);
		Assert.Contains("notification: Evening falls.", dusk);
		Assert.Contains("music: time_evening", dusk);
		// Three seconds into evening the light is part way through its fade, strictly between the
		// day value of 1 and the evening value of 0.7.
		Assert.InRange(sun.intensity, 0.71f, 0.99f);
		Session.Then("wait 5");
		// Five seconds later the fade has settled at 0.7 for both the sun and the ambient light,
		// and the camp torches are still off.
		Assert.Equal(0.7f, sun.intensity, 2);
		Assert.Equal(0.7f, RenderSettings.ambientIntensity, 2);
		Assert.False(Named("CampTorches").activeSelf);

		// After 21 s more it is still evening; the next 4 s cross into night, with the slider past
		// 0.6, the torches lit and the sun dimmer than its evening value.
		Assert.Contains(", Evning,", Session.Then("wait 21", "state"));
		string night = Session.Then("wait 4", "state");
		Assert.Matches(@", Night, slider 0\.6\d \(moon\)", night);
		Assert.Contains("music: time_night", night);
		Assert.True(Named("CampTorches").activeSelf);
		Assert.True(sun.intensity < 0.7f);
	}

	/// <summary>
	/// Three seconds after night begins, two raiders are flying above the island, each within 15 m
	/// horizontally of a spawn point; 8 s later a second wave brings the island count to four.
	/// </summary>
	[Fact]
	public void NightRaidersLandEatTwoFoodEscapeWithItAndFlyOff()
	{
		StartNight();
		// Spawn points are the spawner's children tagged SpawnPoint; their positions are copied
		// before spawning so they can be compared afterwards.
		Transform[] points = Object.FindObjectOfType<IslandEnemySpawner>().GetComponentsInChildren<Transform>().Where(t => t.tag == "SpawnPoint").ToArray();
		Vector3[] placed = points.Select(p => p.position).ToArray();
		Session.Then("wait 3");
		Enemy[] first = Enemies(LocationStatus.ON_ISLAND);
		Assert.Equal(2, first.Length);
		Assert.Equal(placed, points.Select(p => p.position)); // spawning leaves the spawn points where they are
		Assert.All(first, e => Assert.True(e.currentStateName == EntityState.Fly && e.transform.position.y > 65f
			&& points.Any(p => Vector2.Distance(new Vector2(p.position.x, p.position.z), new Vector2(e.transform.position.x, e.transform.position.z)) < 15f)));
		Session.Then("wait 8");
		Assert.Equal(4, Enemies(LocationStatus.ON_ISLAND).Length);
		Enemy raider = null;
		string state = "";
		// Steps half a second at a time, for up to 30 s, until some enemy is in Escape. The step
		// on which that first happens must have removed exactly two food, and no earlier step may
		// show the stealing notification.
		for (int i = 0; i < 60 && raider == null; i++)
		{
			int before = Food();
			state = Session.Then("wait 0.5", "state");
			raider = Object.FindObjectsOfType<Enemy>().FirstOrDefault(e => e.currentStateName == EntityState.Escape);
			if (raider != null) Assert.Equal(before - 2, Food());
			else Assert.DoesNotContain("notification: Beetles are stealing food", state);
		}
		Assert.NotNull(raider);
		// The food total in the state text matches StorageManager's total, and the stealing
		// notification appears on exactly one line of that dump.
		Assert.Contains("base storage: food " + Food() + ",", state);
		Assert.True(raider.stolenFoodMesh.activeSelf);
		Assert.Equal(1, state.Split('\n').Count(l => l.StartsWith("notification: Beetles are stealing food")));

		// landingPoint records where the raider touched down on the island surface at height 65;
		// its escape should end near that point.
		Vector3 landed = raider.state_flySpawn.landingPoint;
		Assert.Equal(65f, landed.y, 1);
		bool fought = false;
		// Runs for up to 60 one-second steps while the raider escapes, and records whether any
		// settler was in Combat on any step. Afterwards the raider must be back in Fly within 8 m
		// of its landing point and must rise above 66 within 3 s.
		for (int i = 0; i < 60 && raider.currentStateName == EntityState.Escape; i++)
		{
			Session.Then("wait 1");
			fought |= Object.FindObjectsOfType<Settler>().Any(s => s.currentStateName == EntityState.Combat);
		}
		Assert.True(fought);
		Assert.Equal(EntityState.Fly, raider.currentStateName);
		Assert.True(Vector3.Distance(landed, raider.transform.position) < 8f);
		Session.Then("wait 3");
		Assert.True(raider.transform.position.y > 66f);
	}

	/// <summary>
	/// Sixty seconds into night, enemies are still on the island. Half-second steps then run, for
	/// up to 30 s, until IsNight is false. By that point the island must be clear, the slider must
	/// be back at 0.00, currentDay must be one higher and the rooster sound must be playing.
	/// </summary>
	[Fact]
	public void MorningComesOnceTheWavesAreSpentAndIslandEnemiesGone()
	{
		StartNight();
		int day = DayNightManager.instance.currentDay;
		string state = Session.Then("wait 60", "state");
		Assert.Contains(", Night,", state);
		Assert.NotEmpty(Enemies(LocationStatus.ON_ISLAND));
		for (int i = 0; i < 60 && DayNightManager.instance.IsNight(); i++) state = Session.Then("wait 0.5", "state");
		Assert.Empty(Enemies(LocationStatus.ON_ISLAND));
		Assert.Contains(", Day, slider 0.00 (sun)", state);
		Assert.Equal(day + 1, DayNightManager.instance.currentDay);
		Assert.Contains("Day " + (day + 1) + ", Day", state);
		Assert.Contains("music: silence_plain", state);
		Assert.True(Object.FindObjectOfType<StaticAudioPlayer>().GetAudioSource(MiscSounds.ROOSTER).isPlaying);
	}

	[Fact]
	public void ElevatorTakesTwoRefusesAThirdCarriesThemDownAndLetsThemOut()
	{
		Session.Play(1, "mouse 332 332", "left", "mouse 336 330", "right", "wait 7"); // Ada revives Bo; the elevator reaches the jungle
		// Selects the settlers with a drag box and sends them near the elevator; 8 s later the car
		// is back on the island with no riders. Mouse commands take world x and z, as the
		// positions in the state text show.
		string s = Session.Then("mouse 369 345", "left", "mouse 326 326", "drag 340 340", "mouse 364 338", "right", "wait 8", "state");
		Assert.Contains("elevator: ON_ISLAND (372.0, 65.0, 340.0) riders []", s);
		Assert.Contains("selected: Ada, Bo, Cy", s);
		// A right click on the car loads two riders. The third settler stays idle on the island
		// and the cursor shows deny.
		s = Session.Then("mouse 372 340", "right", "wait 4", "state");
		Assert.Contains("elevator: ON_ISLAND (372.0, 65.0, 340.0) riders [Bo, Ada]", s);
		Assert.Contains("settler Ada: IN_ELEVATOR", s);
		Assert.Matches("settler Cy: ON_ISLAND .* Idle", s);
		Assert.Contains("cursor: deny", s);

		// Pulling the lever at (369, 345) with two riders aboard starts the descent; one second
		// later the car and its riders are somewhere between heights 40 and 59.9.
		s = Session.Then("mouse 369 345", "left", "mouse 368 336", "drag 376 344", "mouse 360 330", "right", "wait 1", "state");
		Assert.Matches(@"elevator: MOVING_DOWN \(372.0, [45]\d.\d, 340.0\) riders \[Bo, Ada\]", s);
		Assert.Matches(@"settler Bo: IN_ELEVATOR \(371.0, [45]\d.\d, 339.0\) Elevator", s);
		// Six seconds later, after switching to the jungle layer, a drag and a right click order
		// the riders out; they walk on the jungle floor at height 0.
		s = Session.Then("wait 6", "button SwitchLayerButton", "mouse 368 336", "drag 376 344", "mouse 360 330", "right", "wait 1", "state");
		Assert.Contains("riders []", s);
		Assert.Matches(@"settler Bo: IN_JUNGLE \(36\d.\d, 0.0, 33\d.\d\) Travel", s);
		Assert.Matches(@"settler Ada: IN_JUNGLE \(36\d.\d, 0.0, 33\d.\d\) Travel", s);
	}

	[Fact]
	public void JungleFogSpawnerWavesAndDespawnOnTheWayBackUp()
	{
		// The script revives the downed settler, boards two settlers, rides down and switches to
		// the jungle view before anyone nears a spawner.
		Session.Play(1, "wait 7", "mouse 369 345", "left", "mouse 332 332", "left", "mouse 364 338", "right", "wait 8",
			"mouse 372 340", "right", "wait 3", "mouse 369 345", "left", "wait 7", "button SwitchLayerButton", "mouse 368 336", "drag 376 344");
		// Picks the spawner nearest (370, 0, 355); its particle systems within 3 m count spawns
		// through playCount.
		BeetleSpawner spawner = Object.FindObjectsOfType<BeetleSpawner>().OrderBy(b => Vector3.Distance(b.transform.position, new Vector3(370f, 0f, 355f))).First();
		ParticleSystem[] effects = Object.FindObjectsOfType<ParticleSystem>().Where(p => Vector3.Distance(p.transform.position, spawner.transform.position) < 3f).ToArray();
		var nearSpawner = new KeyValuePair<int, int>(92, 93); // the fog cell around (370, 374): 17 m from the spawner, 34 m from the elevator's jungle stop
		var farOff = new KeyValuePair<int, int>(82, 93); // around (330, 374)
		// The fog-of-war dictionary holds no entry for a cell until a settler comes near it.
		Assert.False(VolumetricFog.instance.fogOfWarAlpha.ContainsKey(nearSpawner));

		// With a settler sent beside the spawner, one effect has played after 4.5 s and two after
		// 5 s, one per beetle. The nearby fog cell is then cleared to alpha 0, while the far cell
		// still has no entry.
		Session.Then("mouse 370 357", "right", "wait 4.5");
		Assert.Equal(1, effects.Sum(p => p.playCount));
		Session.Then("wait 0.5");
		Assert.Equal(2, effects.Sum(p => p.playCount));
		Assert.Equal(0f, VolumetricFog.instance.fogOfWarAlpha[nearSpawner]);
		Assert.False(VolumetricFog.instance.fogOfWarAlpha.ContainsKey(farOff));
		Settler ada = Object.FindObjectsOfType<Settler>().First(x => x.locationStatus == LocationStatus.IN_JUNGLE);

		// Moving away to (360, 340) draws the beetles into combat. Six seconds later the settler
		// has lost health, and no new wave has started while it was away.
		Session.Then("mouse 360 340", "right", "wait 4");
		Assert.Contains(Enemies(LocationStatus.IN_JUNGLE), e => e.currentStateName == EntityState.Combat);
		Session.Then("wait 6");
		Assert.True(ada.health < 100);
		Assert.Equal(2, effects.Sum(p => p.playCount));
		// Going back to the spawner starts a second wave of two, for four plays in total.
		Session.Then("mouse 370 357", "right", "wait 6");
		Assert.Equal(4, effects.Sum(p => p.playCount));

		// The settler returns to the elevator and pulls the lever. Jungle enemies are still
		// present while the car rides up, and all of them are gone once it is on the island with
		// the settler inside.
		Session.Then("mouse 372 340", "right", "wait 5", "mouse 369 345", "left", "wait 1");
		Assert.NotEmpty(Enemies(LocationStatus.IN_JUNGLE));
		string s = Session.Then("wait 6", "state");
		Assert.Contains("elevator: ON_ISLAND", s);
		Assert.Matches("settler Ada: IN_ELEVATOR", s);
		Assert.Empty(Enemies(LocationStatus.IN_JUNGLE));
	}

	[Fact]
	public void TriggerZoneShowsItsSignWhileASettlerIsInside()
	{
		// The sign turns on within 5 s of sending a settler to (346, 330) and turns off again 4 s
		// after sending it away to (340, 318).
		Session.Play(1, "mouse 332 332", "left", "mouse 346 330", "right");
		GameObject sign = Named("Sign");
		Assert.False(sign.activeSelf);
		Session.Then("wait 5");
		Assert.True(sign.activeSelf);
		Session.Then("mouse 340 318", "right", "wait 4");
		Assert.False(sign.activeSelf);
	}

	// ---- rules the jobs rest on ----

	[Fact]
	public void RaidersFindingNoFoodEscapeWithoutEating()
	{
		StartNight();
		// Empties base storage before the raiders land.
		StorageManager.instance.RemoveResource(ResourceType.Food, Food());
		Enemy leaving = null;
		string s = "";
		for (int i = 0; i < 40 && leaving == null; i++)
		{
			s = Session.Then("wait 0.5", "state");
			// A raider counts as leaving once it is in Escape, or in Fly with a landing point that
			// is not at the island height of 65.
			leaving = Enemies(LocationStatus.ON_ISLAND).FirstOrDefault(e => e.currentStateName == EntityState.Escape
				|| e.currentStateName == EntityState.Fly && e.state_flySpawn.landingPoint.y != 65f);
		}
		Assert.NotNull(leaving);
		Assert.False(leaving.stolenFoodMesh.activeSelf);
		// The raider leaves without the food mesh, more than 15 m from storage, and without any
		// stealing notification.
		Assert.True(Vector3.Distance(leaving.transform.position, StorageManager.instance.GetStoragePosition()) > 15f);
		Assert.DoesNotContain("stealing food", s);
	}

	[Fact]
	public void DespawningWaitsForEverySettlerToLeaveTheJungleAndSparesIslandEnemies()
	{
		Session.Play(1);
		EnemyDespawning despawning = Object.FindObjectOfType<EnemyDespawning>();
		Enemy[] jungle = Enemies(LocationStatus.IN_JUNGLE);
		// The scene starts with four jungle enemies. One is relabelled ON_ISLAND and the
		// incapacitated settler is relabelled IN_JUNGLE before despawning runs.
		Assert.Equal(4, jungle.Length);
		jungle[0].locationStatus = LocationStatus.ON_ISLAND;
		Settler downed = Session.Find<Settler>(x => x.IsIncapacitated());
		downed.locationStatus = LocationStatus.IN_JUNGLE;
		despawning.UpdateDespawn();
		Session.Then("wait 0.1");
		// Nothing despawns while a settler, even a downed one, is listed in the jungle: three
		// remain, the four less the relabelled one.
		Assert.Equal(3, Enemies(LocationStatus.IN_JUNGLE).Length);

		downed.locationStatus = LocationStatus.ON_ISLAND;
		// Once no settler is in the jungle, every IN_JUNGLE enemy is removed; Unity's null check
		// shows that the relabelled enemy still exists.
		despawning.UpdateDespawn();
		Session.Then("wait 0.1");
		Assert.Empty(Enemies(LocationStatus.IN_JUNGLE));
		Assert.True(jungle[0] != null);
	}

	[Fact]
	public void SpawnerIgnoresADownedSettlerSpawnsNothingWhileInactiveAndOnceWhileSettlersStay()
	{
		Session.Play(1);
		// Picks the spawner with the largest x. A downed settler placed on it starts no wave
		// within 3 s.
		BeetleSpawner spawner = Object.FindObjectsOfType<BeetleSpawner>().OrderBy(b => b.transform.position.x).Last();
		ParticleSystem[] effects = Object.FindObjectsOfType<ParticleSystem>().Where(p => Vector3.Distance(p.transform.position, spawner.transform.position) < 3f).ToArray();
		Settler downed = Session.Find<Settler>(x => x.IsIncapacitated());
		Vector3 home = downed.transform.position;
		downed.transform.position = spawner.transform.position;
		Session.Then("wait 3");
		Assert.Equal(0, effects.Sum(p => p.playCount));

		downed.transform.position = home;
		// While the spawner is inactive, an able settler standing 1 m away triggers nothing. After
		// reactivation, 15 s of staying produces exactly two plays.
		spawner.SetActive(false);
		Session.Find<Settler>(x => !x.IsIncapacitated()).transform.position = spawner.transform.position + Vector3.right;
		Session.Then("wait 3");
		Assert.Equal(0, effects.Sum(p => p.playCount)); // set inactive, it spawns for no one
		spawner.SetActive(true);
		Session.Then("wait 15");
		Assert.Equal(2, effects.Sum(p => p.playCount)); // one wave of two, however long they stay
	}

	[Fact]
	public void SpawnerFinishesAWaveThatTakesLongerThanItsWaitBetweenSpawns()
	{
		Session.Play(1);
		BeetleSpawner spawner = Object.FindObjectsOfType<BeetleSpawner>().OrderBy(b => b.transform.position.x).Last();
		// This wait is shorter than the wave's spawning takes, yet the wave must still add exactly
		// two jungle enemies within 3 s.
		spawner.waitBetweenSpawns = 0.7f;
		int before = Enemies(LocationStatus.IN_JUNGLE).Length;
		Session.Find<Settler>(x => !x.IsIncapacitated()).transform.position = spawner.transform.position + Vector3.right;
		Session.Then("wait 3");
		Assert.Equal(before + 2, Enemies(LocationStatus.IN_JUNGLE).Length);
	}
}
