/*
 * Opens the device mail client with a preset subject and body, and appends the device model and
 * operating system to the body.
 */
using UnityEngine;

public class Emailer : MonoBehaviour
{
	public static Emailer emailer;
	
	[SerializeField]
	private string subject;
	[SerializeField]
	private string body;
	
	public static Emailer Instance ()
	{
		return emailer;
	}
	
	/// <summary>
	/// The first instance becomes the shared reference, and later ones leave it unchanged.
	/// </summary>
	private void Awake ()
	{
		if (emailer == null)
		{
			emailer = this;
		}
	}
	
	public void SendEmail ()
	{
		string email = "support@studio.example";
		string mySubject = MyEscapeURL (subject);
		string myBody = MyEscapeURL (body + "\n\nDevice Info:\n" + SystemInfo.deviceModel + "\n" + SystemInfo.operatingSystem);
		Application.OpenURL ("mailto:" + email + "?subject=" + mySubject + "&body=" + myBody);
	}
	
	/// <summary>
	/// EscapeURL encodes spaces as plus signs, which mailto does not read as spaces, so they become
	/// %20.
	/// </summary>
	private string MyEscapeURL (string url)
	{
		return WWW.EscapeURL (url).Replace ("+", "%20");
	}
}
