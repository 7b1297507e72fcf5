// The game scene's GUI half (GameScene, index 1): managers, cameras, audio, day and night, tutorial, and the canvas with its wired UI.
// Button names (GameObject names) a player types after `button`:
//   BuildMenuButton, SkillMenuButton, SwitchLayerButton,
//   BuildBlacksmith, BuildFarm, BuildTower, BuildSawmill, BuildMasonry, BuildSmeltery, BuildHealersHut, BuildBearTrap, BuildMine, BuildLoadout (Construction panel),
//   HammerButton, MortarButton, WinButton,
//   SkillTabCombat, SkillTabGathering, SkillTabHealing, SkillColumn0.., SkillTop0.., SkillBottom0.. (skill menu),
//   ResumeButton, PauseExitButton, LoseExitButton, WinExitButton,
//   Popup0Hand, Popup0Body, Popup1Hand, ... (character popups; hover/leave/click Popup0, Popup1, ...),
//   LoadoutHand, LoadoutBody, LoadoutExit (Loadout panel; hover/leave LoadoutHand, LoadoutBody).
// Building tech tree: Tower starts locked (the tutorial unlocks it); a finished Tower unlocks the others but Blacksmith;
// a finished Smeltery unlocks the Blacksmith. Blacksmith and Loadout may be built once.
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Audio;
using UnityEngine.Events;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using UnityStandardAssets.CinematicEffects;
using UnityStandardAssets.ImageEffects;
using VolumetricFogAndMist;

