/*
 * These scene tests cover settler upkeep. Each starts scene 1, lets game time pass with wait
 * commands, and reads the printed food, storage, loadout and skill-menu lines. Alongside those,
 * they check live components such as sounds, screen overlays, mixer snapshots and renderers. Some
 * steps change state directly, removing food through StorageManager or setting the starvation
 * slider, to reach a case sooner than play would. BuildingTests.Built places a finished loadout,
 * so that test skips the building work.
 */
using System.Linq;
using UnityEngine;
using UnityStandardAssets.ImageEffects;
using Xunit;

// Food and hunger, the loadout, the skill tree and the settlers' looks, played in the game scene.
public class SettlerCareTests
{
	/// <summary>
	/// Ada is looked up again on each read, so the property follows the current scene's Ada after a
	/// new Session.Play.
	/// </summary>
	static Settler Ada { get { return Session.Find<Settler>(s => s.name == "Ada"); } }

	/// <summary>
	/// The starving ambience is the AudioSource on the same GameObject as AudioSnapshotManager.
	/// </summary>
	static AudioSource StarvingAmbience { get { return Object.FindObjectOfType<AudioSnapshotManager>().GetComponent<AudioSource>(); } }

	static string[] MixerSnapshots
	{
		get
		{
			AudioSnapshotManager m = Object.FindObjectOfType<AudioSnapshotManager>();
			// This gives the active snapshot name of the ambience, diegetic and music mixers, in
			// that order.
			return new[] { m.ambience_standard, m.diegetic_standard, m.music_standard }.Select(s => s.audioMixer.active.name).ToArray();
		}
	}

	[Fact]
	public void EveryIntervalTheGlowingFoodIsEatenOneAfterAnotherWithTheEatSound()
	{
		// Ada and Cy stand, Bo is downed: two of the eight icons glow.
		string start = Session.Play(1, "state");
		Assert.Contains("food bar: 8 (2 glowing)", start);
		// The eat sound comes from the static audio player and is silent before the first meal.
		AudioSource eatSound = Object.FindObjectOfType<StaticAudioPlayer>().GetAudioSource(MiscSounds.EAT_FOOD);
		Assert.False(eatSound.isPlaying);

		// At 62.4 seconds the first meal's sound plays, but food still reads 8. The amount drops
		// after the sound. With two glowing icons, two meals follow about two seconds apart,
		// taking food from 8 to 7 to 6.
		string first = Session.Then("wait 62.4", "state");
		Assert.True(eatSound.isPlaying);
		Assert.Contains("base storage: food 8,", first);
		string second = Session.Then("wait 1.5", "state");
		Assert.Contains("base storage: food 7,", second);
		Assert.Contains("food bar: 7 (2 glowing)", second);
		Assert.False(eatSound.isPlaying);
		Session.Then("wait 0.5");
		Assert.True(eatSound.isPlaying);
		string third = Session.Then("wait 1.5", "state");
		Assert.Contains("base storage: food 6,", third);
		Assert.Contains("food bar: 6 (2 glowing)", third);
	}

	[Fact]
	public void WithoutFoodTheSettlersStarveUntilFoodIsBroughtBack()
	{
		// Ada picks up food from the field; meanwhile all food leaves the base storage.
		Session.Play(1, "wait 1", "mouse 332 332", "left", "mouse 326 344", "right", "wait 7.5");
		// Removing all 8 at once empties the base while the food Ada carries stays with her.
		StorageManager.instance.RemoveResource(ResourceType.Food, 8);
		ScreenOverlay[] overlays = Object.FindObjectsOfType<ScreenOverlay>();

		string starving = Session.Then("wait 5.5", "state");
		// After 5.5 seconds without food, the starvation bar reads between 0.90 and 0.99 and Ada
		// is at 94 health.
		Assert.Matches(@"food bar: 0 \(0 glowing\), starvation bar 0\.9\d\r?\n", starving);
		Assert.Equal(94, Ada.health);
		Assert.All(overlays, o => Assert.True(o.enabled));
		float intensity = overlays[0].intensity;
		Session.Then("wait 0.3");
		// The overlay intensity changes within 0.3 seconds, so the starving effect is animated.
		Assert.NotEqual(intensity, overlays[0].intensity);
		Assert.Equal(new[] { "ambience_starving", "diegetic_starving", "music_starving" }, MixerSnapshots);
		Assert.True(StarvingAmbience.isPlaying);

		// Ada is still selected, so right-clicking the base storage sends her there with her food.
		string fed = Session.Then("mouse 340 348", "right", "wait 6", "state");
		Assert.Matches(@"base storage: food [1-9],", fed);
		Assert.Matches(@"food bar: [1-9] \(2 glowing\)\r?\n", fed);
		Assert.All(overlays, o => Assert.False(o.enabled));
		Assert.Equal(new[] { "ambience_standard", "diegetic_standard", "music_standard" }, MixerSnapshots);
		Assert.False(StarvingAmbience.isPlaying);
		GUI_DisplayFood food = Object.FindObjectOfType<GUI_DisplayFood>();
		int health = Ada.health;
		float bar = food.starvationSlider.value;
		Session.Then("wait 6");
		// Once fed, the bar refills and Ada loses no more health.
		Assert.Equal(health, Ada.health);
		Assert.True(food.starvationSlider.value > bar);
	}

