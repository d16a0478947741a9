// Stand-in for the game service sign-in (AppAdvisory.social.LeaderboardManager): there is no game
// service here, so Init only logs that.
using UnityEngine;

namespace AppAdvisory.social
{
	public static class LeaderboardManager
	{
		public static string LEADERBOARDID;
		public static bool LEADERBOARD_INIT_IS_INITIALIZED;

		public static void Init () { Debug.Log ("no game service here: leaderboard " + LEADERBOARDID + " not signed in"); }
	}
}
