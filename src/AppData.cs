/*
 * Holds the game's fixed settings and its saved player values behind static members. Platform is
 * fixed to PlayStore, so MarketURL and MarketURI always take their PlayStore case. ServerURL
 * builds request addresses from a base read once from the PIZZA_SERVER_URL environment variable,
 * or from URL_REAL when that variable is unset. Most properties are thin wrappers over
 * UserDataManager: each getter reads its key with a default for the unset case, and each setter
 * writes the value back. Nothing is cached here, so every get goes back to storage.
 */
using UnityEngine;

public class AppData {

	public enum ePlatform {
		PlayStore,
		TStore,
		AppStore,
		Standalone,
	}

	/// <summary>
	/// The getter ignores the build and returns PlayStore, so a switch on Platform never reaches
	/// the TStore, AppStore or Standalone case.
	/// </summary>
	public static ePlatform Platform {
		get {
			return ePlatform.PlayStore;
		}
	}
	
	const string URL_REAL = "http://game-server.example/";
	const string URL_TEST = "http://localhost:8080/";

	/// <summary>
	/// This is evaluated once, when the class is first used, so changing the variable later has no
	/// effect; an unset variable yields null and the fallback applies.
	/// </summary>
	static readonly string URL_BASE = System.Environment.GetEnvironmentVariable("PIZZA_SERVER_URL") ?? URL_REAL;
	/// <summary>
	/// Joins base and path with no separator, so the base must end in "/" and the path should not
	/// start with one; a path of "login" gives URL_BASE followed directly by "login".
	/// </summary>
	public static string ServerURL(string url)
	{
		return string.Format ("{0}{1}", URL_BASE, url);
	}
	/// <summary>
	/// Uses the same joining rule against a server the caller supplies instead of URL_BASE.
	/// </summary>
	public static string ServerURL(string server, string url)
	{
		return string.Format ("{0}{1}", server, url);
	}

	public const string VERSION = "0.0.1";
	public const string GAME_NAME = "ShootPizzaTopping";

	/// <summary>
	/// Web store page for the current platform; AppStore and the unmatched Standalone case both
	/// give an empty string.
	/// </summary>
	public static string MarketURL {
		get {
			string url = string.Empty;
			switch (Platform) {
			case ePlatform.PlayStore:
				url = "https://play.google.com/store/apps/details?id=com.ibongcreative.rabbit";
				break;
			case ePlatform.TStore:
				url = "http://onesto.re/0000688200";
				break;
			case ePlatform.AppStore:
				url = string.Empty;
				break;
			}
			return url;
		}
	}
	
	/// <summary>
	/// Same choice as MarketURL, but the PlayStore entry uses the market: scheme, which opens the
	/// store app rather than a browser; the TStore link is the same in both.
	/// </summary>
	public static string MarketURI {
		get {
			string url = string.Empty;
			switch (Platform) {
			case ePlatform.PlayStore:
				url = "market://details?id=com.ibongcreative.rabbit";
				break;
			case ePlatform.TStore:
				url = "http://onesto.re/0000688200";
				break;
			case ePlatform.AppStore:
				url = string.Empty;
				break;
			}
			return url;
		}
	}

	public const string ADMOB_INTERSTITIAL_RESUME_ID = "ADMOB_INTERSTITIAL_RESUME_UNIT_ID";
	public const string ADMOB_INTERSTITIAL_RESULT_ID = "ADMOB_INTERSTITIAL_RESULT_UNIT_ID";
	public const string ADMOB_BOTTOM_ID = "ADMOB_BOTTOM_UNIT_ID";
	public const string ADMOB_VIDEO_ID = "ADMOB_VIDEO_UNIT_ID";

	public static void CheckAchivements()
	{
	}

	public static string[] ACHIVEMENT_DATE = {
		"ACHIEVEMENT_ID_1",
		"ACHIEVEMENT_ID_2",
		"ACHIEVEMENT_ID_3",
		"ACHIEVEMENT_ID_4",
		"ACHIEVEMENT_ID_5",
	};

	public const string LEADERBOARD_DATE = "LEADERBOARD_ID_DATE";
	public const string LEADERBOARD_REBIRTH = "LEADERBOARD_ID_REBIRTH";
	public const string LEADERBOARD_70DAYS = "LEADERBOARD_ID_70DAYS";

	public const string DOCS_LOCALIZATION = "Localization";

	/// <summary>
	/// These keys have no wrapper property in this class; code that uses them reads and writes
	/// storage directly.
	/// </summary>
	public const string KEY_MONEY = "key_money";
	public const string KEY_HEART_TOTAL = "key_heart_total";
	public const string KEY_HEART_LAST_COLLECT = "key_heart_last_collect";
	public const string KEY_LAST_PLAYED = "key_last_played"; 
	public const string KEY_LAST_GIRL = "key_last_girl"; 
	public const string KEY_TUTORIAL = "key_tutorial";

	public const string GENDER_ALL = "all";
	public const string GENDER_MALE = "male";
	public const string GENDER_FEMALE = "female";

	public const string KEY_GENDER = "key_gender";
	/// <summary>
	/// Returns GENDER_ALL until a value has been stored; the setter stores whatever string it is
	/// given.
	/// </summary>
	public static string Gender {
		get {
			return UserDataManager.GetString (KEY_GENDER, GENDER_ALL);
		}
		set {
			UserDataManager.SetString (KEY_GENDER, value);
		}
	}