	[Fact]
	public void AnEmptyStarvationBarLightsTheSkullAndHurtsHeavilyUntilFed()
	{
		Session.Play(1, "wait 1");
		StorageManager.instance.RemoveResource(ResourceType.Food, 8);
		GUI_DisplayFood food = Object.FindObjectOfType<GUI_DisplayFood>();
		Session.Then("wait 0.1");
		// Setting the slider near zero skips the slow drain. 0.7 seconds later the bar reads
		// empty, the skull fire shows and Ada has lost at least 30 health.
		food.starvationSlider.value = 0.001f;
		int health = Ada.health;
		string empty = Session.Then("wait 0.7", "state");
		Assert.Contains("starvation bar 0.00, skull fire", empty);
		Assert.InRange(Ada.health, 0, health - 30);

		// Food added straight to the first storage ends starving. The bar line disappears, and
		// Cy's health stops falling.
		StorageManager.instance.storages[0].AddResource(new ResourceItem(ResourceType.Food, 2));
		string fed = Session.Then("wait 0.1", "state");
		Assert.Contains("food bar: 2 (", fed);
		Assert.DoesNotContain("starvation bar", fed);
		Assert.False(food.skullFire.activeInHierarchy);
		Settler cy = Session.Find<Settler>(s => s.name == "Cy");
		int cyHealth = cy.health;
		Session.Then("wait 1");
		Assert.Equal(cyHealth, cy.health);
	}