partial class GameScene
{
	void BuildGui()
	{
		// Cameras
		GameObject cameras = GuiRoot("Cameras", false);
		// Both cameras look straight down from above their area's centre (GuiCamera turns them 90
		// degrees about x), the island one 35 units up and the jungle one 40 units up; both carry
		// the MainCamera tag.
		Camera islandCamera = GuiCamera(cameras.transform, "Camera_Island", islandCenter + Vector3.up * 35f);
		Camera jungleCamera = GuiCamera(cameras.transform, "Camera_Jungle", jungleCenter + Vector3.up * 40f);
		// Only the jungle camera gets volumetric fog, and it starts disabled, so the scene opens
		// on the island view.
		jungleCamera.gameObject.AddComponent<VolumetricFog>();
		jungleCamera.enabled = false;
		// CameraController receives both cameras here; CameraSwitch is kept in a local because the
		// SelectionController further down is handed it.
		CameraController cameraController = cameras.AddComponent<CameraController>();
		cameraController.islandCamera = islandCamera;
		cameraController.jungleCamera = jungleCamera;
		CameraSwitch cameraSwitch = cameras.AddComponent<CameraSwitch>();
		cameras.AddComponent<CameraMovement>();

		// Managers
		GameObject managers = GuiRoot("Managers", false);
		managers.AddComponent<GameManager>();
		managers.AddComponent<EntityManager>();
		managers.AddComponent<Rawr>();
		GameObject storageManager = GuiChild(managers.transform, "StorageManager");
		storageManager.AddComponent<Storage>();
		storageManager.AddComponent<StorageManager>();
		// The OutlineManager object is tagged as well as named, and its component is kept so the
		// CursorBehavior below can be given it directly.
		GameObject outline = GuiChild(managers.transform, "OutlineManager");
		outline.tag = "OutlineManager";
		OutlineManager outlineManager = outline.AddComponent<OutlineManager>();
		managers.AddComponent<EnemyDespawning>();

		// The clip is set on the AudioSource read from this object right after the controller is
		// added, so this line depends on that object already holding an AudioSource.
		SoundLevelController sound = GuiChild(managers.transform, "SoundLevelController").AddComponent<SoundLevelController>();
		sound.GetComponent<AudioSource>().clip = Art.Clip("bear_spawn");
		sound.soundThreashold = 20;
		sound.spawnRadius = 5f;
		// Each gathered resource type is given a sound weight: ore weighs 3, stone 2, and wood and
		// food 1 each, checked against a threshold of 20.
		sound.m_soundTypeData = new List<SoundTypeData>
		{
			new SoundTypeData { resourceType = ResourceType.Wood, m_soundValue = 1 },
			new SoundTypeData { resourceType = ResourceType.Stone, m_soundValue = 2 },
			new SoundTypeData { resourceType = ResourceType.Ore, m_soundValue = 3 },
			new SoundTypeData { resourceType = ResourceType.Food, m_soundValue = 1 }
		};
		// The spawn set is 3 beetles and 2 spitters, with the spawn radius of 5 set above.
		sound.enemyGroups = new[] { new EnemyGroup { EnemyPrefab = beetlePrefab, count = 3 }, new EnemyGroup { EnemyPrefab = spitterPrefab, count = 2 } };

		// Audio
		GameObject audio = GuiChild(managers.transform, "Audio");
		StaticAudioPlayer staticAudio = audio.AddComponent<StaticAudioPlayer>();
		staticAudio.audioSources = new List<MiscAudioSource>();
		// One entry per MiscSounds value, each with a single clip named after that value; a
		// spatialBlend of 0 makes the sound fully 2D, so it plays at the same level wherever the
		// camera is.
		foreach (MiscSounds s in System.Enum.GetValues(typeof(MiscSounds)))
			staticAudio.audioSources.Add(new MiscAudioSource { soundIdentifier = s, audioClips = new List<AudioClip> { Art.Clip(s.ToString()) }, spatialBlend = 0f });
		AmbientAudio ambient = audio.AddComponent<AmbientAudio>();
		ambient.jungle_daySource = GuiSource(audio.transform, "Ambience_JungleDay");
		ambient.jungle_nightSource = GuiSource(audio.transform, "Ambience_JungleNight");
		ambient.islandSource = GuiSource(audio.transform, "Ambience_Island");
		GameObject snapshots = GuiChild(audio.transform, "AudioSnapshotManager");
		// The starving ambience loops and does not start by itself; it stays silent until
		// something plays it.
		AudioSource starvingAmbience = snapshots.AddComponent<AudioSource>();
		starvingAmbience.clip = Art.Clip("starving_ambience");
		starvingAmbience.loop = true;
		starvingAmbience.playOnAwake = false;
		AudioSnapshotManager snapshotManager = snapshots.AddComponent<AudioSnapshotManager>();
		// one mixer each for the ambience, the diegetic sounds and the music, each with its standard and starving snapshot
		AudioMixer ambienceMixer = new AudioMixer { name = "Ambience" }, diegeticMixer = new AudioMixer { name = "Diegetic" }, musicMixer = new AudioMixer { name = "Music" };
		// Each mixer gets a standard and a starving snapshot, giving six in all: two for ambience,
		// two for diegetic sounds and two for music.
		snapshotManager.ambience_standard = GuiSnapshot("ambience_standard", ambienceMixer);
		snapshotManager.ambience_starving = GuiSnapshot("ambience_starving", ambienceMixer);
		snapshotManager.diegetic_standard = GuiSnapshot("diegetic_standard", diegeticMixer);
		snapshotManager.diegetic_starving = GuiSnapshot("diegetic_starving", diegeticMixer);
		snapshotManager.music_standard = GuiSnapshot("music_standard", musicMixer);
		snapshotManager.music_starving = GuiSnapshot("music_starving", musicMixer);
		GameObject music = GuiChild(audio.transform, "Music");
		// The MusicManager and its DemoPlayer share one object, and the player is handed over
		// directly in the same statement.
		music.AddComponent<MusicManager>().eliasPlayer = music.AddComponent<DemoPlayer>();

		// Day and night
		GameObject lights = GuiChild(managers.transform, "DayNightManager");
		// The cycle starts at Day and is running from the first frame.
		DayNightManager dayNight = lights.AddComponent<DayNightManager>();
		dayNight.currentTimeOfDay = TimeOfDay.Day;
		dayNight.isDayNightCycleActive = true;
		dayNight.sunElapseTime = 5f;
		dayNight.tonemapSpeed = 1f;
		// The island and jungle suns share one direction; the jungle sun is dimmer at 0.8, and
		// neither gets a tonemapping component.
		dayNight.islandSunObject = GuiLight(lights.transform, "Sun_Island", new Vector3(50f, -30f, 0f), 1f, Color.white, false);
		dayNight.jungleSunObject = GuiLight(lights.transform, "Sun_Jungle", new Vector3(50f, -30f, 0f), 0.8f, Color.white, false);
		GameObject presets = GuiChild(lights.transform, "LightPresets");
		// The preset lights live under a deactivated parent, so in Unity they light nothing; they
		// only hold values for the DayNightManager to read.
		presets.SetActive(false);
		// Day, evening and night last 1.5, 0.5 and 1 minutes, so one full cycle takes 3 minutes;
		// the sun's pitch drops from 50 through 15 to -30 degrees.
		dayNight.lightsPresets = new[]
		{
			GuiPreset(presets.transform, TimeOfDay.Day, 1.5f, 50f, 1f, Color.white, 1f),
			GuiPreset(presets.transform, TimeOfDay.Evning, 0.5f, 15f, 0.7f, new Color(1f, 0.6f, 0.3f), 0.7f),
			GuiPreset(presets.transform, TimeOfDay.Night, 1f, -30f, 0.2f, new Color(0.3f, 0.4f, 0.8f), 0.3f)
		};
		GameObject nightLights = GuiChild(lights.transform, "NightLights");
		// The camp torches point straight down (90 degrees about x) and get a warm colour.
		GameObject torches = GuiLight(nightLights.transform, "CampTorches", new Vector3(90f, 0f, 0f), 1f, new Color(1f, 0.7f, 0.4f), false).gameObject;
		// The torches sit 3 units above the base storage, or at the island centre when there is
		// none; they start switched off and are handed to DayNightSensitive as its only object.
		torches.transform.position = baseStorage != null ? baseStorage.transform.position + Vector3.up * 3f : islandCenter;
		torches.SetActive(false);
		nightLights.AddComponent<DayNightSensitive>().objects = new[] { torches };

		// Player control
		GameObject control = GuiChild(managers.transform, "PlayerControl");
		SettlerSelection selection = control.AddComponent<SettlerSelection>();
		// One slot per CursorState value; the cast (CursorState)i ties each slot to the enum value
		// with that number, so slot order follows the enum's numbering.
		selection.cursorSprites = new CursorSprite[System.Enum.GetValues(typeof(CursorState)).Length];
		for (int i = 0; i < selection.cursorSprites.Length; i++)
			selection.cursorSprites[i] = new CursorSprite { cursorState = (CursorState)i, mosueSprite = Art.Sprite() };
		selection.denyCursorSprite = Art.Sprite();
		SelectionController selectionController = control.AddComponent<SelectionController>();
		selectionController.settlerSelection = selection;
		selectionController.texture = Art.Texture();
		selectionController.cameraSwitch = cameraSwitch;
		CursorBehavior cursor = control.AddComponent<CursorBehavior>();
		cursor.outlineManager = outlineManager;
		// The cursor only raycasts against these thirteen layers; UI and any layer not listed are
		// ignored.
		cursor.layerMask = GuiMask("Settlers", "Enemy", "Buildings", "Resources", "Ground", "Collectable", "BaseStorage", "Elevator", "Refinary", "Trap", "Tower", "Lever", "Loadout");
		// Each state's mask names the layers that select it; Default's mask is 0, so it matches no
		// layer.
		cursor.cursorSprites = new[]
		{
			new CursorSprite { cursorState = CursorState.Attack, mosueSprite = Art.Sprite(), layerMask = GuiMask("Enemy") },
			new CursorSprite { cursorState = CursorState.Interaction, mosueSprite = Art.Sprite(), layerMask = GuiMask("Buildings", "BaseStorage", "Elevator", "Refinary", "Trap", "Tower", "Lever", "Loadout", "Collectable") },
			new CursorSprite { cursorState = CursorState.Default, mosueSprite = Art.Sprite(), layerMask = 0 },
			new CursorSprite { cursorState = CursorState.Wood, mosueSprite = Art.Sprite(), layerMask = GuiMask("Resources") },
			new CursorSprite { cursorState = CursorState.Revive, mosueSprite = Art.Sprite(), layerMask = GuiMask("Settlers") }
		};

		// The pool of move markers starts at the island centre; ten effects are pooled, each
		// animates for 1 second and is lifted 0.5 above the ground.
		GameObject moveEffect = GuiChild(managers.transform, "SettlerMoveEffect");
		moveEffect.transform.position = islandCenter;
		SettlerMoveEffect move = moveEffect.AddComponent<SettlerMoveEffect>();
		move.moveEffectPrefab = GuiEffectPrefab("MoveEffect");
		move.attackMoveEffectPrefab = GuiEffectPrefab("AttackMoveEffect");
		move.effectsInPool = 10;
		move.animationTime = 1f;
		move.yOffset = 0.5f;

		// before BuildingMode, so the Escape that leaves build mode does not also pause
		PauseScreenManager pause = managers.AddComponent<PauseScreenManager>();
		BuildingMode buildingMode = GuiChild(managers.transform, "BuildingMode").AddComponent<BuildingMode>();
		// Placement hits only the ground layer, while the building mask covers every
		// placed-structure layer used to find overlaps within the check radius of 2.
		buildingMode.m_groundLayerMask = GuiMask("Ground");
		buildingMode.m_buildingLayerMask = GuiMask("Buildings", "BaseStorage", "Elevator", "Refinary", "Trap", "Tower", "Lever", "Loadout");
		buildingMode.m_gridNodeDiameter = new Vector2(1f, 1f);
		buildingMode.checkRadius = 2f;

		// Settlers eat every 60 seconds, one unit each, and starving costs 5 damage; the overlay's
		// intensity runs from 0 to 1.
		HungerManager hunger = managers.AddComponent<HungerManager>();
		hunger.eatInterval = 60f;
		hunger.eatAmountPerSettler = 1;
		hunger.starveDamage = 5;
		hunger.overlayIntensity = new Interval { min = 0f, max = 1f };
		hunger.overlaySpeed = 1f;

		// Canvas and its managers
		GameObject canvas = GuiRoot("Canvas", true);
		GameObject eventSystem = GuiRoot("EventSystem", false);
		EventSystem events = eventSystem.AddComponent<EventSystem>();

		GuiPanel(canvas.transform, "Healthbars").AddComponent<HealthbarManager>();
		GuiPanel(canvas.transform, "BuffIcons").AddComponent<BuffManager>();

		// The PanelManager object exists from here so the panels can be parented to it, but its
		// component is only added at the end of this method.
		GameObject panelsObject = GuiPanel(canvas.transform, "PanelManager");
		GameObject popupsParent = GuiPanel(canvas.transform, "Popups");

		// GUIManager: left display (the selected settlers' load), right display (base storage, blacksmith, anchor), top bar
		GameObject guiObject = GuiPanel(canvas.transform, "GUIManager");
		GUIManager gui = guiObject.AddComponent<GUIManager>();
		gui.eventsystem = events;
		gui.guiStyle = new GUIStyle();

		GameObject left = GuiPanel(guiObject.transform, "LeftDisplay");
		gui.leftDisplay = left;
		// The left display holds the selected settlers' counters, starting at (40, 40), plus a
		// capacity bar with a maximum of 1 at (160, 80).
		GUI_Inventory_Common selected = GuiPanel(left.transform, "SettlerInventory").AddComponent<GUI_Inventory_Common>();
		GuiStats(selected, 40f, 40f);
		selected.capacityBar = GuiBar(selected.transform, "CapacityBar", 1, 160f, 80f);

		GameObject right = GuiPanel(guiObject.transform, "RightDisplay");
		gui.rightDisplay = right;
		GUI_Inventory storage = GuiPanel(right.transform, "StorageInventory").AddComponent<GUI_Inventory>();
		// The storage counters run from x 1000 to 1240 in steps of 40 at y 680; the same inventory
		// is also the storage display kept by the GUIManager.
		GuiStats(storage, 1000f, 680f);
		gui.storageInventory = storage;
		gui.bottomLeftInventory = selected;

		// Flying items aim at the images of the inventory counters; storage gets targets for all
		// seven resources, the left inventory for food, wood, stone and ore.
		FlyingItemManager flying = GuiPanel(canvas.transform, "FlyingItems").AddComponent<FlyingItemManager>();
		flying.poolCountPerObject = 10;
		flying.baseStorage_food = GuiRect(storage.stat_food);
		flying.baseStorage_wood = GuiRect(storage.stat_wood);
		flying.baseStorage_stone = GuiRect(storage.stat_stone);
		flying.baseStorage_ore = GuiRect(storage.stat_ore);
		flying.baseStorage_plank = GuiRect(storage.stat_plank);
		flying.baseStorage_slab = GuiRect(storage.stat_slab);
		flying.baseStorage_ingot = GuiRect(storage.stat_ingot);
		flying.inventory_food = GuiRect(selected.stat_food);
		flying.inventory_wood = GuiRect(selected.stat_wood);
		flying.inventory_stone = GuiRect(selected.stat_stone);
		flying.inventory_ore = GuiRect(selected.stat_ore);
		// One hidden FlyingItem template per ResourceType, parked under prefabRoot, with a pool of
		// 10 per object.
		foreach (ResourceType type in System.Enum.GetValues(typeof(ResourceType)))
		{
			GameObject item = GuiObject(prefabRoot.transform, "FlyingItem_" + type, 0f, 0f);
			item.AddComponent<Image>().sprite = Art.Sprite();
			item.AddComponent<FlyingItem>().type = type;
			flying.items.Add(item.GetComponent<FlyingItem>());
		}

		// Blacksmith wares and the anchor's way off the island (win)
		GameObject blacksmithPanel = GuiPanel(right.transform, "BlacksmithPanel");
		BlacksmithManager blacksmith = blacksmithPanel.AddComponent<BlacksmithManager>();
		// The hammer costs 2 ingots and 2 planks; the lambda passes the button along, so the
		// purchase knows which ware was bought.
		Button hammer = GuiWare(blacksmithPanel.transform, "HammerButton", 1000f, 300f, "Hammer: smash enemies around the wielder.",
			new ResourceItem(ResourceType.Ingot, 2), new ResourceItem(ResourceType.Plank, 2));
		hammer.onClick.AddListener(() => blacksmith.PurchaseHammer(hammer));
		// The mortar costs 3 ingots and 2 slabs and is wired the same way as the hammer.
		Button mortar = GuiWare(blacksmithPanel.transform, "MortarButton", 1100f, 300f, "Mortar: bombard an area from afar.",
			new ResourceItem(ResourceType.Ingot, 3), new ResourceItem(ResourceType.Slab, 2));
		mortar.onClick.AddListener(() => blacksmith.PurchaseMortar(mortar));

		GameObject anchorPanel = GuiPanel(right.transform, "AnchorPanel");
		anchorPanel.AddComponent<WinCondition>();
		WinConditionCheck win = anchorPanel.AddComponent<WinConditionCheck>();
		// The lambda reads win when clicked, after the assignment has finished, so referring to it
		// inside its own initialiser is fine.
		win.button = GuiButton(anchorPanel.transform, "WinButton", () => win.BuyItem(false), 1200f, 300f);
		win.button.gameObject.AddComponent<ToolTip>();
		win.costParent = GuiPanel(win.button.transform, "Cost");
		GuiText(win.costParent.transform, "CostText", "All ten buildings", 0f, -30f);
		// The anchor button's colours switch between white when it can be bought and gray when it
		// cannot.
		win.activeBlock = GuiColors(Color.white);
		win.disabledBlock = GuiColors(Color.gray);

		// Top bar: day and night, layer switch, build and skill menus, food
		gui.daysSurvived = GuiText(guiObject.transform, "DaysSurvived", "Day 0", 640f, 700f);
		// GuiSlider starts a slider at its maximum, so the day slider is set back to 0 here and
		// its handle shows the sun sprite.
		gui.dayNightSlider = GuiSlider(guiObject.transform, "DayNightSlider", 1f, 640f, 680f);
		gui.dayNightSlider.value = 0f;
		gui.sunSprite = GuiSprite("sun");
		gui.sunSetSprite = GuiSprite("sunset");
		gui.moonSprite = GuiSprite("moon");
		gui.dayNightSlider.image.sprite = gui.sunSprite;
		// The switch button first shows to_jungle, which matches the island camera being the
		// active one at start.
		Button switchButton = GuiButton(guiObject.transform, "SwitchLayerButton", gui.SwitchCameraLayer, 1220f, 100f);
		gui.switchButton = switchButton.image;
		gui.switchToIslandSprite = GuiSprite("to_island");
		gui.switchToJungleSprite = GuiSprite("to_jungle");
		gui.switchButton.sprite = gui.switchToJungleSprite;
		// The lambda captures the variable panelManager, not its current null value; it is
		// assigned at the end of this method, so a click after setup reaches the real manager.
		PanelManager panelManager = null;
		Button buildMenu = GuiButton(guiObject.transform, "BuildMenuButton", () => panelManager.SwitchToConstructionPanel(), 1220f, 40f);
		GuiButton(guiObject.transform, "SkillMenuButton", gui.ToggleSkillMenu, 1160f, 40f);

		GameObject foodDisplay = GuiPanel(guiObject.transform, "FoodDisplay");
		// The food bar has a maximum of 50; the food icon pool is 60 icons, 12 apart, and the
		// starvation timer is 60 seconds.
		gui.foodBar = GuiBar(foodDisplay.transform, "FoodBar", 50, 400f, 700f);
		GameObject foodIcons = GuiObject(foodDisplay.transform, "FoodIcons", 400f, 660f);
		GUI_DisplayFood displayFood = foodIcons.AddComponent<GUI_DisplayFood>();
		displayFood.poolPrefab = GuiFoodPrefab();
		displayFood.poolCount = 60;
		displayFood.spacing = 12f;
		displayFood.starveTime = 60f;
		displayFood.leftSide = GuiRect(GuiObject(foodIcons.transform, "LeftSide", 0f, 0f));
		displayFood.starveParent = GuiObject(foodIcons.transform, "Starvation", 0f, -30f);
		// The starvation bar and the skull-fire image share the starveParent, which sits 30 below
		// the food icons.
		displayFood.starvationSlider = GuiSlider(displayFood.starveParent.transform, "StarvationBar", 1f, 0f, 0f);
		displayFood.starvationSlider.value = 1f;
		displayFood.skullFire = GuiImage(displayFood.starveParent.transform, "SkullFire", -40f, 0f).gameObject;

		// Notifications
		GUI_NotificationManager notifications = GuiObject(canvas.transform, "Notifications", 1100f, 600f).AddComponent<GUI_NotificationManager>();
		GameObject notificationPrefab = GuiImage(prefabRoot.transform, "NotificationPanel", 0f, 0f).gameObject;
		GuiText(notificationPrefab.transform, "Text", "", 0f, 0f);
		notifications.notificationPanelPrefab = notificationPrefab.AddComponent<GUI_NotificationPanel>();
		notifications.poolCount = 5;
		notifications.panelHeight = 40f;
		// The evening and food-stealing messages stay up for 6 seconds, and the new-building
		// message for 5.
		notifications.eveningNotification = new NotificationConnection { message = "Evening falls. Beetles raid the camp at night: get ready!", displayTime = 6f };
		notifications.stealingFoodNotification = new NotificationConnection { message = "Beetles are stealing food from the base storage!", displayTime = 6f };
		notifications.newBuildingNotification = new NotificationConnection { message = "New buildings are available in the build menu.", displayTime = 5f };

		// Character popups, one per settler
		GUI_PopupManager popupManager = popupsParent.AddComponent<GUI_PopupManager>();
		gui.popupManager = popupManager;
		// One popup per settler, in the order of settlers; with no settlers the list stays empty
		// and HealButton below ends up null.
		for (int i = 0; i < settlers.Count; i++)
			popupManager.popups.Add(GuiPopup(popupsParent.transform, i));

		// Skill menu
		GameObject skillMenuObject = GuiPanel(canvas.transform, "SkillMenu");
		gui.skillMenu = skillMenuObject;
		GUI_SkillTreeManager skills = skillMenuObject.AddComponent<GUI_SkillTreeManager>();
		// The skill menu starts on the first settler, or on none when there are no settlers.
		skills.settlerToSpecialize = settlers.Count > 0 ? settlers[0] : null;
		skills.pointsLeftText = GuiText(skillMenuObject.transform, "PointsLeft", "", 640f, 600f);
		string[] tabs = { "SkillTabCombat", "SkillTabGathering", "SkillTabHealing" };
		for (int i = 0; i < tabs.Length; i++)
		{
			// The copy is needed: a C# for loop shares one variable across all iterations, so a
			// lambda capturing i would see 3 for every tab once the loop ends.
			int tab = i;
			GuiButton(skillMenuObject.transform, tabs[i], () => skills.ShowTAB(tab), 500f + i * 140f, 550f);
		}
		// There are at least 3 column buttons and 2 each for the top and bottom rows, raised to
		// the largest tree of any settler; for example, a tree with 5 column skills gives columns
		// at x 480, 560, 640, 720 and 800.
		int columns = 3, tops = 2, bottoms = 2;
		foreach (Settler s in settlers)
		{
			GUI_SkillTreeCollection trees = s.GetComponent<GUI_SkillTreeCollection>();
			if (trees == null) continue;
			foreach (GUI_SkillTree tree in new[] { trees.combatTree, trees.gatheringTree, trees.healingTree })
			{
				// Settlers with no skill tree collection, and trees left null, are skipped without
				// affecting the counts.
				if (tree == null) continue;
				columns = Mathf.Max(columns, tree.columnSkills.Count);
				tops = Mathf.Max(tops, tree.topRowSkills.Count);
				bottoms = Mathf.Max(bottoms, tree.bottomRowSkills.Count);
			}
		}
		for (int i = 0; i < columns; i++)
		{
			int index = i;
			skills.columnButtons.Add(GuiButton(skillMenuObject.transform, "SkillColumn" + i, () => skills.SpecializeAbillity(index), 480f + i * 80f, 450f));
		}
		for (int i = 0; i < tops; i++)
		{
			int index = i;
			skills.topRowButtons.Add(GuiButton(skillMenuObject.transform, "SkillTop" + i, () => skills.SpecializeTopRow(index), 480f + i * 80f, 350f));
		}
		for (int i = 0; i < bottoms; i++)
		{
			int index = i;
			skills.bottomRowButtons.Add(GuiButton(skillMenuObject.transform, "SkillBottom" + i, () => skills.SpecializeBottomRow(index), 480f + i * 80f, 250f));
		}

		// Panels: Construction, Loadout, Pause, Lose, Win (PanelType order)
		GUI_BuildingManager buildingManager = managers.AddComponent<GUI_BuildingManager>();
		GameObject construction = GuiPanel(panelsObject.transform, "ConstructionPanel");
		// The new-building badge sits on the build menu button, and any click on that button hides
		// the badge.
		buildingManager.newBuildingIcon = GuiImage(buildMenu.transform, "NewBuildingIcon", 20f, 20f).gameObject;
		buildMenu.onClick.AddListener(() => buildingManager.newBuildingIcon.SetActive(false));
		// The ten buttons are made for BuildingType numbers 0 to 9, at x 100 to 1000 in steps of
		// 100; the Tower button is kept for the GUIManager.
		for (int i = 0; i < 10; i++)
		{
			GUI_Building button = GuiBuildingButton(construction.transform, (BuildingType)i, 100f + i * 100f, 120f);
			if (button.buildingType == BuildingType.Tower)
				gui.watchTowerButton = button;
		}

		GameObject loadout = GuiPanel(panelsObject.transform, "LoadoutPanel");
		GUI_GearSelection gear = loadout.AddComponent<GUI_GearSelection>();
		gui.gearSelection = gear;
		// Clicking a loadout slot cycles its equipment, and hovering shows item details in the
		// texts below; both slots share one exit handler.
		gear.handEquipmentButton = GuiButton(loadout.transform, "LoadoutHand", gear.CycleHandEquipment, 500f, 360f);
		gear.bodyEquipmentButton = GuiButton(loadout.transform, "LoadoutBody", gear.CycleBodyEquipment, 780f, 360f);
		gear.handEquipmentImage = GuiImage(gear.handEquipmentButton.transform, "Icon", 0f, 0f);
		gear.bodyEquipmentImage = GuiImage(gear.bodyEquipmentButton.transform, "Icon", 0f, 0f);
		gear.handLocked = GuiImage(gear.handEquipmentButton.transform, "Locked", 0f, 0f);
		gear.bodyLocked = GuiImage(gear.bodyEquipmentButton.transform, "Locked", 0f, 0f);
		// The lock overlays start hidden on both loadout slots.
		gear.handLocked.gameObject.SetActive(false);
		gear.bodyLocked.gameObject.SetActive(false);
		GuiPointer(gear.handEquipmentButton.gameObject, EventTriggerType.PointerEnter, gear.PointerEnterHandItem);
		GuiPointer(gear.bodyEquipmentButton.gameObject, EventTriggerType.PointerEnter, gear.PointerEnterBodyItem);
		GuiPointer(gear.handEquipmentButton.gameObject, EventTriggerType.PointerExit, gear.PointerExitHandBodyItem);
		GuiPointer(gear.bodyEquipmentButton.gameObject, EventTriggerType.PointerExit, gear.PointerExitHandBodyItem);
		gear.itemName = GuiText(loadout.transform, "ItemName", "", 640f, 260f);
		gear.itemType = GuiText(GuiObject(loadout.transform, "ItemTypeRow", 640f, 230f).transform, "ItemType", "", 0f, 0f);
		gear.itemSpecial = GuiText(GuiObject(loadout.transform, "ItemSpecialRow", 640f, 200f).transform, "ItemSpecial", "", 0f, 0f);
		gear.itemDescription = GuiText(loadout.transform, "ItemDescription", "", 640f, 170f);
		GuiButton(loadout.transform, "LoadoutExit", gear.ExitLoadout, 640f, 100f);

		GameObject pausePanel = GuiPanel(panelsObject.transform, "PausePanel");
		GuiText(pausePanel.transform, "Title", "Paused", 640f, 450f);
		// Resume toggles the pause menu, and all three exit buttons go through ExitToMenu.
		GuiButton(pausePanel.transform, "ResumeButton", pause.TogglePauseMenu, 640f, 380f);
		GuiButton(pausePanel.transform, "PauseExitButton", pause.ExitToMenu, 640f, 320f);

		GameObject losePanel = GuiPanel(panelsObject.transform, "LosePanel");
		GuiText(losePanel.transform, "Title", "All your settlers are down. The island is lost.", 640f, 450f);
		GuiButton(losePanel.transform, "LoseExitButton", pause.ExitToMenu, 640f, 320f);

		GameObject winPanel = GuiPanel(panelsObject.transform, "WinPanel");
		GuiText(winPanel.transform, "Title", "You set sail for other landmasses. You won!", 640f, 450f);
		GuiButton(winPanel.transform, "WinExitButton", pause.ExitToMenu, 640f, 320f);
		// The win add-on hangs on the canvas, not on the win panel, and starts hidden.
		gui.winScreenAddon = GuiText(canvas.transform, "WinScreenAddon", "Thanks for playing the demo!", 640f, 500f).gameObject;
		gui.winScreenAddon.SetActive(false);

		// Tutorial
		TutorialManager tutorial = GuiChild(managers.transform, "TutorialManager").AddComponent<TutorialManager>();
		// At least four tutorial arrows, or one per settler when there are more.
		tutorial.arrows = new Transform[Mathf.Max(settlers.Count, 4)];
		for (int i = 0; i < tutorial.arrows.Length; i++)
			tutorial.arrows[i] = GuiChild(tutorial.transform, "TutorialArrow" + i).transform;
		// The revive target is the second settler, or none when fewer than two exist.
		tutorial.reviveDestination = settlers.Count > 1 ? settlers[1].transform : null;
		// Only the first Food-tagged resource no more than 10 units below the island centre's
		// height is taken; for example, with the centre at y 0, a food source at y -12 is skipped.
		foreach (Resource r in resources)
			if (tutorial.foodSupply == null && r != null && r.CompareTag("Food") && r.transform.position.y > islandCenter.y - 10f)
				tutorial.foodSupply = r;
		// HealButton is the first popup's body equipment button.
		tutorial.HealButton = popupManager.popups.Count > 0 ? popupManager.popups[0].bodyEquipmentButton : null;
		tutorial.TABButton = switchButton;
		tutorial.lever = lever != null ? lever.transform : null;

		// The panel manager is made last, so it wakes last: its Awake closes the panels after everything in them has woken.
		panelManager = panelsObject.AddComponent<PanelManager>();
		// This array's order must follow PanelType's numbering, because (PanelType)i names each
		// entry.
		GameObject[] panels = { construction, loadout, pausePanel, losePanel, winPanel };
		for (int i = 0; i < panels.Length; i++)
		{
			// Each panel conflicts with all the others; for i 2, the pause panel, the conflicts
			// are construction, loadout, lose and win.
			var others = new List<GameObject>(panels);
			others.RemoveAt(i);
			panelManager.panelList.Add(new PanelConnection { type = (PanelType)i, panel = panels[i], conflictingPanels = others.ToArray() });
		}
		// The GUIManager gets the panel manager only now; before this only the build-menu lambda
		// refers to it.
		panelManager.popupsParent = popupsParent;
		gui.panelManager = panelManager;
	}

