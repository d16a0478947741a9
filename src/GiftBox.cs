/*
 * Sets the "prize" trigger on the assigned Animator when Openbox runs.
 */
using UnityEngine;

public class GiftBox : MonoBehaviour 
{
	//Main Component
	[SerializeField]
	private Animator anim;

	private void Openbox()
	{
		anim.SetTrigger("prize");
		
	}
}
