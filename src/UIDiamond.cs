/*
 * Animates a collected diamond icon from a source UI element to a target UI element, then credits
 * one coin. Setup must run first: it copies the target's pivot and anchors, so both
 * anchoredPosition3D values share one frame. Update then grows the scale, moves the icon at a
 * jittered speed, and on the frame after arrival plays a sound, adds the coin and destroys itself.
 */
using System;
using UnityEngine;
using UnityEngine.Assertions;
using VoxelBusters.NativePlugins.Demo;
using UnityEngine.UI;

public class UIDiamond : MonoBehaviour {
	[SerializeField]
	private RectTransform rectTransform;

	private Vector3 targetAnchoredPosition3D;
	private Vector3 targetLocalScale;
	private float speedMultiplier = 1f;

	public void Setup(RectTransform parent, RectTransform source, RectTransform target){
		// Passing true keeps the world position, and the scale starts at zero so the icon grows
		// in.
		rectTransform.SetParent (parent, true);
		rectTransform.localScale = Vector3.zero;
		rectTransform.pivot = target.pivot;
		rectTransform.anchorMin = target.anchorMin;
		rectTransform.anchorMax = target.anchorMax;
		rectTransform.position = source.position;
		// The random offset spreads icons launched together so they do not overlap.
		rectTransform.position += (Vector3.right * UnityEngine.Random.Range (-80f, 80f) + Vector3.up * UnityEngine.Random.Range (-15f, 15f));
		targetAnchoredPosition3D = target.anchoredPosition3D;
		targetLocalScale = target.localScale;
		// Speeds vary between 640 and 880 units per second.
		speedMultiplier = UnityEngine.Random.Range (0.8f, 1.1f);
	}

	private void Update(){
		{
			// Moving 15 × deltaTime of the remaining gap each frame eases the scale toward its
			// target.
			rectTransform.localScale = Vector3.Lerp (rectTransform.localScale, targetLocalScale, 15f * Time.deltaTime);
			//if distance to target coordinates is greater than 1
			if (Vector3.Distance (rectTransform.anchoredPosition3D, targetAnchoredPosition3D) > 1f) {
				//travel at 800 units per second
				rectTransform.anchoredPosition3D = Vector3.MoveTowards (rectTransform.anchoredPosition3D, targetAnchoredPosition3D, speedMultiplier * 800f * Time.deltaTime);
				//if distance to target coordinates is less than or equal to 1
				if (Vector3.Distance (rectTransform.anchoredPosition3D, targetAnchoredPosition3D) <= 1f) {
					//if reached
					rectTransform.anchoredPosition3D = targetAnchoredPosition3D;
				
				}
			} else {
				//destroy
				SoundController.Instance ().PlaySound (SoundController.SoundType.COLLECT_MONEY, 0.07f, 1f);
				MenusController.Instance ().AddCoins (1);
				Destroy (gameObject);
			}
		}
	}		
}
