// The game scene's world half (GameScene, index 1): grounds, settlers, resources, elevator, buildings, enemies and their prefabs.
// Public fields for the GUI half (host/GameScene.Gui.cs), all set by BuildWorld() before BuildGui() runs:
//   GameObject prefabRoot          inactive root "Prefabs"; every prefab is a child of it (the GUI side puts its prefabs there too)
//   GameObject islandRoot, jungleRoot   root objects of the island and the jungle (tagged GameParent)
//   Vector3 islandCenter           (340, 65, 340): island ground top, 120 x 120 m
//   Vector3 jungleCenter           (340, 0, 340): jungle floor top, directly below the island, 240 x 240 m
//                                  (so the island camera must be above y 65 and within 50 m of it, the jungle camera between 0 and 50)
//   List<Settler> settlers         3 settlers on the island; settlers[1] is downed at start by MurderSettler; settlers[0] carries the medpack
//   BaseStorage baseStorage        on the island, with FoodPiles (a shed's Foodstorage chunks); starts with some food, wood and stone
//   Elevator elevator              starts at the island stop (its Start sends it down to the jungle stop)
//   Lever lever, jungleLever       the island's lever (the tutorial's) and one at the jungle stop; both work the elevator
//   Anchor anchor                  on the island (the loadout is the Loadout building the player builds)
//   List<Resource> resources       island resources first (the first Food one is the tutorial's food supply), then the jungle's
//   Dictionary<ResourceType, GameObject> itemPrefabs   collectable item prefab per resource type (all seven types)
//   GameObject beetlePrefab, spitterPrefab, bearPrefab   enemy prefabs (Enemy on the root)
//   List<Enemy> jungleEnemies      enemies standing in the jungle at start
//   List<BeetleSpawner> beetleSpawners   jungle spawners: [0] near the elevator's jungle stop (15 m, in the jungle camera's view), [1] and [2] far off both cameras' views
//   IslandEnemySpawner islandEnemySpawner   built here with its SpawnPoint children: nights -> waves -> groups of the enemy prefabs
//   Dictionary<BuildingType, Building> buildingPrefabs   one building prefab per BuildingType (10)
//   GameObject pathfindingObject; Grid grid; Pathfinding pathfinding   the object named "Pathfinding" over the island
//   GUI_Healthbar_Entity settlerHealthbarPrefab (a GUI_Healthbar_Settler), enemyHealthbarPrefab   UI prefabs the entities use
//   GameObject triggerZone         an OnTriggerEvent zone on the island showing triggerZoneSign while a settler is inside
// Each settler's GUI_SkillTreeCollection holds three trees of 3 column, 2 top-row and 2 bottom-row skills.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

partial class GameScene
{
	public GameObject prefabRoot, islandRoot, jungleRoot;
	public Vector3 islandCenter = new Vector3(340f, 65f, 340f), jungleCenter = new Vector3(340f, 0f, 340f);
	public List<Settler> settlers = new List<Settler>();
	public BaseStorage baseStorage;
	public Elevator elevator;
	public Lever lever, jungleLever;
	public Anchor anchor;
	public List<Resource> resources = new List<Resource>();
	public Dictionary<ResourceType, GameObject> itemPrefabs = new Dictionary<ResourceType, GameObject>();
	public GameObject beetlePrefab, spitterPrefab, bearPrefab;
	public List<Enemy> jungleEnemies = new List<Enemy>();
	public List<BeetleSpawner> beetleSpawners = new List<BeetleSpawner>();
	public IslandEnemySpawner islandEnemySpawner;
	public Dictionary<BuildingType, Building> buildingPrefabs = new Dictionary<BuildingType, Building>();
	public GameObject pathfindingObject;
	public Grid grid;
	public Pathfinding pathfinding;
	public GUI_Healthbar_Entity settlerHealthbarPrefab, enemyHealthbarPrefab;
	public GameObject triggerZone, triggerZoneSign;

	// Prefabs only the world uses
	GameObject hitEffectPrefab, abilityAreaPrefab, effectPrefab, farmPlantPrefab, tauntIconPrefab, popupPanelPrefab;
	Projectile spitProjectilePrefab, mortarProjectilePrefab;

	/// <summary>
	/// The call order matters because later steps copy references made by earlier ones. prefabRoot
	/// must exist before any prefab is built. The effect prefabs feed gear, enemies, spawners and
	/// popups, and the item prefabs feed every ResourceObject and each enemy's stolen food. The
	/// healthbar prefabs are copied into each settler and enemy, and the enemy prefabs are stored
	/// inside every Wave. baseStorage must be set before BuildElevator hands it to the elevator.
	/// Moving a step earlier would leave those references null, or make the itemPrefabs lookup
	/// throw.
	/// </summary>
	void BuildWorld()
	{
		prefabRoot = new GameObject("Prefabs");
		// Deactivating the root leaves every prefab parented under it inactive in the hierarchy,
		// while the scene objects built later under islandRoot and jungleRoot stay active.
		prefabRoot.SetActive(false);
		islandRoot = new GameObject("Island");
		islandRoot.tag = "GameParent";
		islandRoot.AddComponent<WorldWindState>();
		jungleRoot = new GameObject("Jungle");
		jungleRoot.tag = "GameParent";

		BuildEffectPrefabs();
		BuildItemPrefabs();
		BuildHealthbarPrefabs();
		BuildEnemyPrefabs();
		BuildBuildingPrefabs();

		// With the 2 m tall box lifted by half its height, the island slab spans y 63 to 65 and
		// the jungle slab y -2 to 0, so each top face sits exactly on its center's y.
		Ground(islandRoot.transform, "IslandGround", islandCenter, 120f);
		Ground(jungleRoot.transform, "JungleGround", jungleCenter, 240f);

		// The storage stands 8 m along z from the island center, at (340, 65, 348).
		BuildBaseStorage(At(islandCenter, 0f, 8f));
		BuildResources();
		// The order of these adds fixes the list indices: Ada, carrying the Medpack, becomes
		// settlers[0], and Bo, the only one passed downed = true, becomes settlers[1].
		settlers.Add(BuildSettler("Ada", Gender.Female, At(islandCenter, -8f, -8f), GearType.Machete, GearType.Medpack, false));
		settlers.Add(BuildSettler("Bo", Gender.Male, At(islandCenter, -4f, -10f), GearType.Musket, GearType.Backpack, true));
		settlers.Add(BuildSettler("Cy", Gender.Male, At(islandCenter, -10f, -4f), GearType.Machete, GearType.Armor, false));
		// Both stops are 32 m along x from their centers, at (372, 65, 340) and (372, 0, 340),
		// well inside the 60 m half-widths of both grounds.
		BuildElevator(At(islandCenter, 32f, 0f), At(jungleCenter, 32f, 0f));
		anchor = BuildAnchor(At(islandCenter, 0f, 28f));
		BuildPathfinding();
		BuildIslandEnemySpawner();
		BuildJungle();

		// The zone's world position is (346, 65, 330), and its 4 x 1 x 4 trigger box reaches from
		// the ground top to 1 m above it.
		triggerZone = Place(islandRoot.transform, "TriggerZone", At(islandCenter, 6f, -10f));
		// Putting the zone on the Ignore Raycast layer keeps its volume from catching raycasts
		// that are meant for the ground or for units.
		triggerZone.layer = LayerMask.NameToLayer("Ignore Raycast");
		Box(triggerZone, new Vector3(4f, 1f, 4f)).isTrigger = true;
		// A kinematic body lets the trigger take part in physics contacts without gravity or
		// collisions moving the zone.
		triggerZone.AddComponent<Rigidbody>().isKinematic = true;
		triggerZoneSign = Model(triggerZone.transform, "Sign", 0f, 2f, 0f);
		triggerZoneSign.SetActive(false);
		// The two OnTriggerEvent components split the work between them: the Enter one switches
		// the sign on, and the Exit one switches it off again, so the sign is visible only while
		// something is inside.
		OnTriggerEvent enter = triggerZone.AddComponent<OnTriggerEvent>();
		enter.eventType = TriggerEvent.Enter;
		enter.gameobject = triggerZoneSign;
		enter.activateObject = true;
		OnTriggerEvent exit = triggerZone.AddComponent<OnTriggerEvent>();
		exit.eventType = TriggerEvent.Exit;
		exit.gameobject = triggerZoneSign;
		exit.activateObject = false;
	}

