using UnityEngine;
using UnityEngine.UI;
using System.Collections;

/// <summary>
/// The "+points" label shown where a diamond was collected: it rises for a moment, then goes back
/// to its pool.
/// </summary>
public class PointIndicator : MonoBehaviour {
	[SerializeField]
	private Text text;

	public void IndicatePoints(int points, float scale, Color color){
		text.text = "+" + points;
		text.color = color;
		transform.localScale = Vector3.one * scale;
		StartCoroutine(Rise(0.6f));
	}

	IEnumerator Rise(float showTime){
		float endTime = Time.time + showTime;
		while(Time.time < endTime){
			transform.position += Vector3.up * 0.5f * Time.deltaTime;
			yield return null;
		}
		ObjectPoolManager.DestroyPooled(gameObject);
	}
}
