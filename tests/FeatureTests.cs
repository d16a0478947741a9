/*
 * Exercises the game's smaller features on a built scene: themes and cue looks, prizes and the
 * gift timer, sharing, links, language, aspect-ratio layouts, pooling, ball visuals, followers,
 * highlight timing and resets. Each test builds a fresh scene through Scene.Build or
 * PlayTests.Started and advances simulated time with EngineHost.Step or EngineHost.Run. It then
 * checks component state, PlayerPrefs and the lines EngineHost collects in Messages. Private
 * fields are read through TableTests.Get, and InCulture swaps the UI culture around a block so
 * language-dependent output can be checked under several locales.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;
using Xunit;

public class FeatureTests
{
	/// <summary>
	/// Runs the action under the named UI culture. The finally block puts the previous culture back
	/// even when an assertion inside throws, so a failing locale check cannot leak into later
	/// tests, which run one at a time.
	/// </summary>
	static void InCulture (string name, Action action)
	{
		CultureInfo before = CultureInfo.CurrentUICulture;
		CultureInfo.CurrentUICulture = new CultureInfo (name);
		try {
			action ();
		} finally {
			CultureInfo.CurrentUICulture = before;
		}
	}

	/// <summary>
	/// Picks the cue's entry of the given type from its private cueVisuals array. Single throws if
	/// that type is missing or listed twice, so a duplicated entry fails the test instead of one
	/// being chosen silently.
	/// </summary>
	static GameObject Look (Cue cue, Cue.CueVisualType type) =>
		TableTests.Get<Cue.CueVisual[]> (cue, "cueVisuals").Single (v => v.visualType == type).visualObject;

	[Fact]
	public void LoadThemeRecoloursAndEasesTheGradientAndSwitchCueTypeShowsTheChosenLook ()
	{
		Scene scene = PlayTests.Started ();
		ThemeDefinition night = scene.themes.GetThemeDefinition (ThemeType.NIGHT);
		// The indicator colours change at once, but right after the call the gradient still
		// differs from the night colours, so it is expected to ease toward them over time.
		scene.game.LoadTheme (ThemeType.NIGHT);
		Assert.Equal (night.dotIndicatorColor, scene.dotIndicator.color);
		Assert.Equal (night.targetIndicatorColor, scene.TargetBall.GetComponentInChildren<ParticleSystem> ().main.startColor);
		Assert.NotEqual (night.topGradientColor, scene.gradient.GetColor ("_TopColor"));
		// Three seconds of simulated time are enough for both gradient colours to reach the night
		// values exactly.
		EngineHost.Run (3f);
		Assert.Equal (night.topGradientColor, scene.gradient.GetColor ("_TopColor"));
		Assert.Equal (night.bottomGradientColor, scene.gradient.GetColor ("_BottomColor"));
		// Same rather than Equal: the table renderer must hold the theme's own material instance.
		Assert.Same (night.themeMaterial, TableTests.Get<MeshRenderer> (PlayTests.ActiveTable, "tableMeshRenderer").material);

		Cue cue = UnityEngine.Object.FindObjectsOfType<Cue> ().Single ();
		scene.game.SwitchCueType (Cue.CueVisualType.PLAIN_CAMO);
		// At 0.2 s the wooden look is still active, so the switch is not instant. By 2.2 s camo
		// has replaced it and the stick's scale is back to one, so any scaling done during the
		// change has finished.
		EngineHost.Run (0.2f);
		Assert.True (Look (cue, Cue.CueVisualType.PLAIN_WOOD).activeSelf);
		EngineHost.Run (2f);
		Assert.True (Look (cue, Cue.CueVisualType.PLAIN_CAMO).activeSelf);
		Assert.False (Look (cue, Cue.CueVisualType.PLAIN_WOOD).activeSelf);
		Assert.Equal (Vector3.one, TableTests.Get<Transform> (cue, "stickTransform").localScale);
	}

	[Fact]
	public void AGiftUnlocksALockedPrizeWhichIsUsedWhenThePrizeMenuCloses ()
	{
		Scene scene = PlayTests.Started ();
		// Stores 1 under the night theme's key before the menu opens. The end of the test uses the
		// theme prize and expects the night colours.
		PlayerPrefs.SetInt ("theme" + (int)ThemeType.NIGHT, 1);
		scene.prizeMenu.SetActive (true);
		// One frame lets the menu's objects start before the gift is given.
		EngineHost.Step (Scene.Frame);
		// The gift is expected to unlock the cue prize, make its mesh visible and store 1 under
		// the camo look's key.
		scene.prizeGiver.GiveGift ();
		Assert.True (scene.cuePrize.IsUnlocked ());
		Assert.True (scene.cuePrize.GetComponent<MeshRenderer> ().enabled);
		Assert.Equal (1, PlayerPrefs.GetInt ("playerVis" + (int)Cue.CueVisualType.PLAIN_CAMO));
		// Close(true) fires the gift animator's dismiss trigger. The cue look only changes after
		// ClosePrizeMenu and two seconds, and it is then stored as chosenSkin.
		scene.prizeGiver.Close (true);
		Assert.Contains ("animator Gift trigger dismiss", EngineHost.Messages);
		scene.prizeGiver.ClosePrizeMenu ();
		Assert.False (scene.prizeMenu.activeSelf);
		EngineHost.Run (2f);
		Assert.True (Look (UnityEngine.Object.FindObjectsOfType<Cue> ().Single (), Cue.CueVisualType.PLAIN_CAMO).activeSelf);
		Assert.Equal ((int)Cue.CueVisualType.PLAIN_CAMO, PlayerPrefs.GetInt ("chosenSkin"));

		// Using the theme prize takes effect when the prize menu is closed through the menus
		// object. The night colours then apply and chosenTheme is stored.
		scene.themePrize.Use ();
		scene.menus.ClosePrizeMenu ();
		Assert.Equal (scene.themes.GetThemeDefinition (ThemeType.NIGHT).dotIndicatorColor, scene.dotIndicator.color);
		Assert.Equal ((int)ThemeType.NIGHT, PlayerPrefs.GetInt ("chosenTheme"));
	}

	[Fact]
	public void WizTimerCountsDownToTheNextPrizeAndGiftBoxOpens ()
	{
		Scene.Build ();
		GameObject go = Scene.Make ("Box", null);
		WizTimer timer = go.AddComponent<WizTimer> ();
		Scene.Set (go.AddComponent<GiftBox> (), "anim", go.AddComponent<Animator> ());
		go.SetActive (true);
		// A fresh timer with no stored prize time reports a prize as available.
		Assert.True (timer.PrizeAvailable ());
		timer.SetNewPrizeTime (90f);
		Assert.False (timer.PrizeAvailable ());
		// The pattern accepts 1:30:00 or 1:29:50 to 1:29:59, which allows a small delay between
		// setting the time and reading the string.
		Assert.Matches ("^1:(29:5[0-9]|30:00)$", timer.GetTimerString ());
		GameObject later = Scene.Make ("Later", null);
		// A second timer created later also reports no prize. The prize time therefore outlives
		// the instance that set it and is read back on start.
		WizTimer reread = later.AddComponent<WizTimer> ();
		later.SetActive (true);
		Assert.False (reread.PrizeAvailable ());
		// A negative delay puts the prize time in the past, so the prize is available again.
		timer.SetNewPrizeTime (-1f);
		Assert.True (timer.PrizeAvailable ());

		// RequireReceiver makes SendMessage fail if no component on the object has an Openbox
		// method, so the handler's exact name is checked as well.
		go.SendMessage ("Openbox", SendMessageOptions.RequireReceiver);
		Assert.Contains ("animator Box trigger prize", EngineHost.Messages);
	}

	[Fact]
	public void TheScoreIsRenderedAndSharedInTheDevicesLanguage ()
	{
		Scene scene = PlayTests.Started ();
		// The score is set directly; Render is expected to copy it into the screenshot text.
		GameController.score = 3;
		scene.screenshot.Render ();
		Assert.Equal ("3", scene.screenshotText.text);
		scene.menus.OpenDeathMenu (3, false);
		Assert.True (scene.shareButton.activeSelf);
		// Each culture must give its own sentence containing the score. The share log line must
		// end with the attached image's 512 by 512 size.
		foreach ((string culture, string text) in new [] { ("fr-FR", "J'ai fait 3 points"), ("zh-CN", "获得了3！"), ("en-US", "I scored 3 points") })
			InCulture (culture, () => {
				scene.screenshot.Share ();
				Assert.Contains (EngineHost.Messages, m => m.StartsWith ("share: ") && m.Contains (text) && m.EndsWith ("[image 512x512]"));
			});
		// After the shares, the share button is expected to be hidden.
		Assert.False (scene.shareButton.activeSelf);
	}

	[Fact]
	public void MailAndLinksOpenTheirAddressesAndAVisitedPageGivesAPrize ()
	{
		Scene.Build ();
		GameObject links = Scene.Make ("Links", null);
		// Scene.Set takes alternating field names and values.
		Scene.Set (links.AddComponent<Emailer> (), "subject", "Pool help", "body", "Hi there");
		OpenURL site = Scene.Set (links.AddComponent<OpenURL> (), "url", "https://example.com/game");
		// With isFacebook set, url holds only a page name, and OpenUrl is expected to open that
		// page under the social site's address.
		OpenURL page = Scene.Set (links.AddComponent<OpenURL> (), "url", "studio", "isFacebook", true);
		GameObject popup = Scene.Make ("Popup", links);
		popup.SetActive (false);
		GameObject itemObject = Scene.Make ("Item", links);
		itemObject.AddComponent<MeshRenderer> ();
		PurchaseableItem item = itemObject.AddComponent<PurchaseableItem> ();
		item.idString = "theme";
		item.idIndx = 1;
		FBPrize prize = Scene.Set (links.AddComponent<FBPrize> (), "url", "https://example.com/like", "item", item, "popup", popup,
			"popupText", popup.AddComponent<Text> (), "gotPrizeText", "A new theme!");
		links.SetActive (true);
		EngineHost.Step (Scene.Frame);

		Emailer.Instance ().SendEmail ();
		// The mail link percent-encodes spaces as %20 and line breaks as %0A. A device-info
		// section follows the body.
		Assert.StartsWith ("open mailto:support@studio.example?subject=Pool%20help&body=Hi%20there%0A%0ADevice%20Info%3A%0A", EngineHost.Messages.Last ());
		site.OpenUrl ();
		page.OpenUrl ();
		// The two page opens are only checked after 0.1 s, so they need not be logged at once.
		EngineHost.Run (0.1f);
		Assert.Contains ("open https://example.com/game", EngineHost.Messages);
		Assert.Contains ("open https://www.facebook.com/studio", EngineHost.Messages);

		// A resume before OpenTheUrl grants nothing. Only the pause and resume that follow it show
		// the popup with gotPrizeText and unlock the item.
		links.SendMessage ("OnApplicationPause", false);
		Assert.False (item.IsUnlocked ());
		prize.OpenTheUrl ();
		Assert.Equal ("open https://example.com/like", EngineHost.Messages.Last ());
		links.SendMessage ("OnApplicationPause", true);
		links.SendMessage ("OnApplicationPause", false);
		Assert.True (popup.activeSelf);
		Assert.Equal ("A new theme!", popup.GetComponent<Text> ().text);
		Assert.True (item.IsUnlocked ());
	}

	[Theory]
	[InlineData ("fr-FR", "Bonjour")]
	[InlineData ("de-DE", "Hello")]
	public void LanguageSwitcherShowsTheDevicesLanguageOrEnglish (string culture, string shown)
	{
		GameObject label = Scene.Make ("Label", null);
		Text text = label.AddComponent<Text> ();
		Scene.Set (label.AddComponent<LanguageSwitcher> (), "english", "Hello", "french", "Bonjour", "portuguese", "Olá", "chinese", "你好");
		// The component is activated inside InCulture, so the language is read when it wakes or
		// starts. German has no text of its own here and falls back to the English string.
		InCulture (culture, () => label.SetActive (true));
		Assert.Equal (shown, text.text);
	}

	[Fact]
	public void StartAppliesTheLayoutOfTheNearestAspectRatio ()
	{
		Scene scene = PlayTests.Started ();
		// The default screen gives size 5 and coins text at y -120. A fresh scene on a 1536 by
		// 2048 screen at 264 dpi applies another layout after one frame, with size 4 and coins at
		// the origin.
		Assert.Equal (5f, scene.camera.orthographicSize);
		Assert.Equal (new Vector3 (0f, -120f, 0f), scene.coinsText.transform.localPosition);
		scene = Scene.Build ();
		EngineHost.SetScreen (1536, 2048, 264f);
		EngineHost.Step (Scene.Frame);
		Assert.Equal (4f, scene.camera.orthographicSize);
		Assert.Equal (Vector3.zero, scene.coinsText.transform.localPosition);

		AspectRatioCamera layouts = scene.camera.GetComponent<AspectRatioCamera> ();
		// RecordLayout stores the current size of 6 under IPAD, so ApplyLayout restores 6 over the
		// 3 set in between. The layouts array holds 3 entries afterwards.
		scene.camera.orthographicSize = 6f;
		layouts.RecordLayout (AspectRatioLayout.AspectRatio.IPAD);
		scene.camera.orthographicSize = 3f;
		layouts.ApplyLayout (AspectRatioLayout.AspectRatio.IPAD);
		Assert.Equal (6f, scene.camera.orthographicSize);
		Assert.Equal (3, TableTests.Get<AspectRatioCamera.LayoutDefinition[]> (layouts, "layouts").Length);
	}

	[Fact]
	public void APooledObjectIsHandedOutAgainAndStartsAgain ()
	{
		Scene.Build ();
		GameObject prefab = Scene.Make ("Plain", Scene.Make ("Prefabs", null));
		prefab.AddComponent<SphereCollider> ();
		prefab.AddComponent<Rigidbody> ();
		prefab.AddComponent<Ball> ();
		GameObject first = ObjectPoolManager.CreatePooled (prefab, Vector3.zero, Quaternion.identity);
		EngineHost.Step (Scene.Frame);
		// Gravity is turned on before release. The reused instance must come back with it off, so
		// handing it out again restarts its state.
		first.GetComponent<Rigidbody> ().useGravity = true;
		ObjectPoolManager.DestroyPooled (first);
		Assert.False (first.activeSelf);
		GameObject again = ObjectPoolManager.CreatePooled (prefab, Vector3.one, Quaternion.identity);
		// The released instance is reused, reactivated and moved to the new position.
		Assert.Same (first, again);
		Assert.True (again.activeSelf);
		Assert.Equal (Vector3.one, again.transform.position);
		Assert.False (again.GetComponent<Rigidbody> ().useGravity);
		// The only pooled instance is in use, so a further request must create a new object.
		Assert.NotSame (first, ObjectPoolManager.CreatePooled (prefab, Vector3.one, Quaternion.identity));
	}

	[Fact]
	public void BallsRollTakeTheirColoursAndAreReleasedByAPocket ()
	{
		Scene scene = PlayTests.Started ();
		Ball ball = scene.CueBall;
		Transform roll = TableTests.Get<Transform> (ball, "rollVisualTransform");
		Quaternion before = roll.rotation;
		// Shift moves the ball without turning its roll visual. Moving the transform directly
		// turns it after a frame.
		ball.Shift (Vector3.right);
		EngineHost.Step (Scene.Frame);
		Assert.Equal (before, roll.rotation);
		ball.transform.position += Vector3.right * 0.1f;
		EngineHost.Step (Scene.Frame);
		Assert.NotEqual (before, roll.rotation);

		// Each other ball's second material takes the colour at the same index of otherBallColors,
		// compared in the order FindObjectsOfTypeAll returns the balls.
		Color[] colors = TableTests.Get<Color[]> (scene.game, "otherBallColors");
		Ball[] others = Resources.FindObjectsOfTypeAll<Ball> ().Where (b => b.gameObject.name == "OtherBall(Clone)").ToArray ();
		Assert.Equal (colors, others.Select (b => TableTests.Get<Transform> (b, "rollVisualTransform").GetComponent<Renderer> ().materials [1].color));

		Rigidbody body = ball.GetComponent<Rigidbody> ();
		// Touching the target ball leaves gravity off. Entering the pocket's trigger turns gravity
		// on and clears all constraints.
		ball.gameObject.SendMessage ("OnTriggerEnter", scene.TargetBall.GetComponent<Collider> ());
		Assert.False (body.useGravity);
		ball.gameObject.SendMessage ("OnTriggerEnter", UnityEngine.Object.FindObjectsOfType<Pocket> ().Single ().GetComponent<Collider> ());
		Assert.True (body.useGravity);
		Assert.Equal (RigidbodyConstraints.None, body.constraints);
	}

	[Fact]
	public void FollowersKeepTheirPositionsAndRotationsEachFrame ()
	{
		Scene scene = PlayTests.Started ();
		GameObject go = Scene.Make ("Followers", null);
		Transform leader = Scene.Make ("Leader", null).transform;
		leader.position = new Vector3 (1f, 2f, 3f);
		// FollowTransform is expected to copy the leader's position and StayPointed to hold the
		// given world rotation. PointAtMainCamera's facing is checked after a second frame.
		Scene.Set (go.AddComponent<FollowTransform> (), "follow", leader);
		Scene.Set (go.AddComponent<StayPointed> (), "euler", new Vector3 (0f, 90f, 0f));
		GameObject pointer = Scene.Make ("Pointer", go, 0f, 0f, 0f);
		pointer.AddComponent<PointAtMainCamera> ();
		go.SetActive (true);
		EngineHost.Step (Scene.Frame);
		Assert.Equal (leader.position, go.transform.position);
		Assert.Equal (Quaternion.Euler (0f, 90f, 0f), go.transform.rotation);
		EngineHost.Step (Scene.Frame);
		Vector3 toCamera = (scene.camera.transform.position - pointer.transform.position).normalized;
		Assert.Equal (toCamera, pointer.transform.forward);
	}

	[Theory]
	[InlineData (400f, 6)]
	[InlineData (160f, 5)]
	public void HighlightPausePlaysAfterItsPauseAndTheDragThresholdFollowsTheDpi (float dpi, int threshold)
	{
		Scene.Build ();
		EngineHost.SetScreen (1080, 1920, dpi);
		GameObject go = Scene.Make ("Highlight", null);
		go.AddComponent<AudioSource> ();
		go.AddComponent<Animation> ();
		go.AddComponent<highlightPause> ();
		EventSystem events = go.AddComponent<EventSystem> ();
		go.AddComponent<DragThreshholdSetter> ();
		go.SetActive (true);
		// Nothing is logged in the first 1.2 s. By 1.3 s the highlight's sound loops and its
		// animation plays, in that order.
		EngineHost.Run (1.2f);
		Assert.Equal (threshold, events.pixelDragThreshold);
		Assert.Empty (EngineHost.Messages);
		EngineHost.Run (0.1f);
		Assert.Equal (new [] { "sound Highlight loop", "animation Highlight plays" }, EngineHost.Messages);
	}

	[Fact]
	public void ResetLaysAFreshTableOnlyWhenNoGameIsRunning ()
	{
		// While a game runs, Reset keeps the table. Only after EndGame does it zero the score and
		// lay a new side table.
		Scene scene = PlayTests.Play ();
		Table playing = PlayTests.ActiveTable;
		scene.game.Reset ();
		EngineHost.Run (1f);
		Assert.Same (playing, PlayTests.ActiveTable);
		scene.game.EndGame ();
		GameController.score = 4;
		scene.game.Reset ();
		EngineHost.Run (1f);
		Assert.Equal (0, GameController.score);
		Assert.NotSame (playing, PlayTests.ActiveTable);
		Assert.Equal ("SideTable(Clone)", PlayTests.ActiveTable.gameObject.name);
	}
}
