/*
 * Calls public members of the game's scripts directly rather than through input: grid and navmesh
 * pathfinding with the travel routines, a few small classes, hunger, ability cooldowns, enemy
 * waves, bars and GUI panels, and the wind's shader globals. Most tests first play scene 1 briefly
 * so its objects exist. One test plays scene 2 and drives its clicks and keys. Travel steps a
 * routine frame by frame until it stops, with a frame cap, and results are read from the objects'
 * fields or from Session's captured log.
 */
using System;
using System.Linq;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

// Public calls no script makes (grid pathfinding, small calls, bars and panels) on the game scene's objects, and the test scene.
public class CallsTests
{
	/// <summary>
	/// Four fixed points on the island: East and West lie on either side of a boulder on the line z
	/// = 330, and Hut is 20 m north of the boulder.
	/// </summary>
	static readonly Vector3 East = new Vector3(310f, 65f, 330f), West = new Vector3(290f, 65f, 330f), Boulder = new Vector3(300f, 65f, 330f), Hut = new Vector3(300f, 65f, 350f);

	static Settler Named(string name) { return Session.Find<Settler>(s => s.name == name); }

	static bool Travel(Routine routine, int frames)
	{
		// Update returning false means the routine has stopped. The engine advances one frame per
		// step, so the frame count caps how long a routine may run.
		for (; frames > 0 && routine.Update(); frames--) Engine.Step(Host.FrameTime);
		// Success is read only after stopping. A routine cut off by the frame cap or one that
		// failed both give false.
		return routine.HasSucceeded();
	}

	/// <summary>
	/// RectTransform is added first so the Text has the UI transform it needs.
	/// </summary>
	static Text NewText() { return new GameObject("Text", typeof(RectTransform)).AddComponent<Text>(); }

	[Fact]
	public void GridPathGoesAroundTheBoulderAndTheRoutinesTravelIt()
	{
		// The short wait lets the scene's Start logic, including the pathfinding grid, run before
		// anything is requested.
		Session.Play(1, "wait 0.2");
		Bounds boulder = GameObject.Find("Boulder").GetComponent<Collider>().bounds;
		Vector3[] path = Pathfinding.RequestPath(East, West);
		Assert.Equal(West, path.Last());
		Assert.True(path.Length > 2);
		// Points are tested at the boulder's centre height, so only their x and z decide whether
		// they fall inside its bounds.
		Assert.DoesNotContain(path, p => boulder.Contains(new Vector3(p.x, boulder.center.y, p.z)));

		Settler cy = Named("Cy");
		cy.transform.position = East;
		var travel = new Routine_Travel(cy);
		travel.SetDestination(West);
		Assert.True(Travel(travel, 300));
		Assert.InRange(Vector3.Distance(cy.transform.position, West), 0f, 1f);

		Settler ada = Named("Ada");
		Vector3 target = ada.transform.position + new Vector3(6f, 0f, 0f);
		var navmesh = new Routine_Travel_Navmesh(ada);
		navmesh.SetDestination(target);
		// Reset comes after SetDestination, so the routine starts from the destination it was just
		// given.
		navmesh.Reset();
		Assert.True(Travel(navmesh, 150));
		// The navmesh route allows a 0.6 tolerance against 1 for the grid route.
		Assert.InRange(Vector3.Distance(ada.transform.position, target), 0f, 0.6f);
	}

	[Fact]
	public void UnwalkableTargetsGiveNoPathUnlessExceptedAndTravelThereFails()
	{
		Session.Play(1, "wait 0.2");
		// An unwalkable goal, whether the boulder or the hut, returns an empty path rather than
		// null.
		Assert.Empty(Pathfinding.RequestPath(East, Boulder));
		Assert.Empty(Pathfinding.RequestPath(East, Hut));
		UnwalkableExceptions hut = Object.FindObjectOfType<UnwalkableExceptions>();
		// Passing the hut's own unwalkables as exceptions makes its cell reachable, and the path
		// then ends exactly at Hut.
		Assert.Equal(Hut, Pathfinding.RequestPath(East, Hut, hut.GetUnwalkables()).Last());

		var travel = new Routine_Travel(Named("Cy"));
		travel.SetDestination(Boulder);
		// Traveling toward an unwalkable goal stops within 30 frames in the failed state.
		Assert.False(Travel(travel, 30));
		Assert.True(travel.HasFailed());
	}

