/*
 * Sets up Google Play Games as the active Social platform and wraps sign-in, sign-out, the
 * achievement and leaderboard screens, score posting and score achievements. Awake must run before
 * any other call, because Social only routes to Play Games after Activate. Login records whether
 * sign-in worked, and PostScore only sends scores when it did.
 */
using UnityEngine;
using UnityEngine.SocialPlatforms;
using GooglePlayGames;
using GooglePlayGames.BasicApi;

namespace SoldeFen {
	public class GPGSManager : MonoBehaviour {

		public static GPGSManager Instance {
			get;
			private set;
		}

		bool logged;

		void Awake()
		{
			Instance = this;

			PlayGamesClientConfiguration config = new PlayGamesClientConfiguration.
				Builder().
				Build();
			
			// Uses the default configuration built above.
			PlayGamesPlatform.InitializeInstance(config);
			PlayGamesPlatform.DebugLogEnabled = true;
			PlayGamesPlatform.Activate();
		}

		static System.Action<bool> ul;

		public void Login(System.Action<bool> callback)
		{
			Social.localUser.Authenticate((bool success) => {
				// Holds the latest sign-in result; PostScore checks this instead of
				// Social.localUser.authenticated.
				logged = success;
				if(success) {
					IgaworksManager.FirstTimeExperience("Login");
					IgaworksManager.Retention("Login");
				}
				if(callback != null) {
					callback(success);
				}
				return;
			});
		}

		public void Logout()
		{
			PlayGamesPlatform.Instance.SignOut();
		}
		
		public void ShowAchievements()
		{
			// The flag is set before the sign-in check, so it is set even when the screen is not
			// shown.
			AdMob.Instance.DontShow = true;
			if(Social.localUser.authenticated) 
			{
				AdMob.Instance.DontShow = true;
				IgaworksManager.FirstTimeExperience("Achievement");
				IgaworksManager.Retention("Achievement");
				Social.ShowAchievementsUI();
			}
		}
		
		public void ShowLeaderBoard()
		{
			AdMob.Instance.DontShow = true;
			if(Social.localUser.authenticated) 
			{
				AdMob.Instance.DontShow = true;
				IgaworksManager.FirstTimeExperience("Ranking");
				IgaworksManager.Retention("Ranking");
				PlayGamesPlatform.Instance.ShowLeaderboardUI (GPGSIds.leaderboard_high_score);
			}
		}
		
		public void PostScore(long score)
		{
			if(logged) {
				// The result passed to the callback is ignored.
				Social.ReportScore(score, GPGSIds.leaderboard_high_score, (bool success)=>{
					return;
				});
			}
		}
		
		public void CheckAchievementScore(long score)
		{
			// Each threshold is checked on its own; a score of 60 reports the 10, 20 and 50
			// achievements, each at 100 percent.
			if (score >= 10)Social.ReportProgress(GPGSIds.achievement_score_10, 100f, null);
			if (score >= 20)Social.ReportProgress(GPGSIds.achievement_score_20, 100f, null);
			if (score >= 50)Social.ReportProgress(GPGSIds.achievement_score_50, 100f, null);
			if (score >= 100)Social.ReportProgress(GPGSIds.achievement_score_100, 100f, null);
			if (score >= 200)Social.ReportProgress(GPGSIds.achievement_score_200, 100f, null);
		}
	}
}
