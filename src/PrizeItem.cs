/*
 * Keeps one prize's unlocked flag in PlayerPrefs under idString followed by idIndx. Start reads it
 * and Give writes it. Use selects the cue skin when idString is playerVis and the theme otherwise.
 */
using UnityEngine;

public class PrizeItem : MonoBehaviour {

	public string idString;
	public int idIndx;
	int isUnlocked;
	MeshRenderer thisRenderer;
	// Use this for initialization
	void Start () {
		thisRenderer = GetComponent<MeshRenderer>();
		isUnlocked = PlayerPrefs.GetInt(idString+idIndx,0);
	}

	public bool IsUnlocked(){
		return isUnlocked == 1;
	}

	public void Give(){
		thisRenderer.enabled = true;
		isUnlocked = 1;
		PlayerPrefs.SetInt(idString+idIndx,1);
		PlayerPrefs.Save();
	}

	void OnDisable(){
		thisRenderer.enabled = false;
	}

	public void Use(){
		if(idString == "playerVis"){
			MenusController.randomCue = 0;
			MenusController.chosenSkin = idIndx;
			MenusController.changedCue = true;
		}else{
			MenusController.randomTheme = 0;
			MenusController.chosenTheme = idIndx;
			MenusController.changedTheme = true;
		}
	}

}
