/*
 * Plays whole rounds through shared scene helpers. Started and Play build a scene and bring it to
 * the main menu or to a running game. The tests then shoot, pot or miss and run EngineHost time to
 * check scoring, table changes, the ways to lose, continues, the bonus round and diamond timing.
 * Score and playing state are GameController statics, set directly where a test needs a given
 * score. FeatureTests and TableTests reuse Started, Play and ActiveTable.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	/// <summary>
	/// Single throws unless exactly one Table exists, so each caller also checks that the previous
	/// table was removed.
	/// </summary>
	public static Table ActiveTable => Object.FindObjectsOfType<Table> ().Single ();

	/// <summary>The scene after its first second: Start has laid the first table.</summary>
	public static Scene Started (bool rewardedAdLoaded = false)
	{
		Scene scene = Scene.Build (rewardedAdLoaded);
		EngineHost.Run (1f);
		return scene;
	}

	public static Scene Play (bool rewardedAdLoaded = false)
	{
		// Starts a game one second after the scene starts, then gives it another second to settle.
		Scene scene = Started (rewardedAdLoaded);
		scene.game.StartGame ();
		EngineHost.Run (1f);
		return scene;
	}

	/// <summary>
	/// Points from the cue ball to the target ball; Miss shoots the opposite way so nothing is hit.
	/// </summary>
	static Vector3 Aim (Scene scene) => scene.TargetBall.transform.position - scene.CueBall.transform.position;

	/// <summary>A shot that touches nothing, then the lose timers run out.</summary>
	static void Miss (Scene scene)
	{
		scene.Shoot (-Aim (scene));
		// Two seconds cover the loss timers after a shot that touches nothing.
		EngineHost.Run (2f);
	}

	[Fact]
	public void StartLaysTheFirstTable ()
	{
		Scene scene = Started ();
		Table table = ActiveTable;
		Assert.Equal ("SideTable(Clone)", table.gameObject.name);
		// The first table is expected to face -z.
		Assert.True (table.transform.forward == Vector3.forward * -1f);
		Assert.Single (Object.FindObjectsOfType<Cue> ());
		// Two balls at the start: cue and target.
		Assert.Equal (2, Object.FindObjectsOfType<Ball> ().Length);
		Assert.True (scene.mainMenu.activeSelf);
	}

	[Fact]
	public void PottingTheTargetScoresAndLaysTheNextTable ()
	{
		Scene scene = Play ();
		Table first = ActiveTable;
		Vector3 aim = scene.TargetBall.transform.position - scene.CueBall.transform.position;
		scene.Shoot (aim);
		// The cue ball must leave within about 2.6 degrees of the aim, since the cosine must
		// exceed 0.999.
		Assert.True (Vector3.Dot (scene.CueBall.GetComponent<Rigidbody> ().velocity.normalized, aim.normalized) > 0.999f);
		scene.PotTarget ();
		EngineHost.Run (1.5f);
		Assert.Equal (1, GameController.score);
		Assert.Equal ("1", scene.scoreText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("best"));
		Assert.NotEqual (first, ActiveTable);
		// The next table carries three balls, one more than the first.
		Assert.Equal (3, Object.FindObjectsOfType<Ball> ().Length);
		Assert.True (GameController.playing);
	}

	[Theory]
	[InlineData ("timer", 3f)]
	[InlineData ("untouched", 1.5f)]
	[InlineData ("scratch", 0f)]
	public void ALossOpensTheDeathMenuWithTheScore (string loss, float seconds)
	{
		Scene scene = Play ();
		GameController.score = 2;
		scene.Shoot (Aim (scene));
		Ball cueBall = scene.CueBall;
		if (loss == "timer")
			scene.TargetBall.gameObject.SendMessage ("OnCollisionEnter", new Collision (cueBall.gameObject, Vector3.one));
		if (loss == "scratch")
			ActiveTable.gameObject.SendMessage ("OnTriggerEnter", cueBall.GetComponent<Collider> ());
		if (seconds > 0f) {
			EngineHost.Run (seconds - 0.2f);
			Assert.True (GameController.playing);
			EngineHost.Run (0.3f);
		}
		Assert.False (GameController.playing);
		Assert.True (scene.deathMenu.activeSelf);
		Assert.Equal ("2", scene.deathScoreText.text);
		// The game-over sound is logged at volume 0.4 and pitch 1.
		Assert.Contains ("sound GAME_OVER volume 0.4 pitch 1", EngineHost.Messages);
	}

	[Fact]
	public void AContinueIsOfferedOnceFromScoreFiveWithARewardedAd ()
	{
		// With a rewarded ad loaded and a score of 5, the first miss shows the continue prompt
		// while play goes on. Continuing lays a new table, and a second miss ends the game with
		// the score kept. In the second run, declining ends it at once.
		Scene scene = Play (true);
		GameController.score = 5;
		Miss (scene);
		Assert.True (scene.continuePrompt.activeSelf);
		Assert.True (GameController.playing);
		Table missed = ActiveTable;
		scene.game.Continue ();
		EngineHost.Run (1f);
		Assert.NotEqual (missed, ActiveTable);
		Miss (scene);
		Assert.False (GameController.playing);
		Assert.True (scene.deathMenu.activeSelf);
		Assert.Equal ("5", scene.deathScoreText.text);

		scene = Play (true);
		GameController.score = 5;
		Miss (scene);
		scene.game.DoNotContinue ();
		Assert.False (GameController.playing);
		Assert.False (scene.continuePrompt.activeSelf);
		Assert.True (scene.deathMenu.activeSelf);
	}

	[Fact]
	public void TheBonusRoundPaysForItsDiamondsAndReturnsToTheMainMenu ()
	{
		Scene scene = Started ();
		scene.game.PlayBonus ();
		EngineHost.Run (1f);
		Assert.IsType<BonusTable> (ActiveTable);
		Diamond[] diamonds = Object.FindObjectsOfType<Diamond> ();
		// The bonus table has one large diamond worth 20 at scale 1.8; every other diamond is
		// worth 1 at scale 0.9 or less.
		Diamond large = Assert.Single (diamonds, d => d.pointValue == 20);
		Assert.Equal (Vector3.one * 1.8f, large.transform.localScale);
		Assert.Equal (diamonds.Length - 1, diamonds.Count (d => d.pointValue == 1 && d.transform.localScale.x <= 0.9f));
		Ball cueBall = scene.CueBall;
		scene.Shoot (diamonds [0].transform.position - cueBall.transform.position);
		// The large diamond pays 20 coins at once when the cue ball enters it.
		large.gameObject.SendMessage ("OnTriggerEnter", cueBall.GetComponent<Collider> ());
		Assert.Equal ("20", scene.coinsText.text);
		// The cue ball entering the table trigger ends the bonus round. After 1.5 s the main menu
		// is back, and the laid table is exactly Table rather than BonusTable.
		ActiveTable.gameObject.SendMessage ("OnTriggerEnter", cueBall.GetComponent<Collider> ());
		EngineHost.Run (1.5f);
		Assert.False (GameController.playing);
		Assert.True (scene.mainMenu.activeSelf);
		Assert.IsType<Table> (ActiveTable);
	}

	[Fact]
	public void DiamondsComeOnTheThirdTableOfARunAndTheCountdownRestartsAfterALoss ()
	{
		Scene scene = Play ();
		for (int table = 1; table <= 3; table++) {
			// Diamonds appear only on the third table of the run. Afterwards the private
			// nextDiamond countdown lies between 0 and 5, and a loss sets it to 2.
			Assert.Equal (table == 3, Object.FindObjectsOfType<Diamond> ().Length > 0);
			scene.Shoot (Aim (scene));
			scene.PotTarget ();
			EngineHost.Run (1.5f);
		}
		Assert.InRange (TableTests.Get<int> (scene.game, "nextDiamond"), 0, 5);
		Miss (scene);
		Assert.Equal (2, TableTests.Get<int> (scene.game, "nextDiamond"));
	}

	[Fact]
	public void AMovingBallCollectsADiamondAndAUIDiamondAddsACoin ()
	{
		Scene scene = Started ();
		Diamond diamond = ObjectPoolManager.CreatePooled (scene.diamondPrefab, Vector3.zero, Quaternion.identity).GetComponent<Diamond> ();
		EngineHost.Step (Scene.Frame);
		Ball ball = scene.CueBall;
		// A resting ball collects nothing. With velocity, the ball adds a coin and shows a +1
		// indicator that is gone a second later, and the diamond's sinTransform is hidden.
		// Toggling the object off and on lets it be collected again.
		diamond.gameObject.SendMessage ("OnTriggerEnter", ball.GetComponent<Collider> ());
		Assert.Equal ("0", scene.coinsText.text);
		ball.GetComponent<Rigidbody> ().velocity = Vector3.forward;
		diamond.gameObject.SendMessage ("OnTriggerEnter", ball.GetComponent<Collider> ());
		Assert.Equal ("1", scene.coinsText.text);
		Assert.Equal ("+1", Object.FindObjectsOfType<PointIndicator> ().Single ().GetComponent<UnityEngine.UI.Text> ().text);
		EngineHost.Run (1f);
		Assert.Empty (Object.FindObjectsOfType<PointIndicator> ());
		Assert.False (TableTests.Get<Transform> (diamond, "sinTransform").gameObject.activeSelf);
		diamond.gameObject.SetActive (false);
		diamond.gameObject.SetActive (true);
		diamond.gameObject.SendMessage ("OnTriggerEnter", ball.GetComponent<Collider> ());
		Assert.Equal ("2", scene.coinsText.text);

		RectTransform coins = scene.coinsText.GetComponent<RectTransform> ();
		coins.anchoredPosition3D = new Vector3 (400f, 900f, 0f);
		// A UI diamond sent toward the coins text arrives within 3 s, adds one coin and is
		// destroyed. Unity's overloaded == reports the destroyed component as null.
		UIDiamond flying = ObjectPoolManager.CreatePooled (scene.uiDiamondPrefab, Vector3.zero, Quaternion.identity).GetComponent<UIDiamond> ();
		flying.Setup ((RectTransform)coins.parent, scene.scoreText.GetComponent<RectTransform> (), coins);
		EngineHost.Run (3f);
		Assert.Equal ("3", scene.coinsText.text);
		Assert.True (flying == null);
	}
}