	// ---- small helpers ----

	static Vector3 At(Vector3 center, float x, float z) { return center + new Vector3(x, 0f, z); }

	/// <summary>
	/// Because SetParent is called with worldPositionStays false, x, y and z are offsets in the
	/// parent's local space. For example, Child(settler, "Model", 0, 1, 0) sits 1 m above the
	/// settler's origin.
	/// </summary>
	static GameObject Child(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		var go = new GameObject(name);
		go.transform.SetParent(parent, false);
		go.transform.localPosition = new Vector3(x, y, z);
		return go;
	}

	static GameObject Place(Transform parent, string name, Vector3 position)
	{
		GameObject go = Child(parent, name);
		// Overwriting the world position after parenting means the given point is absolute,
		// whatever transform the parent has.
		go.transform.position = position;
		return go;
	}

	// A collider standing on the object's position (its bottom at the object's y), on a layer when given.
	static BoxCollider Box(GameObject go, Vector3 size, string layer = null)
	{
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		// Centering the box at half its height makes it rise from the object's origin. For
		// example, a settler's 1 x 2 x 1 box covers local y 0 to 2.
		box.center = new Vector3(0f, size.y / 2f, 0f);
		// With no layer given, the object keeps the layer it already had.
		if (layer != null) go.layer = LayerMask.NameToLayer(layer);
		return box;
	}

	/// <summary>
	/// The renderer is returned with its concrete type, so callers can go on to set type-specific
	/// members such as sharedMesh on a SkinnedMeshRenderer.
	/// </summary>
	static T Look<T>(GameObject go) where T : Renderer
	{
		T renderer = go.AddComponent<T>();
		renderer.material = Art.Material();
		return renderer;
	}

	static GameObject Model(Transform parent, string name, float x = 0f, float y = 0f, float z = 0f)
	{
		GameObject go = Child(parent, name, x, y, z);
		Look<MeshRenderer>(go);
		return go;
	}

	static ParticleSystem Fx(Transform parent, string name, float y = 0f)
	{
		// The particle system lives on its own child at height y, so the caller can keep the
		// ParticleSystem or take its GameObject, as the effect and kill prefabs do.
		return Child(parent, name, 0f, y, 0f).AddComponent<ParticleSystem>();
	}

	static AudioSource Sound(GameObject go, string clip, bool loop = false)
	{
		AudioSource source = go.AddComponent<AudioSource>();
		source.clip = Art.Clip(clip);
		// With playOnAwake off, the source stays silent until code plays it, even the looping
		// footstep and refine sounds.
		source.playOnAwake = false;
		source.loop = loop;
		return source;
	}

	static GameObject Ui(Transform parent, string name)
	{
		// Passing typeof(RectTransform) to the constructor gives the object a RectTransform from
		// the start. Popup's cast of popupPanelPrefab.transform to RectTransform relies on this.
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		go.layer = LayerMask.NameToLayer("UI");
		return go;
	}

	static Image UiImage(Transform parent, string name)
	{
		Image image = Ui(parent, name).AddComponent<Image>();
		image.sprite = Art.Sprite();
		return image;
	}

	static Slider UiSlider(Transform parent, string name, float max)
	{
		Slider slider = Ui(parent, name).AddComponent<Slider>();
		// The fill image is the slider's own child, and its RectTransform becomes the fill rect.
		slider.fillRect = (RectTransform)UiImage(slider.transform, "Fill").transform;
		slider.maxValue = max;
		// Every slider starts full: health bars start at 1 of 1, and the capacity bar at 10 of 10.
		slider.value = max;
		return slider;
	}

	static AnimationClip Clip(string name, string trigger, string boolParam, ClipMode mode, float length, string method = null, float at = 0f)
	{
		var clip = new AnimationClip { name = name, length = length, trigger = trigger, boolParam = boolParam, mode = mode };
		// A clip can carry at most one event; when no time is given it fires at 0, the clip's
		// start, as the settler's Attack clip does with AttackEntity.
		if (method != null) clip.events.Add(new AnimationEvent { time = at, functionName = method });
		return clip;
	}

	static Animator Animator(GameObject go, params AnimationClip[] clips)
	{
		Animator animator = go.AddComponent<Animator>();
		// The clips are appended in the order they are passed.
		animator.clips.AddRange(clips);
		return animator;
	}

	static void Ground(Transform parent, string name, Vector3 top, float size)
	{
		// The object is placed 2 m under the requested top so that the 2 m box, standing on its
		// origin, ends flush with that top.
		GameObject ground = Place(parent, name, top + Vector3.down * 2f);
		Box(ground, new Vector3(size, 2f, size), "Ground");
		Look<MeshRenderer>(ground);
	}

	// ---- prefabs ----

	void BuildEffectPrefabs()
	{
		// The hit effect's particle child sits 1 m up, about mid-body on the 2 m settler box.
		hitEffectPrefab = Fx(prefabRoot.transform, "HitEffect", 1f).gameObject;
		abilityAreaPrefab = Model(prefabRoot.transform, "AbilityArea");
		effectPrefab = Fx(prefabRoot.transform, "Effect").gameObject;
		spitProjectilePrefab = Model(prefabRoot.transform, "SpitProjectile").AddComponent<Projectile>();
		mortarProjectilePrefab = Model(prefabRoot.transform, "MortarProjectile").AddComponent<Projectile>();
		tauntIconPrefab = UiImage(prefabRoot.transform, "TauntIcon").gameObject;
		// The panel is a UI image carrying a tooltip; Popup later uses its RectTransform as every
		// BuildingPopup's panelPrefab.
		GameObject popup = UiImage(prefabRoot.transform, "BuildingPopupPanel").gameObject;
		popup.AddComponent<ToolTip>().textTooltip = "Working here";
		popupPanelPrefab = popup;
	}

	// Items lying on the ground: the Magnet pulls them in, a right click sends settlers to collect them.
	void BuildItemPrefabs()
	{
		// The loop makes one prefab per ResourceType value, including the refined types, so
		// itemPrefabs[type] holds an entry for any type that ResourceObject, EnemyBody or the mine
		// looks up.
		foreach (ResourceType type in System.Enum.GetValues(typeof(ResourceType)))
		{
			GameObject item = Model(prefabRoot.transform, "Item_" + type);
			Box(item, Vector3.one * 0.5f, "Collectable");
			// The rigidbody is non-kinematic, so the item is moved by physics, with
			// ResourcePhysicsMovement's multiplier and yValue set just below.
			item.AddComponent<Rigidbody>();
			ResourcePhysicsMovement physics = item.AddComponent<ResourcePhysicsMovement>();
			physics.multiplier = 1.5f;
			physics.yValue = 4f;
			// Each item's Storage holds exactly one unit of its own type.
			item.AddComponent<Storage>().items.Add(new ResourceItem(type, 1));
			itemPrefabs[type] = item;
		}
		// The farm plant has to come after the loop, because ResourceObject reads
		// itemPrefabs[Food]. It is built straight through ResourceObject rather than Resources, so
		// it never enters the resources list.
		farmPlantPrefab = ResourceObject(prefabRoot.transform, "FarmPlant", Vector3.zero, ResourceType.Food, 2);
	}

	void BuildHealthbarPrefabs()
	{
		settlerHealthbarPrefab = Healthbar<GUI_Healthbar_Settler>("Healthbar_Settler");
		// Healthbar<T> returns the subclass, but the field is typed as the base class, so the cast
		// gets back access to the settler-only parts.
		var bar = (GUI_Healthbar_Settler)settlerHealthbarPrefab;
		Transform parts = bar.parentObject.transform;
		bar.handEquipmentImage = UiImage(parts, "Hand");
		bar.bodyEquipmentImage = UiImage(parts, "Body");
		bar.reviveImage = UiImage(parts, "Revive");
		// The capacity bar's maximum of 10 matches the settler Storage's maxCapacity of 10 set in
		// BuildSettler.
		Slider capacity = UiSlider(parts, "Capacity", 10f);
		bar.capacityBar = capacity.gameObject.AddComponent<GUI_SliderScript>();
		bar.capacityBar.slider = capacity;
		bar.capacityBar.maxCapacity = 10;
		enemyHealthbarPrefab = Healthbar<GUI_Healthbar_Entity>("Healthbar_Enemy");
	}

