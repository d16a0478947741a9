// Stand-in for the Unity engine's built-in components and assets that the game's scripts call:
// camera, rigidbody and colliders (not simulated), renderers and materials (nothing is drawn),
// particles, curves, animation and audio (what would play is reported to EngineHost's log).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;
		public float fieldOfView = 60f;

		/// <summary>The active camera tagged MainCamera.</summary>
		public static Camera main => FindObjectsOfType<Camera> ().FirstOrDefault (c => c.gameObject.tag == "MainCamera");

		public float aspect => (float)Screen.width / Screen.height;

		/// <summary>A ray from the camera through a screen point, from its field of view.</summary>
		public Ray ScreenPointToRay (Vector3 position)
		{
			float tan = (float)Math.Tan (fieldOfView * Math.PI / 360.0);
			Vector3 local = new Vector3 ((2f * position.x / Screen.width - 1f) * tan * aspect, (2f * position.y / Screen.height - 1f) * tan, 1f);
			return new Ray (transform.position, transform.rotation * local);
		}

		public void Render () { }
	}

	[Flags]
	public enum RigidbodyConstraints
	{
		None = 0,
		FreezePositionX = 2, FreezePositionY = 4, FreezePositionZ = 8,
		FreezeRotationX = 16, FreezeRotationY = 32, FreezeRotationZ = 64
	}

	/// <summary>Holds the body's state; nothing moves it.</summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
		public bool useGravity = true;
		public RigidbodyConstraints constraints;
	}

	public class Collider : Component { }

	public class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public class Collision
	{
		public GameObject gameObject { get; }
		public Vector3 relativeVelocity { get; }
		public Collision (GameObject gameObject, Vector3 relativeVelocity) { this.gameObject = gameObject; this.relativeVelocity = relativeVelocity; }
	}

	public class Material : Object
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> ();

		public Material () { }
		public Material (Material source) { name = source.name; colors = new Dictionary<string, Color> (source.colors); }

		public Color color { get => GetColor ("_Color"); set => SetColor ("_Color", value); }
		public Color GetColor (string property) => colors.TryGetValue (property, out Color c) ? c : new Color (0f, 0f, 0f, 0f);
		public void SetColor (string property, Color value) { colors [property] = value; }
	}

	public class Renderer : Component
	{
		public bool enabled = true;
		[SerializeField]
		Material[] sharedMaterials = new Material[0];
		bool instanced;

		/// <summary>The first read gives this renderer copies of its materials of its own, as in the engine.</summary>
		public Material[] materials {
			get {
				if (!instanced)
					sharedMaterials = sharedMaterials.Select (m => new Material (m)).ToArray ();
				instanced = true;
				return sharedMaterials;
			}
			set {
				sharedMaterials = value;
				instanced = true;
			}
		}

		public Material material { get => materials [0]; set => materials [0] = value; }
	}

	public class MeshRenderer : Renderer { }

	public class ParticleSystem : Component
	{
		[SerializeField]
		Color startColor;

		public void Play () { }
		public void Stop () { }
		public void Clear () { }

		public MainModule main => new MainModule (this);

		public struct MainModule
		{
			readonly ParticleSystem system;
			internal MainModule (ParticleSystem system) { this.system = system; }
			public Color startColor { get => system.startColor; set => system.startColor = value; }
		}
	}

	public struct Keyframe
	{
		public float time, value;
		public Keyframe (float time, float value) { this.time = time; this.value = value; }
	}

	/// <summary>Linear between its keys, and flat past either end.</summary>
	public class AnimationCurve
	{
		readonly Keyframe[] keys;
		public AnimationCurve (params Keyframe[] keys) { this.keys = keys.OrderBy (k => k.time).ToArray (); }

		public float Evaluate (float time)
		{
			if (keys.Length == 0)
				return 0f;
			int next = Array.FindIndex (keys, k => k.time >= time);
			if (next <= 0)
				return keys [next == 0 ? 0 : keys.Length - 1].value;
			Keyframe a = keys [next - 1], b = keys [next];
			return Mathf.Lerp (a.value, b.value, Mathf.InverseLerp (a.time, b.time, time));
		}
	}

	public class Projector : Behaviour
	{
		public float orthographicSize;
	}

	public class Animator : Behaviour
	{
		public void SetTrigger (string name) { EngineHost.Log ("animator " + gameObject.name + " trigger " + name); }
	}

	public class Animation : Behaviour
	{
		public void Play () { EngineHost.Log ("animation " + gameObject.name + " plays"); }
		public void Play (string animation) { EngineHost.Log ("animation " + gameObject.name + " plays " + animation); }
	}

	public class AudioClip : Object { }

	public class AudioSource : Behaviour
	{
		public float pitch = 1f;

		public void Play () { EngineHost.Log ("sound " + gameObject.name + " loop"); }

		public void PlayOneShot (AudioClip clip, float volumeScale) { EngineHost.Log (string.Format ("sound {0} volume {1:0.###} pitch {2:0.##}", clip.name, volumeScale, pitch)); }

		public static void PlayClipAtPoint (AudioClip clip, Vector3 position) { EngineHost.Log ("sound " + clip.name + " at " + position); }
	}

	public enum TextureFormat { ARGB32 }

	public class Texture : Object
	{
		public int width { get; protected set; }
		public int height { get; protected set; }
	}

	public class Texture2D : Texture
	{
		public Texture2D (int width, int height, TextureFormat format, bool mipChain) { this.width = width; this.height = height; }
		public void ReadPixels (Rect source, int destX, int destY, bool recalculateMipMaps) { }
		public void Apply () { }
	}

	public class RenderTexture : Texture
	{
		public static RenderTexture active { get; set; }
		public RenderTexture (int width, int height, int depth) { this.width = width; this.height = height; }
	}
}