	// A root object of the game, tagged GameParent (PauseScreenManager.ExitToMenu broadcasts RESETGAME to them).
	// Settler looks: the templates SettlerInfo picks from, built first so that they wake before the settlers read them.
	void BuildSettlerLooks()
	{
		// Four templates alternate gender by index: 0 and 2 are Male, 1 and 3 Female.
		SettlerInfoManager infoManager = GuiRoot("SettlerInfoManager", false).AddComponent<SettlerInfoManager>();
		for (int i = 0; i < 4; i++)
		{
			SettlerTemplate template = GuiChild(infoManager.transform, "Template" + i).AddComponent<SettlerTemplate>();
			template.gender = i % 2 == 0 ? Gender.Male : Gender.Female;
			template.portraitIcon = Art.Sprite();
			template.material = Art.Material();
			template.mesh = Art.Mesh();
			infoManager.templates.Add(template);
		}
	}

	static GameObject GuiRoot(string name, bool rect)
	{
		// Only a root with rect set gets a RectTransform; every root is tagged GameParent.
		GameObject go = rect ? new GameObject(name, typeof(RectTransform)) : new GameObject(name);
		go.tag = "GameParent";
		return go;
	}

	static GameObject GuiChild(Transform parent, string name)
	{
		var go = new GameObject(name);
		// With worldPositionStays false, the child keeps its local position, rotation and scale
		// under the parent instead of keeping its world placement.
		go.transform.SetParent(parent, false);
		return go;
	}