	/// <summary>
	/// Each bar is a UI root with a Bar child, and that child holds the health slider; the settler
	/// variant hangs its extra images and capacity bar under the same Bar.
	/// </summary>
	T Healthbar<T>(string name) where T : GUI_Healthbar_Entity
	{
		T bar = Ui(prefabRoot.transform, name).AddComponent<T>();
		bar.parentObject = Ui(bar.transform, "Bar");
		// The health slider runs from 0 to 1.
		bar.healthSlider = UiSlider(bar.parentObject.transform, "Health", 1f);
		bar.yOffsetFromEntity = 3f;
		return bar;
	}

	// ---- settlers ----

	Settler BuildSettler(string name, Gender gender, Vector3 position, GearType hand, GearType body, bool downed)
	{
		GameObject go = Place(islandRoot.transform, name, position);
		// The skinned model sits 1 m above the settler's origin, on a child, so the collider and
		// NavMeshAgent stay on the root.
		Look<SkinnedMeshRenderer>(Child(go.transform, "Model", 0f, 1f, 0f)).sharedMesh = Art.Mesh();
		Box(go, new Vector3(1f, 2f, 1f), "Settlers");
		go.AddComponent<NavMeshAgent>().speed = 3.5f;
		// Whirlwind is written out in full because Clip cannot set intParam, intValue or
		// untilTrigger. Both Whirlwind and Ability react to the "ability" trigger; only Whirlwind
		// also requires activeAbility to equal Machete_Special. Gather fires GatherResource at 0.3
		// s into every 0.6 s loop.
		Animator animator = Animator(go,
			Clip("Attack", "attack", null, ClipMode.Once, 0.4f, "AttackEntity"),
			Clip("Gather", null, "gathering", ClipMode.LoopWhileBool, 0.6f, "GatherResource", 0.3f),
			new AnimationClip { name = "Whirlwind", length = 0.4f, trigger = "ability", intParam = "activeAbility", intValue = (int)AbilitiesAnimationStates.Machete_Special,
				mode = ClipMode.LoopUntilTrigger, untilTrigger = "macheteFinished", events = { new AnimationEvent { time = 0.2f, functionName = "UseAbility" } } },
			Clip("Ability", "ability", null, ClipMode.Once, 0.5f, "UseAbility", 0.25f),
			Clip("Walk", null, "walking", ClipMode.LoopWhileBool, 1f), Clip("Idle", null, "idle", ClipMode.LoopWhileBool, 1f),
			Clip("Heal", null, "healing", ClipMode.LoopWhileBool, 1f), Clip("Revive", null, "reviving", ClipMode.LoopWhileBool, 1f),
			Clip("Downed", null, "incapacitated", ClipMode.LoopWhileBool, 1f), Clip("Stance", null, "attackStance", ClipMode.LoopWhileBool, 1f));

		// The same Storage is handed to the Magnet below, so items that the magnet picks up land
		// in this 10-unit capacity.
		Storage storage = go.AddComponent<Storage>();
		storage.maxCapacity = 10;
		Settler settler = go.AddComponent<Settler>();
		settler.type = EntityType.Settler;
		settler.locationStatus = LocationStatus.ON_ISLAND;
		settler.health = 100;
		settler.healthBarPrefab = settlerHealthbarPrefab;
		settler.healTimer = 3f;
		settler.healHealth = 30;
		settler.reviveHealth = 50;
		settler.reviveTime = 3f;
		settler.bleedOutTimer = 60f;
		settler.GetComponent<AnimationController>().animator = animator;
		HitEffect hit = settler.GetComponent<HitEffect>();
		hit.m_effectPrefab = hitEffectPrefab;
		hit.lifeTime = 1f;

		// The selection circle floats 5 cm above the feet, clear of the ground's top face.
		go.AddComponent<SelectionCircle>().highlightCircle = Model(go.transform, "SelectionCircle", 0f, 0.05f, 0f);
		GameObject number = Child(go.transform, "ControlGroup", 0f, 2.5f, 0f);
		Look<MeshRenderer>(number);
		settler.controlGroupNumber = number.AddComponent<TextMesh>();
		// The control group number starts blank, with no group shown.
		settler.controlGroupNumber.text = "";
		settler.woodChopParticles = Fx(go.transform, "WoodChop", 1f);
		settler.stoneChopParticles = Fx(go.transform, "StoneChop", 1f);

		SettlerAudioContainer audio = go.AddComponent<SettlerAudioContainer>();
		audio.audioSources = new List<SettlerAudioSource>();
		// The loop adds one entry per SettlerSounds value, each with a single clip named after the
		// enum value.
		foreach (SettlerSounds s in System.Enum.GetValues(typeof(SettlerSounds)))
			audio.audioSources.Add(new SettlerAudioSource { soundIdentifier = s, audioClips = new List<AudioClip> { Art.Clip(s.ToString()) } });
		// Footsteps get their own looping source on a child, apart from the one-shot sound
		// container.
		Sound(Child(go.transform, "WalkingAudio"), "footsteps", true).gameObject.AddComponent<WalkingAudio>();

		Magnet magnet = Child(go.transform, "Magnet").AddComponent<Magnet>();
		magnet.settlerStorage = storage;
		// Items within 4 m are pulled toward the settler and picked up once they are within 0.5 m.
		magnet.magnetRange = 4f;
		magnet.pickupRange = 0.5f;
		magnet.magnetStrength = 1f;

		BuildGear(go, hand, body);
		go.AddComponent<Hunger>();
		BuildSkillTrees(go);
		SettlerInfo info = go.AddComponent<SettlerInfo>();
		info.gender = gender;
		info.name = name;
		go.AddComponent<SelectionOutline>();
		Abillity rest = Child(go.transform, "Abillity").AddComponent<Abillity>();
		rest.switchToState = EntityState.Idle;
		rest.abillityIcon = Art.Sprite();
		rest.cooldown = 2f;
		// Only Bo, the one passed downed = true, gets MurderSettler.
		if (downed)
			go.AddComponent<MurderSettler>();
		return settler;
	}

