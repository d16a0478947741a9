/*
 * Checks where tables place balls, diamonds and obstacles, reaching private members through Get.
 * SetTable runs many times on rotated side and corner tables to check bounds, the target's cone
 * before the pocket and obstacles kept off every shot path. TableRuleTests pins down the shot-path
 * distance rule, the bounds test, the no-repeat rule for laying tables and the bonus table's
 * diamond row. The assembly attribute turns off parallel runs for every test class, since scenes,
 * statics and PlayerPrefs are shared.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

public class TableTests
{
	/// <summary>Reads a private field or calls a private method of the game's code.</summary>
	public static T Get<T> (object target, string member, params object[] args)
	{
		for (System.Type type = target.GetType (); type != null; type = type.BaseType) {
			const BindingFlags flags = BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly;
			FieldInfo field = type.GetField (member, flags);
			if (field != null)
				return (T)field.GetValue (target);
			MethodInfo method = type.GetMethod (member, flags);
			if (method != null)
				return (T)method.Invoke (target, args);
		}
		// Reached only when no type in the chain declares the member.
		throw new System.MissingMemberException (member);
	}

	/// <summary>
	/// Instantiates a table prefab at the origin, turned by yaw degrees about y.
	/// </summary>
	static Table Lay (GameObject prefab, float yaw) =>
		((GameObject)Object.Instantiate (prefab, Vector3.zero, Quaternion.Euler (0f, yaw, 0f))).GetComponent<Table> ();

	[Fact]
	public void SetTablePutsBallsInBoundsTargetInTheConeAndObstaclesOffTheShot ()
	{
		Scene scene = Scene.Build ();
		// With the score at 5, every layout is expected to give three other balls and one diamond.
		GameController.score = 5;
		foreach (Table table in new [] { Lay (scene.sideTablePrefab, 90f), Lay (scene.cornerTablePrefab, 270f) }) {
			Transform goal = Get<Transform> (table, "pocketGoalTransform");
			float angle = Get<float> (table, "pocketAngle"), range = Get<float> (table, "pocketRange");
			// Two hundred random layouts per table.
			for (int i = 0; i < 200; i++) {
				List<Vector3> diamonds = new List<Vector3> (), others = new List<Vector3> ();
				Assert.True (table.SetTable (out Vector3 cue, out Vector3 target, diamonds, others, 0.15f));
				Assert.True (Get<bool> (table, "IsInBounds", cue, false));
				Assert.True (Get<bool> (table, "IsInBounds", target, true));
				Vector3 fromGoal = target - goal.position;
				Assert.True (fromGoal.magnitude <= range + 1e-4f);
				// The target must lie within pocketRange of the goal and inside a cone about
				// goal.forward. sin(90 - pocketAngle) equals cos(pocketAngle), so pocketAngle is
				// the half-angle in degrees; at 30 the dot product must reach about 0.866. The
				// 1e-4 slack absorbs float rounding.
				Assert.True (Vector3.Dot (fromGoal.normalized, goal.forward) >= Mathf.Sin ((90f - angle) * Mathf.PI / 180f) - 1e-4f);
				Assert.Equal (3, others.Count);
				foreach (Table.ShotPath path in Get<List<Table.ShotPath>> (table, "shotPaths"))
					Assert.DoesNotContain (others, path.InterferesWith);
				Assert.Single (diamonds);
			}
		}
	}
}

public class TableRuleTests
{
	[Fact]
	public void AShotPathIsInterferedWithNearItsSegmentOnly ()
	{
		// For a unit segment along x, the sideways reach lies between 0.125 and 0.13. It also
		// extends past both ends: 0.1 beyond an end at 0.05 sideways interferes, 0.2 beyond on the
		// line does not.
		Table.ShotPath path = new Table.ShotPath (Vector3.zero, Vector3.right);
		Assert.True (path.InterferesWith (new Vector3 (0.5f, 0f, 0.125f)));
		Assert.False (path.InterferesWith (new Vector3 (0.5f, 0f, 0.13f)));
		Assert.True (path.InterferesWith (new Vector3 (-0.1f, 0f, 0.05f)));
		Assert.False (path.InterferesWith (new Vector3 (-0.2f, 0f, 0f)));
		Assert.True (path.InterferesWith (new Vector3 (1.1f, 0f, 0.05f)));
		Assert.False (path.InterferesWith (new Vector3 (1.2f, 0f, 0f)));
	}

	[Fact]
	public void InBoundsExcludesTheEdgesThroughCornerZeroAndIncludesTheFarOnes ()
	{
		Scene scene = Scene.Build ();
		Table table = ((GameObject)Object.Instantiate (scene.sideTablePrefab, Vector3.zero, Quaternion.Euler (0f, 90f, 0f))).GetComponent<Table> ();
		Transform[] corners = TableTests.Get<Transform[]> (table, "corners");
		// Points are given as fractions along the edges from corner 0 toward corners 1 and 2. Both
		// edges through corner 0 are out and the far corner at (1, 1) is in. Points past the far
		// edge or before the near one are out.
		Vector3 origin = corners [0].position, width = corners [1].position - origin, height = corners [2].position - origin;
		bool InBounds (float w, float h) => TableTests.Get<bool> (table, "IsInBounds", origin + width * w + height * h, false);
		Assert.True (InBounds (0.5f, 0.5f));
		Assert.True (InBounds (1f, 1f));
		Assert.False (InBounds (0f, 0.5f));
		Assert.False (InBounds (0.5f, 0f));
		Assert.False (InBounds (1.01f, 0.5f));
		Assert.False (InBounds (0.5f, -0.2f));
	}

	[Fact]
	public void NoTableRepeatsBothThePrefabAndTheAngleOfTheOneBefore ()
	{
		Scene scene = PlayTests.Started ();
		GameController.score = 1;
		// Name plus rounded forward x and z identifies each laid table's prefab and facing. Over
		// 60 laid tables, no two in a row may match, and exactly 8 combinations must turn up.
		string last = "";
		HashSet<string> seen = new HashSet<string> ();
		for (int i = 0; i < 60; i++) {
			TableTests.Get<object> (scene.game, "GoToNextShot", false);
			Table table = TableTests.Get<Table> (scene.game, "activeTable");
			Vector3 forward = table.transform.forward;
			string laid = table.gameObject.name + Mathf.RoundToInt (forward.x) + Mathf.RoundToInt (forward.z);
			Assert.NotEqual (last, laid);
			seen.Add (last = laid);
		}
		Assert.Equal (8, seen.Count);
	}

	[Fact]
	public void BonusTableLaysARowOfDiamondsFromItsStartUntilItsBounds ()
	{
		Scene scene = PlayTests.Started ();
		scene.game.PlayBonus ();
		BonusTable table = Object.FindObjectsOfType<BonusTable> ().Single ();
		// Two layouts of the bonus table. The cue ball sits at cueBallPosition, and seven
		// in-bounds diamonds form a straight row that begins past the aim point, along the line
		// from the cue through it. One more step of 0.36 beyond the last diamond would leave the
		// table.
		for (int i = 0; i < 2; i++) {
			List<Vector3> diamonds = new List<Vector3> ();
			table.SetTable (out Vector3 cue, out Vector3 aim, diamonds, new List<Vector3> (), 0f);
			Assert.Equal (TableTests.Get<Transform> (table, "cueBallPosition").position, cue);
			Assert.Equal (7, diamonds.Count);
			Vector3 along = (diamonds [1] - diamonds [0]).normalized;
			Assert.True (Vector3.Dot ((diamonds [0] - aim).normalized, along) > 0.999f);
			Assert.True (Vector3.Dot ((aim - cue).normalized, along) > 0.999f);
			Assert.All (diamonds, d => Assert.True (TableTests.Get<bool> (table, "IsInBounds", d, false)));
			Assert.False (TableTests.Get<bool> (table, "IsInBounds", diamonds [6] + along * 0.36f, false));
		}
	}
}