	// A UI object at a screen position (the canvas and the panels sit at 0, 0).
	static GameObject GuiObject(Transform parent, string name, float x, float y)
	{
		var go = new GameObject(name, typeof(RectTransform));
		go.transform.SetParent(parent, false);
		// Every UI object goes on the UI layer, which the cursor's layer mask leaves out.
		go.layer = LayerMask.NameToLayer("UI");
		((RectTransform)go.transform).anchoredPosition = new Vector2(x, y);
		return go;
	}

	static GameObject GuiPanel(Transform parent, string name) { return GuiObject(parent, name, 0f, 0f); }

	static RectTransform GuiRect(GameObject go) { return (RectTransform)go.transform; }
	/// <summary>
	/// A counter's fly-to target is its image, not the count text beneath it.
	/// </summary>
	static RectTransform GuiRect(GUI_StatItem stat) { return (RectTransform)stat.image.transform; }

	static Image GuiImage(Transform parent, string name, float x, float y)
	{
		Image image = GuiObject(parent, name, x, y).AddComponent<Image>();
		image.sprite = Art.Sprite();
		return image;
	}

	static Text GuiText(Transform parent, string name, string text, float x, float y)
	{
		Text t = GuiObject(parent, name, x, y).AddComponent<Text>();
		t.text = text;
		return t;
	}

