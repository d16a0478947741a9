/*
 * Captures a score screenshot through a dedicated camera into a render texture, then shares it
 * with a localized message through the native share sheet. Awake publishes this instance for
 * static access. Render writes the current score into the text and renders now or after a delay.
 * Share copies the render texture into a new Texture2D, replacing the previous copy, and opens the
 * share view. When sharing finishes, the callback tells the menu controller.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;
using VoxelBusters.NativePlugins;

public class ScreenshotCamera : MonoBehaviour {

    [SerializeField]
	new Camera camera;

	[SerializeField]
	Text scoreText;

    [SerializeField]
	RenderTexture renderTexture;
	Texture2D shareTexture;

	static ScreenshotCamera _instance;


	public static ScreenshotCamera Instance(){
		return _instance;
	}

	// Use this for initialization
	void Awake () {
		_instance = this;
	}

	void Start () {


	}

	// Update is called once per frame
	void Update () {
	
	}

	public void Render(float after = 0){
		scoreText.text = GameController.score.ToString();
		// A zero or negative delay renders at once; Render(0.5f) instead waits half a second in a
		// coroutine.
		if(after <= 0){
			camera.Render();
		}else{
			StartCoroutine(WaitThenRender(after));
			
		}

	}

	private IEnumerator WaitThenRender(float waitTime){
		
		yield return new WaitForSeconds(waitTime);
		
		camera.Render ();
	}

	public void Share(){
		if(renderTexture == null)
			return;

		// The previous copy is destroyed so repeated shares do not keep extra textures alive.
		if(shareTexture != null) {
			Destroy(shareTexture);
		}
		shareTexture = new Texture2D(renderTexture.width, renderTexture.height, TextureFormat.ARGB32, false); 
		// ReadPixels reads from the active render texture, so it is set here and cleared
		// afterwards.
		RenderTexture.active = renderTexture;
		shareTexture.ReadPixels(new Rect(0, 0, renderTexture.width, renderTexture.height), 0, 0, false);
		shareTexture.Apply();
		RenderTexture.active = null;

		ShareImageAtPathUsingShareSheet();
	}
    private void ShareImageAtPathUsingShareSheet()
    {
        //To create share-sheet
        ShareSheet _shareSheet = new ShareSheet();
        string appLink = "https://play.google.com/store/apps/details?id=com.telbetor.pocketpool";
        // The system language picks the message. All three Chinese variants share one text, and
        // any other language gets English.
        switch(Application.systemLanguage) {
		case SystemLanguage.French:
			_shareSheet.Text = "OMG ! J'ai fait " + MenusController.curScore + " points à #PocketPool ! Essaie de me battre ! " + appLink;
            break;
		case SystemLanguage.Portuguese:
			_shareSheet.Text = "OMG! Eu consegui " + MenusController.curScore + " pontos no #PocketPool! Consegue fazer melhor? " + appLink;
			break;
		case SystemLanguage.Chinese:
		case SystemLanguage.ChineseSimplified:
		case SystemLanguage.ChineseTraditional:
			_shareSheet.Text = "天了噜！我在 #PocketPool! 里获得了" + MenusController.curScore + "！你能打败我吗？ " + appLink;
			break;
		default:
			_shareSheet.Text = "OMG! I scored " + MenusController.curScore + " points in #PocketPool ! Can you beat my score? " + appLink;
            break;

        }

		// Attach image 
		_shareSheet.AttachImage(shareTexture);

		// Call this function before loading sharesheet, this function sets position of share view in tablet's
		NPBinding.UI.SetPopoverPointAtLastTouchPosition();

		// Loading shareview
		NPBinding.Sharing.ShowView(_shareSheet, FinishedSharing);
    }

    void FinishedSharing(eShareResult _result)
    {
        Debug.Log("Finished sharing\n");
        Debug.Log("Share Result = " + _result);
        MenusController.Instance().SharedImage();
	}

}
