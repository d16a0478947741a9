using UnityEngine;
using System.Collections;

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

    protected override void OnTriggerEnter (Collider other)
    {
        Ball ball = other.gameObject.GetComponent<Ball>();
        if(ball != null)
        {
            // Any ball entering this trigger starts the ending. Later entries are ignored through
            // the ending flag.
            StartCoroutine(WaitThenEndGame(0.5f));
        }
    }

    IEnumerator WaitThenEndGame(float waitTime)
    {
        // The flag is set before the wait, so overlapping coroutines quit early and EndGame is
        // called only once per round.
        if(ending)
            yield break;
        ending = true;
        yield return new WaitForSeconds(waitTime);
        GameController.Instance().EndGame();
    }
}
