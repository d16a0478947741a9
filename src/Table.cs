/*
 * Lays out the balls for each shot on a pool table and reacts to balls that sink or enter its
 * trigger. SetTable picks the target and cue positions and records the two shot lines in
 * shotPaths, and IsClearOfShot then reads them while placing obstacles and a diamond. All
 * positions come from random sampling inside corner-defined rectangles or cones, with up to 100
 * retries before falling back to any in-bounds point. Sink reports only the first pot per table to
 * GameController, and DoReward shows the reward and cycles through eight sink sounds.
 */
using System.Collections.Generic;
using UnityEngine;

public class Table : MonoBehaviour {

	public static bool targetBallHasBeenContacted;
	/// <summary>
	/// Static, so one flag is shared by every table; while it is false, the cue ball entering the
	/// trigger ends the game.
	/// </summary>
	public static bool cueBallMadeContact = false;

	[SerializeField]
	private Transform firstShot_cue, firstShot_target;

	/// <summary>
	/// Only distances use this pocket, for the cue direction and the second shot line; the target's
	/// cone starts from pocketGoalTransform.
	/// </summary>
	[SerializeField]
	private Transform pocketGoalTransform_actual;

	[SerializeField]
	private Transform pocketGoalTransform;

	[SerializeField]
	private float pocketAngle;

	[SerializeField]
	private float pocketRange;

	[SerializeField]
	protected Transform ballHeightReference;

	/// <summary>
	/// Corner 0 is the origin, and corners 1 and 2 end the two edges of the placement rectangle, so
	/// at least three entries are needed.
	/// </summary>
	[SerializeField]
	private Transform[] corners;
	[SerializeField]
	private Transform[] corners_targetBall;

	private List <ShotPath> shotPaths = new List<ShotPath> ();

	/// <summary>
	/// A straight segment between two ball positions, used to keep obstacles off the shot and to
	/// place a diamond beside it.
	/// </summary>
	public class ShotPath{

		private Vector3 start;
		private Vector3 end;
		private Vector3 line;

		public ShotPath(Vector3 start, Vector3 end){
			this.start = start;
			this.end = end;
			line = end - start;
		}

		/// <summary>
		/// Gets the point's distance to the segment by clamping its projection to the ends. With
		/// start (0,0,0), end (1,0,0) and point (0.5,0,0.1), the distance is 0.1, which interferes;
		/// for (-0.2,0,0) the closest point is start, at 0.2, which does not.
		/// </summary>
		public bool InterferesWith(Vector3 point){
			Vector3 projectedPoint = point - start;
			Vector3 projectedOntoLine = Vector3.Project (projectedPoint, line);

			Vector3 closestPoint = start;

			if (Vector3.Dot (projectedOntoLine, line) <= 0) {
				closestPoint = start;
			} else if (projectedOntoLine.magnitude >= line.magnitude) {
				closestPoint = end;
			} else {
				closestPoint = start + projectedOntoLine;
			}

			float distance = Vector3.Distance (point, closestPoint);

			return distance <= 0.125f;
		}

		/// <summary>
		/// The cross product with up gives a horizontal normal to the line, and Random.Range(0,2)
		/// returns 0 or 1, which picks the side.
		/// </summary>
		public Vector3 ClosePoint(float maxDist, float distAlong = 0.5f){
			Vector3 proj = Vector3.Cross (line, Vector3.up);

			Vector3 along = start + line * distAlong;
			float scalar = (maxDist) * (Random.Range(0,2) == 0 ? 1f : -1);			

			return along + proj.normalized * scalar;
		}


	}

	[SerializeField]
	private MeshRenderer tableMeshRenderer;
	[SerializeField]
	private GameObject reward;

	private bool sunk;

	// Use this for initialization
	protected virtual void Start () {
		sunk = false;
		if (reward != null) {
			reward.SetActive (false);
		}
	}

	public void SetThemeMaterial(Material themeMaterial){
		if (tableMeshRenderer != null) {
			if (tableMeshRenderer.material != themeMaterial) {
				tableMeshRenderer.material = themeMaterial;
			}
		}
	}

	/// <summary>
	/// The sunk guard means only the first ball to sink on this table is scored; Start clears it.
	/// </summary>
	public void Sink(Ball sinkBall, SphereCollider pocketTrigger) {
		if (sunk) {
			return;
		}
		GameController.Instance ().Score (sinkBall, pocketTrigger);
		sunk = true;
	}