	[Fact]
	public void TestSceneClicksPlaceAndRemoveObstaclesAndTheAgentArrives()
	{
		// Scene 2 is the test scene. Two left clicks at (3, 3) leave only one obstacle, and a
		// click at (0, -5) sends the agent, which is expected at (10, 0, -10) 6 s later.
		string placed = Session.Play(2, "mouse 3 3", "left", "left", "mouse 0 -5", "left", "wait 6", "state");
		Assert.Single(Regex.Matches(placed, @"object Obstacle\(Clone\): \(3\.0, 0\.0, 3\.0\)"));
		Assert.DoesNotContain("object Clickable", placed);
		Assert.Contains("agent Agent: (10.0, 0.0, -10.0)", placed);

		// A right click on the obstacle removes it.
		string removed = Session.Then("mouse 3 3", "right", "state");
		Assert.DoesNotContain("(3.0, 0.0, 3.0)", removed);

		// the link is on the test's object; N makes a new one only once it is gone
		NavMeshTest test = Object.FindObjectOfType<NavMeshTest>();
		OffMeshLink link = test.GetComponent<OffMeshLink>();
		Assert.Equal("LinkEnd", link.endTransform.name);
		Session.Then("key N");
		Assert.Same(link, test.GetComponent<OffMeshLink>());
		Object.Destroy(link);
		Session.Then("wait 0.1", "key N");
		Assert.Equal("LinkStart", test.GetComponent<OffMeshLink>().startTransform.name);
	}

	[Fact]
	public void SmallCallsDoTheirWork()
	{
		// Session.Errors returns what the call logs. Eat logs three lines in order from the base
		// class up, so each override calls its base first.
		string log = Session.Errors(() => new SuperSheep().Eat());
		Assert.Equal(new[] { "Animal eat", "Sheep eat", "SuperSheep eat" }, log.Split(new[] { '\r', '\n' }, StringSplitOptions.RemoveEmptyEntries));

		Session.Play(1, "wait 0.2");

		var controller = new GameObject("Controller").AddComponent<AnimatorController>();
		controller.animator = controller.gameObject.AddComponent<Animator>();
		// The clip is keyed by its trigger name, so firing "wave" below plays it.
		controller.animator.clips.Add(new AnimationClip { name = "wave", trigger = "wave", length = 1f });
		controller.parameterCallStack.Add(new AnimatorConnection { name = "open", type = ParameterType.Bool, boolValue = true });
		controller.parameterCallStack.Add(new AnimatorConnection { name = "speed", type = ParameterType.Float, floatValue = 0.5f });
		controller.parameterCallStack.Add(new AnimatorConnection { name = "mode", type = ParameterType.Int, intValue = 2 });
		controller.parameterCallStack.Add(new AnimatorConnection { name = "wave", type = ParameterType.Trigger });
		// A single call applies every queued parameter by its type; the trigger entry carries no
		// value.
		controller.CallParameterStack();
		// The 0.1 s wait lets the animator switch to the triggered clip before the current clip is
		// read.
		Session.Then("wait 0.1");
		Assert.True(controller.animator.GetBool("open"));
		Assert.Equal(0.5f, controller.animator.GetFloat("speed"));
		Assert.Equal(2, controller.animator.GetInteger("mode"));
		Assert.Equal("wave", controller.animator.GetCurrentAnimatorClipInfo(0)[0].clip.name);

		// PlayClipAtPoint returns a playing source placed at the point given.
		AudioSource source = AudioManager.PlayClipAtPoint(new AudioClip { length = 1f }, Hut);
		Assert.True(source.isPlaying);
		Assert.Equal(Hut, source.transform.position);
		Session.Then("wait 1.1");
		// The source is destroyed once its 1 s clip is over. Unity's overloaded == makes a
		// destroyed object compare equal to null.
		Assert.True(source == null);
	}

