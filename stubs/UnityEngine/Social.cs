// Stand-in for the sign-in service behind Social (Google Play Games on the device): a local player
// signs in unless a test says otherwise; reported scores and achievements are kept, and the UI
// calls show them in the log.
using System;
using System.Collections.Generic;

namespace UnityEngine.SocialPlatforms
{
	public interface ILocalUser
	{
		bool authenticated { get; }
		string id { get; }
		string userName { get; }
		void Authenticate(Action<bool> callback);
	}
}

namespace UnityEngine
{
	using UnityEngine.SocialPlatforms;

	public static class Social
	{
		class LocalUser : ILocalUser
		{
			public bool authenticated { get; set; }
			public string id { get { return authenticated ? PlayerId : "0"; } }
			public string userName { get { return authenticated ? "Player" : string.Empty; } }

			public void Authenticate(Action<bool> callback)
			{
				authenticated = SignInSucceeds;
				callback(authenticated);
			}
		}

		/// <summary>
		/// Whether the sign-in succeeds; a test may turn it off.
		/// </summary>
		public static bool SignInSucceeds = true;

		/// <summary>
		/// The id of the local player; a test may give each run a player of its own.
		/// </summary>
		public static string PlayerId = "g-local-player";
		static readonly LocalUser user = new LocalUser();
		static readonly Dictionary<string, long> scores = new Dictionary<string, long>();
		static readonly SortedSet<string> achievements = new SortedSet<string>();

		public static ILocalUser localUser { get { return user; } }

		internal static void SignOut() { user.authenticated = false; }

		public static void ReportScore(long score, string board, Action<bool> callback)
		{
			if (user.authenticated)
				scores[board] = score;
			Debug.Log(string.Format("[Social] ReportScore {0} {1}: {2}", board, score, user.authenticated ? "kept" : "not signed in"));
			if (callback != null)
				callback(user.authenticated);
		}

		public static void ReportProgress(string achievement, double progress, Action<bool> callback)
		{
			if (user.authenticated && progress >= 100.0)
				achievements.Add(achievement);
			Debug.Log(string.Format("[Social] ReportProgress {0} {1}", achievement, progress));
			if (callback != null)
				callback(user.authenticated);
		}

		public static void ShowAchievementsUI()
		{
			Debug.Log("[Social] Achievements: " + string.Join(", ", achievements));
		}

		internal static void ShowLeaderboard(string board)
		{
			long score;
			Debug.Log(string.Format("[Social] Leaderboard {0}: {1}", board, scores.TryGetValue(board, out score) ? score.ToString() : "no score"));
		}
	}
}
