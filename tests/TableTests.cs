using System.Collections.Generic;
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
		throw new System.MissingMemberException (member);
	}

	static Table Lay (GameObject prefab, float yaw) =>
		((GameObject)Object.Instantiate (prefab, Vector3.zero, Quaternion.Euler (0f, yaw, 0f))).GetComponent<Table> ();

	[Fact]
	public void SetTablePutsBallsInBoundsTargetInTheConeAndObstaclesOffTheShot ()
	{
		Scene scene = Scene.Build ();
		GameController.score = 5;
		foreach (Table table in new [] { Lay (scene.sideTablePrefab, 90f), Lay (scene.cornerTablePrefab, 270f) }) {
			Transform goal = Get<Transform> (table, "pocketGoalTransform");
			float angle = Get<float> (table, "pocketAngle"), range = Get<float> (table, "pocketRange");
			for (int i = 0; i < 200; i++) {
				List<Vector3> diamonds = new List<Vector3> (), others = new List<Vector3> ();
				Assert.True (table.SetTable (out Vector3 cue, out Vector3 target, diamonds, others, 0.15f));
				Assert.True (Get<bool> (table, "IsInBounds", cue, false));
				Assert.True (Get<bool> (table, "IsInBounds", target, true));
				Vector3 fromGoal = target - goal.position;
				Assert.True (fromGoal.magnitude <= range + 1e-4f);
				Assert.True (Vector3.Dot (fromGoal.normalized, goal.forward) >= Mathf.Sin ((90f - angle) * Mathf.PI / 180f) - 1e-4f);
				Assert.Equal (3, others.Count);
				foreach (Table.ShotPath path in Get<List<Table.ShotPath>> (table, "shotPaths"))
					Assert.DoesNotContain (others, path.InterferesWith);
				Assert.Single (diamonds);
			}
		}
	}
}
