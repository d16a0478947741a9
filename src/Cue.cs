/*
 * Lets the player drag on screen to aim and charge a cue, then strikes the assigned ball.
 * ConfigureForDevice sets the static pixel range that maps drag length to a 0–1 strength, so it
 * has to run before aiming. While GameController.playing is true, Update reads the pointer, turns
 * the cue toward the drag, pulls the stick back by strength and tilts it up near walls or balls.
 * Releasing with nonzero strength calls Shoot, whose coroutine snaps the stick forward, sets the
 * ball velocity and notifies GameController. A separate coroutine shrinks the stick, swaps in the
 * visual named by the static selectedVisualType and grows it back, and Update does nothing while
 * that runs.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Cue : MonoBehaviour
{
	/// <summary>
	/// Shared by all instances; Start and the visual-change coroutine both read it, so it has to be
	/// set before either runs.
	/// </summary>
	public static CueVisualType selectedVisualType;
	
	public static Transform outTransform;
	public static Transform showTransform;
	
	[SerializeField]
	private CueVisual[] cueVisuals;
	[SerializeField]
	private Transform forwardTransform;
	[SerializeField]
	private Transform backTransform;
	[SerializeField]
	private Transform stickTransform;
	[SerializeField]
	private AnimationCurve shootCurve;
	[SerializeField]
	private float maxHitSpeed;
	[SerializeField]
	private GameObject shotIndicator;
	[SerializeField]
	private GameObject dots;
	
	[HideInInspector]
	public Rigidbody ball;
	/// <summary>
	/// Set once the ball has been hit; from then on Update ignores input and only eases the stick
	/// to rest, and only Start clears it.
	/// </summary>
	private bool didShoot;
	private bool aiming;
	private bool shooting;
	private float strength;
	private Vector3 aimStart_screen;
	private Vector3 aimEnd_screen;
	private Vector3 aimStart_world;
	private Vector3 aimEnd_world;
	private Plane aimPlane;
	
	/// <summary>
	/// Drag length range in screen pixels that maps to strength 0..1; both stay zero until
	/// ConfigureForDevice runs.
	/// </summary>
	private static float minimum_drag_in_pixels;
	private static float maximum_drag_in_pixels;
			
	private const float minimum_drag_in_inches_SMALL = 0.1f;
	private const float maximum_drag_in_inches_SMALL = 0.66f;
	private const float minimum_drag_in_inches_LARGE = 0.15f;
	private const float maximum_drag_in_inches_LARGE = 1f;
	private const float minimum_width_in_inches = 2f;
	private const float maximum_width_in_inches = 5.75f;
	
	private Vector3 stickLocalScale;
	private Vector3 stickZeroScale;
	private bool changingVisual;
	
	private float cameraYOnAimStart;
	private float aim_enter;
	private Ray aim_ray;
	private RaycastHit clipHit;
	
	public enum CueVisualType
	{
		PLAIN_WOOD,
		PLAIN_CAMO,
		PLAIN_FLAMES,
		PLAIN_GREEN,
		PLAIN_MAGIC,
		PLAIN_ZEBRA,
		
		BLUE_PENCIL,
		BROWN_WAND,
		CANDY_CANE,
		RED_WAND,
		RUBY_PIMP,
		TUSK_HORN,
		UNICORN_HORN,
		WALKING_CANE,
		WHITE_PIMP,
		YELLOW_PENCIL,
		
		CRUTCH_WOOD,
		UMBRELLA_BLUE,
		HOCKEY_DARK,
		CRUTCH_METAL,
		UMBRELLA_PINK,
		HOCKEY_LIGHT,
		
		CHERRY,
		MAHOGANY,
		WALNUT,
		KETCHAPP,
		
		WIZARD,
		
		COUNT
	}
	
	[System.Serializable]
	public class CueVisual
	{
		public CueVisualType visualType;
		public GameObject visualObject;
	}
	
	/// <summary>
	/// Scales the drag range with physical screen width, e.g. dpi 320 and width 1080 px give 3.375
	/// in, 0.37 of the way from 2 to 5.75, so the minimum drag is about 38 px and the maximum about
	/// 252 px.
	/// </summary>
	public static void ConfigureForDevice ()
	{
		float deviceDpi = Screen.dpi;
		
		if (deviceDpi > 0f)
		{
			float width_inches = Screen.width / deviceDpi;
			float percentBetweenSmallAndLarge = Mathf.Clamp01 (Mathf.InverseLerp (minimum_width_in_inches, maximum_width_in_inches, width_inches));
			
			minimum_drag_in_pixels = deviceDpi * Mathf.Lerp (minimum_drag_in_inches_SMALL, minimum_drag_in_inches_LARGE, percentBetweenSmallAndLarge);
			maximum_drag_in_pixels = deviceDpi * Mathf.Lerp (maximum_drag_in_inches_SMALL, maximum_drag_in_inches_LARGE, percentBetweenSmallAndLarge);
		}
		else
		{
			minimum_drag_in_pixels = 10;
			maximum_drag_in_pixels = 200;
		}
	}
	
	private void Awake ()
	{
		// Keeps the authored stick scale so the visual-change coroutine can grow back to it.
		stickLocalScale = stickTransform.localScale;
		stickZeroScale = Vector3.zero;
	}
	
	private void Start ()
	{
		// Horizontal plane through the cue's start position; pointer rays are projected onto it to
		// get world aim points.
		aimPlane = new Plane (Vector3.up, transform.position);
		didShoot = false;
		aiming = false;
		shooting = false;
		strength = 0f;
		
		stickTransform.localPosition = forwardTransform.localPosition;
		
		SelectVisual (selectedVisualType);
	}
	
	/// <summary>
	/// Ignored while a change is running, so repeated presses do not start overlapping coroutines.
	/// </summary>
	public void AnimateVisualChange ()
	{
		if (!changingVisual)
		{
			StartCoroutine (animateVisualChange ());
		}
	}
	
	private IEnumerator animateVisualChange ()
	{
		changingVisual = true;
		
		SoundController.Instance ().PlaySound (SoundController.SoundType.SWITCH_CUE, 0.05f);
		
		// MoveTowards lands exactly on zero, so this equality test does end.
		while (stickTransform.localScale != stickZeroScale)
		{
			stickTransform.localScale = Vector3.MoveTowards (stickTransform.localScale, stickZeroScale, 2f * Time.deltaTime);
			
			yield return new WaitForEndOfFrame ();
		}
		
		SelectVisual (selectedVisualType);
		
		// Lerp only approaches the target, so this loop relies on Vector3's approximate != to end
		// once the scale is close enough.
		while (stickTransform.localScale != stickLocalScale)
		{
			stickTransform.localScale = Vector3.Lerp (stickTransform.localScale, stickLocalScale, 18f * Time.deltaTime);
			
			yield return new WaitForEndOfFrame ();
		}
		
		changingVisual = false;
	}
	
	/// <summary>
	/// Activates each entry whose type matches and deactivates the rest; with no match every visual
	/// is hidden.
	/// </summary>
	private void SelectVisual (CueVisualType visualType)
	{
		for (int i = 0; i < cueVisuals.Length; i++)
		{
			if (cueVisuals[i].visualType == visualType)
			{
				cueVisuals[i].visualObject.SetActive (true);
			}
			else
			{
				cueVisuals[i].visualObject.SetActive (false);
			}
		}
	}
	
	private void Update ()
	{
		if (!changingVisual)
		{
			if (aiming)
			{
				if (!shotIndicator.activeSelf)
				{
					shotIndicator.SetActive (true);
				}
				if (!dots.activeSelf)
				{
					dots.SetActive (true);
				}
				
				// Target scale runs from 0.15 just above strength 0 to 1 at full strength, e.g.
				// strength 0.5 targets 0.575; at strength 0 the indicator shrinks to nothing.
				shotIndicator.transform.localScale = Vector3.Lerp (shotIndicator.transform.localScale, strength == 0f ? Vector3.zero : Vector3.Lerp (Vector3.Lerp (Vector3.zero, Vector3.one, minimum_drag_in_inches_LARGE), Vector3.one, strength), 15 * Time.deltaTime);
			}
			else
			{
				if (shotIndicator.activeSelf)
				{
					shotIndicator.SetActive (false);
				}
				if (dots.activeSelf)
				{
					dots.SetActive (false);
				}
				if (shotIndicator.transform.localScale != Vector3.zero)
				{
					shotIndicator.transform.localScale = Vector3.zero;
				}
			}
			
			if (!didShoot)
			{
				if (!shooting && GameController.playing)
				{
					if (Input.GetMouseButtonDown (0))
					{
						aiming = true;
						aimStart_screen = Input.mousePosition;
						
						aim_ray = Camera.main.ScreenPointToRay (aimStart_screen);
						// Camera height at the press is stored so later rays can be shifted to
						// cancel vertical camera movement during the drag.
						cameraYOnAimStart = Camera.main.transform.position.y;
						
						if (aimPlane.Raycast (aim_ray, out aim_enter))
						{
							aimStart_world = aim_ray.GetPoint (aim_enter);
							aiming = true;
						}
					}
					else if (aiming && Input.GetMouseButtonUp (0))
					{
						if (strength > 0f)
						{
							Shoot ();
						}
						else
						{
							aiming = false;
						}
						
						// Returning skips the drag update and wall probe for this frame, so the
						// stick keeps its pose as the shot starts.
						return;
					}
					
					if (aiming)
					{
						// Until the pointer moves from the press point, strength stays 0, so a tap
						// with no drag cancels on release.
						if (aimStart_screen != Input.mousePosition)
						{
							aimEnd_screen = Input.mousePosition;
							
							aim_ray = Camera.main.ScreenPointToRay (aimEnd_screen);
							aim_ray.origin -= Vector3.up * (Camera.main.transform.position.y - cameraYOnAimStart);
							
							if (aimPlane.Raycast (aim_ray, out aim_enter))
							{
								aimEnd_world = aim_ray.GetPoint (aim_enter);
								
								// Strength comes from screen-space drag length, not world
								// distance; with a 38–252 px range, a 145 px drag gives (145 − 38)
								// / 214 = 0.5.
								strength = Mathf.Clamp01 (Mathf.InverseLerp (minimum_drag_in_pixels, maximum_drag_in_pixels, Vector3.Distance (aimStart_screen, aimEnd_screen)));
								
								stickTransform.localPosition = Vector3.Lerp (stickTransform.localPosition, Vector3.Lerp (forwardTransform.localPosition, backTransform.localPosition, strength), 15f * Time.deltaTime);
								
								if (strength > 0f)
								{
									// The cue faces from the drag end toward its start, so pulling
									// back aims forward; a drag below the minimum leaves the
									// rotation unchanged.
									transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation (aimStart_world - aimEnd_world), 15f * Time.deltaTime);
								}
							}
						}
						else
						{
							strength = 0f;
						}
					}
				}
				
				// Probes 1 unit behind the cue for Wall or OtherBall layers; closer hits tilt the
				// stick up more: distance 0 gives 20°, 0.25 gives 15°, and 0.5 or more gives 10°.
				if (Physics.SphereCast (transform.position, 0.02f, -transform.forward, out clipHit, 1f, 1 << LayerMask.NameToLayer ("Wall") | 1 << LayerMask.NameToLayer ("OtherBall")))
				{
					stickTransform.parent.localRotation = Quaternion.Slerp (stickTransform.parent.localRotation, Quaternion.Euler (Mathf.Lerp (20f, 10f, Mathf.InverseLerp (0f, 0.5f, clipHit.distance)), 0, 0), 8f * Time.deltaTime);
				}
				else
				{
					stickTransform.parent.localRotation = Quaternion.Slerp (stickTransform.parent.localRotation, Quaternion.identity, 8f * Time.deltaTime);
				}
			}
			else
			{
				// After the shot the stick settles forward, raised by 0.05, with its tilt eased
				// back to level.
				stickTransform.localPosition = Vector3.Lerp (stickTransform.localPosition, forwardTransform.localPosition + Vector3.up * 0.05f, 10 * Time.deltaTime);
				stickTransform.parent.localRotation = Quaternion.Slerp (stickTransform.parent.localRotation, Quaternion.identity, 8f * Time.deltaTime);
			}
		}
	}
	
	private void Shoot ()
	{
		// Clears the Table contact flags for the new shot before the strike coroutine starts.
		Table.cueBallMadeContact = false;
		Table.targetBallHasBeenContacted = false;
		aiming = false;
		shooting = true;
		StartCoroutine (shoot ());
	}
	
	private IEnumerator shoot ()
	{
		Vector3 startStickPos = stickTransform.localPosition;
		Vector3 endStickPos = forwardTransform.localPosition;
		// Recomputed from how far the stick actually sits back, which can lag the drag strength
		// because Update eases the stick; a stick halfway between forward and back gives 0.5.
		float actualStrength = Mathf.InverseLerp (0f, Vector3.Distance (forwardTransform.localPosition, backTransform.localPosition), Vector3.Distance (forwardTransform.localPosition, stickTransform.localPosition));
		
		float shootStartTime = Time.time;
		// The strike lasts 0.04 s, with shootCurve shaping progress from the pulled-back position
		// to forward.
		float shootEndTime = Time.time + 0.04f;
		while (Time.time < shootEndTime)
		{
			stickTransform.localPosition = Vector3.Lerp (startStickPos, endStickPos, shootCurve.Evaluate (Mathf.Clamp01 (Mathf.InverseLerp (shootStartTime, shootEndTime, Time.time))));
			
			yield return new WaitForEndOfFrame ();
		}
		
		stickTransform.localPosition = forwardTransform.localPosition;
		shooting = false;
		
		SoundController.Instance ().PlaySound (SoundController.SoundType.CUE_BALL_HIT_LIGHT, actualStrength);
		
		// Speed uses only the cue's horizontal heading and scales linearly from 0 to maxHitSpeed.
		ball.velocity = new Vector3 (transform.forward.x, 0f, transform.forward.z).normalized * Mathf.Lerp (0f, maxHitSpeed, actualStrength);
		
		// Set after the velocity is applied, so Update keeps the aiming branch until the hit has
		// happened.
		didShoot = true;
		GameController.Instance ().Shoot ();
	}
}