	public void DoReward(int score){
		if (reward != null) {
			reward.SetActive (true);
		}

		// The score picks the sound in a cycle, so a score of 9 gives case 1 and SINK_BALL_2; a
		// negative score matches no case and plays nothing.
		switch (score % 8) {
		case 0:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_1, 0.5f, 1f);
			break;
		case 1:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_2, 0.5f, 1f);
			break;
		case 2:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_3, 0.5f, 1f);
			break;
		case 3:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_4, 0.5f, 1f);
			break;
		case 4:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_5, 0.5f, 1f);
			break;
		case 5:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_6, 0.5f, 1f);
			break;
		case 6:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_7, 0.5f, 1f);
			break;
		case 7:
			SoundController.Instance().PlaySound (SoundController.SoundType.SINK_BALL_8, 0.5f, 1f);
			break;
		}
	}

	/// <summary>
	/// Lays the balls for one shot. The first table of a run uses the first-shot positions; later
	/// ones put the target in the pocket's cone and the cue ball behind it, away from the pocket,
	/// so the target can be potted. Difficulty moves the target further out, widens the cut and
	/// adds obstacle balls, kept off both shot paths. Returns true when diamond positions are laid.
	/// </summary>
	public virtual bool SetTable (out Vector3 cueBallPosition, out Vector3 targetBallPosition, List<Vector3> diamondPositions, List<Vector3> otherBallPositions, float difficulty) {
		difficulty = Mathf.Clamp01 (difficulty);
		if (GameController.score == 0) {
			cueBallPosition = firstShot_cue.position;
			targetBallPosition = firstShot_target.position;
		} else {
			// The reach grows with difficulty; with pocketRange 2 and difficulty 0.5 it is Lerp(1,
			// 2, 0.5) = 1.5.
			targetBallPosition = RandomInBoundsPositionConstrained (true, Mathf.Lerp (pocketRange * 0.5f, pocketRange, difficulty), pocketAngle);
			Vector3 awayFromPocket = targetBallPosition - pocketGoalTransform_actual.position;
			// Flattening before the cone is normalized keeps the 0.3 to 1 cue distance horizontal.
			awayFromPocket.y = 0f;
			float cutAngle = Mathf.Lerp (10f, 40f, difficulty);
			cueBallPosition = RandomInConePosition (targetBallPosition, awayFromPocket, cutAngle, 0.3f, 1f);
			for (int i = 0; i < 100 && !IsInBounds (cueBallPosition); i++) {
				cueBallPosition = RandomInConePosition (targetBallPosition, awayFromPocket, cutAngle, 0.3f, 1f);
			}
			// After 101 failed cone tries, the cue may go anywhere in bounds and no longer lines
			// up for the pot.
			if (!IsInBounds (cueBallPosition)) {
				cueBallPosition = RandomInBoundsPosition ();
			}
		}

		Vector3 pocketPosition = pocketGoalTransform_actual.position;
		// Lowering the pocket to ball height keeps the second shot line level with the balls.
		pocketPosition.y = targetBallPosition.y;
		// The list is reused on each call, and IsClearOfShot depends on it holding only this
		// shot's paths.
		shotPaths.Clear ();
		shotPaths.Add (new ShotPath (cueBallPosition, targetBallPosition));
		shotPaths.Add (new ShotPath (targetBallPosition, pocketPosition));

		// One obstacle ball from the first pot, up to three; each gets 100 tries at a clear place.
		int otherBallCount = Mathf.Min (3, Mathf.RoundToInt (difficulty * 20f));
		for (int i = 0; i < otherBallCount; i++) {
			for (int tries = 0; tries < 100; tries++) {
				Vector3 position = RandomInBoundsPosition ();
				if (IsClearOfShot (position, otherBallPositions)) {
					// Balls are added to the caller's list, so later candidates are checked
					// against them too; a ball with no clear spot after 100 tries is dropped.
					otherBallPositions.Add (position);
					break;
				}
			}
		}

		// A diamond lies just beside one of the shot paths, where a rolling ball can collect it.
		diamondPositions.Add (shotPaths [Random.Range (0, shotPaths.Count)].ClosePoint (0.05f, Random.Range (0.3f, 0.7f)));
		return true;
	}

	/// <summary>
	/// A position is clear when it is more than 0.125 from both shot lines and from every ball
	/// already in the list.
	/// </summary>
	private bool IsClearOfShot (Vector3 position, List<Vector3> otherBallPositions) {
		foreach (ShotPath shotPath in shotPaths) {
			if (shotPath.InterferesWith (position))
				return false;
		}
		foreach (Vector3 otherBallPosition in otherBallPositions) {
			if (Vector3.Distance (position, otherBallPosition) <= 0.125f)
				return false;
		}
		return true;
	}

	protected Vector3 RandomInConePosition(Vector3 point, Vector3 direction, float maxAngle, float minDistance, float maxDistance){
		// Rotating about Y by up to maxAngle either way spreads the point across a horizontal
		// cone; a zero direction returns the point itself.
		Vector3 position = point + Quaternion.Euler (0f, Random.Range (-maxAngle, maxAngle), 0f) *  direction.normalized * Random.Range (minDistance, maxDistance);
		position.y = ballHeightReference.position.y;
		return position;
	}

	protected Vector3 RandomInBoundsPositionConstrained(bool targetBall, float maxDistance, float maxAngle){
		Vector3 position = RandomInConePosition (pocketGoalTransform.position, pocketGoalTransform.forward, maxAngle, 0.1f, maxDistance);
		for (int i = 0; i < 100 && !IsInBounds (position, targetBall); i++) {
			position = RandomInConePosition (pocketGoalTransform.position, pocketGoalTransform.forward, maxAngle, 0.1f, maxDistance);
		}
		if (!IsInBounds(position, targetBall)) {
			position = RandomInBoundsPosition (targetBall);
		}
		return position;
	}

	protected Vector3 RandomInBoundsPosition(bool targetBall = false){
		// Each call picks either the target rectangle or the general one, based on targetBall.
		Vector3 width = (targetBall) ? corners_targetBall [1].position - corners_targetBall [0].position:corners [1].position - corners [0].position;
		Vector3 height = (targetBall) ? corners_targetBall [2].position - corners_targetBall [0].position:corners [2].position - corners [0].position;

		// Independent random fractions of both edges fill the parallelogram spanned from corner 0.
		Vector3 position = ((targetBall) ? corners_targetBall [0]:corners[0]).transform.position + Vector3.Lerp( Vector3.zero, width, Random.Range(0f,1f)) + Vector3.Lerp( Vector3.zero, height, Random.Range(0f,1f));
		position.y = ballHeightReference.position.y;
		return position;
	}

	protected bool IsInBounds(Vector3 point, bool targetBall = false){
		Vector3 width = corners [1].position - corners [0].position;
		Vector3 height = corners [2].position - corners [0].position;
		Vector3 projectedPoint = point - corners [0].position;

		if(targetBall){
			width = corners_targetBall [1].position - corners_targetBall [0].position;
			height = corners_targetBall [2].position - corners_targetBall [0].position;
			projectedPoint = point - corners_targetBall [0].position;
		}

		Vector3 projectedToWidth = Vector3.Project (projectedPoint, width);
		// A point fails when its projection points away from the edge, starting at corner 0, or
		// runs past the far corner. For a width of (2,0,0) and an offset of (1,0,0.5), the
		// projection is (1,0,0), its dot product is 2 and its squared length is 1, which is at
		// most 4, so it passes.
		if (Vector3.Dot (projectedToWidth, width) <= 0 || projectedToWidth.sqrMagnitude > width.sqrMagnitude)
			return false;
		Vector3 projectedToHeight = Vector3.Project (projectedPoint, height);
		if (Vector3.Dot (projectedToHeight, height) <= 0 || projectedToHeight.sqrMagnitude > height.sqrMagnitude)
			return false;
		return true;

	}

	protected virtual void OnTriggerEnter(Collider other){
		Ball ball = other.gameObject.GetComponent<Ball> ();
		if (ball != null) {
			// A target ball entering the trigger always ends the game; a cue ball ends it only
			// before cueBallMadeContact is set.
			if (ball.isTargetBall) {
				GameController.Instance ().EndGame();
			} else if (!cueBallMadeContact) {
				if (ball.gameObject.layer == LayerMask.NameToLayer("CueBall")) {
					GameController.Instance ().EndGame();
				}
			}
		}
	}
}
