/*
 * Plays scene 1 with command scripts and polls live components to check gathering, noise-driven
 * spawning, collecting items from the ground, depositing, and the inventory and storage counters.
 * Play resets the static game state before each session. WaitUntil then advances simulated time in
 * fixed steps until a condition holds, and fails the test on timeout. The helpers find settlers by
 * name and resources by position, list items lying on the ground or flying to a counter, and
 * rebuild the storage line of the state text so that Counters can be matched against it.
 */
using System.Linq;
using UnityEngine;
using Xunit;

// Gathering, noise, collecting, depositing and the storage counters, played in the game scene.
public class GatheringTests
{
	// The game state is static (it outlives scenes): a test starts from Default whatever the last one left.
	static string Play(params string[] commands)
	{
		GameManager.SetGameState(GameState.Default, true);
		return Session.Play(1, commands);
	}

	/// <summary>
	/// One frame at 30 fps, used as the polling step where a change must be caught on the frame it
	/// happens.
	/// </summary>
	const float Frame = 1f / 30f;

	/// <summary>
	/// The condition is checked before each step, so one that already holds costs no time. With
	/// seconds 3 and a step of 0.1 the loop allows about 30 steps before it fails. The invariant
	/// culture keeps a period as the decimal mark in the wait command.
	/// </summary>
	static void WaitUntil(System.Func<bool> done, float seconds, float step = 0.1f)
	{
		for (float t = 0f; !done(); t += step)
		{
			Assert.True(t < seconds, "timed out");
			Session.Then("wait " + step.ToString(System.Globalization.CultureInfo.InvariantCulture));
		}
	}