	// Gear: every model (active until Gear.Start picks), trails, the musket's line, and every Gear_Item.
	void BuildGear(GameObject go, GearType hand, GearType body)
	{
		// Every settler gets the full set of models and Gear_Items whatever it starts with;
		// startingHandItem and startingBodyItem pick which of them start out in use.
		Gear gear = go.AddComponent<Gear>();
		gear.startingHandItem = hand;
		gear.startingBodyItem = body;
		Transform t = go.transform;
		// Hand models sit at (0.5, 1, 0), beside the body. Medpack and backpack sit 0.4 m behind
		// it, and the two armor parts at chest height (1.2 m) and head height (1.9 m).
		gear.macheteModel = Model(t, "MacheteModel", 0.5f, 1f, 0f);
		Look<TrailRenderer>(Child(gear.macheteModel.transform, "Trail"));
		gear.hammerModel = Model(t, "HammerModel", 0.5f, 1f, 0f);
		Look<TrailRenderer>(Child(gear.hammerModel.transform, "Trail"));
		gear.musketModel = Model(t, "MusketModel", 0.5f, 1f, 0f);
		gear.mortarModel = Model(t, "MortarModel", 0.5f, 1f, 0f);
		gear.axeModel = Model(t, "AxeModel", 0.5f, 1f, 0f);
		gear.pickaxeModel = Model(t, "PickaxeModel", 0.5f, 1f, 0f);
		gear.workHammerModel = Model(t, "WorkHammerModel", 0.5f, 1f, 0f);
		gear.medpackModel = Model(t, "MedpackModel", 0f, 1f, -0.4f);
		gear.backpackModel = Model(t, "BackpackModel", 0f, 1f, -0.4f);
		gear.armorPartModels.Add(Model(t, "ArmorChest", 0f, 1.2f, 0f));
		gear.armorPartModels.Add(Model(t, "ArmorHelmet", 0f, 1.9f, 0f));
		GameObject line = Child(t, "MusketLine", 0.5f, 1.2f, 0f);
		gear.musketLineRenderer = Look<LineRenderer>(line);
		// The musket's line renderer starts switched off.
		line.SetActive(false);

		// Item's two numbers are the interaction radius and the ability cooldown; Weapon's are
		// damage, auto-attack range, reach and attack speed. With these values a Whirlwind deals 5
		// x 8 = 40 damage to each enemy within 3 m.
		Gear_Machete machete = Item<Gear_Machete>(t, "Machete", "Whirlwind: five strikes on every enemy around the wielder.", AbilitiesAnimationStates.Machete_Special, 2f, 6f);
		Weapon(machete, 10, 1.5f, 2.5f, 1f, true);
		machete.radius = 3f;
		machete.damagePerStrike = 8;
		machete.numberOfStrikes = 5;

		Gear_Hammer hammer = Item<Gear_Hammer>(t, "Hammer", "Smash: damage and knockback to the enemies in its radius.", AbilitiesAnimationStates.Hammer_Special, 2f, 6f);
		Weapon(hammer, 15, 1.5f, 2.5f, 1.5f, true);
		hammer.knockBack = true;
		hammer.knockbackDistance = 2f;
		// The hammer and the mortar start locked, while the machete and musket do not.
		hammer.unlocked = false;
		hammer.smashEffectHit = Fx(hammer.transform, "SmashEffect");
		hammer.radius = 3f;
		hammer.knockbackRange = 4f;
		hammer.smashDamage = 20;

		Gear_Musket musket = Item<Gear_Musket>(t, "Musket", "Cone shot: damage and burning to the enemies in its cone.", AbilitiesAnimationStates.Musket_Special, 5f, 6f);
		Weapon(musket, 12, 8f, 10f, 1.5f, false);
		musket.gunParticlesOne = Fx(musket.transform, "MuzzleFlash", 1.2f);
		musket.musketSpecialParticles = Fx(musket.transform, "ConeShot", 1.2f);
		musket.shotRange = 6f;
		musket.shotDamage = 10;
		musket.dot = new Dot(2, 3, 1f);
		musket.burningParticles = effectPrefab.GetComponent<ParticleSystem>();

		// The mortar has the longest reach of the settler weapons, attacking from 10 m and
		// reaching 12 m; both bombardment effects and the projectile prefab are wired to it here.
		Gear_Mortar mortar = Item<Gear_Mortar>(t, "Mortar", "Bombardment: three bombs on the area.", AbilitiesAnimationStates.Mortar_Special, 12f, 8f);
		Weapon(mortar, 15, 10f, 12f, 2f, false);
		mortar.unlocked = false;
		mortar.splashDamage = 5;
		mortar.splashDamageRadius = 2f;
		mortar.autoAttackEffect = Fx(mortar.transform, "MortarShot", 1.5f);
		mortar.autoAttackHitEffect = effectPrefab.GetComponent<ParticleSystem>();
		mortar.radius = 3f;
		mortar.bombardmentDamage = 20;
		mortar.bombardmentShootEffect = Fx(mortar.transform, "BombardmentShot", 1.5f);
		mortar.bombardmentHitEffect = effectPrefab;
		mortar.mortarProjectilePrefab = mortarProjectilePrefab;

		Gear_Medpack medpack = Item<Gear_Medpack>(t, "Medpack", "Heal: heals (and revives) the settlers in its radius.", AbilitiesAnimationStates.None, 3f, 8f);
		medpack.healAmount = 40;
		medpack.radius = 4f;
		medpack.healingParticles = effectPrefab.GetComponent<ParticleSystem>();

		Gear_Backpack backpack = Item<Gear_Backpack>(t, "Backpack", "Hurry: speeds up the settlers in its radius.", AbilitiesAnimationStates.None, 3f, 8f);
		backpack.backpackCapacity = 5;
		backpack.radius = 5f;
		backpack.movementBuff = new MovementBuff(5, 1f, 2f);
		backpack.speedboostEffect = effectPrefab.GetComponent<ParticleSystem>();

		// The armor is the only body item that sets damageReduction; its taunt buff uses the
		// shared taunt icon prefab.
		Gear_Armor armor = Item<Gear_Armor>(t, "Armor", "Taunt: the enemies in its radius turn on the wearer.", AbilitiesAnimationStates.None, 3f, 8f);
		armor.radius = 6f;
		armor.tauntBuff = new Buff(5, 1f, tauntIconPrefab);
		armor.tauntEffect = effectPrefab.GetComponent<ParticleSystem>();
		armor.damageReduction = 0.3f;
		armor.reductionBuff = 0.3f;
		armor.buffDuration = 5f;
	}

	T Item<T>(Transform settler, string name, string special, AbilitiesAnimationStates animation, float interactionRadius, float cooldown) where T : Gear_Item
	{
		T item = Child(settler, "Item_" + name).AddComponent<T>();
		item.icon = Art.Sprite();
		item.abilityIcon = Art.Sprite();
		item.abilityIconHover = Art.Sprite();
		item.abilityIconDisabled = Art.Sprite();
		item.displayName = name;
		// The type text is chosen from the runtime class: Gear_Weapon subclasses such as the
		// machete get "Hand equipment", and everything else, such as the medpack, gets "Body
		// equipment".
		item.typeText = item is Gear_Weapon ? "Hand equipment" : "Body equipment";
		item.specialText = special;
		// The name is lowercased inside the sentence, so "Machete" gives "The settlers' trusty
		// machete.".
		item.descriptionText = "The settlers' trusty " + name.ToLower() + ".";
		// The button tooltip puts the name on the first line and the special text on the second.
		item.UIButtonToolTip = name + "\n" + special;
		item.effectPrefab = abilityAreaPrefab;
		item.abilityAnimation = animation;
		item.interactionRadius = interactionRadius;
		item.abilityCooldown = cooldown;
		return item;
	}

	/// <summary>
	/// The five stats come in positional order: damage, range, reach, speed, swoosh. Settlers and
	/// all three enemy weapons go through this helper.
	/// </summary>
	static void Weapon(Gear_Weapon weapon, int damage, float range, float reach, float speed, bool swoosh)
	{
		weapon.damage = damage;
		weapon.autoAttackRange = range;
		weapon.reach = reach;
		weapon.attackSpeed = speed;
		weapon.swooshEffect = swoosh;
	}

	void BuildSkillTrees(GameObject go)
	{
		// Each call passes seven skill types, and Tree splits them by position: the first three,
		// then two, then two.
		GUI_SkillTreeCollection trees = go.AddComponent<GUI_SkillTreeCollection>();
		trees.combatTree = Tree(go.transform, "CombatTree", typeof(Skill_MeleeDamage), typeof(Skill_RangedDamage), typeof(Skill_AttackSpeed),
			typeof(Skill_PainfulSlashes), typeof(Skill_PutToDeath), typeof(Skill_CarefulAim), typeof(Skill_ToughSkin));
		trees.gatheringTree = Tree(go.transform, "GatheringTree", typeof(Skill_CarryCapacity), typeof(Skill_GatheringSpeed), typeof(Skill_MovementSpeed),
			typeof(Skill_SturdyBack), typeof(Skill_TireLessWorker), typeof(Skill_ProspectorsEye), typeof(Skill_GatheringReflexes));
		trees.healingTree = Tree(go.transform, "HealingTree", typeof(Skill_Health), typeof(Skill_HealAmount), typeof(Skill_HealSpeed),
			typeof(Skill_PotentMedicine), typeof(Skill_Adrenaline), typeof(Skill_ResourcefulMedic), typeof(Skill_SelfSufficient));
	}

