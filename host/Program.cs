// The start: plays the engine's part for the game's scripts, reading one command a line from stdin.
using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public static class Host
{
	/// <summary>
	/// One simulated frame of 1/30 s; Wait turns a duration into a count of these steps, so "wait
	/// 1" runs 30 frames and "wait 0.01" rounds to none.
	/// </summary>
	public const float FrameTime = 1f / 30f;
	/// <summary>
	/// The array index is the layer number when copied into LayerMask.layerNames, so "Settlers" is
	/// layer 8; the empty strings keep unused slots in place.
	/// </summary>
	static readonly string[] layers = { "Default", "TransparentFX", "Ignore Raycast", "", "Water", "UI", "", "",
		"Settlers", "Settler", "Enemy", "Buildings", "Resources", "Ground", "Collectable", "BaseStorage",
		"Elevator", "Refinary", "Trap", "Tower", "Lever", "Loadout", "BuildingPopup", "Unwalkable", "Obstacle" };
	/// <summary>
	/// Last world point given to Mouse; a drag starts from here rather than from the screen
	/// position.
	/// </summary>
	static Vector3 mouseWorld;

	public static int Main(string[] args)
	{
		// The optional first argument picks the scene index; a non-numeric argument throws here,
		// outside Run's error handling.
		Start(args.Length > 0 ? int.Parse(args[0]) : 0);
		string line;
		while ((line = Console.In.ReadLine()) != null) Run(line, Console.Out);
		return 0;
	}

	// Registers the scene list and loads a scene, as the player does when it starts.
	public static void Start(int scene)
	{
		Array.Copy(layers, LayerMask.layerNames, layers.Length);
		Engine.RegisterScene(0, "MainMenuScene", Scenes.MainMenu);
		Engine.RegisterScene(1, "GameScene", GameScene.Build);
		Engine.RegisterScene(2, "TestScene", Scenes.Test);
		Engine.Reset();
		Engine.LoadScene(scene);
		Engine.Step(FrameTime);
	}

	public static void Wait(float seconds)
	{
		// The duration is rounded to whole frames: 0.1 s gives 3 steps, and negative values give
		// none.
		for (int i = Mathf.RoundToInt(seconds / FrameTime); i > 0; i--) Engine.Step(FrameTime);
	}

	static void Mouse(Vector3 world)
	{
		mouseWorld = world;
		Camera cam = Camera.main;
		// The screen position is only updated when a main camera exists, but mouseWorld is always
		// kept.
		if (cam != null) Input.SetMousePosition(cam.WorldToScreenPoint(world));
	}

	static void Click(int button)
	{
		Input.SetMouseButton(button, true);
		// Holding the button for about three frames lets per-frame scripts see it pressed before
		// it is released.
		Wait(0.1f);
		Input.SetMouseButton(button, false);
		Engine.Step(FrameTime);
	}

	static GameObject Named(string name)
	{
		// Inactive objects are skipped, so a hidden button of the same name is never picked.
		return Engine.allObjects.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
	}

	// One command: wait S, mouse X Z, left, right, drag X Z, key K, hold K, release K, button NAME, hover NAME, leave NAME, state.
	public static void Run(string line, TextWriter output)
	{
		// Splits into at most two parts, so everything after the command word stays together as
		// its argument.
		string[] w = line.Trim().Split(new[] { ' ' }, 2, StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0) return;
		string arg = w.Length > 1 ? w[1].Trim() : "";
		try
		{
			switch (w[0])
			{
				case "wait": Wait(float.Parse(arg, System.Globalization.CultureInfo.InvariantCulture)); return;
				case "mouse": Mouse(Point(arg)); Engine.Step(FrameTime); return;
				case "left": Click(0); return;
				case "right": Click(1); return;
				case "drag":
					Vector3 from = mouseWorld, to = Point(arg);
					Input.SetMouseButton(0, true);
					// Moves in 15 equal steps with one frame each, and the last step lands exactly
					// on the target.
					for (int i = 1; i <= 15; i++) { Mouse(Vector3.Lerp(from, to, i / 15f)); Engine.Step(FrameTime); }
					Input.SetMouseButton(0, false);
					Engine.Step(FrameTime);
					return;
				case "key": Key(arg, true); Engine.Step(FrameTime); Key(arg, false); Engine.Step(FrameTime); return;
				case "hold": Key(arg, true); Engine.Step(FrameTime); return;
				case "release": Key(arg, false); Engine.Step(FrameTime); return;
				case "button":
				case "hover":
				case "leave":
					GameObject target = Named(arg);
					if (target == null) { output.WriteLine("error: no object " + arg); return; }
					EventSystem.SendPointer(target, w[0] == "button" ? EventTriggerType.PointerClick : w[0] == "hover" ? EventTriggerType.PointerEnter : EventTriggerType.PointerExit);
					Engine.Step(FrameTime);
					return;
				case "state": View.Print(output); return;
			}
			// Reached only when no case above returned, so the command word was not recognised.
			output.WriteLine("error: unknown command " + w[0]);
		}
		catch (Exception e) when (e is FormatException || e is ArgumentException || e is IndexOutOfRangeException)
		{
			// Bad numbers, missing coordinates and unknown key names are reported as one line;
			// other exceptions propagate to the caller.
			output.WriteLine("error: " + line + ": " + e.Message);
		}
	}

	/// <summary>
	/// The key name must match a KeyCode member exactly, or Enum.Parse throws ArgumentException,
	/// which Run reports.
	/// </summary>
	static void Key(string name, bool down) { Input.SetKey((KeyCode)Enum.Parse(typeof(KeyCode), name), down); }

	static Vector3 Point(string arg)
	{
		// Reads X then Z and always places the point at y 0; with only one number, xz[1] throws
		// IndexOutOfRangeException.
		string[] xz = arg.Split(new[] { ' ' }, StringSplitOptions.RemoveEmptyEntries);
		var c = System.Globalization.CultureInfo.InvariantCulture;
		return new Vector3(float.Parse(xz[0], c), 0f, float.Parse(xz[1], c));
	}
}
