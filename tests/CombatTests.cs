/*
 * Plays the game scene to check combat: attack orders, enemies' attacks, health bars, the downed
 * and revived state, losing, and every gear ability. Each test calls Start, which resets the
 * static game state and plays scene 1 for a short wait. A test then brings an enemy onto the
 * island with Bring, or instantiates an inactive enemy prefab. Asserted numbers follow from a
 * beetle's 30 and a settler's 100 health, as the health bar checks show.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Combat, health, healing and abilities, played in the game scene. The jungle's enemies stand in for a raid: a test
// brings one up onto the island next to the settlers (Ada: machete + medpack, Cy: machete + armor, Bo downed at start).
public class CombatTests
{
	// The game state is static (it outlives scenes, as in Unity): each test starts from Default.
	static void Start(string wait = "wait 0.5")
	{
		GameManager.SetGameState(GameState.Default, true);
		// The default wait lets the settlers and their popups set up. The lose test passes a
		// longer wait.
		Session.Play(1, wait);
	}

	static Settler S(string name) { return Session.Find<Settler>(s => s.name == name); }

	static Enemy Bring(string name, float x, float z)
	{
		// Only an enemy still IN_JUNGLE is taken, so calling Bring twice with the same name moves
		// two different enemies.
		Enemy e = Session.Find<Enemy>(x0 => x0.name == name && x0.locationStatus == LocationStatus.IN_JUNGLE);
		e.transform.position = new Vector3(x, 65f, z);
		// The status has to be flipped as well as the position, since island enemies and jungle
		// enemies choose their targets differently, as the last tests show.
		e.locationStatus = LocationStatus.ON_ISLAND;
		return e;
	}

	/// <summary>
	/// A popup is matched to its settler by identity, not by name.
	/// </summary>
	static GUI_CharacterPopup Popup(string settler) { return Session.Find<GUI_CharacterPopup>(p => p.GetSettler() == S(settler)); }

	[Fact]
	public void SettlerOrderedOntoAnEnemyClosesInAndHitsItUntilItDies()
	{
		Start();
		Enemy beetle = Bring("Beetle", 346f, 346f);
		// Ada is selected, and the right click on the beetle gives the Attack cursor and puts her
		// in Combat.
		string s = Session.Then("mouse 332 332", "left", "mouse 346 346", "right", "wait 0.5", "state");
		Assert.Contains("cursor: Attack", s);
		Assert.Matches(@"settler Ada: ON_ISLAND \(33\d\.\d, 65\.0, 33\d\.\d\) Combat", s);
		s = Session.Then("wait 8", "state");
		Assert.True(beetle.IsDead());
		// A dead enemy no longer appears in the state dump.
		Assert.DoesNotContain("enemy Beetle: ON_ISLAND", s);
		Assert.Matches(@"settler Ada: ON_ISLAND \(34\d\.\d, 65\.0, 34\d\.\d\) Idle", s);
		// Cy is never involved: he stays at his start spot with full health.
		Assert.Matches(@"settler Cy: ON_ISLAND \(330\.0, 65\.0, 336\.0\) Idle health 100/100", s);
	}

	[Fact]
	public void EnemyAttacksTheSettlersNearItAndTheBearSmashesThem()
	{
		Start();
		// The bear lands 4 m from Ada and within reach of all three settlers.
		Bring("Bear", 326f, 330f);
		string s = Session.Then("wait 3", "state");
		Assert.Matches(@"enemy Bear: ON_ISLAND .* Combat", s);
		// smash 15 to each settler within 3 m, armor takes 30 % off Cy's
		Assert.Matches(@"settler Ada: .* health 85/100", s);
		Assert.Matches(@"settler Cy: .* health 90/100", s);
		// Bo was already downed at the start and stays at 0.
		Assert.Matches(@"settler Bo: .* Incapacitated health 0/100", s);
	}

	[Fact]
	public void HitsShowAndMoveTheHealthbarAndADeadEnemyIsGoneFiveSecondsLater()
	{
		Start();
		Enemy beetle = Bring("Beetle", 338f, 327f);
		Session.Then("wait 1.5");
		// After 1.5 s the beetle is hit but not yet dead, so its health is between 1 and 29.
		Assert.InRange(beetle.health, 1, 29);
		// The slider shows health out of the beetle's 30.
		Assert.Equal(beetle.health / 30f, beetle.healthBar.healthSlider.value, 3);
		Assert.Contains(Engine.allObjects, g => g.name.StartsWith("HitEffect") && g.activeInHierarchy);
		Session.Then("wait 2.5");
		Assert.True(beetle.IsDead());
		// On death, the kill effect replaces the graphics until the object is destroyed.
		Assert.True(beetle.killEffect.activeSelf);
		Assert.False(beetle.graphics.activeSelf);
		Session.Then("wait 5");
		// Unity's == reports the destroyed beetle as null 5 s after it died.
		Assert.True(beetle == null);
	}

	[Fact]
	public void LastStandingSettlerDownedOpensTheLosePanelThreeSecondsLater()
	{
		Start("wait 3.5");
		// The true flag is passed along with damage far above 100, taking Ada straight to 0.
		S("Ada").Damage(500, true);
		string s = Session.Then("mouse 332 332", "left", "state");
		Assert.Matches(@"settler Ada: .* Incapacitated health 0/100", s);
		// A downed settler can't be selected, so the click leaves the selection empty.
		Assert.Contains("selected: \n", s.Replace("\r", ""));
		Assert.True(((GUI_Healthbar_Settler)S("Ada").healthBar).reviveImage.gameObject.activeSelf);
		Assert.True(S("Ada").audioContainer.GetAudioSource(SettlerSounds.DEATHSCREAM).isPlaying);
		s = Session.Then("wait 3.5", "state");
		// Cy is still standing, so no Lose panel appears.
		Assert.Contains("panel: INVALID", s);
		S("Cy").Damage(500, true);
		s = Session.Then("wait 2.5", "state");
		// 2.5 s after the last settler goes down, the panel is still closed; it opens between 2.5
		// and 3.2 s, with the music switched to silence.
		Assert.Contains("panel: INVALID", s);
		s = Session.Then("wait 0.7", "state");
		Assert.Contains("panel: Lose", s);
		Assert.Contains("music: silence_plain", s);
	}

	[Fact]
	public void SettlerOrderedOntoADownedOneRevivesItWithReviveHealth()
	{
		Start();
		S("Cy").Damage(500, true);
		string s = Session.Then("mouse 332 332", "left", "mouse 330 336", "right", "wait 1", "state");
		// Right-clicking a downed settler gives the Revive cursor.
		Assert.Contains("cursor: Revive", s);
		Assert.Matches(@"settler Ada: .* Revive", s);
		Assert.Matches(@"settler Cy: .* Incapacitated health 0/100", s);
		s = Session.Then("wait 3.5", "state");
		Assert.Matches(@"settler Ada: .* Idle", s);
		// A revived settler returns at 50 of 100 health.
		Assert.Matches(@"settler Cy: .* Idle health 50/100", s);
	}

	[Fact]
	public void AbilityButtonTargetsAndTheSettlerWhirlsOnTheEnemiesThere()
	{
		Start();
		// Two beetles stand about 1.5 m from the point (345, 345) that is about to be targeted.
		Enemy a = Bring("Beetle", 345f, 346.5f), b = Bring("Beetle", 346.5f, 345f);
		// Popup0Hand is Ada's hand ability, and Popup2Body is Cy's body ability in later tests.
		string s = Session.Then("button Popup0Hand", "mouse 345 345", "state");
		Assert.Contains("game state: TargetingAbillity", s);
		// The area marker follows the mouse, 0.25 above ground level.
		Assert.Contains(Engine.allObjects, g => g.name.StartsWith("AbilityArea") && g.activeInHierarchy && (g.transform.position - new Vector3(345f, 65.25f, 345f)).magnitude < 0.01f);
		s = Session.Then("left", "state");
		Assert.Contains("game state: Default", s);
		Assert.Matches(@"settler Ada: .* Ability", s);
		Session.Then("wait 7");
		Assert.True(a.IsDead() && b.IsDead());
		GUI_CharacterPopup popup = Popup("Ada");
		// While the ability cools down, its button is off and shows the seconds left, 1 to 6 at
		// this moment, and 6 s later it is back.
		Assert.False(popup.handEquipmentButton.interactable);
		Assert.True(popup.handCooldownText.gameObject.activeSelf);
		Assert.InRange(int.Parse(popup.handCooldownText.text), 1, 6);
		Session.Then("wait 6");
		Assert.True(popup.handEquipmentButton.interactable);
		Assert.False(popup.handCooldownText.gameObject.activeSelf);
	}

	// ---- the rules the jobs rest on ----

	[Fact]
	public void MusketShowsItsShotLineAndMortarShellsSplashNearbyEnemies()
	{
		Start();
		S("Cy").gear.EquipHandItem(GearType.Musket);
		Enemy beetle = Bring("Beetle", 330f, 343f);
		Session.Then("wait 0.4");
		// One musket shot takes the beetle from 30 to 18, so a shot does 12.
		Assert.Equal(18, beetle.health);
		Assert.True(S("Cy").gear.musketLineRenderer.gameObject.activeSelf);

		// Start resets between the musket part and the mortar part, so the two don't share
		// enemies.
		Start();
		S("Cy").gear.EquipHandItem(GearType.Mortar);
		Enemy a = Bring("Beetle", 322f, 336f), b = Bring("Beetle", 322f, 337f), target = Bring("SpittingBeetle", 323f, 336.5f);
		Session.Then("wait 0.1");
		// After 0.1 s, a single shell is in flight.
		Assert.Single(Object.FindObjectsOfType<Projectile>());
		Session.Then("wait 0.3");
		// The target takes 25 (30 to 5), and beetles within about 1 m take 5 splash each (30 to
		// 25).
		Assert.Equal(new[] { 25, 25, 5 }, new[] { a.health, b.health, target.health });
		// a shell whose target is gone meanwhile lands where the target was, and is gone too
		Projectile[] flying = Object.FindObjectsOfType<Projectile>();
		// Ordering a new shot directly gives exactly one new Projectile, which is picked out
		// against the ones already flying.
		S("Cy").handItem.Attack(S("Cy"), a);
		Projectile shell = Object.FindObjectsOfType<Projectile>().Except(flying).Single();
		Object.Destroy(a.gameObject);
		Session.Then("wait 0.5");
		Assert.True(shell == null);
	}

	[Fact]
	public void HammerHitKnocksTheEnemyBackThenItFightsOn()
	{
		Start();
		S("Cy").gear.EquipHandItem(GearType.Hammer);
		Enemy beetle = Bring("Beetle", 324f, 336f);
		Session.Then("wait 1");
		Assert.Equal(EntityState.Knockback, beetle.currentStateName);
		// One hammer hit does 15 and starts Knockback, which lasts less than 0.7 s.
		Assert.Equal(15, beetle.health);
		Session.Then("wait 0.7");
		Assert.Equal(EntityState.Combat, beetle.currentStateName);
	}

	[Fact]
	public void SpitSplashesTheSettlersBesideItsTarget()
	{
		Start();
		Enemy spitter = Bring("SpittingBeetle", 322f, 336.5f);
		S("Ada").transform.position = new Vector3(330f, 65f, 337.5f);
		// The spit is aimed at Cy, and Ada, moved 1.5 m from him, is splashed the same 2.
		spitter.handItem.Attack(spitter, S("Cy"));
		Session.Then("wait 0.6");
		Assert.Equal(new[] { 98, 98 }, new[] { S("Cy").health, S("Ada").health });
	}

	[Fact]
	public void OnlyTheSpitterTakesASettlerInsideATowerForATarget()
	{
		Start();
		// The tower is placed and built just as BuildingTests.Built does it.
		Resources.FindObjectsOfTypeAll<GUI_Building>().First(b => b.buildingType == BuildingType.Tower).Unlock();
		Session.Then("button BuildMenuButton", "button BuildTower", "mouse 345 330", "wait 0.5", "left", "mouse 345 331", "left");
		Building tower = Session.Find<Building>(b => b.m_state == BuildingState.IN_CONSTRUCTION);
		tower.Build(tower.m_constructionTime);
		Session.Then("mouse 332 332", "left", "mouse 345 330", "right", "wait 3.5");
		Assert.True(S("Ada").IsInTower());
		// the tower ends the tutorial's day: the jungle's enemies are gone, raiders of the same prefabs come instead
		Enemy[] prefabs = Resources.FindObjectsOfTypeAll<Enemy>().Where(e => !e.gameObject.activeInHierarchy).ToArray();
		Enemy beetle = Object.Instantiate(prefabs.First(e => e.name == "Beetle"), new Vector3(350f, 65f, 331f), Quaternion.identity);
		Enemy spitter = Object.Instantiate(prefabs.First(e => e.name == "SpittingBeetle"), new Vector3(350f, 65f, 329f), Quaternion.identity);
		Session.Then("wait 0.3");
		// The plain beetle can't target Ada inside the tower and stays Idle, while the spitter
		// takes her for a target and fights.
		Assert.Equal(EntityState.Idle, beetle.currentStateName);
		Assert.Equal(EntityState.Combat, spitter.currentStateName);
	}

	[Fact]
	public void TargetingIsCancelledByEscapeOrARightClick()
	{
		Start();
		// Escape ends targeting before any click and hides the area marker.
		string s = Session.Then("button Popup0Hand", "mouse 340 333", "key Escape", "state");
		Assert.Contains("game state: Default", s);
		Assert.DoesNotContain(Engine.allObjects, g => g.name.StartsWith("AbilityArea") && g.activeInHierarchy);
		Assert.Contains("game state: TargetingAbillity", Session.Then("button Popup2Body", "state"));
		// A right click in targeting mode ends it without ordering Cy anywhere, and the ability
		// stays unused and ready.
		s = Session.Then("right", "wait 0.5", "state");
		Assert.Contains("game state: Default", s);
		Assert.Matches(@"settler Cy: ON_ISLAND \(330\.0, 65\.0, 336\.0\) Idle", s);
		Assert.True(S("Cy").bodyItem.AbilityIsReady());
	}

	[Fact]
	public void MedpackHealsAndBackpackSpeedsUpTheSettlersInTheirRadiusUntilItsTicksEnd()
	{
		Start();
		S("Cy").Damage(50, true);
		S("Ada").Damage(30, true);
		// Ada's medpack area at (331, 334) covers Ada and Cy: Cy from 50 and Ada from 70 both
		// reach 100. Bo, who is downed, stays at 0.
		Session.Then("button Popup0Body", "mouse 331 334", "left", "wait 0.5");
		Assert.Equal(new[] { 100, 100, 0 }, new[] { S("Ada").health, S("Cy").health, S("Bo").health });
		// Equipping a backpack switches Ada's body ability to the speed boost.
		S("Ada").gear.EquipBodyItem(GearType.Backpack);
		Session.Then("wait 0.1", "button Popup0Body", "mouse 331 334", "left", "wait 0.3");
		// The boost raises speed from 3.5 to 5.5 for the settlers in the radius only; Bo's stays
		// at 3.5.
		Assert.Equal(new[] { 5.5f, 5.5f, 3.5f }, new[] { S("Ada").GetSpeed(), S("Cy").GetSpeed(), S("Bo").GetSpeed() });
		Session.Then("wait 5");
		// After the ticks end, both are back at 3.5.
		Assert.Equal(new[] { 3.5f, 3.5f }, new[] { S("Ada").GetSpeed(), S("Cy").GetSpeed() });
	}

	[Fact]
	public void TauntMarksTheEnemiesInItsRadiusAndRaisesTheArmorForBuffDuration()
	{
		Start();
		Bring("Beetle", 333f, 350f);
		Bring("Beetle", 327f, 350f);
		// The taunt at (330, 348) covers both beetles, each 3 m to one side.
		Session.Then("button Popup2Body", "mouse 330 348", "left", "wait 3.3");
		var armor = (Gear_Armor)S("Cy").bodyItem;
		// During the buff, damageReduction rises from 0.3 to 0.6, and each taunted enemy shows a
		// TauntIcon.
		Assert.Equal(0.6f, armor.damageReduction, 3);
		Assert.Equal(2, Engine.allObjects.Count(g => g.name.StartsWith("TauntIcon") && g.activeInHierarchy));
		Session.Then("wait 5.2");
		Assert.Equal(0.3f, armor.damageReduction, 3);
		Assert.Equal(0, Engine.allObjects.Count(g => g.name.StartsWith("TauntIcon") && g.activeInHierarchy));
	}

	[Fact]
	public void HammerSmashesMusketShootsABurningConeAndMortarDropsThreeBombsOnTheTargetedArea()
	{
		// smash: 20 and knockback to the beetles within 3 m of the spot
		Start();
		S("Ada").gear.EquipHandItem(GearType.Hammer);
		// The smash is aimed before the beetles arrive. They are then placed within 3 m of (333,
		// 330.5) and are hit when the smash lands.
		Session.Then("button Popup0Hand", "mouse 333 330.5", "left");
		Enemy a = Bring("Beetle", 334.5f, 328.5f), b = Bring("Beetle", 335.5f, 330f);
		Session.Then("wait 0.5");
		// A beetle's 30 minus 20 leaves 10.
		Assert.Equal(new[] { 10, 10 }, new[] { a.health, b.health });
		Assert.All(new[] { a, b }, e => Assert.Equal(EntityState.Knockback, e.currentStateName));

		// cone shot: 10 to both, then burning 2 a second (b is not Ada's next musket target yet)
		Start();
		S("Ada").gear.EquipHandItem(GearType.Musket);
		Session.Then("button Popup0Hand", "mouse 340 326", "left");
		a = Bring("Beetle", 337f, 329f);
		b = Bring("Beetle", 338f, 329.5f);
		Session.Then("wait 0.6");
		// The 10 from the cone takes b from 30 to 20, and the burn's 2 per second makes it 18
		// about 1 s later.
		Assert.Equal(20, b.health);
		// Ada may also be shooting a at the same time, so only a's drop is checked.
		Assert.True(a.health < 30);
		Session.Then("wait 1.1");
		Assert.Equal(18, b.health);

		// bombardment: three shells in the air, then 20 each on the beetles in the area
		Start();
		S("Ada").gear.EquipHandItem(GearType.Mortar);
		a = Bring("Beetle", 322f, 326f);
		b = Bring("Beetle", 321.5f, 327.5f);
		// The beetles stand within about 1 m of the targeted point.
		Session.Then("button Popup0Hand", "mouse 322.5 326.5", "left", "wait 1.6");
		Assert.Equal(3, Object.FindObjectsOfType<Projectile>().Length);
		Session.Then("wait 2.2");
		// Each beetle takes 20 from each of the three shells, so 30 - 60 = -30. Health is not
		// clamped at zero.
		Assert.Equal(new[] { -30, -30 }, new[] { a.health, b.health });
	}

	[Fact]
	public void EnemyLosingItsTargetRaidsOnTheIslandAndIdlesInTheJungle()
	{
		Start();
		Enemy beetle = Bring("Beetle", 324f, 336f);
		Session.Then("wait 0.5");
		Assert.Equal(EntityState.Combat, beetle.currentStateName);
		S("Cy").Damage(500, true);
		S("Ada").Damage(500, true);
		Session.Then("wait 0.2");
		// With all three settlers downed, an island enemy that lost its target turns to raiding.
		Assert.Equal(EntityState.Raid, beetle.currentStateName);

		Start();
		Enemy jungle = Session.Find<Enemy>(e => e.name == "Beetle");
		Settler cy = S("Cy");
		cy.transform.position = jungle.transform.position + new Vector3(-5f, 0f, 0f);
		// A jungle enemy only fights settlers whose status is IN_JUNGLE.
		cy.locationStatus = LocationStatus.IN_JUNGLE;
		Session.Then("wait 0.5");
		Assert.Equal(EntityState.Combat, jungle.currentStateName);
		cy.locationStatus = LocationStatus.IN_ELEVATOR;
		Session.Then("wait 0.2");
		// Once Cy counts as IN_ELEVATOR, the jungle beetle drops back to Idle.
		Assert.Equal(EntityState.Idle, jungle.currentStateName);
	}

	[Fact]
	public void HealIsRefusedWithoutTheMedpackAndGivesHealHealthAfterHealTimerWithIt()
	{
		Start();
		S("Cy").Damage(60, true);
		S("Ada").Damage(20, true);
		// Cy has no medpack, so the heal order is refused and he stays Idle.
		S("Cy").SwitchToHeal(S("Ada"));
		Assert.Equal(EntityState.Idle, S("Cy").currentStateName);
		S("Ada").SwitchToHeal(S("Cy"));
		Session.Then("wait 2.8");
		// The heal hasn't landed after 2.8 s, but it has by 3.2 s, adding 30 to Cy (58 to 88) and
		// returning Ada to Idle.
		Assert.Equal(new[] { 80, 58 }, new[] { S("Ada").health, S("Cy").health });
		Assert.Equal(EntityState.Heal, S("Ada").currentStateName);
		Session.Then("wait 0.4");
		Assert.Equal(new[] { 80, 88 }, new[] { S("Ada").health, S("Cy").health });
		Assert.Equal(EntityState.Idle, S("Ada").currentStateName);
	}

	[Fact]
	public void EnemyCarryingStolenFoodDropsItWhenItDies()
	{
		Start();
		Enemy beetle = Bring("Beetle", 338f, 327f);
		// Showing the stolen food mesh counts as the beetle carrying food.
		beetle.stolenFoodMesh.SetActive(true);
		Session.Then("wait 4");
		Assert.True(beetle.IsDead());
		Assert.False(beetle.stolenFoodMesh.activeSelf);
		int lying = Object.FindObjectsOfType<Storage>().Count(st => st.name.StartsWith("Item_Food") && st.transform.parent == null);
		int carried = Object.FindObjectsOfType<Settler>().Sum(x => x.storage.GetTotalResourceAmount(ResourceType.Food));
		// The dropped food counts whether it is still lying unparented or already picked up by a
		// settler, so 2 food is expected either way.
		Assert.Equal(2, lying + carried);
	}
}