	// A tree of 3 column skills, 2 top-row and 2 bottom-row skills, on its own child of the settler.
	static GUI_SkillTree Tree(Transform settler, string name, params System.Type[] skills)
	{
		// All of a tree's skills are components on that tree's own child object, not on the
		// settler root.
		GUI_SkillTree tree = Child(settler, name).AddComponent<GUI_SkillTree>();
		for (int i = 0; i < skills.Length; i++)
		{
			// Indices 0 to 2 go to columnSkills, 3 to 4 to topRowSkills, and from 5 on to
			// bottomRowSkills. In the combat tree, for example, PainfulSlashes and PutToDeath form
			// the top row. Every type passed must derive from GUI_Skill, or the cast throws.
			GUI_Skill skill = Ranked((GUI_Skill)tree.gameObject.AddComponent(skills[i]));
			(i < 3 ? tree.columnSkills : i < 5 ? tree.topRowSkills : tree.bottomRowSkills).Add(skill);
		}
		return tree;
	}

	// A three-rank skill: a sprite per rank (named rank1..rank3), and 10, 20, 30 percent where the skill has percentages.
	static GUI_Skill Ranked(GUI_Skill skill)
	{
		for (int rank = 1; rank <= 3; rank++)
		{
			// GetField(string) finds only public fields, so a skill without a public rank1Sprite
			// to rank3Sprite field simply gets no sprite.
			System.Reflection.FieldInfo sprite = skill.GetType().GetField("rank" + rank + "Sprite");
			Sprite art = Art.Sprite();
			art.name = "rank" + rank;
			if (sprite != null) sprite.SetValue(skill, art);
			System.Reflection.FieldInfo percentage = skill.GetType().GetField("rank" + rank + "Percentage");
			// Convert.ChangeType turns 10, 20 and 30 into the field's own type. For example, a
			// float rank2Percentage gets 20f.
			if (percentage != null) percentage.SetValue(skill, System.Convert.ChangeType(rank * 10, percentage.FieldType));
		}
		return skill;
	}

	// ---- island ----

	void BuildBaseStorage(Vector3 position)
	{
		GameObject go = Place(islandRoot.transform, "BaseStorage", position);
		Look<MeshRenderer>(go);
		// The storage occupies a 4 x 3 x 4 box on the BaseStorage layer.
		Box(go, new Vector3(4f, 3f, 4f), "BaseStorage");
		baseStorage = go.AddComponent<BaseStorage>();
		// These opening stocks of 8 food, 6 wood and 4 stone are included in the material totals
		// given above BuildResources.
		baseStorage.items.Add(new ResourceItem(ResourceType.Food, 8));
		baseStorage.items.Add(new ResourceItem(ResourceType.Wood, 6));
		baseStorage.items.Add(new ResourceItem(ResourceType.Stone, 4));
		GameObject shed = Child(go.transform, "Shed", 3f, 0f, 0f);
		GameObject chunks = Child(shed.transform, "Foodstorage");
		// The 20 food chunks are laid out in rows of five, 0.3 m apart, with each row 0.2 m above
		// the last. For example, i = 7 sits at x 0.6 and y 0.2.
		for (int i = 0; i < 20; i++)
			Model(chunks.transform, "Food" + i, (i % 5) * 0.3f, 0.2f * (i / 5), 0f);
		baseStorage.GetComponent<FoodPiles>().sheds = new[] { shed.transform };
		go.AddComponent<SelectionOutline>();
	}

	// A resource to gather: its tag and collider for the cursor and orders, its storage, hit sound and item prefab.
	GameObject ResourceObject(Transform parent, string name, Vector3 position, ResourceType type, int amount)
	{
		GameObject go = Place(parent, name, position);
		Look<MeshRenderer>(go);
		// Ore is tagged "Iron", the same tag the Smeltery model and the Mine use; every other type
		// is tagged with its own name, for example "Wood".
		go.tag = type == ResourceType.Ore ? "Iron" : type.ToString();
		// Trees get a tall 1 x 3 x 1 box, and every other resource gets a low 1.5 x 1.2 x 1.5 box.
		Box(go, type == ResourceType.Wood ? new Vector3(1f, 3f, 1f) : new Vector3(1.5f, 1.2f, 1.5f), "Resources");
		Resource resource = go.AddComponent<Resource>();
		resource.typeOfResource = type;
		resource.amountStored = amount;
		resource.hitsRequired = 2;
		resource.itemPrefabs = new List<GameObject> { itemPrefabs[type] };
		Sound(go, "hit_" + type);
		go.AddComponent<SelectionOutline>();
		return go;
	}

	void Resources(Transform parent, Vector3 center, ResourceType type, int amount, params float[] xz)
	{
		// Coordinates come in x, z pairs, and a trailing unpaired value is ignored. Names take
		// resources.Count from before each add, so they stay unique across calls: the first island
		// food is Food_0, at (326, 65, 344).
		for (int i = 0; i + 1 < xz.Length; i += 2)
			resources.Add(ResourceObject(parent, type + "_" + resources.Count, At(center, xz[i], xz[i + 1]), type, amount).GetComponent<Resource>());
	}

	// Enough for a whole game: the ten buildings, the blacksmith's planks and slabs and both purchases need 38 wood and
	// 21 stone (2 raw a plank or slab); base storage (6, 4), the island (16, 8) and the jungle (20, 15) hold 42 and 27.
	void BuildResources()
	{
		Transform island = islandRoot.transform;
		// This food pile is added first, so resources[0] is the island's first Food resource.
		Resources(island, islandCenter, ResourceType.Food, 3, -14f, 4f);
		Resources(island, islandCenter, ResourceType.Wood, 4, 15f, -15f, 18f, -10f, 12f, -20f, 20f, -18f);
		Resources(island, islandCenter, ResourceType.Stone, 4, -20f, -20f, -24f, -16f);
		// The island has a single ore node of 4; the jungle adds two more of 5.
		Resources(island, islandCenter, ResourceType.Ore, 4, -22f, 16f);
		Resources(island, islandCenter, ResourceType.Food, 3, -18f, 8f);
	}

	// Elevator: it is its own moving part; slots, floor middle and exit spot ride along; the stops stay.
	// Two slots, fewer than the settlers, so a full elevator can be seen refusing one.
	void BuildElevator(Vector3 islandStop, Vector3 jungleStop)
	{
		GameObject go = Place(islandRoot.transform, "Elevator", islandStop);
		Look<MeshRenderer>(go);
		Box(go, new Vector3(4f, 0.5f, 4f), "Elevator");
		elevator = go.AddComponent<Elevator>();
		elevator.speed = 10f;
		// The two slots sit at opposite corners, 1 m in from the middle along x and z.
		elevator.settlerSlots = new[] { Child(go.transform, "Slot0", -1f, 0f, -1f).transform, Child(go.transform, "Slot1", 1f, 0f, 1f).transform };
		elevator.floorMiddle = Child(go.transform, "FloorMiddle").transform;
		// The exit spot is 4 m along -x, just past the 4 m platform's edge.
		elevator.exitSpot = Child(go.transform, "ExitSpot", -4f, 0f, 0f).transform;
		elevator.targetPointIsland = Place(islandRoot.transform, "ElevatorStop_Island", islandStop).transform;
		elevator.targetPointJungle = Place(jungleRoot.transform, "ElevatorStop_Jungle", jungleStop).transform;
		// Only the jungle stop carries a FogOfWarAgent, with a 20 m radius.
		elevator.targetPointJungle.gameObject.AddComponent<FogOfWarAgent>().radius = 20f;
		elevator.elevatorMovable = go.transform;
		elevator.baseStorage = baseStorage;
		elevator.rotateAnimator = Animator(Model(go.transform, "Rotor", 0f, 3f, 0f),
			Clip("Travel", "Travel", null, ClipMode.Once, 1f), Clip("Landed", "Landed", null, ClipMode.Once, 1f));
		// Both levers sit 3 m along -x and 5 m along z from their stops. The island lever, for
		// example, is at (369, 65, 345).
		lever = BuildLever(islandRoot.transform, islandStop + new Vector3(-3f, 0f, 5f));
		jungleLever = BuildLever(jungleRoot.transform, jungleStop + new Vector3(-3f, 0f, 5f));
	}