	/// <summary>
	/// Drops y and formats with the invariant culture, so a point such as (355.5, 65, 325) becomes
	/// "mouse 355.5 325".
	/// </summary>
	static string Mouse(Vector3 p) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "mouse {0} {1}", p.x, p.z); }

	static Settler Settler(string name) { return Session.Find<Settler>(s => s.GetComponent<SettlerInfo>().name == name); }
	/// <summary>
	/// Horizontal distance: a's y is set to b's before measuring, and because Vector3 is a struct
	/// the caller's value is left unchanged.
	/// </summary>
	static float Flat(Vector3 a, Vector3 b) { a.y = b.y; return Vector3.Distance(a, b); }

	static Resource ResourceAt(float x, float z)
	{
		var at = new Vector3(x, 65f, z);
		// Only island resources above height 60 are considered; First throws if there are none.
		return Object.FindObjectsOfType<Resource>().Where(r => r.transform.position.y > 60f).OrderBy(r => Vector3.Distance(r.transform.position, at)).First();
	}

	// A pickup after the selection's Update shows on the next frame: wait for a frame without one.
	static void Settle(params Settler[] settlers)
	{
		int last = -1;
		// Stops once two reads in a row of the summed carried weight are equal. last starts at -1,
		// so the first read never counts as settled. Polls each frame for up to 3 s.
		WaitUntil(() => { int sum = settlers.Sum(s => s.storage.GetTotalWeight()), was = last; last = sum; return sum == was; }, 3f, Frame);
	}

	static int Carried(Settler s, ResourceType type) { return s.storage.GetTotalResourceAmount(type); }
	// Items lying on the ground, ready to be collected.
	static ResourcePhysicsMovement[] Lying() { return Object.FindObjectsOfType<ResourcePhysicsMovement>().Where(p => p.canCollect && p.body.velocity == Vector3.zero).ToArray(); }

	static FlyingItem[] Flying(ResourceType type) { return Object.FindObjectsOfType<FlyingItem>().Where(f => f.type == type).ToArray(); }
	/// <summary>
	/// An item counts as arrived when it is within 3 units of the counter image in anchored UI
	/// coordinates.
	/// </summary>
	static bool AtCounter(FlyingItem f, GUI_StatItem counter) { return Vector2.Distance(f.rectTransform.anchoredPosition, ((RectTransform)counter.image.transform).anchoredPosition) <= 3f; }

	static bool OnScreen(Camera camera, Vector3 p)
	{
		Vector3 v = camera.WorldToViewportPoint(p);
		// Viewport coordinates run from 0 to 1 across the camera's view, and the check requires
		// the point to lie strictly inside both ranges.
		return v.x > 0f && v.x < 1f && v.y > 0f && v.y < 1f;
	}

	static string Counters()
	{
		System.Func<ResourceType, int> n = StorageManager.instance.GetTotalResourceAmount;
		// Builds the line from StorageManager's totals in the state text's own format, so a match
		// shows that the text and the counters agree.
		return string.Format("base storage: food {0}, wood {1}, stone {2}, ore {3}, plank {4}, slab {5}, ingot {6}", n(ResourceType.Food), n(ResourceType.Wood),
			n(ResourceType.Stone), n(ResourceType.Ore), n(ResourceType.Plank), n(ResourceType.Slab), n(ResourceType.Ingot));
	}

	[Fact]
	public void ASettlerChopsATreeWithTheAxeTakesInItsWoodAndMovesOnToTheNearestTree()
	{
		// Sends the selected settler to chop the tree at (355, 325), and picks the tree nearest
		// (352, 320) as the one it should move on to.
		Play("wait 1", "mouse 332 332", "left", "mouse 355 325", "right");
		Settler ada = Settler("Ada");
		Resource tree = ResourceAt(355f, 325f), next = ResourceAt(352f, 320f);
		Assert.Equal(EntityState.Gather, ada.currentStateName);
		Assert.True(ada.gear.axeModel.activeSelf);

		WaitUntil(() => Object.FindObjectsOfType<ResourcePhysicsMovement>().Any(), 12f);
		ResourcePhysicsMovement item = Object.FindObjectOfType<ResourcePhysicsMovement>();
		Assert.True(Flat(ada.transform.position, tree.transform.position) < 2f);
		Assert.True(ada.animController.animator.GetBool("gathering"));
		Assert.True(ada.woodChopParticles.isPlaying);
		// When the first item drops, the tree still holds 3 and the settler carries nothing yet.
		Assert.Equal(3, tree.GetItem().amount);
		Assert.Equal(0, Carried(ada, ResourceType.Wood));

		WaitUntil(() => Carried(ada, ResourceType.Wood) == 1, 3f);
		// The lying item has been destroyed once it was taken in, and one wood item is now flying
		// to the counter.
		Assert.True(item == null);
		FlyingItem flying = Assert.Single(Flying(ResourceType.Wood));
		WaitUntil(() => !flying.gameObject.activeSelf, 1.5f, Frame);
		Assert.True(AtCounter(flying, GUIManager.instance.bottomLeftInventory.stat_wood));

		WaitUntil(() => tree == null, 6f);
		// After the first tree is used up, the settler reaches the next tree and keeps gathering
		// until it carries 4 wood.
		WaitUntil(() => Flat(ada.transform.position, next.transform.position) < 2f && ada.animController.animator.GetBool("gathering"), 5f);
		WaitUntil(() => Carried(ada, ResourceType.Wood) == 4, 3f);
		string state = Session.Then("state");
		Assert.Matches(@"settler Ada: ON_ISLAND \(\S+ \S+ \S+\) Gather health 100/100 carrying \[Wood 4\]", state);
		Assert.Contains("inventory: food 0, wood 4, stone 0, ore 0, load 4/10", state);
	}

	[Fact]
	public void OreHitsMakeNoiseThatSendsAGroupFromASpawnerOffScreenTowardsTheOre()
	{
		Play("wait 1", "mouse 330 336", "left", "mouse 318 356", "right");
		Settler cy = Settler("Cy");
		Resource ore = ResourceAt(318f, 356f);
		Vector3 orePosition = ore.transform.position;
		SoundLevelController sound = SoundLevelController.m_instance;
		// Instance IDs recorded now let the test tell new enemies apart from those already in the
		// scene.
		int[] before = Object.FindObjectsOfType<Enemy>().Select(e => e.GetInstanceID()).ToArray();
		Assert.True(cy.gear.pickaxeModel.activeSelf);

		WaitUntil(() => sound.currentSoundLevel > 0, 10f);
		// The first ore hit sets the noise level to 3, and repeated hits raise it to 18 without
		// spawning anything.
		Assert.Equal(3, sound.currentSoundLevel);
		Assert.True(cy.stoneChopParticles.isPlaying);
		WaitUntil(() => sound.currentSoundLevel == 18, 4f);
		Assert.Equal(before.Length, Object.FindObjectsOfType<Enemy>().Length);

		// Polling every frame catches the reset: the level goes from 18 straight to 0, and that is
		// when the group of two or three appears.
		WaitUntil(() => sound.currentSoundLevel != 18, 1f, Frame);
		Assert.Equal(0, sound.currentSoundLevel);
		Enemy[] group = Object.FindObjectsOfType<Enemy>().Where(e => !before.Contains(e.GetInstanceID())).ToArray();
		Assert.InRange(group.Length, 2, 3);
		CameraController cameras = Object.FindObjectOfType<CameraController>();
		// The spawner is taken to be the one horizontally nearest the first new enemy. Neither
		// camera sees it, and each group member starts within 3 m of it, in the jungle.
		BeetleSpawner spawner = Object.FindObjectsOfType<BeetleSpawner>().OrderBy(b => Flat(b.transform.position, group[0].transform.position)).First();
		Assert.False(OnScreen(cameras.islandCamera, spawner.transform.position) || OnScreen(cameras.jungleCamera, spawner.transform.position));
		float[] away = group.Select(e => Flat(e.transform.position, orePosition)).ToArray();
		Assert.All(group, e => Assert.True(Flat(e.transform.position, spawner.transform.position) < 3f));
		Assert.All(group, e => Assert.Equal(LocationStatus.IN_JUNGLE, e.locationStatus));

		// No ore lies within 10 m of the emptied one: the miner stops, the pickaxe put away.
		WaitUntil(() => ore == null && cy.currentStateName == EntityState.Idle, 4f);
		// Once the ore is used up the level is 3 and the pickaxe is put away.
		Assert.Equal(3, sound.currentSoundLevel);
		Assert.False(cy.gear.pickaxeModel.activeSelf);
		Session.Then("wait 2");
		// Two seconds later, every group member is more than 3 m closer to the ore's old position
		// than when it spawned; the miner holds 4 ore and stays idle.
		Assert.True(group.Select(e => Flat(e.transform.position, orePosition)).Zip(away, (now, then) => now < then - 3f).All(x => x));
		Assert.Equal(EntityState.Idle, cy.currentStateName);
		Assert.Equal(4, Carried(cy, ResourceType.Ore));

		// However often noise calls, no group comes from the spawner in the island camera's view.
		Assert.Contains(Object.FindObjectsOfType<BeetleSpawner>(), b => OnScreen(cameras.islandCamera, b.transform.position));
		before = Object.FindObjectsOfType<Enemy>().Select(e => e.GetInstanceID()).ToArray();
		// Twelve direct SpawnEnemy calls must not place a single new enemy in the island camera's
		// view.
		for (int i = 0; i < 12; i++) sound.SpawnEnemy(cy.transform);
		Assert.All(Object.FindObjectsOfType<Enemy>().Where(e => !before.Contains(e.GetInstanceID())), e => Assert.False(OnScreen(cameras.islandCamera, e.transform.position)));

		// With every spawner in view, noise calls no group at all.
		BeetleSpawner seen = Object.FindObjectsOfType<BeetleSpawner>().First(b => OnScreen(cameras.islandCamera, b.transform.position));
		// Moving every spawner onto one that the island camera sees leaves no unseen spawner, so
		// SpawnEnemy adds no enemies.
		foreach (BeetleSpawner b in Object.FindObjectsOfType<BeetleSpawner>()) b.transform.position = seen.transform.position;
		int enemies = Object.FindObjectsOfType<Enemy>().Length;
		sound.SpawnEnemy(cy.transform);
		Assert.Equal(enemies, Object.FindObjectsOfType<Enemy>().Length);
	}

	[Fact]
	public void AFullSettlerLeavesItemsLyingTheDenyCursorShowsAndAnotherSettlerCollectsThem()
	{
		// Sends one settler to (348, 336) and the other to chop the tree. Chopping fills the
		// chopper to 10 wood, and further items stay on the ground.
		Play("wait 1", "mouse 330 336", "left", "mouse 348 336", "right", "mouse 332 332", "left", "mouse 355 325", "right");
		Settler ada = Settler("Ada"), cy = Settler("Cy");
		// An item the ray reaches (no resource standing over it).
		System.Func<ResourcePhysicsMovement, bool> clear = p => Object.FindObjectsOfType<Resource>().All(r => Flat(r.transform.position, p.transform.position) > 1f);
		WaitUntil(() => ada.storage.IsFull() && Lying().Any(clear), 32f);
		Assert.Equal(10, Carried(ada, ResourceType.Wood));
		ResourcePhysicsMovement item = Lying().First(clear);
		Vector3 at = item.transform.position;
		// With the full settler selected, hovering over a lying item shows the deny cursor, and
		// nothing is taken.
		Assert.Contains("cursor: deny", Session.Then(Mouse(at), "state"));
		Assert.Equal(10, Carried(ada, ResourceType.Wood));
		Assert.True(item != null);

		// With the other settler selected, the same item shows the Interaction cursor. A right
		// click sends that settler to it, and it takes the item within 10 s from less than 4 m
		// away.
		Assert.Contains("cursor: Interaction", Session.Then(Mouse(cy.transform.position), "left", Mouse(at), "state"));
		Session.Then("right");
		Assert.Equal(EntityState.Travel, cy.currentStateName);
		WaitUntil(() => item == null, 10f);
		Assert.True(Flat(cy.transform.position, at) < 4f);
		Assert.True(Carried(cy, ResourceType.Wood) > 0);
		Assert.Equal(10, Carried(ada, ResourceType.Wood));

		// Settler.SwitchToCollect: a full settler goes idle and leaves the item; another walks there and takes it in.
		WaitUntil(() => Lying().Any(p => Flat(p.transform.position, cy.transform.position) > 4.5f), 12f);
		// Picks an item more than 4.5 m from the collector, so reaching it needs a walk;
		// SwitchToCollect is then called directly.
		Storage far = Lying().First(p => Flat(p.transform.position, cy.transform.position) > 4.5f).GetComponent<Storage>();
		ada.SwitchToCollect(far);
		Assert.Equal(EntityState.Collect, ada.currentStateName);
		Session.Then("wait 2");
		// Two seconds later the full settler stands idle by the item, which is still there.
		Assert.Equal(EntityState.Idle, ada.currentStateName);
		Assert.True(Flat(ada.transform.position, far.transform.position) < 2f);
		Assert.True(far != null);
		Assert.Equal(10, Carried(ada, ResourceType.Wood));

		int had = Carried(cy, ResourceType.Wood);
		cy.SwitchToCollect(far);
		Assert.Equal(EntityState.Collect, cy.currentStateName);
		WaitUntil(() => far == null, 6f);
		Assert.True(Carried(cy, ResourceType.Wood) > had);
	}

	[Fact]
	public void DepositMovesTheLoadIntoBaseStorageWithFlyingItemsRisingSoundFoodPilesAndCounters()
	{
		// Gathers food at (326, 344) and then deposits it at (340, 348).
		Play("wait 1", "mouse 332 332", "left", "mouse 326 344", "right");
		Settler ada = Settler("Ada");
		WaitUntil(() => Carried(ada, ResourceType.Food) == 3, 12f);
		Session.Then("mouse 340 348", "right");
		Assert.Equal(EntityState.Deposit, ada.currentStateName);
		int carried = 0;
		FlyingItem[] earlier = null;
		// Polling every frame records the last non-zero load and the food items already in flight
		// before the settler's food reaches 0.
		WaitUntil(() =>
		{
			int now = Carried(ada, ResourceType.Food);
			if (now > 0) { carried = now; earlier = Flying(ResourceType.Food); }
			return now == 0;
		}, 8f, Frame);
		// Storage should then hold 8 plus that load, for example 11 for a load of 3.
		int food = 8 + carried;

		Assert.Equal(EntityState.Idle, ada.currentStateName);
		Session.Then("wait 0.3");
		// Items already in flight before the deposit are excluded, leaving one flying item per
		// deposited unit.
		FlyingItem[] flying = Flying(ResourceType.Food).Except(earlier).ToArray();
		Assert.Equal(carried, flying.Length);
		AudioSource chime = Object.FindObjectOfType<StaticAudioPlayer>().GetAudioSource(MiscSounds.RESOURCE_UI);
		Assert.True(chime.isPlaying);
		// The chime's pitch grows with the amount: 0.8 × 1.0394601^n, which is about 0.898 for 3
		// items.
		Assert.Equal(0.8f * Mathf.Pow(1.0394601f, carried), chime.pitch, 3);
		Session.Then("wait 1.5");
		Assert.All(flying, f => Assert.True(!f.gameObject.activeSelf && AtCounter(f, GUIManager.instance.storageInventory.stat_food)));

		string state = Session.Then("state");
		Assert.Contains(Counters(), state);
		Assert.Contains("base storage: food " + food + ", wood 6, stone 4,", state);
		Assert.Contains("inventory: food 0, wood 0, stone 0, ore 0, load 0/10", state);
		Assert.Matches(@"food bar: " + food + @"\b", state);
		Assert.Equal(food, GUIManager.instance.foodBar.slider.value);
		// Each unit of food shows as one active chunk under the first shed's Foodstorage object.
		Transform chunks = Object.FindObjectOfType<FoodPiles>().sheds[0].Find("Foodstorage");
		Assert.Equal(food, chunks.Cast<Transform>().Count(c => c.gameObject.activeSelf));
	}

	[Fact]
	public void DepositIntoANearlyFullBaseStorageLeavesWhatDoesNotFitWithTheSettler()
	{
		Play("wait 1", "mouse 332 332", "left", "mouse 326 344", "right");
		Settler ada = Settler("Ada");
		WaitUntil(() => Carried(ada, ResourceType.Food) == 3, 12f);
		Storage storage = StorageManager.instance.GetClosestBaseStorage(Vector3.zero);
		// Fills storage with wood to one unit short of maxCapacity, so only one of the three food
		// fits: the food total goes from 8 to 9, and 2 stay with the settler.
		storage.AddResource(new ResourceItem(ResourceType.Wood, storage.maxCapacity - storage.GetTotalWeight() - 1));
		Session.Then("mouse 340 348", "right");
		WaitUntil(() => ada.currentStateName == EntityState.Idle, 8f);
		Assert.Equal(9, StorageManager.instance.GetTotalResourceAmount(ResourceType.Food));
		Assert.Equal(2, Carried(ada, ResourceType.Food));
	}

	[Fact]
	public void TheInventoryShowsTheSelectedSettlersSummedLoadAndZerosWithoutSelection()
	{
		// Shift-click adds a second settler to the selection; the inventory line then sums both
		// loads against a capacity of 20, two times 10.
		Play("wait 1", "mouse 332 332", "left", "wait 0.5", "hold LeftShift", "mouse 330 336", "left", "release LeftShift", "mouse 326 344", "right");
		Settler ada = Settler("Ada"), cy = Settler("Cy");
		Assert.Contains("selected: Ada, Cy", Session.Then("state"));
		WaitUntil(() => Carried(ada, ResourceType.Food) + Carried(cy, ResourceType.Food) >= 3, 12f);
		Settle(ada, cy);
		int a = Carried(ada, ResourceType.Food), c = Carried(cy, ResourceType.Food);
		string both = Session.Then("state");
		Assert.Contains(string.Format("inventory: food {0}, wood 0, stone 0, ore 0, load {0}/20", a + c), both);
		Assert.Contains(Counters(), both);

		// Left-clicking at (345, 320) leaves no settler selected; the inventory line then shows
		// zeros and load 1/1.
		Assert.Contains("inventory: food 0, wood 0, stone 0, ore 0, load 1/1", Session.Then("mouse 345 320", "left", "state"));
		// Selecting the second settler alone shows just its load out of 10, read after Settle so
		// that a pickup on that frame is included.
		Session.Then(Mouse(cy.transform.position), "left");
		Settle(cy);
		string one = Session.Then("state");
		Assert.Contains("selected: Cy", one);
		Assert.Contains(string.Format("inventory: food {0}, wood 0, stone 0, ore 0, load {0}/10", Carried(cy, ResourceType.Food)), one);
	}
}