	static Button GuiButton(Transform parent, string name, UnityAction onClick, float x, float y)
	{
		// The new Image is the button's target graphic; a null onClick leaves the click for the
		// caller to wire.
		Image image = GuiImage(parent, name, x, y);
		Button button = image.gameObject.AddComponent<Button>();
		button.image = image;
		if (onClick != null)
			button.onClick.AddListener(onClick);
		return button;
	}

	// A pointer enter/exit/click handler, as an EventTrigger entry.
	static void GuiPointer(GameObject go, EventTriggerType kind, UnityAction action)
	{
		// An existing EventTrigger is reused, so several calls on one object add entries to a
		// single trigger; the event data is dropped and the action gets no arguments.
		EventTrigger trigger = go.GetComponent<EventTrigger>();
		if (trigger == null)
			trigger = go.AddComponent<EventTrigger>();
		var entry = new EventTrigger.Entry();
		entry.eventID = kind;
		entry.callback.AddListener(data => action());
		trigger.triggers.Add(entry);
	}

	static Sprite GuiSprite(string name)
	{
		// Each call makes a new blank sprite; only its name tells the sun, moon and switch sprites
		// apart.
		Sprite sprite = Art.Sprite();
		sprite.name = name;
		return sprite;
	}

	// A slider with its fill and its handle (the handle is the slider's image).
	static Slider GuiSlider(Transform parent, string name, float max, float x, float y)
	{
		// The handle becomes the slider's image, which is how the day slider above shows its
		// sprites.
		GameObject go = GuiObject(parent, name, x, y);
		Slider slider = go.AddComponent<Slider>();
		slider.fillRect = GuiRect(GuiImage(go.transform, "Fill", 0f, 0f).gameObject);
		Image handle = GuiImage(go.transform, "Handle", 0f, 0f);
		slider.image = handle;
		slider.minValue = 0f;
		slider.maxValue = max;
		// A slider starts full, at its maximum.
		slider.value = max;
		return slider;
	}