	Lever BuildLever(Transform parent, Vector3 position)
	{
		GameObject go = Place(parent, "Lever", position);
		Look<MeshRenderer>(go);
		Box(go, new Vector3(1f, 1.5f, 1f), "Lever");
		Lever l = go.AddComponent<Lever>();
		// The lever's only clip is a 0.5 s one-shot driven by the "Use" trigger.
		l.leverAnimator = Animator(go, Clip("Use", "Use", null, ClipMode.Once, 0.5f));
		go.AddComponent<SelectionOutline>();
		return l;
	}

	// The anchor: a settler working it (as at a refinery) shows its popup with the way off the island.
	Anchor BuildAnchor(Vector3 position)
	{
		GameObject go = Place(islandRoot.transform, "Anchor", position);
		Look<MeshRenderer>(go);
		Anchor a = go.AddComponent<Anchor>();
		// The interaction box goes on the "Refinary" layer, the same layer the refineries and
		// blacksmith use.
		a.interactionCollider = Box(go, new Vector3(3f, 2f, 3f), "Refinary");
		// Like a refinery's, the working spot is 2 m along -z from the anchor.
		a.refinePoint = Child(go.transform, "RefinePoint", 0f, 0f, -2f).transform;
		a.refineTime = 1f;
		a.animation = SettlerAnimationStates.Idle;
		a.popup = Popup(go.transform, "AnchorPopup", "Sail to other landmasses: use the win button once all ten buildings stand.");
		// Popup puts its ToolTip on the PopupButton child, so the search through the children
		// finds the anchor's tooltip text.
		a.tooltip = a.popup.GetComponentInChildren<ToolTip>();
		go.AddComponent<SelectionOutline>();
		return a;
	}

	BuildingPopup Popup(Transform parent, string name, string text)
	{
		// The popup floats 3 m above its parent.
		BuildingPopup popup = Child(parent, name, 0f, 3f, 0f).AddComponent<BuildingPopup>();
		// The cast holds because popupPanelPrefab was made through Ui, which gives it a
		// RectTransform.
		popup.panelPrefab = (RectTransform)popupPanelPrefab.transform;
		Child(popup.transform, "PopupButton").AddComponent<ToolTip>().textTooltip = text;
		return popup;
	}

	// The loadout building's working part (the Loadout building prefab's model).
	static void Loadout(GameObject go, Collider interaction)
	{
		LoadoutBuilding loadout = go.AddComponent<LoadoutBuilding>();
		loadout.interactionCollider = interaction;
		loadout.loadoutPoint = Child(go.transform, "LoadoutPoint").transform;
		loadout.exitPoint = Child(go.transform, "ExitPoint", 0f, 0f, -3f).transform;
		// The loadout camera sits 12 m up and 6 m behind the building, pitched 60 degrees
		// downward.
		GameObject cameraPoint = Child(go.transform, "CameraPoint", 0f, 12f, -6f);
		cameraPoint.transform.rotation = Quaternion.Euler(60f, 0f, 0f);
		loadout.cameraPoint = cameraPoint.transform;
		loadout.movementSpeed = 3f;
		loadout.rotateSpeed = 3f;
	}

	// The pathfinding grid over the island, with an unwalkable boulder and an unwalkable hut that is an exception.
	void BuildPathfinding()
	{
		pathfindingObject = Place(islandRoot.transform, "Pathfinding", islandCenter);
		grid = pathfindingObject.AddComponent<Grid>();
		// The mask sets the single bit for the Unwalkable layer. For example, if that layer's
		// index were 8, the mask would be 256.
		grid.m_unwalkableMask = 1 << LayerMask.NameToLayer("Unwalkable");
		// The 100 x 100 m grid covers the island's middle and leaves a 10 m margin inside the 120
		// m ground.
		grid.m_gridWorldSize = new Vector2(100f, 100f);
		grid.m_nodeRadius = 1f;
		pathfinding = pathfindingObject.AddComponent<Pathfinding>();
		// The boulder, 40 m along -x, is on the Unwalkable layer the grid's mask selects.
		GameObject boulder = Place(islandRoot.transform, "Boulder", At(islandCenter, -40f, -10f));
		Look<MeshRenderer>(boulder);
		Box(boulder, new Vector3(6f, 3f, 6f), "Unwalkable");
		GameObject hut = Place(islandRoot.transform, "OldHut", At(islandCenter, -40f, 10f));
		Look<MeshRenderer>(hut);
		Box(hut, new Vector3(4f, 3f, 4f), "Unwalkable");
		// The hut shares the boulder's layer; it differs only by carrying UnwalkableExceptions.
		hut.AddComponent<UnwalkableExceptions>();
	}

	// Night raids: SpawnPoint children over the island's edges; each night's waves, one after another.
	void BuildIslandEnemySpawner()
	{
		GameObject go = Place(islandRoot.transform, "IslandEnemySpawner", islandCenter);
		islandEnemySpawner = go.AddComponent<IslandEnemySpawner>();
		// The array holds x, z pairs for four points 35 m out along both axes, and i / 2 names
		// them SpawnPoint0 to SpawnPoint3.
		float[] corners = { -35f, -35f, 35f, -35f, -35f, 35f, 35f, 35f };
		for (int i = 0; i < corners.Length; i += 2)
			Place(go.transform, "SpawnPoint" + i / 2, At(islandCenter, corners[i], corners[i + 1])).tag = "SpawnPoint";
		// Three nights in order, each adding heavier waves: night one has two beetles, then a
		// beetle with a spitter; night three ends with three beetles and a bear.
		islandEnemySpawner.nightsList = new List<Night>
		{
			Night(Wave(beetlePrefab, 2), Wave(beetlePrefab, 1, spitterPrefab, 1)),
			Night(Wave(beetlePrefab, 3), Wave(spitterPrefab, 2), Wave(bearPrefab, 1)),
			Night(Wave(beetlePrefab, 3, spitterPrefab, 2), Wave(beetlePrefab, 3, bearPrefab, 1))
		};
		islandEnemySpawner.timeBetweenWaves = 8f;
		islandEnemySpawner.morningBaseDelay = 5f;
	}

	/// <summary>
	/// The waves are copied into a fresh list, in the order given.
	/// </summary>
	static Night Night(params EnemyWave[] waves) { return new Night { waves = new List<EnemyWave>(waves) }; }

	// Wave(prefab, count, prefab, count, ...)
	static EnemyWave Wave(params object[] groups)
	{
		var wave = new EnemyWave { enemyGroups = new List<EnemyGroup>() };
		// The arguments pair up as prefab then count. Counts must be boxed ints, since unboxing a
		// float or long here throws, and a trailing unpaired value is ignored. For example,
		// Wave(beetlePrefab, 1, spitterPrefab, 1) makes two groups.
		for (int i = 0; i + 1 < groups.Length; i += 2)
			wave.enemyGroups.Add(new EnemyGroup { EnemyPrefab = (GameObject)groups[i], count = (int)groups[i + 1] });
		return wave;
	}

	// ---- jungle ----

	void BuildJungle()
	{
		Transform jungle = jungleRoot.transform;
		// The island has already added nine resources, so the jungle names continue from Wood_9.
		Resources(jungle, jungleCenter, ResourceType.Wood, 5, 45f, -10f, 48f, 10f, 52f, -5f, 44f, 2f);
		Resources(jungle, jungleCenter, ResourceType.Stone, 5, 55f, -5f, 58f, 5f, 60f, -2f);
		Resources(jungle, jungleCenter, ResourceType.Ore, 5, 52f, 15f, 56f, 18f);
		Resources(jungle, jungleCenter, ResourceType.Food, 4, 40f, 20f);

		// The first spawner, at (370, 0, 355), is about 15 m from the jungle stop at (372, 0,
		// 340). The other two sit 110 m out along both axes, inside the 120 m half-width.
		beetleSpawners.Add(Spawner(At(jungleCenter, 30f, 15f)));
		beetleSpawners.Add(Spawner(At(jungleCenter, 110f, 110f)));
		beetleSpawners.Add(Spawner(At(jungleCenter, -110f, -110f)));

		// These are fresh enemies built under the jungle root, not copies of the prefabs;
		// EnemyBody leaves them at the root's origin until JungleEnemy moves them.
		jungleEnemies.Add(JungleEnemy(Beetle(jungle), At(jungleCenter, 70f, -22f)));
		jungleEnemies.Add(JungleEnemy(Beetle(jungle), At(jungleCenter, 72f, -20f)));
		jungleEnemies.Add(JungleEnemy(Spitter(jungle), At(jungleCenter, 78f, 5f)));
		jungleEnemies.Add(JungleEnemy(Bear(jungle), At(jungleCenter, 85f, -40f)));
	}

