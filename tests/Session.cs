using System.IO;
using System.Linq;
using UnityEngine;

// Plays typed host commands, as a player at the console would, and gives back what the host printed.
static class Session
{
	public static string Play(int scene, params string[] commands)
	{
		// The last test's game is left the way a player leaves it, so the game's sent-once flags are reset.
		PauseScreenManager pause = Object.FindObjectOfType<PauseScreenManager>();
		// There is no pause screen before the first game, so the exit runs only when a game is on.
		if (pause != null) pause.ExitToMenu();
		Host.Start(scene);
		return Then(commands);
	}

	public static string Then(params string[] commands)
	{
		var output = new StringWriter();
		// All commands write to one writer, so their output is joined in order.
		foreach (string c in commands) Host.Run(c, output);
		return output.ToString();
	}

	// What the action writes to stderr, where Debug.Log lines go.
	public static string Errors(System.Action action)
	{
		var log = new StringWriter();
		TextWriter stderr = System.Console.Error;
		System.Console.SetError(log);
		// The real stderr is restored even when the action throws.
		try { action(); }
		finally { System.Console.SetError(stderr); }
		return log.ToString();
	}

	public static T Find<T>(System.Func<T, bool> where) where T : Object
	{
		// First throws when no object matches.
		return Object.FindObjectsOfType<T>().First(where);
	}
}