	static GUI_SliderScript GuiBar(Transform parent, string name, int max, float x, float y)
	{
		// The bar's slider and its own maximum and value all start at max; for example, the health
		// bar starts at 100 of 100.
		Slider slider = GuiSlider(parent, name, max, x, y);
		GUI_SliderScript bar = slider.gameObject.AddComponent<GUI_SliderScript>();
		bar.slider = slider;
		bar.maxCapacity = max;
		bar.value = max;
		return bar;
	}

	// The seven resource counters of an inventory, in a row from (x, y).
	static void GuiStats(GUI_Inventory inventory, float x, float y)
	{
		// Counters sit 40 apart in the order food, wood, stone, ore, plank, slab, ingot; for
		// example, from x 40 the ingot counter lands at 280.
		inventory.stat_food = GuiStat(inventory.transform, "Food", x, y);
		inventory.stat_wood = GuiStat(inventory.transform, "Wood", x + 40f, y);
		inventory.stat_stone = GuiStat(inventory.transform, "Stone", x + 80f, y);
		inventory.stat_ore = GuiStat(inventory.transform, "Ore", x + 120f, y);
		inventory.stat_plank = GuiStat(inventory.transform, "Plank", x + 160f, y);
		inventory.stat_slab = GuiStat(inventory.transform, "Slab", x + 200f, y);
		inventory.stat_ingot = GuiStat(inventory.transform, "Ingot", x + 240f, y);
	}