	BeetleSpawner Spawner(Vector3 position)
	{
		GameObject go = Place(jungleRoot.transform, "BeetleSpawner", position);
		Sound(go, "beetle_spawn");
		BeetleSpawner spawner = go.AddComponent<BeetleSpawner>();
		spawner.spawnLocation = LocationStatus.IN_JUNGLE;
		spawner.spawnEffectPrefab = effectPrefab.GetComponent<ParticleSystem>();
		// The spawner triggers within 6 m and, after a 1 s initial delay, uses the two-wave list
		// set below.
		spawner.triggerRadius = 6f;
		spawner.initialSpawnDelay = 1f;
		spawner.spawnInterval = 0.5f;
		spawner.waitBetweenSpawns = 10f;
		spawner.enemyWave = new[] { Wave(beetlePrefab, 2), Wave(beetlePrefab, 1, spitterPrefab, 1) };
		// The two spawn points flank the spawner, 2 m to either side along x.
		Place(go.transform, "SpawnPoint0", position + new Vector3(-2f, 0f, 0f)).tag = "SpawnPoint";
		Place(go.transform, "SpawnPoint1", position + new Vector3(2f, 0f, 0f)).tag = "SpawnPoint";
		return spawner;
	}

	static Enemy JungleEnemy(Enemy enemy, Vector3 position)
	{
		// A world position is set because EnemyBody placed the enemy at local zero under its
		// parent.
		enemy.transform.position = position;
		enemy.locationStatus = LocationStatus.IN_JUNGLE;
		return enemy;
	}

	// ---- enemies ----

	void BuildEnemyPrefabs()
	{
		beetlePrefab = Beetle(prefabRoot.transform).gameObject;
		spitterPrefab = Spitter(prefabRoot.transform).gameObject;
		bearPrefab = Bear(prefabRoot.transform).gameObject;
	}

	Enemy Beetle(Transform parent)
	{
		Enemy beetle = EnemyBody(parent, "Beetle", 30, 3f, new Vector3(1.2f, 1f, 1.5f));
		// Find("Weapon") relies on the empty Weapon child that EnemyBody creates; the bite is
		// attached there.
		Gear_BeetleWeapon bite = beetle.transform.Find("Weapon").gameObject.AddComponent<Gear_BeetleWeapon>();
		Weapon(bite, 5, 1.5f, 2.5f, 1.5f, false);
		bite.type = GearType.Invalid;
		bite.abilityAnimation = AbilitiesAnimationStates.None;
		beetle.handItem = bite;
		return beetle;
	}

	Enemy Spitter(Transform parent)
	{
		// The spitter has less health than the beetle (20 against 30) but attacks from 7 m, with a
		// projectile and 2-damage splash.
		Enemy spitter = EnemyBody(parent, "SpittingBeetle", 20, 3f, new Vector3(1.2f, 1f, 1.5f));
		Gear_Beetle_Spitt spit = spitter.transform.Find("Weapon").gameObject.AddComponent<Gear_Beetle_Spitt>();
		Weapon(spit, 4, 7f, 9f, 2f, false);
		spit.abilityAnimation = AbilitiesAnimationStates.None;
		spit.splashDamage = 2;
		spit.splashDamageRadius = 2f;
		spit.autoAttackEffect = Fx(spit.transform, "SpitEffect", 0.8f);
		spit.autoAttackHitEffect = effectPrefab.GetComponent<ParticleSystem>();
		spit.spitProjectilePrefab = spitProjectilePrefab;
		spitter.handItem = spit;
		return spitter;
	}

	Enemy Bear(Transform parent)
	{
		// The bear is the largest and slowest enemy: 80 health, speed 2.5, a 2 x 2 x 2.5 box, and
		// a smash ability on an 8 s cooldown.
		Enemy bear = EnemyBody(parent, "Bear", 80, 2.5f, new Vector3(2f, 2f, 2.5f));
		Gear_BearWeapon paw = bear.transform.Find("Weapon").gameObject.AddComponent<Gear_BearWeapon>();
		Weapon(paw, 12, 2f, 3f, 2f, false);
		paw.type = GearType.Invalid;
		paw.abilityAnimation = AbilitiesAnimationStates.Bear_Special;
		paw.abilityCooldown = 8f;
		paw.radius = 3f;
		paw.smashDamage = 15;
		paw.smashEffectHit = Fx(paw.transform, "SmashEffect");
		bear.handItem = paw;
		return bear;
	}

	// An enemy without its weapon: graphics, wings, effects, stolen food, audio, healthbar, collider on layer Enemy.
	Enemy EnemyBody(Transform parent, string name, int health, float speed, Vector3 size)
	{
		// Child leaves the enemy at local zero under whatever parent it gets, which can be the
		// prefab root or the jungle root.
		GameObject go = Child(parent, name);
		GameObject graphics = Child(go.transform, "Graphics");
		Look<SkinnedMeshRenderer>(graphics).sharedMesh = Art.Mesh();
		Box(go, size, "Enemy");
		go.AddComponent<NavMeshAgent>().speed = speed;
		// Every event sits part-way into its clip: the attack at 0.2 s of 0.5, the ability at 0.3
		// of 0.8, and the death effect at 0.5 of 1.
		Animator animator = Animator(go,
			Clip("Attack", "attack", null, ClipMode.Once, 0.5f, "AttackEntity", 0.2f),
			Clip("Ability", "ability", null, ClipMode.Once, 0.8f, "UseAbility", 0.3f),
			Clip("Die", "die", null, ClipMode.Once, 1f, "DeathEffect", 0.5f),
			Clip("Walk", null, "walking", ClipMode.LoopWhileBool, 1f), Clip("Idle", null, "idle", ClipMode.LoopWhileBool, 1f),
			Clip("Eat", null, "eating", ClipMode.LoopWhileBool, 1f), Clip("Fly", null, "flying", ClipMode.LoopWhileBool, 1f));
		Enemy enemy = go.AddComponent<Enemy>();
		enemy.type = EntityType.Enemy;
		enemy.health = health;
		enemy.aggroRange = 8f;
		enemy.healthBarPrefab = enemyHealthbarPrefab;
		enemy.GetComponent<AnimationController>().animator = animator;
		HitEffect hit = enemy.GetComponent<HitEffect>();
		hit.m_effectPrefab = hitEffectPrefab;
		hit.lifeTime = 1f;
		enemy.graphics = graphics;
		// The wings start hidden and sit at the top of the collider, size.y up.
		enemy.wings = Model(graphics.transform, "Wings", 0f, size.y, 0f);
		enemy.wings.SetActive(false);
		enemy.killEffect = Fx(go.transform, "KillEffect").gameObject;
		enemy.killEffect.SetActive(false);
		// The stolen food mesh floats 0.3 m above the body, and stolenFoodPrefab reuses the Food
		// item prefab.
		enemy.stolenFoodMesh = Model(go.transform, "StolenFood", 0f, size.y + 0.3f, 0f);
		enemy.stolenFoodPrefab = itemPrefabs[ResourceType.Food];
		enemy.eatEffect = Fx(go.transform, "EatEffect").gameObject;
		enemy.eatInterval = 2f;
		enemy.eatAggroRadius = 5f;
		EnemyAudioContainer audio = Child(go.transform, "Audio").AddComponent<EnemyAudioContainer>();
		audio.audioSources = new List<EnemyAudioSource>();
		// The clip names join the enemy's name and the sound, so the spitter's clips start with
		// "SpittingBeetle_".
		foreach (EnemySounds s in System.Enum.GetValues(typeof(EnemySounds)))
			audio.audioSources.Add(new EnemyAudioSource { soundIdentifier = s, audioClips = new List<AudioClip> { Art.Clip(name + "_" + s) } });
		// This empty child is where Beetle, Spitter and Bear attach their weapons.
		Child(go.transform, "Weapon");
		go.AddComponent<SelectionOutline>();
		return enemy;
	}

