/*
 * Builds the bonus round: the cue ball starts at a fixed mark, the target ball sits at a pre-start
 * point, and a row of diamonds runs outward from there. Awake stores the row's starting point,
 * because SetTable moves it while placing diamonds. The first Ball to enter this table's trigger
 * ends the game after a short delay.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class BonusTable : Table
{
    [SerializeField] private Transform cueBallPosition;
    [SerializeField] private Transform diamondsPivot;
    [SerializeField] private Transform diamondsStart;
    [SerializeField] private Transform diamondsPreStart;
    [SerializeField] private float diamondSpacing;
    [SerializeField] private AnimationCurve spacingCurve;

    private Vector3 originalDiamondsStart;

    private bool ending;

    void Awake()
    {
        originalDiamondsStart = diamondsStart.localPosition;
    }

    protected override void Start()
    {
        base.Start();
        ending = false;
    }

    /// <summary>
    /// The cue ball is aimed at diamondsPreStart, and a row of diamonds runs from diamondsStart
    /// away from it, diamondSpacing apart scaled by spacingCurve, until it leaves the table.
    /// </summary>
    public override bool SetTable(out Vector3 cueBallPosition, out Vector3 targetBallPosition, List<Vector3> diamondPositions, List<Vector3> otherBallPositions, float difficulty)
    {
        // Turns the row a little each round.
        diamondsPivot.localRotation = Quaternion.Euler(0f, Random.Range(-10f, 10f), 0f);
        // This undoes the previous call's movement of diamondsStart, so each row starts from the
        // same place.
        diamondsStart.localPosition = originalDiamondsStart;

        cueBallPosition = this.cueBallPosition.position;
        targetBallPosition = diamondsPreStart.position;

        // The direction is taken from world positions after the pivot turn, so the row follows the
        // random angle.
        Vector3 direction = (diamondsStart.position - diamondsPreStart.position).normalized;
        // The loop stops at the first point IsInBounds rejects. If the start itself is out of
        // bounds, no diamonds are placed.
        for(int i = 0; IsInBounds(diamondsStart.position); i++)
        {
            diamondPositions.Add(diamondsStart.position);
            // Each gap is diamondSpacing times the curve at step i. With a spacing of 0.2 and
            // curve values of 1 and 1.5, the gaps are 0.2 and then 0.3.
            diamondsStart.position += direction * diamondSpacing * spacingCurve.Evaluate(i);
        }
        return true;
    }

    protected override void OnTriggerEnter (Collider other)
    {
        Ball ball = other.gameObject.GetComponent<Ball>();
        if(ball != null)
        {
            StartCoroutine(WaitThenEndGame(0.5f));
        }
    }

    IEnumerator WaitThenEndGame(float waitTime)
    {
        if(ending)
            yield break;
        // Setting the flag before the wait makes any later entries within the delay exit, so
        // EndGame runs once.
        ending = true;
        yield return new WaitForSeconds(waitTime);
        GameController.Instance().EndGame();
    }
}