	static GUI_StatItem GuiStat(Transform parent, string name, float x, float y)
	{
		Image image = GuiImage(parent, name, x, y);
		// The count text starts at "0" and sits 20 below its icon.
		return new GUI_StatItem { image = image, stat = GuiText(image.transform, "Count", "0", 0f, -20f) };
	}

	static AnimationClip GuiClip(string name, string trigger, string boolParam, ClipMode mode)
	{
		return new AnimationClip { name = name, length = 1f, trigger = trigger, boolParam = boolParam, mode = mode };
	}

	/// <summary>
	/// Each name sets the bit for its layer number; if Ground were layer 8 it would add 256. A name
	/// with no layer gives -1, and because C# masks an int shift count to its low five bits, 1
	/// &lt;&lt; -1 sets bit 31.
	/// </summary>
	static LayerMask GuiMask(params string[] layers)
	{
		int mask = 0;
		foreach (string layer in layers)
			mask |= 1 << LayerMask.NameToLayer(layer);
		return mask;
	}

	static Camera GuiCamera(Transform parent, string name, Vector3 position)
	{
		GameObject go = GuiChild(parent, name);
		go.tag = "MainCamera";
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera camera = go.AddComponent<Camera>();
		// An orthographic size of 25 shows 50 world units from top to bottom of the screen.
		camera.orthographic = true;
		camera.orthographicSize = 25f;
		go.AddComponent<TonemappingColorGrading>();
		// Each camera carries tonemapping and a screen overlay, with the overlay off from the
		// start.
		go.AddComponent<ScreenOverlay>().enabled = false;
		return camera;
	}

	static AudioSource GuiSource(Transform parent, string name)
	{
		// The clip is named after the source's object, and it loops.
		AudioSource source = GuiChild(parent, name).AddComponent<AudioSource>();
		source.clip = Art.Clip(name);
		source.loop = true;
		return source;
	}

	static AudioMixerSnapshot GuiSnapshot(string name, AudioMixer mixer)
	{
		return new AudioMixerSnapshot { name = name, audioMixer = mixer };
	}

	static Light GuiLight(Transform parent, string name, Vector3 euler, float intensity, Color color, bool tonemap)
	{
		GameObject go = GuiChild(parent, name);
		go.transform.rotation = Quaternion.Euler(euler);
		Light light = go.AddComponent<Light>();
		light.intensity = intensity;
		light.color = color;
		// Only the preset lights get tonemapping; the two suns are made without it.
		if (tonemap)
			go.AddComponent<TonemappingColorGrading>();
		return light;
	}

	// A time of day: its length, the island's and the jungle's sun and ambient light.
	static LightsPreset GuiPreset(Transform parent, TimeOfDay time, float minutes, float sunAngle, float intensity, Color color, float ambient)
	{
		// The jungle gets 0.8 of the island light's intensity and 0.6 of its ambient colour and
		// intensity; for Night, 0.2 becomes 0.16 and an ambient of 0.3 becomes 0.18.
		return new LightsPreset
		{
			timeOfDay = time,
			durationInMinutes = minutes,
			islandLightPreset = GuiLight(parent, "Island_" + time, new Vector3(sunAngle, -30f, 0f), intensity, color, true),
			jungleLightPreset = GuiLight(parent, "Jungle_" + time, new Vector3(sunAngle, -30f, 0f), intensity * 0.8f, color, true),
			islandAmbient = new AmbientPreset { ambientColor = color, ambientIntensity = ambient },
			jungleAmbient = new AmbientPreset { ambientColor = color * 0.6f, ambientIntensity = ambient * 0.6f }
		};
	}

	static ColorBlock GuiColors(Color normal)
	{
		// Highlighted matches normal, so hovering does not change the colour; pressed is gray and
		// disabled is half of gray.
		return new ColorBlock { normalColor = normal, highlightedColor = normal, pressedColor = Color.gray, disabledColor = Color.gray * 0.5f };
	}

	GameObject GuiEffectPrefab(string name)
	{
		// Effect templates are parked under prefabRoot, and each plays a single "Move" clip once
		// on its Move trigger.
		GameObject go = GuiChild(prefabRoot.transform, name);
		go.AddComponent<Animator>().clips.Add(GuiClip("Move", "Move", null, ClipMode.Once));
		return go;
	}

	GUI_Food GuiFoodPrefab()
	{
		Image image = GuiImage(prefabRoot.transform, "FoodIcon", 0f, 0f);
		GUI_Food food = image.gameObject.AddComponent<GUI_Food>();
		food.image = image;
		food.rect = GuiRect(image.gameObject);
		food.animator = image.gameObject.AddComponent<Animator>();
		// The food icon's glow loops while its Glow bool is set, and Eat plays once on its
		// trigger.
		food.animator.clips.Add(GuiClip("Glow", null, "Glow", ClipMode.LoopWhileBool));
		food.animator.clips.Add(GuiClip("Eat", "Eat", null, ClipMode.Once));
		return food;
	}

	// A blacksmith ware: its button, cost and tooltip; the BlacksmithManager's purchase is wired by the caller.
	static Button GuiWare(Transform parent, string name, float x, float y, string tooltip, params ResourceItem[] costs)
	{
		// The button is made with no click handler, since the caller adds the purchase.
		Button button = GuiButton(parent, name, null, x, y);
		BlacksmithCostCheck check = button.gameObject.AddComponent<BlacksmithCostCheck>();
		check.GetComponent<ToolTip>().textTooltip = tooltip;
		check.button = button;
		check.costs = new List<ResourceItem>(costs);
		check.costParent = GuiPanel(button.transform, "Cost");
		// Cost lines stack 20 apart, starting 20 below the cost panel; for example, Ingot 2 goes
		// at -20 and Plank 2 at -40.
		for (int i = 0; i < costs.Length; i++)
			GuiText(check.costParent.transform, "Cost" + costs[i].type, costs[i].amount + " " + costs[i].type, 0f, -20f - i * 20f);
		check.activeBlock = GuiColors(Color.white);
		// An unaffordable ware turns red, where the anchor button above turns gray.
		check.disabledBlock = GuiColors(Color.red);
		return button;
	}

