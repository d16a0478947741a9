/*
 * Copies the target's world position in LateUpdate, after Update movement, without matching its
 * rotation.
 */
using UnityEngine;

public class FollowTransform : MonoBehaviour
{
	[SerializeField]
	private Transform follow;
	
	private void LateUpdate ()
	{
		transform.position = follow.position;
	}
}