	// ---- buildings ----

	// Root: Building and its construction-site collider (layer Buildings); construction model; building model holding
	// the finished collider and the building's function on its layer. Prefab roots are tagged GameParent so placed
	// buildings hear RESETGAME.
	Building BuildingPrefab(BuildingType type, string layer, Vector3 size, float time, params ResourceItem[] cost)
	{
		GameObject go = Child(prefabRoot.transform, type.ToString());
		go.tag = "GameParent";
		Building building = go.AddComponent<Building>();
		// The construction-site collider starts disabled.
		building.constructionSiteCollider = Box(go, size, "Buildings");
		building.constructionSiteCollider.enabled = false;
		building.constructionModel = Model(go.transform, "ConstructionModel");
		building.constructionModel.AddComponent<SelectionOutline>();
		building.buildingModel = Model(go.transform, "BuildingModel");
		building.buildingModel.AddComponent<SelectionOutline>();
		// The finished collider is the only BoxCollider on the building model, which is why
		// GetComponent<BoxCollider> on the model, used by the tower, trap and workplaces, returns
		// it.
		building.finishedBuildingCollider = Box(building.buildingModel, size, layer);
		building.navmeshObstacle = go.AddComponent<NavMeshObstacle>();
		building.m_constructionTime = time;
		building.m_state = BuildingState.INACTIVE;
		building.cost = new List<ResourceItem>(cost);
		// Each type has one entry; calling this again with the same type replaces the earlier
		// prefab.
		buildingPrefabs[type] = building;
		return building;
	}

	static ResourceItem Cost(ResourceType type, int amount) { return new ResourceItem(type, amount); }

	void BuildBuildingPrefabs()
	{
		Vector3 hut = new Vector3(3f, 3f, 3f);

		GameObject tower = BuildingPrefab(BuildingType.Tower, "Tower", new Vector3(3f, 5f, 3f), 5f, Cost(ResourceType.Wood, 4)).buildingModel;
		Tower t = tower.AddComponent<Tower>();
		t.shootPoint = Child(tower.transform, "ShootPoint", 0f, 4f, 0f).transform;
		// The tower's interaction collider is the 3 x 5 x 3 finished box, and its shoot point sits
		// at 4 m inside that box's height.
		t.interactionCollider = tower.GetComponent<BoxCollider>();
		t.info = new TowerInfo { damage = 10, range = 14f, attackSpeed = 1f };

		Refinery(BuildingType.Sawmill, "Wood", ResourceType.Wood, ResourceType.Plank, Cost(ResourceType.Wood, 4), Cost(ResourceType.Stone, 2));
		Refinery(BuildingType.Masonry, "Stone", ResourceType.Stone, ResourceType.Slab, Cost(ResourceType.Wood, 4), Cost(ResourceType.Stone, 2));
		Refinery(BuildingType.Smeltery, "Iron", ResourceType.Ore, ResourceType.Ingot, Cost(ResourceType.Wood, 2), Cost(ResourceType.Stone, 4));

		// The blacksmith costs two planks and two slabs; at 2 raw per refined item that comes to 4
		// wood and 4 stone.
		GameObject smith = BuildingPrefab(BuildingType.Blacksmith, "Refinary", hut, 6f, Cost(ResourceType.Plank, 2), Cost(ResourceType.Slab, 2)).buildingModel;
		Blacksmith b = smith.AddComponent<Blacksmith>();
		// Workplace takes a Refinary, so the blacksmith gets the same refine point, effects,
		// timing and sounds as the three refineries.
		Workplace(b);
		b.popup = Popup(smith.transform, "BlacksmithPopup", "The blacksmith crafts the hammer and the mortar.");

		GameObject farm = BuildingPrefab(BuildingType.Farm, "Buildings", new Vector3(4f, 1f, 4f), 4f, Cost(ResourceType.Wood, 3)).buildingModel;
		Farm f = farm.AddComponent<Farm>();
		f.growthTime = new Interval { min = 5f, max = 8f };
		// The four plants sit on a 2 m square around the middle: i = 0 at (-1, -1), 1 at (1, -1),
		// 2 at (-1, 1), and 3 at (1, 1).
		for (int i = 0; i < 4; i++)
			Model(farm.transform, "Plant" + i, (i % 2) * 2f - 1f, 0f, (i / 2) * 2f - 1f).AddComponent<FarmPlant>().plantPrefab = farmPlantPrefab;

		GameObject healers = BuildingPrefab(BuildingType.HealersHut, "Buildings", hut, 5f, Cost(ResourceType.Wood, 4), Cost(ResourceType.Stone, 2)).buildingModel;
		HealersHut h = healers.AddComponent<HealersHut>();
		h.healParticles = Fx(healers.transform, "HealParticles", 1f);
		h.radius = 6f;
		h.healAmount = 5;
		h.healIntervall = 2f;

		GameObject trap = BuildingPrefab(BuildingType.BearTrap, "Trap", new Vector3(1.5f, 0.5f, 1.5f), 2f, Cost(ResourceType.Wood, 2), Cost(ResourceType.Stone, 1)).buildingModel;
		// Only the trap turns its finished collider into a trigger.
		trap.GetComponent<BoxCollider>().isTrigger = true;
		trap.AddComponent<Trap>().damage = 40;

		GameObject mine = BuildingPrefab(BuildingType.Mine, "Resources", hut, 5f, Cost(ResourceType.Wood, 4), Cost(ResourceType.Stone, 2)).buildingModel;
		// The mine's model is itself an ore resource: it is tagged "Iron", holds 30 ore, drops Ore
		// items and uses the hit_Ore clip name that ResourceObject would give it.
		mine.tag = "Iron";
		Resource ore = mine.AddComponent<Resource>();
		ore.typeOfResource = ResourceType.Ore;
		ore.amountStored = 30;
		ore.itemPrefabs = new List<GameObject> { itemPrefabs[ResourceType.Ore] };
		Sound(mine, "hit_Ore");

		Building loadout = BuildingPrefab(BuildingType.Loadout, "Loadout", hut, 4f, Cost(ResourceType.Wood, 3));
		// The loadout's interaction collider is the finished collider that BuildingPrefab made on
		// the model.
		Loadout(loadout.buildingModel, loadout.finishedBuildingCollider);
	}

	void Refinery(BuildingType type, string tag, ResourceType from, ResourceType to, params ResourceItem[] cost)
	{
		GameObject model = BuildingPrefab(type, "Refinary", new Vector3(3f, 3f, 3f), 5f, cost).buildingModel;
		// The tag goes on the building model, not on the prefab root, which must keep its
		// GameParent tag.
		model.tag = tag;
		Refinary refinary = model.AddComponent<Refinary>();
		Workplace(refinary);
		// Each refine turns 2 raw units into 1 refined unit; for example, 4 wood at the sawmill
		// gives 2 planks.
		refinary.refineInfo = new RefineInfo { refineType = from, resultType = to, amountToRefine = 2, amountToRecieve = 1 };
	}

	static void Workplace(Refinary refinary)
	{
		GameObject go = refinary.gameObject;
		// The interaction collider is the finished building collider, the only BoxCollider on the
		// model.
		refinary.interactionCollider = go.GetComponent<BoxCollider>();
		refinary.refinePoint = Child(go.transform, "RefinePoint", 0f, 0f, -2f).transform;
		refinary.activeEffects = Fx(go.transform, "ActiveEffects", 2f).gameObject;
		// The active effects start switched off.
		refinary.activeEffects.SetActive(false);
		refinary.refineTime = 3f;
		refinary.animation = SettlerAnimationStates.Gathering;
		refinary.hitSound = Sound(go, "refine_hit");
		// The hit sound plays once per use, while the refine loop sound repeats.
		refinary.refineLoopSound = Sound(go, "refine_loop", true);
	}
}
