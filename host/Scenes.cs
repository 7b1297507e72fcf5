// Scenes 0 (MainMenuScene) and 2 (TestScene): what Unity's scene files would hold, built in code from the game's own components.
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

static class Scenes
{
	// The main menu: its manager and the Start button (button Start).
	public static void MainMenu()
	{
		MainCamera("Main Camera", Vector3.up * 30f);
		new GameObject("EventSystem").AddComponent<EventSystem>();
		MainMenuManager manager = new GameObject("MainMenuManager").AddComponent<MainMenuManager>();
		manager.gameSceneName = "GameScene";
		var canvas = new GameObject("Canvas", typeof(RectTransform));
		var start = new GameObject("Start", typeof(RectTransform));
		start.transform.SetParent(canvas.transform, false);
		((RectTransform)start.transform).anchoredPosition = new Vector2(640f, 360f);
		Image image = start.AddComponent<Image>();
		image.sprite = Art.Sprite();
		Button button = start.AddComponent<Button>();
		button.image = image;
		button.onClick.AddListener(manager.StartGame);
		var label = new GameObject("Label", typeof(RectTransform));
		label.transform.SetParent(start.transform, false);
		label.AddComponent<Text>().text = "Start";
	}

	// The test-only scripts: NavMeshTest (left click places an obstacle, right click removes one, N links again once the link is gone),
	// NavMeshAgentTest (an agent walking to its target) and RemoveOnMouseClick (a box that goes when clicked), on a ground at y 0.
	public static void Test()
	{
		MainCamera("Main Camera", Vector3.up * 30f);
		// A box 1 high centred at y -0.5 puts the ground's top face at y 0, where the agent and
		// the points stand.
		GameObject ground = Box("Ground", new Vector3(0f, -0.5f, 0f), new Vector3(60f, 1f, 60f), Vector3.zero);
		ground.layer = LayerMask.NameToLayer("Ground");

		var prefabs = new GameObject("Prefabs");
		// The inactive parent keeps the obstacle template from waking or being found among active
		// objects. The obstacle's own active flag stays set, so copies made of it are active.
		prefabs.SetActive(false);
		// The collider is 2 high and centred at y 1, so it stands on the ground from y 0 to 2.
		GameObject obstacle = Box("Obstacle", Vector3.zero, new Vector3(1f, 2f, 1f), new Vector3(0f, 1f, 0f));
		obstacle.transform.SetParent(prefabs.transform, false);
		obstacle.layer = LayerMask.NameToLayer("Obstacle");
		obstacle.AddComponent<NavMeshObstacle>();

		NavMeshTest navMeshTest = new GameObject("NavMeshTest").AddComponent<NavMeshTest>();
		navMeshTest.linkStart = Point("LinkStart", new Vector3(-5f, 0f, 10f));
		navMeshTest.linkEnd = Point("LinkEnd", new Vector3(5f, 0f, 10f));
		navMeshTest.groundMask = 1 << LayerMask.NameToLayer("Ground");
		navMeshTest.obstacleMask = 1 << LayerMask.NameToLayer("Obstacle");
		navMeshTest.obstaclePrefab = obstacle;

		var agent = new GameObject("Agent");
		agent.transform.position = new Vector3(-10f, 0f, -10f);
		agent.AddComponent<NavMeshAgent>().speed = 3.5f;
		agent.AddComponent<NavMeshAgentTest>().target = Point("AgentTarget", new Vector3(10f, 0f, -10f));

		// A unit box centred 0.5 up rests on the ground from y 0 to 1.
		GameObject clickable = Box("Clickable", new Vector3(0f, 0f, -5f), Vector3.one, new Vector3(0f, 0.5f, 0f));
		clickable.AddComponent<RemoveOnMouseClick>();
	}

	/// <summary>
	/// Tagged MainCamera so Camera.main finds it. The 90° turn about x points it straight down, and
	/// an orthographic size of 20 shows 40 units from top to bottom.
	/// </summary>
	static void MainCamera(string name, Vector3 position)
	{
		var go = new GameObject(name);
		go.tag = "MainCamera";
		go.transform.position = position;
		go.transform.rotation = Quaternion.Euler(90f, 0f, 0f);
		Camera camera = go.AddComponent<Camera>();
		camera.orthographic = true;
		camera.orthographicSize = 20f;
	}

	static GameObject Box(string name, Vector3 position, Vector3 size, Vector3 center)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		BoxCollider box = go.AddComponent<BoxCollider>();
		box.size = size;
		box.center = center;
		return go;
	}

	static Transform Point(string name, Vector3 position)
	{
		var go = new GameObject(name);
		go.transform.position = position;
		return go.transform;
	}
}
