/*
 * Plays the game scene through typed Session commands to check building placement and cost,
 * construction, each building's work, the blacksmith's gear sales and the win button. Each test
 * starts with Play, which resets the static game state and loads scene 1, and then continues that
 * same session with Then. The helpers skip slow set-up by writing straight into base storage,
 * unlocking build buttons and working off a construction with Build. Most assertions match lines
 * of the textual dump that the "state" command returns.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Building, the buildings' work, the blacksmith and winning, played in the game scene. Set-up a player would have spent
// minutes on (resources in base storage, buttons the tutorial unlocks, a construction already worked off) is done on
// the scripts' own objects; the job itself is played with typed commands. Ada stands at (332, 332), Cy at (330, 336).
public class BuildingTests
{
	// The game state is static (it outlives scenes, as in Unity): a test starts from Default whatever the last one left.
	static string Play(string commands)
	{
		GameManager.SetGameState(GameState.Default, true);
		// The commands run as separate Session steps split on '|', so a command can't itself
		// contain '|'. Scene 1 is the game scene, while CallsTests loads 2 for the test scene.
		return Session.Play(1, commands.Split('|'));
	}

	/// <summary>
	/// Continues the running session without resetting anything, so positions, stock and buildings
	/// carry over from the previous call.
	/// </summary>
	static string Then(string commands) { return Session.Then(commands.Split('|')); }

	static void Stock(ResourceType type, int amount)
	{
		// Stock goes into the base storage nearest the origin, which is the one whose counts
		// appear as "base storage:" in the state dump.
		StorageManager.instance.GetClosestBaseStorage(Vector3.zero).AddResource(new ResourceItem(type, amount));
		// Without this refresh, the GUI's stock figures would still show the amounts from before
		// the direct AddResource.
		GUIManager.instance.RefreshBaseStorageStats();
	}

	/// <summary>
	/// FindObjectsOfTypeAll also returns inactive objects, so a button inside the closed build menu
	/// is found. First throws if no button of that type exists.
	/// </summary>
	static GUI_Building BuildButton(BuildingType type) { return Resources.FindObjectsOfTypeAll<GUI_Building>().First(b => b.buildingType == type); }

	/// <summary>
	/// A refused click is only visible to a test through the UI_CLICKFAIL sound that is still
	/// playing.
	/// </summary>
	static bool Playing(MiscSounds sound) { return Object.FindObjectOfType<StaticAudioPlayer>().GetAudioSource(sound).isPlaying; }

	/// <summary>
	/// Finds a settler by its object name, such as "Ada" or "Cy".
	/// </summary>
	static Settler S(string name) { return Session.Find<Settler>(s => s.name == name); }

	// Placed as a player places it (build menu, its button, a click to fix it, a click to place it); its construction
	// is then worked off at once.
	internal static Building Built(BuildingType type, int x, int z)
	{
		// Unlocking clears the tutorial lock that would otherwise make the click play UI_CLICKFAIL
		// and start nothing.
		BuildButton(type).Unlock();
		// The first left click fixes the spot and the second places the building. Moving the mouse
		// one unit along z in between only sets the facing; in the first test, a move along x
		// gives a y rotation of 90.
		Then("button BuildMenuButton|button Build" + type + "|mouse " + x + " " + z + "|wait 0.5|left|mouse " + x + " " + (z + 1) + "|left");
		// Takes whichever building is IN_CONSTRUCTION, so an earlier unfinished site would be
		// found instead. Built avoids that by finishing each site before returning, as the ten
		// placements in the win test rely on.
		Building b = Session.Find<Building>(x0 => x0.m_state == BuildingState.IN_CONSTRUCTION);
		// Passing the full construction time completes the site in one call, with no settler
		// needed.
		b.Build(b.m_constructionTime);
		return b;
	}

	/// <summary>
	/// Popups are counted as active "BuildingPopupPanel(Clone)" objects, so a hidden popup that is
	/// kept around doesn't count.
	/// </summary>
	static int PopupsShown() { return Resources.FindObjectsOfTypeAll<RectTransform>().Count(r => r.name == "BuildingPopupPanel(Clone)" && r.gameObject.activeInHierarchy); }

	// An enemy of the raids' kind, come onto the island at (x, z).
	static Enemy Raider(string name, float x, float z)
	{
		// The prefab is the inactive Enemy of that name. Active enemies of the same name already
		// in the jungle are skipped.
		Enemy prefab = Resources.FindObjectsOfTypeAll<Enemy>().First(e => e.name == name && !e.gameObject.activeInHierarchy);
		// A y of 65 is the island's ground height used throughout these tests.
		return Object.Instantiate(prefab, new Vector3(x, 65f, z), Quaternion.identity);
	}

	[Fact]
	public void BuildModeTurnsAndPlacesTheBuildingForItsCostButNotOverAnother()
	{
		Play("wait 1");
		BuildButton(BuildingType.Tower).Unlock();
		Stock(ResourceType.Wood, 2);
		// Moving the mouse to 350 after the first click turns the building toward +x without
		// placing it, so the state dump still shows it INACTIVE.
		string s = Then("button BuildMenuButton|button BuildTower|mouse 345 330|wait 0.5|left|mouse 350 330|state");
		Assert.Contains("game state: Build", s);
		Assert.Contains("building Tower(Clone): INACTIVE (345.0, 65.0, 330.0)", s);
		// Session.Find with an always-true filter works here because the tower is the only
		// building so far.
		Assert.Equal(90f, Session.Find<Building>(b => true).transform.eulerAngles.y, 1);
		s = Then("left|state");
		Assert.Contains("game state: Default", s);
		Assert.Contains("building Tower(Clone): IN_CONSTRUCTION (345.0, 65.0, 330.0)", s);
		// Wood shows the cost: the stock was 6 (see the next test) plus the 2 added above, which
		// is 8, and the tower took 4.
		Assert.Contains("base storage: food 8, wood 4, stone 4", s);
		// The new tower is held one unit diagonally from the placed one, so the overlap puts it in
		// ERROR and the single click doesn't place it.
		s = Then("button BuildMenuButton|button BuildTower|mouse 346 331|wait 0.5|left|state");
		Assert.Contains("game state: Build", s);
		Assert.Contains("building Tower(Clone): ERROR (346.0, 65.0, 331.0)", s);
		// A build button clicked while a building is being placed starts nothing and throws nothing.
		Assert.Equal("", Session.Errors(() => Then("button BuildMenuButton|button BuildTower")));
		// Two buildings: the placed tower and the one still held in ERROR.
		Assert.Equal(2, Object.FindObjectsOfType<Building>().Length);
		// Escape drops the held building so nothing is left in build mode.
		Then("key Escape");
	}

	[Fact]
	public void BuildButtonsRefuseWhenLockedOrTooDearAbortCostsNothingAndLimitsDisable()
	{
		// The tower button is still locked at the start, so the click fails and nothing is placed.
		Play("wait 1|button BuildMenuButton|button BuildTower");
		Assert.True(Playing(MiscSounds.UI_CLICKFAIL));
		Assert.Empty(Object.FindObjectsOfType<Building>());
		BuildButton(BuildingType.Loadout).Unlock();
		// Placement is aborted twice, once by a right click and once by Escape. The "wait 1.1"
		// lets the earlier fail sound end so that the later check for silence means something.
		string s = Then("wait 1.1|button BuildLoadout|mouse 345 330|wait 0.5|right|button BuildMenuButton|button BuildLoadout|wait 0.5|key Escape|state");
		Assert.Contains("game state: Default", s);
		Assert.Contains("panel: INVALID", s);
		// Wood is back at its starting 6, so an aborted placement costs nothing.
		Assert.Contains("wood 6", s);
		Assert.Empty(Object.FindObjectsOfType<Building>());
		Assert.False(Playing(MiscSounds.UI_CLICKFAIL));
		Built(BuildingType.Loadout, 345, 330);
		// Once the one Loadout allowed is built, its button is no longer interactable.
		Assert.False(BuildButton(BuildingType.Loadout).GetComponent<UnityEngine.UI.Button>().interactable);
		BuildButton(BuildingType.Tower).Unlock();
		Then("wait 1.1|button BuildMenuButton|button BuildTower");
		// With the limit reached and the tower too dear, the unlocked tower button still fails and
		// leaves the game state at Default.
		Assert.True(Playing(MiscSounds.UI_CLICKFAIL));
		Assert.Equal(GameState.Default, GameManager.GetGameState());
		Assert.Single(Object.FindObjectsOfType<Building>());
	}

	[Fact]
	public void SettlersBuildTheSiteWithTheHammerUntilItIsFinishedAndUnlocksOthers()
	{
		Play("wait 1");
		BuildButton(BuildingType.Tower).Unlock();
		// Ada at (332, 332) is selected and sent with a right click to the site at (345, 330). The
		// clicks at 350 and 332 first place the tower and then select her.
		Then("button BuildMenuButton|button BuildTower|mouse 345 330|wait 0.5|left|mouse 350 330|left|mouse 332 332|left|mouse 345 330|right|wait 3");
		Settler ada = S("Ada");
		Assert.Equal(EntityState.Construct, ada.currentStateName);
		Assert.True(ada.gear.workHammerModel.activeSelf);
		Building tower = Session.Find<Building>(b => true);
		Assert.Equal(BuildingState.IN_CONSTRUCTION, tower.m_state);
		// Farm stays locked while the tower is only under construction.
		Assert.True(BuildButton(BuildingType.Farm).lockedGameObject.activeSelf);
		string s = Then("wait 5|state");
		Assert.Contains("building Tower(Clone): FINISHED", s);
		// The 5 further seconds finish the build, and Ada falls back to Idle on her own.
		Assert.Matches(@"settler Ada: ON_ISLAND \S+ \S+ \S+ Idle", s);
		Assert.True(tower.buildingModel.activeSelf && !tower.constructionModel.activeSelf);
		// The finished model and collider replace the construction ones, so the building's
		// collision shape changes on completion.
		Assert.True(tower.finishedBuildingCollider.enabled && !tower.constructionSiteCollider.enabled);
		Assert.Contains(Object.FindObjectsOfType<AudioSource>(), a => a.isPlaying && a.clip.name == "CONSTRUCTION_FINISHED");
		Assert.False(BuildButton(BuildingType.Farm).lockedGameObject.activeSelf);
		// Finishing the tower unlocks the farm but not the blacksmith.
		Assert.True(BuildButton(BuildingType.Blacksmith).lockedGameObject.activeSelf);
		Assert.DoesNotContain("Tower", Object.FindObjectOfType<GUI_BuildingManager>().BuildingsLeftToBuild());
		// After the job, the hammer shown during construction is swapped back for her machete.
		Assert.True(ada.gear.macheteModel.activeSelf);
	}

	[Fact]
	public void RefinerySawsTwoWoodIntoAPlankUntilTheWoodRunsOutAndTurnsASecondSettlerAway()
	{
		Play("wait 1");
		// Stocking 2 extra wood leaves exactly 2 after the sawmill is built, which is enough for
		// one plank while Ada is alone.
		Stock(ResourceType.Wood, 2);
		Built(BuildingType.Sawmill, 345, 330);
		string s = Then("mouse 332 332|left|mouse 345 330|right|wait 6.5|state");
		// One plank means 2 wood was used. The flying plank item checked next is the visible
		// hand-off of the output.
		Assert.Contains("wood 2, stone 2, ore 0, plank 1", s);
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 65.0, 328.0) Refine", s);
		Assert.Contains(Object.FindObjectsOfType<FlyingItem>(), f => f.type == ResourceType.Plank);
		// Cy is sent to the now-busy sawmill and comes back Idle at his own spot. Meanwhile Ada
		// saws the last 2 wood into plank 2, which takes wood from 2 to 0.
		s = Then("mouse 330 336|left|mouse 345 330|right|wait 3|state");
		Assert.Contains("wood 0, stone 2, ore 0, plank 2", s);
		// With no wood left, Ada leaves the refinery on her own and stands Idle just outside.
		Assert.Contains("settler Ada: ON_ISLAND (343.0, 65.0, 331.5) Idle", s);
		Assert.Contains("settler Cy: ON_ISLAND (330.0, 65.0, 336.0) Idle", s);
	}

	// Ada and Cy are sent one after the other to a building at (345, 330), before either is there: Ada, the nearer, gets
	// in; Cy, coming second or called off on the way, leaves her at work.
	static string BothSentTo(BuildingType type, string then)
	{
		// The session resets here, so BothSentTo can be called several times in one test.
		Play("wait 1");
		Stock(ResourceType.Wood, 2);
		Built(type, 345, 330);
		// Ada is ordered first and, being nearer, reaches the building first. Anything in "then"
		// runs after both orders are given.
		return Then("mouse 332 332|left|mouse 345 330|right|mouse 330 336|left|mouse 345 330|right|" + then);
	}

	[Fact]
	public void ASecondSettlerSentAlongIsTurnedAwayOrCalledOffWithoutDisturbingTheFirst()
	{
		// Cy's turned-away spot is only known within a range near the building, hence the pattern
		// rather than an exact position.
		const string cyTurnedAway = @"settler Cy: ON_ISLAND \(34[0-4]\.\d, 65\.0, 33\d\.\d\) Idle";
		string s = BothSentTo(BuildingType.Sawmill, "wait 5|state");
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 65.0, 328.0) Refine", s);
		Assert.Matches(cyTurnedAway, s);

		// The right click at (332, 340) after 4.2 s goes to Cy, the last selected, while he is
		// still walking. It recalls only him.
		s = BothSentTo(BuildingType.Sawmill, "wait 4.2|mouse 332 340|right|state");
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 65.0, 328.0) Refine", s);
		Assert.Matches(@"settler Cy: ON_ISLAND \(3[34]\d\.\d, 65\.0, 33[1-9]\.\d\) Travel", s);
		// Ada stays inside, so the refinery is still Busy after Cy's order is changed.
		Assert.True(Object.FindObjectOfType<Refinary>().Busy);

		s = BothSentTo(BuildingType.Tower, "wait 5|state");
		// The guard's height of 69 against the ground's 65 shows Ada standing up on the tower.
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 69.0, 330.0) Tower", s);
		Assert.Matches(cyTurnedAway, s);
		Assert.True(Object.FindObjectOfType<Tower>().busy);

		s = BothSentTo(BuildingType.Loadout, "wait 5|state");
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 65.0, 330.0) Loadout", s);
		Assert.Matches(cyTurnedAway, s);
		Assert.Contains("panel: Loadout", s);
		// Closing the Loadout panel releases Ada, who steps out south of the building to z 327.
		s = Then("button LoadoutExit|wait 3|state");
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 65.0, 327.0) Idle", s);
	}

	[Fact]
	public void TowerGuardClimbsUpShootsEnemiesInRangeAndComesDownAgain()
	{
		Play("wait 1");
		Built(BuildingType.Tower, 345, 330);
		// The 3.5 s wait is long enough for Ada to walk over and climb up.
		string s = Then("mouse 332 332|left|mouse 345 330|right|wait 3.5|state");
		Assert.Contains("settler Ada: ON_ISLAND (345.0, 69.0, 330.0) Tower", s);
		Assert.True(S("Ada").gear.musketModel.activeSelf);
		Enemy bear = Raider("Bear", 352f, 340f);
		Then("wait 2.05");
		// A bear placed about 12 m away has dropped to 60 health after just over 2 s of shooting.
		Assert.Equal(60, bear.health);
		// Ada is still selected, so the right click orders her off the tower, and at ground height
		// 65 she heads away.
		s = Then("mouse 332 340|right|state");
		Assert.Matches(@"settler Ada: ON_ISLAND \(34\d\.\d, 65\.0, 33\d\.\d\) Travel", s);
		Assert.False(Object.FindObjectOfType<Tower>().busy);
	}

	[Fact]
	public void TrapCatchesAnEnemyAndASettlerSetsItAgain()
	{
		Play("wait 1");
		Built(BuildingType.BearTrap, 345, 330);
		Trap trap = Object.FindObjectOfType<Trap>();
		// The bear appears right on the trap, and 0.1 s is enough for the trap to hit it for the
		// expected 40 health.
		Enemy bear = Raider("Bear", 345f, 330f);
		Then("wait 0.1");
		Assert.Equal(40, bear.health);
		// A sprung trap reports false until it is set again.
		Assert.False(trap.GetSetTrap());
		// The bear is removed first so that it doesn't trigger or block the re-setting.
		Object.Destroy(bear.gameObject);
		string s = Then("mouse 332 332|left|mouse 345 330|right|wait 0.5|state");
		// Hovering the sprung trap gives the Interaction cursor, and the dump then lists the
		// trap's health.
		Assert.Contains("cursor: Interaction", s);
		Assert.Contains(") Trap health", s);
		s = Then("wait 4|state");
		// About 4 s of Ada's work sets the trap again.
		Assert.True(trap.GetSetTrap());
		Assert.Matches(@"settler Ada: ON_ISLAND \(34\d\.\d, 65\.0, 3[23]\d\.\d\) Idle", s);
	}

	[Fact]
	public void FarmPlantsGrowIntoFoodAndReseedOnceGathered()
	{
		Play("wait 1");
		// The Farm component sits on a child of the building, hence GetComponentInChildren.
		Farm farm = Built(BuildingType.Farm, 345, 330).GetComponentInChildren<Farm>();
		Then("wait 3");
		FarmPlant plant = farm.plants[0];
		// After 3 s a plant is partly grown: its scale lies between the seed and grown scales with
		// 0.1 margin on each side.
		Assert.InRange(plant.transform.localScale.x, farm.seedScale.x + 0.1f, farm.grownScale.x - 0.1f);
		Then("wait 5.5");
		Assert.All(farm.plants, p => Assert.True(p.fullyGrown));
		// Each grown plant spawns a food Resource named after the plant prefab. There are 4 of
		// them, one per plant, and the plant's own mesh is hidden meanwhile.
		Resource[] food = Object.FindObjectsOfType<Resource>().Where(r => r.name == "FarmPlant(Clone)").ToArray();
		Assert.Equal(4, food.Length);
		Assert.All(food, r => Assert.Equal("Food", r.tag));
		Assert.False(plant.GetComponent<MeshRenderer>().enabled);
		// The food lying within 0.1 of the watched plant is the one it spawned. Destroying it
		// stands in for gathering.
		Resource first = food.First(r => Vector3.Distance(r.transform.position, plant.transform.position) < 0.1f);
		Object.Destroy(first.gameObject);
		Then("wait 2.5");
		// 2.5 s after gathering, the plant still counts as fully grown; only after 5 s in all does
		// it show again as a seedling.
		Assert.True(plant.fullyGrown);
		Then("wait 2.5");
		Assert.False(plant.fullyGrown);
		Assert.True(plant.GetComponent<MeshRenderer>().enabled);
	}

	[Fact]
	public void HealersHutHealsSettlersWithinItsRadius()
	{
		Play("wait 1");
		HealersHut hut = Built(BuildingType.HealersHut, 336, 336).GetComponentInChildren<HealersHut>();
		Settler ada = S("Ada"), cy = S("Cy");
		ada.health = 60;
		// Cy is moved 16 m west of the hut's (336, 336) to put him outside its radius, while Ada
		// at (332, 332) stays inside.
		cy.transform.position = new Vector3(320f, 65f, 336f);
		cy.health = 60;
		Then("wait 2.05");
		// One heal tick within 2.05 s adds exactly healAmount to Ada, and Cy stays at 60.
		Assert.Equal(60 + hut.healAmount, ada.health);
		Assert.Equal(60, cy.health);
		// A playing heal particle system placed at Ada shows which settler was healed.
		Assert.Contains(hut.GetComponentsInChildren<ParticleSystem>(), p => p.isPlaying && Vector3.Distance(p.transform.position, ada.transform.position) < 0.5f);
	}

	[Fact]
	public void BlacksmithSellsTheHammerAndMortarAndShowsItsPopupWhileWorked()
	{
		// Without stock, the hammer button only plays the fail sound and unlocks nothing.
		Play("wait 1|button HammerButton");
		Assert.True(Playing(MiscSounds.UI_CLICKFAIL));
		Assert.False(S("Ada").GetComponentInChildren<Gear_Hammer>(true).unlocked);
		BlacksmithCostCheck hammer = Session.Find<BlacksmithCostCheck>(c => c.name == "HammerButton");
		// The button's colour shows affordability: disabledBlock's colour while too dear, and
		// activeBlock's colour once stocked.
		Assert.Equal(hammer.disabledBlock.normalColor, hammer.button.colors.normalColor);
		Stock(ResourceType.Ingot, 5);
		Stock(ResourceType.Plank, 4);
		Stock(ResourceType.Slab, 4);
		// The 0.1 s wait lets the cost check see the new stock before the colour is compared.
		Then("wait 0.1");
		Assert.Equal(hammer.activeBlock.normalColor, hammer.button.colors.normalColor);
		string s = Then("button HammerButton|button MortarButton|state");
		// Buying both items leaves plank 2, slab 2 and ingot 0 from the 4, 4 and 5 stocked.
		Assert.Contains("plank 2, slab 2, ingot 0", s);
		// A purchase unlocks the gear on every settler, not only a selected one.
		Assert.All(Object.FindObjectsOfType<Settler>(), x => Assert.True(x.GetComponentInChildren<Gear_Hammer>(true).unlocked && x.GetComponentInChildren<Gear_Mortar>(true).unlocked));
		// An item already bought can't be bought again, so its button turns non-interactable.
		Assert.False(Session.Find<UnityEngine.UI.Button>(b => b.name == "MortarButton").interactable);

		Built(BuildingType.Blacksmith, 345, 330);
		Assert.Equal(0, PopupsShown());
		// The popup only appears once Ada is working inside, and it closes again when she is
		// ordered out.
		Then("mouse 332 332|left|mouse 345 330|right|wait 4");
		Assert.Equal(1, PopupsShown());
		Then("mouse 332 340|right");
		Assert.Equal(0, PopupsShown());
	}

	[Fact]
	public void WinButtonListsTheBuildingsLeftThenOpensTheWinPanel()
	{
		// Carriage returns are stripped so the newline-separated list can be matched on any
		// platform.
		string s = Play("wait 1|hover WinButton|wait 0.6|state").Replace("\r", "");
		Assert.Contains("tooltip: ", s);
		Assert.Contains("Buildings left to build:\nBlacksmith\nFarm\nTower", s);
		// With buildings left, clicking the win button opens no panel.
		Then("leave WinButton|button WinButton");
		Assert.Contains("panel: INVALID", Then("state"));
		// The stock covers all ten buildings, placed back to back in the loop below.
		Stock(ResourceType.Wood, 40);
		Stock(ResourceType.Stone, 20);
		Stock(ResourceType.Plank, 2);
		Stock(ResourceType.Slab, 2);
		for (int i = 0; i < 10; i++)
			Built((BuildingType)i, 325 + i % 5 * 6, i < 5 ? 322 : 328);
		s = Then("wait 0.1|hover WinButton|wait 0.6|state");
		Assert.Contains("You have completed the GGC Demo.", s);
		s = Then("leave WinButton|button WinButton|state");
		// Once nothing is left to build, the tooltip changes text and the same button opens the
		// Win panel along with the win-screen addon.
		Assert.Contains("panel: Win", s);
		Assert.True(GUIManager.instance.winScreenAddon.activeSelf);
	}
}