	[Fact]
	public void HungerSlowsBelowFortyStarvesAtZeroAndResets()
	{
		Session.Play(1, "wait 0.2");
		Settler ada = Named("Ada");
		Hunger hunger = ada.hungerSystem;
		hunger.DrawHunger(61);
		// Hunger starts at 100, so drawing 61 leaves 39 and one tick takes it to 38. That is below
		// 40, where the penalty speed applies.
		hunger.TickHunger();
		Assert.Equal(38, hunger.GetHunger());
		Assert.Equal(ada.penaltyMovementSpeed, ada.GetSpeed());
		hunger.DrawHunger(100);
		// Drawing more than what is left clamps hunger at 0 instead of going negative.
		Assert.Equal(0, hunger.GetHunger());
		int health = ada.health;
		hunger.TickHunger();
		// At zero hunger, each tick costs 1 health instead.
		Assert.Equal(health - 1, ada.health);
		hunger.ResetHunger();
		hunger.TickHunger();
		// A reset restores 100, and one tick takes it to 99, which is back above 40 at standard
		// speed.
		Assert.Equal(99, hunger.GetHunger());
		Assert.Equal(ada.standardMovementSpeed, ada.GetSpeed());
	}

	[Fact]
	public void AbilityIgnoresUseDuringCooldownAndWaveGoesSquadBySquadUntilDone()
	{
		Session.Play(1, "wait 0.2");
		Abillity ability = Session.Find<Abillity>(a => a.transform.parent.name == "Ada");
		ability.Use();
		Session.Then("wait 1");
		// The second Use comes 1 s into the cooldown. No ResetAbillity is pending at 2.1 s, so
		// this use did not restart the cooldown.
		ability.Use();
		Session.Then("wait 1.1");
		Assert.False(ability.IsInvoking("ResetAbillity"));

		// Night 2's first wave has two groups, of 3 and 2 enemies.
		EnemyWave wave = Object.FindObjectOfType<IslandEnemySpawner>().nightsList[2].waves[0];
		wave.Reset();
		// Enemies come out group by group in list order, and the wave reports done after the
		// fifth.
		GameObject[] got = Enumerable.Range(0, 5).Select(i => wave.GetNextEnemy()).ToArray();
		Assert.Equal(Enumerable.Repeat(wave.enemyGroups[0].EnemyPrefab, 3).Concat(Enumerable.Repeat(wave.enemyGroups[1].EnemyPrefab, 2)), got);
		Assert.True(wave.waveDone);
		wave.Reset();
		Assert.False(wave.waveDone);
		// Reset clears waveDone and starts again from the first group.
		Assert.Same(wave.enemyGroups[0].EnemyPrefab, wave.GetNextEnemy());
	}