	public const string KEY_ACCESS_TOKEN = "key_access_token";
	/// <summary>
	/// Returns an empty string while no token has been stored.
	/// </summary>
	public static string AccessToken {
		get {
			return UserDataManager.GetString (KEY_ACCESS_TOKEN, string.Empty);
		}
		set {
			UserDataManager.SetString (KEY_ACCESS_TOKEN, value);
		}
	}

	/// <summary>
	/// The Water setter stores the value as given, so any cap at MaxWater has to be applied by
	/// callers.
	/// </summary>
	public const int MaxWater = 50;
	public const string KEY_WATER = "key_water";
	public static int Water	{
		get {
			return UserDataManager.GetInt(KEY_WATER, 0);
		}
		set {
			UserDataManager.SetInt(KEY_WATER, value);
		}
	}

	const string KEY_PREMIUM = "key_premium";
	public static bool Premium {
		get {
			return UserDataManager.GetBool(KEY_PREMIUM, false);
		}
		set {
			UserDataManager.SetBool(KEY_PREMIUM, value);
		}
	}

	const string KEY_HIGH_LOW_UPGRADE = "key_high_low_upgrade";
	public static int HighLowUpgrade {
		get {
			return UserDataManager.GetInt(KEY_HIGH_LOW_UPGRADE, 0);
		}
		set {
			UserDataManager.SetInt(KEY_HIGH_LOW_UPGRADE, value);
		}
	}

	const string KEY_DAILY_TIME = "key_daily_time";
	/// <summary>
	/// Stored as a long with 0 as the unset value, like LastSaved and the play-time values below.
	/// </summary>
	public static long DailyTime {
		get {
			return UserDataManager.GetLong(KEY_DAILY_TIME, 0);
		}
		set {
			UserDataManager.SetLong(KEY_DAILY_TIME, value);
		}
	}

	const string KEY_EVENT_TIME = "key_event_time";
	public static int EventTime {
		get {
			return UserDataManager.GetInt(KEY_EVENT_TIME, 0);
		}
		set {
			UserDataManager.SetInt(KEY_EVENT_TIME, value);
		}
	}
	
	const string KEY_EVENT_TYPE = "key_event_type";
	public static string EventType {
		get {
			// This getter calls the GetString overload without a default, so the value for an
			// unset key is whatever UserDataManager returns in that case.
			return UserDataManager.GetString(KEY_EVENT_TYPE);
		}
		set {
			UserDataManager.SetString(KEY_EVENT_TYPE, value);
		}
	}

	public const string KEY_LAST_SAVED = "key_last_saved";
	public static long LastSaved {
		get {
			return UserDataManager.GetLong(KEY_LAST_SAVED, 0);
		}
		set {
			UserDataManager.SetLong(KEY_LAST_SAVED, value);
		}
	}

	public const string KEY_PLAYTIME_70 = "key_playtime_70";
	public static long PlayTime70 {
		get {
			return UserDataManager.GetLong(KEY_PLAYTIME_70, 0);
		}
		set {
			UserDataManager.SetLong(KEY_PLAYTIME_70, value);
		}
	}
	public const string KEY_PLAYTIME_70_HIGH = "key_playtime_70_high";
	public static long PlayTime70High {
		get {
			return UserDataManager.GetLong(KEY_PLAYTIME_70_HIGH, 0);
		}
		set {
			UserDataManager.SetLong(KEY_PLAYTIME_70_HIGH, value);
		}
	}
	const string KEY_PLAYTIME_CURRENT = "key_playtime_current";
	public static long CurrentPlayTime {
		get {
			return UserDataManager.GetLong(KEY_PLAYTIME_CURRENT, 0);
		}
		set {
			UserDataManager.SetLong(KEY_PLAYTIME_CURRENT, value);
		}
	}

	const string KEY_ADS_COUNT = "key_ads_count";
	public static int AdsCount {
		get {
			return UserDataManager.GetInt(KEY_ADS_COUNT, 0);
		}
		set {
			UserDataManager.SetInt(KEY_ADS_COUNT, value);
		}
	}

	const string KEY_BONUS_COUNT = "key_bonus_count";
	public static int BonusCount {
		get {
			return UserDataManager.GetInt(KEY_BONUS_COUNT, 0);
		}
		set {
			UserDataManager.SetInt(KEY_BONUS_COUNT, value);
		}
	}

	const string KEY_SHARE = "key_share";
	public static int Share {
		get {
			return UserDataManager.GetInt(KEY_SHARE, 0);
		}
		set {
			UserDataManager.SetInt(KEY_SHARE, value);
		}
	}

	const string KEY_REVIEW = "key_review";
	public static int Review {
		get {
			return UserDataManager.GetInt(KEY_REVIEW, 0);
		}
		set {
			UserDataManager.SetInt(KEY_REVIEW, value);
		}
	}
	
	/// <summary>
	/// A plain static field, not saved through UserDataManager, so it starts at 0 on every launch.
	/// </summary>
	public static long LastQuit = 0;
	/// <summary>
	/// Level label pattern; string.Format(FORMAT_LEVEL, 3) gives "LV.3".
	/// </summary>
	public const string FORMAT_LEVEL = "LV.{0}";
}
