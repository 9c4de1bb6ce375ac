/*
 * Holds constant string identifiers for score achievements and a high-score leaderboard, so
 * callers refer to them by name instead of repeating each literal.
 */
using UnityEngine;

using UnityEngine.SocialPlatforms;
using GooglePlayGames;

using GooglePlayGames.BasicApi;
using GooglePlayGames.OurUtils;

public static class GPGSIds {

	/// <summary>
	/// Constants are declared out of score order, which is harmless because each is referenced by
	/// name.
	/// </summary>
	public const string achievement_score_10 = "CgkIwKb5_OUMEAIQAg";
	public const string leaderboard_high_score = "CgkIwKb5_OUMEAIQAQ";
	public const string achievement_score_50 = "CgkIwKb5_OUMEAIQBA";
	public const string achievement_score_100 = "CgkIwKb5_OUMEAIQBQ";
	public const string achievement_score_20 = "CgkIwKb5_OUMEAIQAw";
	public const string achievement_score_200 = "CgkIwKb5_OUMEAIQBg";
	
}
