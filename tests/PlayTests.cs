using System.Linq;
using UnityEngine;
using Xunit;

public class PlayTests
{
	static Table ActiveTable => Object.FindObjectsOfType<Table> ().Last ();

	[Fact]
	public void StartLaysTheFirstTable ()
	{
		Scene scene = Scene.Build ();
		EngineHost.Run (1f);
		Table table = ActiveTable;
		Assert.Single (Object.FindObjectsOfType<Table> ());
		Assert.Equal ("SideTable(Clone)", table.gameObject.name);
		Assert.True (table.transform.forward == Vector3.forward * -1f);
		Assert.Single (Object.FindObjectsOfType<Cue> ());
		Assert.Equal (2, Object.FindObjectsOfType<Ball> ().Length);
		Assert.True (scene.mainMenu.activeSelf);
	}

	[Fact]
	public void PottingTheTargetScoresAndLaysTheNextTable ()
	{
		Scene scene = Scene.Build ();
		EngineHost.Run (1f);
		scene.game.StartGame ();
		Table first = ActiveTable;
		Vector3 aim = scene.TargetBall.transform.position - scene.CueBall.transform.position;
		scene.Shoot (aim);
		Assert.True (Vector3.Dot (scene.CueBall.GetComponent<Rigidbody> ().velocity.normalized, aim.normalized) > 0.999f);
		scene.PotTarget ();
		EngineHost.Run (1.5f);
		Assert.Equal (1, GameController.score);
		Assert.Equal ("1", scene.scoreText.text);
		Assert.Equal (1, PlayerPrefs.GetInt ("best"));
		Assert.NotEqual (first, ActiveTable);
		Assert.Single (Object.FindObjectsOfType<Table> ());
		Assert.Equal (3, Object.FindObjectsOfType<Ball> ().Length);
		Assert.True (GameController.playing);
	}
}
