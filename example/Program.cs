using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// The start: does the engine's part for one run of play and prints what a player would see.
/// </summary>
public static class Program
{
	static Scene scene;

	public static void Main ()
	{
		// The same draws each time, so the run prints the same tables.
		UnityEngine.Random.InitState (7);
		scene = Scene.Build ();
		EngineHost.Run (1f);
		Report ("Start");

		scene.game.StartGame ();
		EngineHost.Run (1f);
		Report ("Play");

		Ball cueBall = scene.CueBall, target = scene.TargetBall;
		Vector3 aim = target.transform.position - cueBall.transform.position;
		scene.Shoot (aim);
		Vector3 velocity = cueBall.GetComponent<Rigidbody> ().velocity;
		Console.WriteLine ("Shot: cue ball velocity {0}, {1:F1} degrees off the line to the target", velocity, Angle (velocity, aim));
		scene.PotTarget ();
		EngineHost.Run (1.5f);
		Report ("Potted the target");

		cueBall = scene.CueBall;
		scene.Shoot (Quaternion.Euler (0f, 90f, 0f) * (scene.TargetBall.transform.position - cueBall.transform.position), 120f);
		EngineHost.Run (3f);
		Report ("Missed: the target was not touched");
	}

	static float Angle (Vector3 a, Vector3 b) => (float)(Math.Acos (Math.Max (-1f, Math.Min (1f, Vector3.Dot (a.normalized, b.normalized)))) * 180.0 / Math.PI);

	static void Report (string title)
	{
		Console.WriteLine ("== " + title);
		foreach (string message in EngineHost.Messages)
			Console.WriteLine ("   " + message);
		EngineHost.Messages.Clear ();
		Table table = UnityEngine.Object.FindObjectsOfType<Table> ().Last ();
		Console.WriteLine ("   table: {0} turned {1:F0} degrees; {2} diamonds; balls: {3}", table.gameObject.name, Angle (table.transform.forward, Vector3.forward),
			UnityEngine.Object.FindObjectsOfType<Diamond> ().Length, string.Join (", ", UnityEngine.Object.FindObjectsOfType<Ball> ().Select (b => b.gameObject.name + " " + b.transform.position)));
		string menu = new [] { scene.mainMenu, scene.gameMenu, scene.continuePrompt, scene.deathMenu }.Where (m => m.activeSelf).Select (m => m.name).FirstOrDefault ();
		Console.WriteLine ("   menu: {0}{1}; score {2}; best {3}; coins {4}; playing {5}", menu, scene.deathMenu.activeSelf && scene.newBestMark.activeSelf ? " (new best)" : "",
			scene.scoreText.text, PlayerPrefs.GetInt ("best", 0), scene.coinsText.text, GameController.playing);
	}
}
