// The printed screen: what a player would see of the running scene.
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public static class View
{
	/// <summary>
	/// Formats each coordinate to one decimal with invariant culture, so output is the same on any
	/// locale.
	/// </summary>
	static string V(Vector3 p) { return string.Format(System.Globalization.CultureInfo.InvariantCulture, "({0:0.0}, {1:0.0}, {2:0.0})", p.x, p.y, p.z); }

	public static void Print(TextWriter o)
	{
		o.WriteLine("scene: " + Engine.sceneName);
		// Any scene but GameScene gets a generic listing of buttons, colliders and navigation
		// agents, then stops.
		if (Engine.sceneName != "GameScene")
		{
			foreach (Button b in Object.FindObjectsOfType<Button>()) o.WriteLine("button: " + b.name);
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) o.WriteLine("object {0}: {1}", c.name, V(c.transform.position));
			foreach (NavMeshAgent a in Object.FindObjectsOfType<NavMeshAgent>()) o.WriteLine("agent {0}: {1}", a.name, V(a.transform.position));
			return;
		}
		o.WriteLine("game state: " + GameManager.GetGameState());
		DayNightManager day = DayNightManager.instance;
		GUIManager gui = GUIManager.instance;
		// The day line needs a DayNightManager; it prints the days text, time of day, slider value
		// and the slider sprite's name, or nothing for a missing sprite.
		if (day != null)
			o.WriteLine("{0}, {1}, slider {2:0.00} ({3})", gui.daysSurvived.text, day.currentTimeOfDay, gui.dayNightSlider.value,
				gui.dayNightSlider.image != null && gui.dayNightSlider.image.sprite != null ? gui.dayNightSlider.image.sprite.name : "");
		o.WriteLine("layer: {0}, switch button {1}", Object.FindObjectOfType<CameraSwitch>().locationStatus, gui.switchButton.sprite.name);
		GUI_Inventory s = gui.storageInventory;
		o.WriteLine("base storage: food {0}, wood {1}, stone {2}, ore {3}, plank {4}, slab {5}, ingot {6}", s.stat_food.stat.text, s.stat_wood.stat.text,
			s.stat_stone.stat.text, s.stat_ore.stat.text, s.stat_plank.stat.text, s.stat_slab.stat.text, s.stat_ingot.stat.text);
		SettlerSelection selection = Object.FindObjectOfType<SettlerSelection>();
		// Null entries in the selection are dropped before naming.
		o.WriteLine("selected: " + string.Join(", ", selection.selectedSettlers.Where(x => x != null).Select(Name)));
		GUI_Inventory_Common carried = gui.bottomLeftInventory;
		o.WriteLine("inventory: food {0}, wood {1}, stone {2}, ore {3}, load {4}/{5}", carried.stat_food.stat.text, carried.stat_wood.stat.text,
			carried.stat_stone.stat.text, carried.stat_ore.stat.text, carried.capacityBar.slider.value, carried.capacityBar.slider.maxValue);
		// Each settler line gives location, position, state, health against maximum, carried items
		// as type and amount, and equipped hand and body types, with "-" when empty.
		foreach (Settler x in Object.FindObjectsOfType<Settler>())
			o.WriteLine("settler {0}: {1} {2} {3} health {4}/{5} carrying [{6}] hand {7} body {8}", Name(x), x.locationStatus, V(x.transform.position),
				x.currentStateName, x.health, x.maxHealth, string.Join(", ", x.storage.items.Select(i => i.type + " " + i.amount)),
				x.handItem != null ? x.handItem.type.ToString() : "-", x.bodyItem != null ? x.bodyItem.type.ToString() : "-");
		// Dead enemies are left out of the listing.
		foreach (Enemy e in Object.FindObjectsOfType<Enemy>().Where(e => !e.IsDead()))
			o.WriteLine("enemy {0}: {1} {2} {3} health {4}/{5}", e.name, e.locationStatus, V(e.transform.position), e.currentStateName, e.health, e.maxHealth);
		foreach (Elevator el in Object.FindObjectsOfType<Elevator>())
			o.WriteLine("elevator: {0} {1} riders [{2}]", el.GetStatus(), V(el.elevatorMovable.position), string.Join(", ", el.GetSettlers().Select(Name)));
		foreach (Building b in Object.FindObjectsOfType<Building>())
			o.WriteLine("building {0}: {1} {2}", b.name, b.m_state, V(b.transform.position));
		o.WriteLine("panel: " + gui.panelManager.GetCurrentType());
		foreach (GUI_NotificationPanel n in Object.FindObjectsOfType<GUI_NotificationPanel>())
			o.WriteLine("notification: " + string.Join(" ", n.GetComponentsInChildren<Text>().Select(t => t.text)));
		foreach (GUI.Drawing d in GUI.drawn) o.WriteLine("tooltip: " + d);
		TutorialManager tutorial = Object.FindObjectOfType<TutorialManager>();
		if (tutorial != null) o.WriteLine("tutorial: " + tutorial.currentState);
		o.WriteLine("cursor: " + CursorName());
		o.WriteLine("music: " + (MusicManager.instance != null ? MusicManager.instance.eliasPlayer.activePreset : ""));
		GUI_DisplayFood food = Object.FindObjectOfType<GUI_DisplayFood>();
		if (food != null)
		{
			GUI_Food[] icons = food.GetComponentsInChildren<GUI_Food>();
			// With 5 icons of which 2 glow this prints "food bar: 5 (2 glowing)"; the starvation
			// value and skull fire are appended only while their objects are active.
			o.WriteLine("food bar: {0} ({1} glowing){2}", icons.Length, icons.Count(f => f.glowing), !food.starveParent.activeInHierarchy ? "" :
				string.Format(System.Globalization.CultureInfo.InvariantCulture, ", starvation bar {0:0.00}{1}", food.starvationSlider.value, food.skullFire.activeInHierarchy ? ", skull fire" : ""));
		}
		// Printed only while the skill tree is active and enabled; buttons come in column, top
		// row, bottom row order, with sprite name and "(off)" when not interactable.
		GUI_SkillTreeManager skills = gui.skillMenu != null ? gui.skillMenu.GetComponent<GUI_SkillTreeManager>() : null;
		if (skills != null && skills.isActiveAndEnabled)
			o.WriteLine("skill menu: " + string.Join(", ", skills.columnButtons.Concat(skills.topRowButtons).Concat(skills.bottomRowButtons).Select(b => b.name +
				(b.image.sprite != null && b.image.sprite.name != null ? " " + b.image.sprite.name : "") + (b.interactable ? "" : " (off)"))));
		GUI_GearSelection gear = gui.gearSelection;
		// Only active, non-empty loadout texts are joined by " | ", with line breaks turned into
		// spaces so the entry stays on one line.
		if (gear != null && gear.gameObject.activeInHierarchy)
			o.WriteLine("loadout: hand{0}, body{1}; {2}", gear.handLocked.gameObject.activeSelf ? " locked" : "", gear.bodyLocked.gameObject.activeSelf ? " locked" : "",
				string.Join(" | ", new[] { gear.itemName, gear.itemType, gear.itemSpecial, gear.itemDescription }.Where(t => t.gameObject.activeInHierarchy && t.text != "").Select(t => t.text.Replace("\n", " "))));
	}

	// The cursor SettlerSelection set: its CursorState, or deny.
	static string CursorName()
	{
		// Checks in order: no cursor or no selection gives "default", the deny texture gives
		// "deny", a matching cursor sprite gives its state, and anything else gives the texture's
		// name.
		SettlerSelection selection = Object.FindObjectOfType<SettlerSelection>();
		if (Cursor.current == null || selection == null) return "default";
		if (Cursor.current == selection.denyTexture) return "deny";
		CursorSprite c = selection.cursorSprites.FirstOrDefault(x => x.mouseTexture == Cursor.current);
		return c != null ? c.cursorState.ToString() : Cursor.current.name;
	}

	static string Name(Settler x)
	{
		SettlerInfo info = x.GetComponent<SettlerInfo>();
		// Falls back to the game object's name when there is no SettlerInfo or its name is empty.
		return info != null && !string.IsNullOrEmpty(info.name) ? info.name : x.gameObject.name;
	}
}
