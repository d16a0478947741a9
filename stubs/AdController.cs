// Stand-in for the ad network: no ad is shown, the banner is only logged. Whether a rewarded ad
// is loaded is a serialized field that the scene sets.
using UnityEngine;

public class AdController : MonoBehaviour
{
	static AdController _instance;

	[SerializeField]
	private bool rewardedAdLoaded;

	public static AdController Instance () { return _instance; }

	void Awake () { _instance = this; }

	public void ShowBannerAd () { Debug.Log ("banner ad would show here"); }

	public bool RewardedAdIsAvailable () { return rewardedAdLoaded; }
}
