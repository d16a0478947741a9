// The host's part of the engine stand-in, not the engine's API: it runs frames (Start, Update,
// coroutines, LateUpdate), sets the mouse and the screen, and keeps a log of what the device would
// have shown or played.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public static class EngineHost
{
	public static readonly List<string> Messages = new List<string> ();

	public static void Log (string message) { Messages.Add (message); }

	/// <summary>Forgets every object, the time, the input and the log, for a new scene.</summary>
	public static void Reset ()
	{
		foreach (UnityEngine.Object obj in UnityEngine.Object.live)
			obj.destroyed = true;
		UnityEngine.Object.live.Clear ();
		Time.time = Time.deltaTime = 0f;
		Time.frameCount = 0;
		Input.pressed = Input.released = false;
		Messages.Clear ();
	}

	public static void SetScreen (int width, int height, float dpi)
	{
		Screen.width = width;
		Screen.height = height;
		Screen.dpi = dpi;
	}

	/// <summary>Moves the mouse; pressed and released hold for the next frame only.</summary>
	public static void SetMouse (Vector3 position, bool pressed = false, bool released = false)
	{
		Input.mousePosition = position;
		Input.pressed = pressed;
		Input.released = released;
	}

	/// <summary>Advances the time and runs one frame for the active behaviours.</summary>
	public static void Step (float deltaTime)
	{
		Time.frameCount++;
		Time.deltaTime = deltaTime;
		Time.time += deltaTime;
		List<MonoBehaviour> behaviours = UnityEngine.Object.FindObjectsOfType<MonoBehaviour> ().ToList ();
		foreach (MonoBehaviour behaviour in behaviours)
			if (Running (behaviour) && !behaviour.started) {
				behaviour.started = true;
				behaviour.Call ("Start", null);
			}
		Each (behaviours, "Update");
		Resume (false);
		Each (behaviours, "LateUpdate");
		Resume (true);
		Input.pressed = Input.released = false;
	}

	/// <summary>Runs frames of the given length until the time has gone by.</summary>
	public static void Run (float seconds, float deltaTime = 1f / 60f)
	{
		for (float end = Time.time + seconds - deltaTime / 2f; Time.time < end;)
			Step (deltaTime);
	}

	static bool Running (MonoBehaviour behaviour) => behaviour != null && behaviour.gameObject.activeInHierarchy;

	static void Each (List<MonoBehaviour> behaviours, string method)
	{
		foreach (MonoBehaviour behaviour in behaviours)
			if (Running (behaviour))
				behaviour.Call (method, null);
	}

	static void Resume (bool endOfFrame)
	{
		foreach (MonoBehaviour behaviour in UnityEngine.Object.FindObjectsOfType<MonoBehaviour> ())
			foreach (MonoBehaviour.Routine routine in behaviour.routines.ToList ())
				if (!routine.stopped && routine.endOfFrame == endOfFrame && Time.frameCount >= routine.resumeFrame && Time.time >= routine.resumeTime && Running (behaviour))
					behaviour.Advance (routine);
	}
}
