/*
 * Opens the configured link when OpenUrl is called. When isFacebook is set, the value is appended
 * to the Facebook address and opened after a short coroutine delay.
 */
using System.Collections;
using UnityEngine;

public class OpenURL : MonoBehaviour
{

    [SerializeField]
    string url;

    [SerializeField]
    bool isFacebook;

    bool leftApp;

    public void OpenUrl()
    {
        if (isFacebook)
        {
            StartCoroutine(OpenFacebookPage());
        } else
        {
            Application.OpenURL(url);
        }
    }

    IEnumerator OpenFacebookPage()
    {
        yield return new WaitForSeconds(0.02f);
        Application.OpenURL("https://www.facebook.com/" + url);

    }

    void OnApplicationPause()
    {
        leftApp = true;
    }
}
