using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the menus, the score and the coins, and keeps the player's choices, best score and coins
/// in PlayerPrefs.
/// </summary>
public class MenusController : MonoBehaviour {
	private static MenusController _instance = null;

	public static int chosenTheme;
	public static int chosenSkin;
	public static int randomCue;
	public static int randomTheme;
	public static int noAds;
	public static int numRoundsInterstitial;
	public static int curScore;
	public static bool changedCue;
	public static bool changedTheme;

	[SerializeField]
	private GameObject mainMenu;
	[SerializeField]
	private GameObject gameMenu;
	[SerializeField]
	private GameObject continuePrompt;
	[SerializeField]
	private GameObject deathMenu;
	[SerializeField]
	private GameObject newBestMark;
	[SerializeField]
	private GameObject prizeMenu;
	[SerializeField]
	private GameObject shareButton;
	[SerializeField]
	private Text scoreText;
	[SerializeField]
	private Text deathScoreText;
	[SerializeField]
	private Text bestText;
	[SerializeField]
	private Text coinsText;

	public static MenusController Instance(){
		return _instance;
	}

	// Runs before GameController.Start, which reads the chosen theme and skin.
	void Awake(){
		_instance = this;
		chosenTheme = PlayerPrefs.GetInt("chosenTheme", 0);
		chosenSkin = PlayerPrefs.GetInt("chosenSkin", 0);
		noAds = PlayerPrefs.GetInt("noAds", 0);
		coinsText.text = PlayerPrefs.GetInt("coins", 0).ToString();
	}

	/// <summary>
	/// Shows the in-game view. The camera goes down for play, or up to show the long bonus row.
	/// </summary>
	public void CloseMainMenu(bool bonus = false){
		mainMenu.SetActive(false);
		deathMenu.SetActive(false);
		gameMenu.SetActive(true);
		if(bonus){
			GameController.Instance().CameraUp();
		}else{
			GameController.Instance().CameraDown();
		}
	}

	public void OpenMainMenu(){
		continuePrompt.SetActive(false);
		deathMenu.SetActive(false);
		gameMenu.SetActive(false);
		mainMenu.SetActive(true);
	}

	/// <summary>
	/// Shows the score and keeps the best one. Returns true when the score is a new best.
	/// </summary>
	public bool NewScore(int score){
		scoreText.text = score.ToString();
		if(score > PlayerPrefs.GetInt("best", 0)){
			PlayerPrefs.SetInt("best", score);
			PlayerPrefs.Save();
			return true;
		}
		return false;
	}

	public void ShowContinuePrompt(){
		continuePrompt.SetActive(true);
	}

	public void OpenDeathMenu(int score, bool newHighScore){
		curScore = score;
		continuePrompt.SetActive(false);
		gameMenu.SetActive(false);
		deathMenu.SetActive(true);
		shareButton.SetActive(true);
		deathScoreText.text = score.ToString();
		bestText.text = PlayerPrefs.GetInt("best", 0).ToString();
		newBestMark.SetActive(newHighScore);
		GameController.Instance().CameraDeath();
	}

	public void AddCoins(int coins){
		int total = PlayerPrefs.GetInt("coins", 0) + coins;
		PlayerPrefs.SetInt("coins", total);
		PlayerPrefs.Save();
		coinsText.text = total.ToString();
	}

	/// <summary>
	/// Hides the prize menu and applies the skin or theme that PrizeItem.Use chose.
	/// </summary>
	public void ClosePrizeMenu(){
		prizeMenu.SetActive(false);
		if(changedCue){
			changedCue = false;
			PlayerPrefs.SetInt("chosenSkin", chosenSkin);
			GameController.Instance().SwitchCueType((Cue.CueVisualType)chosenSkin);
		}
		if(changedTheme){
			changedTheme = false;
			PlayerPrefs.SetInt("chosenTheme", chosenTheme);
			GameController.Instance().LoadTheme((ThemeType)chosenTheme);
		}
		PlayerPrefs.Save();
	}

	// The score has been shared, so its button goes until the next death menu.
	public void SharedImage(){
		shareButton.SetActive(false);
	}
}
