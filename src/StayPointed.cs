/*
 * Keeps this object's world rotation fixed to serialized Euler angles, reapplied in LateUpdate
 * after every Update.
 */
using UnityEngine;

public class StayPointed : MonoBehaviour {
	[SerializeField]
	private Vector3 euler;
	private Quaternion rotation;

	private void Awake () {
		rotation = Quaternion.Euler (euler);
	}

	private void LateUpdate () {
		transform.rotation = rotation;
	}
}