	// A build menu button: GUI_Building with its tooltip, locked and new badges and cost texts.
	GUI_Building GuiBuildingButton(Transform parent, BuildingType type, float x, float y)
	{
		// A type with no prefab gets no cost texts, and its tooltip ends at "Cost: " with nothing
		// after it.
		Building prefab = buildingPrefabs.ContainsKey(type) ? buildingPrefabs[type] : null;
		string costs = "";
		GameObject go = GuiImage(parent, "Build" + type, x, y).gameObject;
		Button button = go.AddComponent<Button>();
		button.image = go.GetComponent<Image>();
		ToolTip tooltip = go.AddComponent<ToolTip>();
		GUI_Building building = go.AddComponent<GUI_Building>();
		building.buildingType = type;
		building.buildingPrefab = prefab;
		building.lockedGameObject = GuiImage(go.transform, "Locked", 0f, 0f).gameObject;
		building.unlockedGameObject = GuiImage(go.transform, "New", 20f, 20f).gameObject;
		building.resourceParent = GuiPanel(go.transform, "Cost");
		if (prefab != null)
			for (int i = 0; i < prefab.cost.Count; i++)
			{
				ResourceItem cost = prefab.cost[i];
				Text text = GuiText(building.resourceParent.transform, "Cost" + cost.type, cost.amount + " " + cost.type, 0f, -20f - i * 20f);
				text.gameObject.AddComponent<Animator>().clips.Add(GuiClip("Play", "Play", null, ClipMode.Once));
				// The summary adds a comma only after the first entry; for example, two costs give
				// "2 Wood, 1 Stone".
				costs += (costs == "" ? "" : ", ") + cost.amount + " " + cost.type;
			}
		building.startLocked = type == BuildingType.Tower;
		if (type == BuildingType.Tower)
			for (int i = 0; i < 10; i++)
				if ((BuildingType)i != BuildingType.Tower && (BuildingType)i != BuildingType.Blacksmith)
					building.buildingsToUnlock.Add((BuildingType)i);
		if (type == BuildingType.Smeltery)
			building.buildingsToUnlock.Add(BuildingType.Blacksmith);
		if (type == BuildingType.Blacksmith || type == BuildingType.Loadout)
			building.buildLimitCount = 1;
		// The lock hint follows the tech tree: bring resources for the Tower, finish a Smeltery
		// for the Blacksmith, finish a Tower for the rest.
		string unlock = type == BuildingType.Tower ? "bring resources to the base storage" : type == BuildingType.Blacksmith ? "finish a Smeltery" : "finish a Tower";
		building.unlockedTooltip = type + "\nCost: " + costs;
		building.lockedTooltip = type + "\nLocked: " + unlock + " first.";
		// The tooltip starts as the unlocked text, even on a button that starts locked; for
		// example, the Tower's locked text is "Tower", a newline, then "Locked: bring resources to
		// the base storage first."
		tooltip.textTooltip = building.unlockedTooltip;
		button.onClick.AddListener(building.OnButtonClick);
		// Hovering goes through an EventTrigger entry, since Button itself only reports clicks.
		GuiPointer(go, EventTriggerType.PointerEnter, building.OnButtonHover);
		return building;
	}

	// A settler's popup: bars, portrait, gear icons and ability buttons inside popupParent, which takes the pointer.
	static GUI_CharacterPopup GuiPopup(Transform parent, int index)
	{
		GameObject holder = GuiPanel(parent, "CharacterPopup" + index);
		GUI_CharacterPopup popup = holder.AddComponent<GUI_CharacterPopup>();
		// The popup moves between y -60 when hidden, 20 when half shown and 80 when shown, and
		// starts at the hidden height.
		popup.hiddenYValue = -60f;
		popup.semihVisibleYValue = 20f;
		popup.visibleYValue = 80f;
		popup.movementSpeed = 5f;
		// Each popup is 160 to the right of the one before; for example, popup 2 sits at x 620.
		GameObject panel = GuiImage(holder.transform, "Popup" + index, 300f + index * 160f, popup.hiddenYValue).gameObject;
		popup.popupParent = GuiRect(panel);
		popup.name = GuiText(panel.transform, "Name", "", 0f, 50f);
		popup.portraitImage = GuiImage(panel.transform, "Portrait", -50f, 20f);
		popup.downedImage = GuiImage(panel.transform, "Downed", -50f, 20f);
		popup.alertAttackImage = GuiImage(panel.transform, "Alert", 50f, 50f);
		popup.hpBar = GuiBar(panel.transform, "HealthBar", 100, 20f, 30f);
		popup.carryCapacityBar = GuiBar(panel.transform, "CarryBar", 10, 20f, 15f);
		// The gear buttons are named Popup plus the index plus Hand or Body, separate from the two
		// gear icons placed 30 units above them.
		popup.handEquipmentButton = GuiButton(panel.transform, "Popup" + index + "Hand", popup.HandEquipmentClick, -30f, -25f);
		popup.bodyEquipmentButton = GuiButton(panel.transform, "Popup" + index + "Body", popup.BodyEquipmentClick, 30f, -25f);
		popup.handEquipmentButton.gameObject.AddComponent<ToolTip>();
		popup.bodyEquipmentButton.gameObject.AddComponent<ToolTip>();
		popup.handEquipmentImage = GuiImage(panel.transform, "HandIcon", -30f, 5f);
		popup.bodyEquipmentImage = GuiImage(panel.transform, "BodyIcon", 30f, 5f);
		popup.handCooldownText = GuiText(popup.handEquipmentButton.transform, "Cooldown", "", 0f, 0f);
		popup.bodyCooldownText = GuiText(popup.bodyEquipmentButton.transform, "Cooldown", "", 0f, 0f);
		// Clicks, hovering and leaving are caught on the popup panel itself, not on the holder
		// above it.
		GuiPointer(panel, EventTriggerType.PointerClick, popup.PointerClickObject);
		GuiPointer(panel, EventTriggerType.PointerEnter, popup.PointerEnterObject);
		GuiPointer(panel, EventTriggerType.PointerExit, popup.PointerExitObject);
		return popup;
	}
}