	[Fact]
	public void BarsAndPanelsShowTheirValues()
	{
		Session.Play(1, "wait 0.2");
		var prefab = new GameObject("BarPrefab");
		prefab.AddComponent<MeshRenderer>().material = new Material();
		var holder = new GameObject("Holder");
		holder.transform.position = Hut;
		// The object stays inactive until the prefab is set, because Unity runs Awake and OnEnable
		// of a component added to an inactive object only once the object is activated.
		holder.SetActive(false);
		HealthBar bar = holder.AddComponent<HealthBar>();
		bar.m_healthBarPrefab = prefab;
		holder.SetActive(true);
		bar.UpdateBar(0.5f);
		MeshRenderer shown = Session.Find<MeshRenderer>(r => r.name == "BarPrefab(Clone)");
		Assert.Equal(0.5f, shown.transform.localScale.y);
		// At half fill the bar sits 3 m above its holder and is shifted half a unit to the left.
		Assert.Equal(Hut + Vector3.up * 3f - Vector3.right * 0.5f, shown.transform.position);
		bar.UpdateBar(0f);
		// An empty bar hides its renderer instead of shrinking to zero.
		Assert.False(shown.enabled);

		CanvasHealthbar canvasBar = new GameObject("CanvasBar", typeof(RectTransform)).AddComponent<CanvasHealthbar>();
		canvasBar.UpdateBar(0.3f);
		// The canvas bar's Image is fetched by GetComponent, so AddComponent must have added one.
		Assert.Equal(0.3f, canvasBar.GetComponent<Image>().fillAmount);

		GUI_Notification note = new GameObject("Note", typeof(RectTransform)).AddComponent<GUI_Notification>();
		note.enabledPos = (RectTransform)new GameObject("On", typeof(RectTransform)).transform;
		note.disabledPos = (RectTransform)new GameObject("Off", typeof(RectTransform)).transform;
		note.enabledPos.position = new Vector3(100f, 20f, 0f);
		note.showNotification = true;
		Session.Then("wait 0.1");
		// Within 0.1 s the notification has moved fully onto enabledPos. When hidden it moves onto
		// disabledPos, which stays at the origin.
		Assert.Equal(note.enabledPos.position, note.transform.position);
		note.showNotification = false;
		Session.Then("wait 0.1");
		Assert.Equal(note.disabledPos.position, note.transform.position);

		Settler ada = Named("Ada");
		ada.health = 80;
		ada.hungerSystem.DrawHunger(50);
		ada.storage.AddResource(new ResourceItem(ResourceType.Wood, 3));
		GUI_SettlerInterface panel = new GameObject("SettlerPanel", typeof(RectTransform)).AddComponent<GUI_SettlerInterface>();
		panel.name = NewText();
		panel.hp = new GameObject("Hp", typeof(RectTransform)).AddComponent<Slider>();
		panel.hunger = new GameObject("Hunger", typeof(RectTransform)).AddComponent<Slider>();
		panel.totalWood = new GUI_StatItem { stat = NewText() };
		panel.totalFood = new GUI_StatItem { stat = NewText() };
		panel.Refresh(ada);
		Assert.Equal("Ada", panel.name.text);
		// Settler health of 80 out of 100 gives 0.8, and hunger of 50 after DrawHunger gives 0.5.
		Assert.Equal(0.8f, panel.hp.value, 3);
		Assert.Equal(0.5f, panel.hunger.value, 3);
		Assert.Equal("3", panel.totalWood.stat.text);
		Assert.Equal("0", panel.totalFood.stat.text);

		GUI_SettlerInterfaceConnection connection = new GameObject("Connection", typeof(RectTransform)).AddComponent<GUI_SettlerInterfaceConnection>();
		connection.text = NewText();
		// Setting Settler writes the settler's name into the connection's text at once, with no
		// frame needed.
		connection.Settler = Named("Bo");
		Assert.Equal("Bo", connection.text.text);
		GUI_GearInterface gear = new GameObject("GearInterface", typeof(RectTransform)).AddComponent<GUI_GearInterface>();
		gear.settlerName = NewText();
		gear.SetName("Cy");
		Assert.Equal("Cy", gear.settlerName.text);

		// The scene starts with _ShakeBending at 1.
		Assert.Equal(1f, Shader.globalFloats["_ShakeBending"]);
		WorldWindState wind = Object.FindObjectOfType<WorldWindState>();
		wind._ShakeBending = 2.5f;
		wind.WindDirectionX = -1f;
		// Fields set on WorldWindState reach the shader globals by the next frame.
		Session.Then("wait 0.1");
		Assert.Equal(2.5f, Shader.globalFloats["_ShakeBending"]);
		Assert.Equal(-1f, Shader.globalFloats["WindDirectionX"]);
	}
}
