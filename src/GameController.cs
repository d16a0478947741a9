/*
 * Runs the shot-by-shot loop of a one-shot pool game. GoToNextShot takes a table, cue, balls and
 * sometimes diamonds from the object pool, slides the previous set aside and returns it to the
 * pool half a second later. Shoot records the shot time, and Update ends the game if no pocket is
 * confirmed in time. Score starts a delayed check that either advances with a higher score and
 * difficulty or calls EndGame. EndGame freezes the table and then shows a continue prompt, the
 * death menu or the main menu. Other classes read the static playing and score, and use
 * Instance(), which Awake sets.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using AppAdvisory.social;

public class GameController : MonoBehaviour {
	/// <summary>
	/// Set in Awake to the most recently awakened controller, so Instance() returns null until one
	/// has awoken.
	/// </summary>
	private static GameController _instance = null;

	/// <summary>
	/// True from StartGame or PlayBonus until the final branch of EndGame; Reset, StartGame and
	/// PlayBonus return at once while it is set.
	/// </summary>
	public static bool playing;
	/// <summary>
	/// Counts pocketed shots in the current game; StartGame and PlayBonus set it to zero, and
	/// Continue keeps it.
	/// </summary>
	public static int score;

	/// <summary>
	/// Passed to Table.SetTable and raised by 0.03 per pocket. Extra balls spawn only while it is
	/// above zero, so the first shot after a start has only the cue and target ball.
	/// </summary>
	private float difficulty;

	//list of the balls on the table
	//list of diamonds on the table
	private List<Ball> activeBalls = new List<Ball> ();
	/// <summary>
	/// Both lists hold only the objects of the current shot; GoToNextShot copies them into arrays
	/// for delayed cleanup before refilling them.
	/// </summary>
	private List<Diamond> activeDiamonds = new List<Diamond> ();

	private Table activeTable;
	private Cue activeCue;

	/// <summary>
	/// Allows one continue per game: Continue and DoNotContinue set it, StartGame clears it, and
	/// EndGame offers the prompt only while it is false.
	/// </summary>
	private bool didContinue;
	/// <summary>
	/// While true, EndGame only freezes the objects and opens no menu.
	/// </summary>
	private bool showingContinuePrompt;

	[SerializeField]
	private Transform cameraParentTransform;
	[SerializeField]
	private Transform cameraTransform;
	[SerializeField]
	private Transform cameraUpTransform;
	[SerializeField]
	private Transform cameraDownTransform;
	[SerializeField]
	private Transform cameraMiddleTransform;
	[SerializeField]
	private Transform cameraDeathTransform;
	/// <summary>
	/// GoToNextShot always sets this to the origin; Update eases the camera parent towards it.
	/// </summary>
	private Vector3 cameraTarget;
	public enum CameraPosition{ DOWN, MIDDLE, UP, DEATH};

	[SerializeField]
	private GameObject cuePrefab;
	[SerializeField]
	private GameObject cueBallPrefab;
	[SerializeField]
	private GameObject targetBallPrefab;
	[SerializeField]
	private GameObject otherBallPrefab;
	[SerializeField]
	private GameObject tableCornerPrefab;
	[SerializeField]
	private GameObject tableSidePrefab;
	[SerializeField]
	private GameObject bonusTablePrefab;
	[SerializeField]
	private GameObject diamondPrefab;
	[SerializeField]
	private GameObject pointIndicatorPrefab;
	[SerializeField]
	private GameObject uiDiamondPrefab;
	/// <summary>
	/// PrePoolObjects colorizes one pooled extra ball with each of these colors.
	/// </summary>
	[SerializeField]
	private Color[] otherBallColors;

	[SerializeField]
	private ThemeManager themeManager;
	[SerializeField]
	private Material themeMaterial;
	[SerializeField]
	private Material gradientMaterial;
	[SerializeField]
	private Color gradientTopColor;
	[SerializeField]
	private Color gradientBottomColor;
	[SerializeField]
	private Material dotIndicatorMaterial;
	/// <summary>
	/// Set by a non-first LoadTheme; Update blends the gradient toward the new colors until both
	/// match.
	/// </summary>
	private bool changingGradient;

	[SerializeField]
	private Transform cueOutTransform;

	/// <summary>
	/// -1 means no shot is being timed, and Update's timeouts are skipped.
	/// </summary>
	private float lastShotTime = -1f;
	[SerializeField]
	private float loseTimer = 3f;

	/// <summary>
	/// With lastAngle, remembers the previous regular table so the next one never repeats the same
	/// prefab and angle.
	/// </summary>
	private GameObject lastPrefab;
	private float lastAngle;

	private CameraPosition cameraPosition = CameraPosition.MIDDLE;

	/// <summary>
	/// Countdown of regular tables until the next one gets diamonds; Start and game over set it to
	/// 2.
	/// </summary>
	private int nextDiamond;
	/// <summary>
	/// Keeps the swoosh sound from playing for the very first table.
	/// </summary>
	private bool first = true;

	//leaderboard id's
	private const string leaderboardID_android = "YOUR_ANDROID_LEADERBOARD_ID";
	private const string leaderboardID_ios = "YOUR_IOS_LEADERBOARD_ID";

	public static GameController Instance(){
		return _instance;
	}
	
	void Awake(){
		_instance = this;
	}
	
	// Use this for initialization
	void Start () {
		// The static flag makes Init run at most once while it stays set, even if Start runs
		// again.
		LeaderboardManager.LEADERBOARDID = leaderboardID_android;
		PlayerPrefs.Save();
		if(!LeaderboardManager.LEADERBOARD_INIT_IS_INITIALIZED){
			LeaderboardManager.Init();
		}
		LeaderboardManager.LEADERBOARD_INIT_IS_INITIALIZED = true;

		float aspectRatio = Camera.main.aspect;
		// Chooses whichever of 9:16, 3:4 and 2:3 lies closest to the camera aspect. For example,
		// 0.5625 selects IPHONE5, 0.72 selects IPAD, and 0.70 (0.033 from 2:3) falls to IPHONE4;
		// ties also fall to IPHONE4 because the tests are strict.
		if(Mathf.Abs(aspectRatio - (9f/16f)) < Mathf.Abs(aspectRatio - 0.75f) && Mathf.Abs(aspectRatio - (9f/16f)) < Mathf.Abs(aspectRatio - (2f/3f))){
			AspectRatioLayout[] layouts = FindObjectsOfType<AspectRatioLayout>();
			for(int i = 0; i < layouts.Length; i++){
				layouts[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPHONE5);
			}
			AspectRatioCamera[] cameras = FindObjectsOfType<AspectRatioCamera>();
			for(int i = 0; i < cameras.Length; i++){
				cameras[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPHONE5);
			}
		}else if(Mathf.Abs(aspectRatio - 0.75f) < Mathf.Abs(aspectRatio - (9f/16f)) && Mathf.Abs(aspectRatio - 0.75f) < Mathf.Abs(aspectRatio - (2f/3f))){
			AspectRatioLayout[] layouts = FindObjectsOfType<AspectRatioLayout>();
			for(int i = 0; i < layouts.Length; i++){
				layouts[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPAD);
			}
			AspectRatioCamera[] cameras = FindObjectsOfType<AspectRatioCamera>();
			for(int i = 0; i < cameras.Length; i++){
				cameras[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPAD);
			}
		}else{
			AspectRatioLayout[] layouts = FindObjectsOfType<AspectRatioLayout>();
			for(int i = 0; i < layouts.Length; i++){
				layouts[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPHONE4);
			}
			AspectRatioCamera[] cameras = FindObjectsOfType<AspectRatioCamera>();
			for(int i = 0; i < cameras.Length; i++){
				cameras[i].ApplyLayout(AspectRatioLayout.AspectRatio.IPHONE4);
			}
		}

		// LoadTheme runs with first set to true, so the gradient is set at once and no shot is
		// built before the pool is filled.
		Cue.ConfigureForDevice();
		LoadTheme((ThemeType)MenusController.chosenTheme, true);
		Cue.selectedVisualType = (Cue.CueVisualType)MenusController.chosenSkin;
		Cue.outTransform = cueOutTransform;

		PrePoolObjects();

		// With the countdown at 2, the first table has no diamonds and decrements it to 1.
		nextDiamond = 2;
		GoToNextShot();
	}
	
	/// <summary>
	/// An unknown theme changes nothing. Resources.FindObjectsOfTypeAll also returns inactive
	/// objects, so pooled balls get the new indicator color too. After a non-first load, the
	/// gradient fades in Update and a new shot is built so the next table uses the new material.
	/// </summary>
	public void LoadTheme(ThemeType themeType, bool first = false){
		ThemeDefinition themeDefinition = themeManager.GetThemeDefinition(themeType);
		if(themeDefinition != null){
			themeMaterial = themeDefinition.themeMaterial;
			gradientTopColor = themeDefinition.topGradientColor;
			gradientBottomColor = themeDefinition.bottomGradientColor;

			dotIndicatorMaterial.color = themeDefinition.dotIndicatorColor;
			// The score indicator color copies the dot color but with alpha forced to 1.
			Diamond.scoreIndicatorColor = new Color(themeDefinition.dotIndicatorColor.r, themeDefinition.dotIndicatorColor.g, themeDefinition.dotIndicatorColor.b, 1f);

			if(first){
				gradientMaterial.SetColor("_TopColor", gradientTopColor);
				gradientMaterial.SetColor("_BottomColor", gradientBottomColor);
			}else{
				changingGradient = true;
			}

			Ball[] balls = Resources.FindObjectsOfTypeAll<Ball>();
			for(int i = 0; i < balls.Length; i++){
				balls[i].SetIndicatorColor(themeDefinition.targetIndicatorColor);
			}

			if(!first){
				GoToNextShot();
			}
		}
	}

	/// <summary>
	/// Requests three of each table, cue and ball prefab, one extra ball per color, 40 of each
	/// diamond and three point indicators. It creates all of them before returning any to the pool,
	/// so that many instances exist at once and later CreatePooled calls can reuse them.
	/// </summary>
	private void PrePoolObjects(){
		List<GameObject> objectsForPreloading = new List<GameObject>();
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(cuePrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(cueBallPrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(targetBallPrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < otherBallColors.Length; i++){
			Ball thisBall = ObjectPoolManager.CreatePooled(otherBallPrefab, Vector3.zero, Quaternion.identity).GetComponent<Ball>();
			thisBall.Colorize(otherBallColors[i]);
			objectsForPreloading.Add(thisBall.gameObject);
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(tableCornerPrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(tableSidePrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(bonusTablePrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 40; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(diamondPrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 40; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(uiDiamondPrefab, Vector3.zero, Quaternion.identity));
		}
		for(int i = 0; i < 3; i++){
			objectsForPreloading.Add(ObjectPoolManager.CreatePooled(pointIndicatorPrefab, Vector3.zero, Quaternion.identity));
		}

		for(int i = 0; i < objectsForPreloading.Count; i++){
			ObjectPoolManager.DestroyPooled(objectsForPreloading[i]);
		}
		objectsForPreloading.Clear();
	}

	/// <summary>
	/// Returns the current shot's objects to the pool at once and clears every reference, unlike
	/// the delayed cleanup in GoToNextShot.
	/// </summary>
	public void Purge(){
		if(activeTable != null){
			ObjectPoolManager.DestroyPooled(activeTable.gameObject);
			activeTable = null;
		}
		if(activeCue != null){
			ObjectPoolManager.DestroyPooled(activeCue.gameObject);
			activeCue = null;
		}
		for(int i = 0; i < activeBalls.Count; i++){
			ObjectPoolManager.DestroyPooled(activeBalls[i].gameObject);
		}
		activeBalls.Clear();
		for(int i = 0; i < activeDiamonds.Count; i++){
			ObjectPoolManager.DestroyPooled(activeDiamonds[i].gameObject);
		}
		activeDiamonds.Clear();
	}

	/// <summary>
	/// These only set the target; Update eases the camera there unless immediate snaps it.
	/// </summary>
	public void CameraUp(bool immediate = false){
		cameraPosition = CameraPosition.UP;
		if(immediate){
			cameraTransform.localPosition = cameraUpTransform.localPosition;
		}
	}
	public void CameraMiddle(bool immediate = false){
		cameraPosition = CameraPosition.MIDDLE;
		if(immediate){
			cameraTransform.localPosition = cameraMiddleTransform.localPosition;
		}
	}
	public void CameraDown(bool immediate = false){
		cameraPosition = CameraPosition.DOWN;
		if(immediate){
			cameraTransform.localPosition = cameraDownTransform.localPosition;
		}
	}
	public void CameraDeath(bool immediate = false){
		cameraPosition = CameraPosition.DEATH;
		if(immediate){
			cameraTransform.localPosition = cameraDeathTransform.localPosition;
		}
	}

	/// <summary>
	/// Builds a fresh regular table with score and difficulty cleared. It leaves nextDiamond
	/// unchanged and does nothing during a game.
	/// </summary>
	public void Reset(){
		if(playing){
			return;
		}

		difficulty = 0f;
		lastShotTime = -1f;
		score = 0;
		GoToNextShot();
	}

	private void GoToNextShot(bool bonus = false){
		if(!first){
			SoundController.Instance().PlaySound(SoundController.SoundType.TABLE_SWOOSH, 0.15f, 1);
		}
		first = false;

		// The cleanup receives the old references and array copies, because the fields below are
		// replaced by the new shot.
		StartCoroutine(WaitThenCleanUp(0.5f, activeTable, activeCue, activeDiamonds.ToArray(), activeBalls.ToArray()));

		// The old set is moved 4 units forward or left and the camera parent moves with it, while
		// the new table appears at the origin. Update then eases the camera parent back to the
		// origin, so the view slides from the old table to the new one.
		Vector3 randomDirection = (Random.Range(0, 2) == 0 ? Vector3.forward : Vector3.left) * 4f;
		if(activeTable != null){
			activeTable.transform.position -= randomDirection;
		}
		if(activeCue != null){
			activeCue.transform.position -= randomDirection;
		}
		for(int i = 0; i < activeBalls.Count; i++){
			activeBalls[i].Shift(-randomDirection);
		}
		for(int i = 0; i < activeDiamonds.Count; i++){
			activeDiamonds[i].transform.position -= randomDirection;
		}
		cameraParentTransform.position = -randomDirection;
		cameraTarget = Vector3.zero;

		if(!bonus){
			Table chosenTable;
			if(score == 0){
				// The first table of a game is always the side table turned 180 degrees.
				lastPrefab = tableSidePrefab;
				lastAngle = 180;
				chosenTable = ObjectPoolManager.CreatePooled(lastPrefab, Vector3.zero, Quaternion.Euler(0f, lastAngle, 0f)).GetComponent<Table>();
			}else{
				GameObject newTablePrefab = (Random.Range(0, 2) == 0 ? tableSidePrefab : tableCornerPrefab);
				float newAngle = Random.Range(0, 4) * 90;

				// Rerolls the angle only when the prefab repeats. For example, a side table at 90
				// followed by another side table draws again until the angle is 0, 180 or 270.
				if(newTablePrefab == lastPrefab){
					while(newAngle == lastAngle){
						newAngle = Random.Range(0, 4) * 90;
					}
				}

				lastPrefab = newTablePrefab;
				lastAngle = newAngle;
				chosenTable = ObjectPoolManager.CreatePooled(lastPrefab, Vector3.zero, Quaternion.Euler(0f, lastAngle, 0f)).GetComponent<Table>();
			}

			Vector3 cueBallPosition;
			Vector3 targetBallPosition;
			List<Vector3> otherBallPositions = new List<Vector3>();
			List<Vector3> diamondPositions = new List<Vector3>();

			activeDiamonds.Clear();
			chosenTable.SetThemeMaterial(themeMaterial);
			// Diamonds appear only when SetTable returns true and the countdown has reached zero;
			// every other regular table decrements it. Starting from 2, the tables go 2→1 and 1→0,
			// and the next successful table gets diamonds.
			if(chosenTable.SetTable(out cueBallPosition, out targetBallPosition, diamondPositions, otherBallPositions, difficulty) && nextDiamond <= 0){
				for(int i = 0; i < diamondPositions.Count; i++){
					Diamond newDiamond = ObjectPoolManager.CreatePooled(diamondPrefab, diamondPositions[i], Quaternion.identity).GetComponent<Diamond>();
					newDiamond.transform.localScale = Vector3.one;
					newDiamond.pointValue = 1;
					activeDiamonds.Add(newDiamond);
				}
				// Draws the next countdown between 1 and 5 from a normal distribution and rounds
				// it.
				nextDiamond = Mathf.RoundToInt(RandomFromDistribution.RandomRangeNormalDistribution(1f, 5f, RandomFromDistribution.ConfidenceLevel_e._90));
			}else{
				nextDiamond--;
			}

			Ball cueBall = ObjectPoolManager.CreatePooled(cueBallPrefab, cueBallPosition, Random.rotation).GetComponent<Ball>();
			// The cue starts at the cue ball, faces the target ball and is linked to the cue
			// ball's Rigidbody.
			Cue cue = ObjectPoolManager.CreatePooled(cuePrefab, cueBall.transform.position, Quaternion.LookRotation(targetBallPosition - cueBallPosition)).GetComponent<Cue>();
			cue.ball = cueBall.GetComponent<Rigidbody>();
			Ball targetBall = ObjectPoolManager.CreatePooled(targetBallPrefab, targetBallPosition, Random.rotation).GetComponent<Ball>();

			activeTable = chosenTable;
			activeCue = cue;
			activeBalls.Clear();
			activeBalls.Add(cueBall);
			activeBalls.Add(targetBall);
			if(difficulty > 0f){
				for(int i = 0; i < otherBallPositions.Count; i++){
					Ball newOtherBall = ObjectPoolManager.CreatePooled(otherBallPrefab, otherBallPositions[i], Random.rotation).GetComponent<Ball>();
					activeBalls.Add(newOtherBall);
				}
			}
		}else{
			Table chosenTable;
			// The bonus table is always turned -90 degrees and ignores the diamond countdown; it
			// has no target ball, so only the cue ball is tracked.
			chosenTable = ObjectPoolManager.CreatePooled(bonusTablePrefab, Vector3.zero, Quaternion.Euler(Vector3.up * -90f)).GetComponent<Table>();
			
			
			Vector3 cueBallPosition;
			Vector3 targetBallPosition;
			List<Vector3> otherBallPositions = new List<Vector3>();
			List<Vector3> diamondPositions = new List<Vector3>();
			
			activeDiamonds.Clear();
			chosenTable.SetThemeMaterial(themeMaterial);
			if(chosenTable.SetTable(out cueBallPosition, out targetBallPosition, diamondPositions, otherBallPositions, difficulty)){
				for(int i = 0; i < diamondPositions.Count; i++){
					Diamond newDiamond = ObjectPoolManager.CreatePooled(diamondPrefab, diamondPositions[i], Quaternion.identity).GetComponent<Diamond>();
					// The last diamond is worth 20 at scale 1.8. The others shrink from 0.9 toward
					// 0.7 along the list; with five positions they scale 0.9, 0.85, 0.8, 0.75,
					// then 1.8.
					if(i == diamondPositions.Count - 1){
						newDiamond.transform.localScale = Vector3.one * 1.8f;
						newDiamond.pointValue = 20;
					}else{
						newDiamond.transform.localScale = Vector3.one * Mathf.Lerp(0.7f, 0.9f, Mathf.InverseLerp(diamondPositions.Count - 1, 0, i));
						newDiamond.pointValue = 1;
					}
					activeDiamonds.Add(newDiamond);
				}
			}
			
			Ball cueBall = ObjectPoolManager.CreatePooled(cueBallPrefab, cueBallPosition, Random.rotation).GetComponent<Ball>();
			Cue cue = ObjectPoolManager.CreatePooled(cuePrefab, cueBall.transform.position, Quaternion.LookRotation(targetBallPosition - cueBallPosition)).GetComponent<Cue>();
			cue.ball = cueBall.GetComponent<Rigidbody>();
			
			activeTable = chosenTable;
			activeCue = cue;
			activeBalls.Clear();
			activeBalls.Add(cueBall);
		}
	}

	void Update () {
		if(changingGradient){
			Color currentTopColor = gradientMaterial.GetColor("_TopColor");
			Color currentBottomColor = gradientMaterial.GetColor("_BottomColor");
			// Each frame covers a share of the remaining gap, so the fade slows as it nears the
			// target. It stops once Unity's color equality reports both colors equal, and the last
			// values are still written below.
			currentTopColor = Color.Lerp(currentTopColor, gradientTopColor, 5f * Time.deltaTime);
			currentBottomColor = Color.Lerp(currentBottomColor, gradientBottomColor, 5f * Time.deltaTime);
			if(currentTopColor == gradientTopColor && currentBottomColor == gradientBottomColor){
				changingGradient = false;
			}
			gradientMaterial.SetColor("_TopColor", currentTopColor);
			gradientMaterial.SetColor("_BottomColor", currentBottomColor);
		}

		// Eases toward the chosen camera spot at rate 3, or 2 for the death view, and skips the
		// work once it is there.
		if(cameraPosition == CameraPosition.DOWN && cameraTransform.localPosition != cameraDownTransform.localPosition){
			cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, cameraDownTransform.localPosition, 3f * Time.deltaTime);
		}else if(cameraPosition == CameraPosition.UP && cameraTransform.localPosition != cameraUpTransform.localPosition){
			cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, cameraUpTransform.localPosition, 3f * Time.deltaTime);
		}else if(cameraPosition == CameraPosition.MIDDLE && cameraTransform.localPosition != cameraMiddleTransform.localPosition){
			cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, cameraMiddleTransform.localPosition, 3f * Time.deltaTime);
		}else if(cameraPosition == CameraPosition.DEATH && cameraTransform.localPosition != cameraDeathTransform.localPosition){
			cameraTransform.localPosition = Vector3.Lerp(cameraTransform.localPosition, cameraDeathTransform.localPosition, 2f * Time.deltaTime);
		}

		bool endedGame = false;
		// Bonus tables allow 5.5 seconds and regular tables allow loseTimer. endedGame stops the
		// second check from calling EndGame again in the same frame.
		if(playing && lastShotTime != -1f){
			if(Time.time > lastShotTime + (activeTable is BonusTable ? 5.5f : loseTimer)){
				EndGame();
				endedGame = true;
			}
		}
		// On regular tables an untouched target ends the game early; with loseTimer 3, that
		// happens after 1.5 seconds instead of 3.
		if(!endedGame && !(activeTable is BonusTable) && playing && !Table.targetBallHasBeenContacted && lastShotTime != -1f && Time.time > lastShotTime + (loseTimer * 0.5f)){
			EndGame();
		}

		// Snaps the camera parent to the target once within 0.001, because easing alone never
		// lands exactly on it.
		if(Vector3.Distance(cameraParentTransform.position, cameraTarget) > 0.001f){
			cameraParentTransform.position = Vector3.Lerp(cameraParentTransform.position, cameraTarget, 5f * Time.deltaTime);
		}else if(cameraParentTransform.position != cameraTarget){
			cameraParentTransform.position = cameraTarget;
		}
	}

	/// <summary>
	/// The static choice applies to cues built later, and the current cue animates the change.
	/// </summary>
	public void SwitchCueType(Cue.CueVisualType cueType){
		Cue.selectedVisualType = cueType;
		if(activeCue != null){
			activeCue.AnimateVisualChange();
		}
	}

	/// <summary>
	/// The null checks cover the first shot, which has no table or cue yet, and objects that Unity
	/// has already destroyed.
	/// </summary>
	IEnumerator WaitThenCleanUp(float waitTime, Table table, Cue cue, Diamond[] diamonds, Ball[] balls){
		yield return new WaitForSeconds(waitTime);

		if(table != null){
			ObjectPoolManager.DestroyPooled(table.gameObject);
		}
		if(cue != null){
			ObjectPoolManager.DestroyPooled(cue.gameObject);
		}
		for(int i = 0; i < balls.Length; i++){
			if(balls[i] != null){
				ObjectPoolManager.DestroyPooled(balls[i].gameObject);
			}
		}
		for(int i = 0; i < diamonds.Length; i++){
			if(diamonds[i] != null){
				ObjectPoolManager.DestroyPooled(diamonds[i].gameObject);
			}
		}
	}

	/// <summary>
	/// Starts the timeout that Update checks and hides every ball's indicator.
	/// </summary>
	public void Shoot(){
		lastShotTime = Time.time;
		foreach(Ball ball in activeBalls){
			ball.HideIndicator();
		}

		ScreenshotCamera.Instance().Render(0.1f);
	}

	public void Score(Ball targetBall, SphereCollider pocketTrigger){
		// Only one check runs at a time, so repeated pocket triggers in the same window start only
		// one check.
		if(playing && !scoreChecking){
			StartCoroutine(DelayedScoreCheck(targetBall, pocketTrigger, 0.5f));
		}
	}

	private bool scoreChecking;
	/// <summary>
	/// Setting lastShotTime to -1 pauses Update's timeouts during the wait. After it, the ball
	/// counts as pocketed if the centres are within the sum of both radii; radii of 0.1 and 0.3
	/// accept a distance of 0.4. Success raises difficulty and score and builds the next shot;
	/// otherwise the game ends.
	/// </summary>
	IEnumerator DelayedScoreCheck(Ball ball, SphereCollider pocketTrigger, float delay){
		activeTable.DoReward(GameController.score);

		scoreChecking = true;
		lastShotTime = -1f;
		yield return new WaitForSeconds(delay);
		SphereCollider ballCollider = ball.GetComponent<SphereCollider>();

		if(Vector3.Distance(ballCollider.transform.position, pocketTrigger.transform.position) <= (ballCollider.radius + pocketTrigger.radius)){
			//scored
			difficulty += 0.03f;

			score++;
			GoToNextShot();

			newHighScore = MenusController.Instance().NewScore(score);
		}else{
			//didn't score!
			//missed
			EndGame();
		}
		scoreChecking = false;
	}

	/// <summary>
	/// Like StartGame, but it builds the bonus table at once and leaves didContinue unchanged.
	/// </summary>
	public void PlayBonus(){
		if(playing){
			return;
		}
		
		difficulty = 0f;
		lastShotTime = -1f;
		newHighScore = false;
		
		MenusController.Instance().CloseMainMenu(true);
		playing = true;
		showingContinuePrompt = false;
		score = 0;
		MenusController.Instance().NewScore(0);
		GoToNextShot(true);
	}

	private bool newHighScore;
	/// <summary>
	/// Play starts on the table already shown; a banner ad appears only when noAds is 0.
	/// </summary>
	public void StartGame(){
		if(playing){
			return;
		}

		difficulty = 0f;
		lastShotTime = -1f;
		newHighScore = false;
		
		MenusController.Instance().CloseMainMenu();
		playing = true;
		didContinue = false;
		showingContinuePrompt = false;
		score = 0;
		MenusController.Instance().NewScore(0);

		if(MenusController.noAds == 0){
			AdController.Instance().ShowBannerAd();
		}
	}
	/// <summary>
	/// Uses up the continue, resets the interstitial round counter and builds a new shot with the
	/// score kept.
	/// </summary>
	public void Continue(){
		didContinue = true;
		showingContinuePrompt = false;
		MenusController.numRoundsInterstitial = 0;
		lastShotTime = -1f;
		GoToNextShot();
	}
	public void DoNotContinue(){
		didContinue = true;
		showingContinuePrompt = false;
		EndGame();
	}
	/// <summary>
	/// Freezes every ball's position and rotation. While the prompt is open, playing and
	/// lastShotTime stay set, so Update keeps calling this method and only the freeze repeats. The
	/// prompt requires an available rewarded ad, a score of at least 5, a regular table and no
	/// earlier continue. Otherwise play stops: a bonus table returns to the main menu with a fresh
	/// regular table, and a regular table opens the death menu.
	/// </summary>
	public void EndGame(){
		if(!playing){
			return;
		}

		for(int i = 0; i < activeBalls.Count; i++){
			activeBalls[i].GetComponent<Rigidbody>().constraints = RigidbodyConstraints.FreezePositionX | RigidbodyConstraints.FreezePositionY | RigidbodyConstraints.FreezePositionZ | RigidbodyConstraints.FreezeRotationX | RigidbodyConstraints.FreezeRotationY | RigidbodyConstraints.FreezeRotationZ;
		}
		for(int i = 0; i < activeDiamonds.Count; i++){
			activeDiamonds[i].Freeze();
		}

		if(showingContinuePrompt){
			//do nothing
		}else if(AdController.Instance().RewardedAdIsAvailable() && GameController.score >= 5 && !(activeTable is BonusTable) && !didContinue){
			showingContinuePrompt = true;
			MenusController.Instance().ShowContinuePrompt();
		}else{
			difficulty = 0f;
			lastShotTime = -1f;
			
			playing = false;
			
			if(activeTable != null && activeTable is BonusTable){
				MenusController.Instance().OpenMainMenu();
				GameController.Instance().CameraMiddle();

				GoToNextShot();
			}else{
				SoundController.Instance().PlaySound(SoundController.SoundType.GAME_OVER, 0.4f, 1f);
				MenusController.Instance().OpenDeathMenu(score, newHighScore);
				SoundController.Instance().PlaySound(SoundController.SoundType.TABLE_SWOOSH_DIE, 0.2f, 1f);
			}
			
			nextDiamond = 2;
		}
	}
}
