// Stand-in for the Unity engine's platform services that the game's scripts call: time, screen,
// mouse input, physics queries (no physics here), layers, saved preferences, the device's language
// and model, opening addresses (reported to EngineHost's log) and logging.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.InteropServices;

namespace UnityEngine
{
	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		internal static int frameCount;
	}

	public static class Screen
	{
		public static float dpi { get; internal set; }
		public static int width { get; internal set; } = 1080;
		public static int height { get; internal set; } = 1920;
	}

	public static class Input
	{
		internal static bool pressed, released;
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetMouseButtonDown (int button) => button == 0 && pressed;
		public static bool GetMouseButtonUp (int button) => button == 0 && released;
	}

	public static class Physics
	{
		/// <summary>Nothing is simulated, so the cast finds nothing.</summary>
		public static bool SphereCast (Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default (RaycastHit);
			return false;
		}
	}

	public static class LayerMask
	{
		static readonly List<string> names = new List<string> ();

		/// <summary>A name gets the next free layer from 8 the first time it is asked for.</summary>
		public static int NameToLayer (string layerName)
		{
			if (!names.Contains (layerName))
				names.Add (layerName);
			return 8 + names.IndexOf (layerName);
		}

		public static string LayerToName (int layer) => layer >= 8 && layer < 8 + names.Count ? names [layer - 8] : "";
	}

	/// <summary>Kept in a file beside the program, read on first use and written by Save.</summary>
	public static class PlayerPrefs
	{
		static readonly string path = Path.Combine (AppContext.BaseDirectory, "player.prefs");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists (path) ? File.ReadAllLines (path).Select (l => l.Split ('\t')).ToDictionary (p => p [0], p => p [1]) : new Dictionary<string, string> ();
				return values;
			}
		}

		public static int GetInt (string key, int defaultValue = 0) => Values.TryGetValue (key, out string v) ? int.Parse (v) : defaultValue;
		public static void SetInt (string key, int value) { Values [key] = value.ToString (CultureInfo.InvariantCulture); }
		public static string GetString (string key, string defaultValue = "") => Values.TryGetValue (key, out string v) ? v : defaultValue;
		public static void SetString (string key, string value) { Values [key] = value; }
		public static void DeleteAll () { Values.Clear (); }
		public static void Save () { File.WriteAllLines (path, Values.Select (p => p.Key + "\t" + p.Value)); }
	}

	public static class Resources
	{
		/// <summary>Inactive objects and prefabs too.</summary>
		public static T[] FindObjectsOfTypeAll<T> () where T : Object => Object.live.OfType<T> ().ToArray ();
	}

	public enum SystemLanguage { Chinese, English, French, Portuguese, ChineseSimplified, ChineseTraditional, Unknown }

	public static class Application
	{
		/// <summary>The device would open it; here it goes to the log.</summary>
		public static void OpenURL (string url) { EngineHost.Log ("open " + url); }

		/// <summary>From the current UI culture.</summary>
		public static SystemLanguage systemLanguage {
			get {
				CultureInfo culture = CultureInfo.CurrentUICulture;
				switch (culture.TwoLetterISOLanguageName) {
				case "en": return SystemLanguage.English;
				case "fr": return SystemLanguage.French;
				case "pt": return SystemLanguage.Portuguese;
				case "zh": return culture.Name.Contains ("Hant") || culture.Name.EndsWith ("TW") || culture.Name.EndsWith ("HK") ? SystemLanguage.ChineseTraditional : SystemLanguage.ChineseSimplified;
				default: return SystemLanguage.Unknown;
				}
			}
		}
	}

	public static class SystemInfo
	{
		public static string deviceModel => Environment.MachineName;
		public static string operatingSystem => RuntimeInformation.OSDescription;
	}

	public static class WWW
	{
		/// <summary>Form encoding: spaces become '+'.</summary>
		public static string EscapeURL (string s) => WebUtility.UrlEncode (s);
	}

	public static class Debug
	{
		public static void Log (object message) { EngineHost.Log (message.ToString ()); }
	}
}

namespace UnityEngine.UI
{
	public class Text : Behaviour
	{
		public string text = "";
		public Color color = new Color (1f, 1f, 1f);
	}
}

namespace UnityEngine.EventSystems
{
	public class EventSystem : Behaviour
	{
		public int pixelDragThreshold = 10;
	}
}

namespace UnityEngine.Assertions
{
	/// <summary>Present so that the namespace exists; the game calls none of it.</summary>
	public static class Assert { }
}
