/*
 * A collectible that hovers and spins until a moving Ball enters its trigger, then awards
 * pointValue coins, spawns a pooled point indicator, rises while spinning fast and shrinks away.
 * Update drives either the idle bob or the collected flight, and Freeze stops both. OnEnable
 * resets the state so pooled instances can be used again.
 */
using UnityEngine;
using System.Collections;

public class Diamond : MonoBehaviour
{
	[SerializeField]
	private Transform downTransform;
	[SerializeField]
	private Transform upTransform;
	[SerializeField]
	private Transform sinTransform;
	[SerializeField]
	private float downOrthoSize;
	[SerializeField]
	private float upOrthoSize;
	[SerializeField]
	private Projector shadowProjector;
	[SerializeField]
	private AnimationCurve hideCurve;
	[SerializeField]
	private GameObject pointIndicatorPrefab;
	
	public static Color scoreIndicatorColor;
	
	[HideInInspector]
	public int pointValue = 1;
	
	private bool triggered;
	private bool frozen;
	private float sin;
	
	public void Freeze ()
	{
		frozen = true;
	}
	
	private void OnEnable ()
	{
		// OnEnable clears state so a re-enabled or reused instance hovers again after a previous hide.
		StopAllCoroutines ();
		
		sinTransform.localScale = Vector3.one;
		sinTransform.gameObject.SetActive (true);
		shadowProjector.gameObject.SetActive (true);
		
		triggered = false;
		frozen = false;
	}
	
	private void Update ()
	{
		if (!frozen)
		{
			if (triggered)
			{
				transform.position += Vector3.up * 0.6f * Time.deltaTime;
				
				transform.Rotate (Vector3.up * 1080f * Time.deltaTime);
			}
			else
			{
				transform.Rotate (Vector3.up * 60f * Time.deltaTime);
				
				// sin swings between 0 and 1 at 8 radians per second; bob height and shadow size
				// share it so they move in step.
				sin = (1 + Mathf.Sin (Time.time * 8f)) / 2f;
				sinTransform.localPosition = Vector3.Lerp (downTransform.localPosition, upTransform.localPosition, sin);
				shadowProjector.orthographicSize = Mathf.Lerp (downOrthoSize, upOrthoSize, sin);
			}
		}
	}
	
	private void OnTriggerEnter (Collider other)
	{
		if (!triggered)
		{
			Ball ball = other.GetComponent<Ball> ();
			
			if (ball != null)
			{
				// A ball that enters with zero speed does not collect the gem.
				if (ball.GetComponent<Rigidbody> ().velocity.magnitude > 0f)
				{
					triggered = true;
					
					// A pointValue above 1 counts as a large gem: a different sound, a higher
					// indicator offset and a 1.25 indicator scale.
					SoundController.Instance ().PlaySound (pointValue > 1 ? SoundController.SoundType.GEM_LARGE : SoundController.SoundType.DIAMOND_COLLECT, 0.07f);
					
					StartCoroutine (HideAfter (0.25f));
					
					MenusController.Instance ().AddCoins (pointValue);
					
					PointIndicator pointIndicator = ObjectPoolManager.CreatePooled (pointIndicatorPrefab, transform.position + Vector3.up * (pointValue > 1 ? 0.25f : 0.15f), transform.rotation).GetComponent<PointIndicator> ();
					pointIndicator.IndicatePoints (pointValue, pointValue > 1 ? 1.25f : 1f, scoreIndicatorColor);
				}
			}
		}
	}
	
	/// <summary>
	/// After the wait, shrinks the gem and its shadow to zero over 0.2 s, then hides both while the
	/// root object stays active.
	/// </summary>
	private IEnumerator HideAfter (float waitTime)
	{
		yield return new WaitForSeconds (waitTime);
		
		float startShadowSize = shadowProjector.orthographicSize;
		float startTime = Time.time;
		float hideTime = Time.time + 0.2f;
		while (Time.time < hideTime)
		{
			// Waiting before computing t means the final scale can stop just short of zero before
			// the objects are hidden.
			yield return new WaitForEndOfFrame ();
			
			float t = Mathf.InverseLerp (startTime, hideTime, Time.time);
			
			sinTransform.localScale = Vector3.Lerp (Vector3.one, Vector3.zero, t);
			shadowProjector.orthographicSize = Mathf.Lerp (startShadowSize, 0f, t);
		}
		
		sinTransform.gameObject.SetActive (false);
		shadowProjector.gameObject.SetActive (false);
	}
}
