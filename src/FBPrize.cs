/*
 * Opens a page from a button press, and when the app resumes afterward it shows a prize popup,
 * plays a sound and triggers the linked PurchaseableItem as if it had been pressed.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class FBPrize : MonoBehaviour
{
	[SerializeField]
	private string url;
	[SerializeField]
	private bool isFacebook;
	[SerializeField]
	private PurchaseableItem item;
	[SerializeField]
	private GameObject popup;
	[SerializeField]
	private Text popupText;
	[SerializeField]
	private string gotPrizeText;
	
	private bool gotPressed;
	private bool leftApp;
	
	public void OpenTheUrl ()
	{
		if (isFacebook)
		{
			StartCoroutine (OpenFacebookPage ());
		}
		else
		{
			Application.OpenURL (url);
		}
		
		gotPressed = true;
	}
	
	/// <summary>
	/// Resuming after OpenTheUrl counts as the visit; clearing gotPressed means each press grants
	/// the prize once.
	/// </summary>
	private void OnApplicationPause (bool pauseStatus)
	{
		if (!pauseStatus && gotPressed)
		{
			gotPressed = false;
			
			popupText.text = gotPrizeText;
			popup.SetActive (true);
			SoundController.Instance ().PlaySound (SoundController.SoundType.PRIZE_AWARD, 0.055f);
			item.OnPressed ();
			leftApp = true;
		}
	}
	
	private IEnumerator OpenFacebookPage ()
	{
		// The page opens after a short wait, in a later frame than the button press.
		yield return new WaitForSeconds (0.01f);
		
		Application.OpenURL ("https://www.facebook.com/examplestudiopage");
	}
}