	[Fact]
	public void TheLoadoutCyclesGearAndItsExitPutsLockedGearBack()
	{
		// The player builds the loadout first.
		Session.Play(1, "wait 1");
		BuildingTests.Built(BuildingType.Loadout, 356, 356);
		// Ada walks into the loadout at (356, 356), and the two waits cover her walk and the
		// entry.
		string inside = Session.Then("mouse 332 332", "left", "mouse 356 356", "right", "wait 11", "wait 2", "state");
		Assert.Contains("game state: Loadout", inside);
		Assert.Contains("panel: Loadout", inside);
		Assert.Contains("settler Ada: ON_ISLAND (356.0, 65.0, 356.0) Loadout", inside);
		LoadoutBuilding loadout = Object.FindObjectsOfType<LoadoutBuilding>().First(l => l.busy);
		// The camera position at entry is kept so the exit can be checked against it.
		Vector3 entry = loadout.cameraEntryPosition;
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, loadout.cameraPoint.position), 0f, 0.1f);

		// The hammer is not crafted yet: it is shown, marked locked, and hovering it says where it is made.
		string hammer = Session.Then("key G", "hover LoadoutHand", "state");
		Assert.Contains("hand Hammer body Medpack", hammer);
		Assert.True(Ada.gear.hammerModel.activeSelf);
		Assert.False(Ada.gear.macheteModel.activeSelf);
		Assert.Contains("loadout: hand locked, body; Hammer | -Locked- This item can be crafted inside the blacksmith", hammer);
		// The body button cycles the Medpack to Armor.
		string armor = Session.Then("leave LoadoutHand", "button LoadoutBody", "hover LoadoutBody", "state");
		Assert.Contains("hand Hammer body Armor", armor);
		Assert.Contains("loadout: hand locked, body; Armor | Body equipment | Taunt: the enemies in its radius turn on the wearer. | The settlers' trusty armor.", armor);

		string outside = Session.Then("leave LoadoutBody", "button LoadoutExit", "wait 3", "state");
		Assert.Contains("panel: INVALID", outside);
		// On exit the locked hammer is put back to the machete, while the unlocked armor is kept.
		// Ada ends at z 353, three from the loadout point.
		Assert.Contains("settler Ada: ON_ISLAND (356.0, 65.0, 353.0) Idle health 100/100 carrying [] hand Machete body Armor", outside);
		Assert.Contains("game state: Default", outside);
		Assert.InRange(Vector3.Distance(Camera.main.transform.position, entry), 0f, 0.5f);
		Assert.False(loadout.busy);

		// Cy comes in with his own, unlocked gear: no lock marker is left from Ada's hammer.
		Assert.Contains("loadout: hand, body;", Session.Then("mouse 330 336", "left", "mouse 356 356", "right", "wait 13", "state"));
		// Cy's visit is closed through the exit as well.
		Session.Then("button LoadoutExit", "wait 3");
	}

	[Fact]
	public void SkillsRankUpTheirSettlerAndOneAdvancedRowOpensAfterFivePoints()
	{
		string open = Session.Play(1, "button SkillMenuButton", "state");
		// At the start each column offers its first rank and all four advanced skills are off.
		Assert.Contains("skill menu: SkillColumn0 rank1, SkillColumn1 rank1, SkillColumn2 rank1, SkillTop0 (off), SkillTop1 (off), SkillBottom0 (off), SkillBottom1 (off)", open);
		Settler ada = Ada;

		// Carry Capacity: 10 -> 11 -> 14 -> 19 (10, 20, 30 percent, rounded up); a fourth click does nothing.
		string carry = Session.Then("button SkillTabGathering", "button SkillColumn0", "state");
		Assert.Equal(11, ada.storage.maxCapacity);
		Assert.Contains("skill menu: SkillColumn0 rank2,", carry);
		string maxed = Session.Then("button SkillColumn0", "button SkillColumn0", "button SkillColumn0", "button SkillColumn1", "state");
		Assert.Equal(19, ada.storage.maxCapacity);
		// The fourth click on the maxed column spends nothing, so with Column1's point, four
		// points are spent.
		Assert.Contains("SkillColumn0 rank3 (off), SkillColumn1 rank2, SkillColumn2 rank1, SkillTop0 (off)", maxed);

		// The fifth point opens the first skill of both rows; taking the bottom one closes the top row.
		string fifth = Session.Then("button SkillColumn1", "state");
		Assert.Contains("SkillTop0, SkillTop1 (off), SkillBottom0, SkillBottom1 (off)", fifth);
		// The closed SkillTop1 does nothing. Taking SkillBottom0 closes the top row and opens
		// SkillBottom1.
		string bottom = Session.Then("button SkillTop1", "button SkillBottom0", "button SkillTop0", "state");
		Assert.Contains("SkillTop0 (off), SkillTop1 (off), SkillBottom0 (off), SkillBottom1", bottom);

		// Healing: Health and Heal Amount, each by 10 percent at rank 1; other settlers are untouched.
		Session.Then("button SkillTabHealing", "button SkillColumn0", "button SkillColumn1");
		// A max health of 100 raised by 10 percent gives 110.
		Assert.Equal(110, ada.maxHealth);
		Assert.Equal(33, ada.healHealth);
		Assert.Equal(100, Session.Find<Settler>(s => s.name == "Cy").maxHealth);

		// Closing the menu removes its line from the state output.
		Assert.DoesNotContain("skill menu:", Session.Then("button SkillMenuButton", "state"));
	}

	[Fact]
	public void EachSettlerWearsATemplateOfItsGenderAndBRollsANewOne()
	{
		Session.Play(1, "wait 0.5");
		// Templates are matched by mesh, so each look must come from exactly one template.
		var templates = SettlerInfoManager.Templates;
		GUI_CharacterPopup[] popups = Object.FindObjectsOfType<GUI_CharacterPopup>();
		SettlerInfo[] infos = Object.FindObjectsOfType<SettlerInfo>();
		Assert.Equal(3, infos.Length);
		// Shirt colours are saved before the reroll so they can be compared after it.
		var shirts = infos.ToDictionary(i => i, i => i.GetComponentInChildren<SkinnedMeshRenderer>().material.GetColor("_ShirtColor"));
		foreach (SettlerInfo info in infos)
		{
			SkinnedMeshRenderer look = info.GetComponentInChildren<SkinnedMeshRenderer>();
			SettlerTemplate template = templates.Single(t => t.mesh == look.sharedMesh);
			Assert.Equal(info.gender, template.gender);
			Assert.Same(template.portraitIcon, info.portraitSprite);
			Assert.Contains(popups, p => p.portraitImage.sprite == info.portraitSprite);
		}
		// Three distinct colours mean no two settlers share a shirt.
		Assert.Equal(3, shirts.Values.Distinct().Count());

		// B rerolls every settler: each still gets a template of its own gender, and a new shirt
		// colour.
		Session.Then("key B");
		foreach (SettlerInfo info in infos)
		{
			SkinnedMeshRenderer look = info.GetComponentInChildren<SkinnedMeshRenderer>();
			Assert.Equal(info.gender, templates.Single(t => t.mesh == look.sharedMesh).gender);
			Assert.NotEqual(shirts[info], look.material.GetColor("_ShirtColor"));
		}
	}
}
