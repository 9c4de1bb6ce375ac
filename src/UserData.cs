/// <summary>
/// Gives typed properties over UserDataManager, each reading or writing its own key on every access
/// and giving a default when the key is unset. An instance therefore holds no values of its own,
/// and Current is simply the shared way in.
/// </summary>
public class UserData {

	/// <summary>
	/// Any other UserData would read and write the same keys, since nothing is stored in the
	/// object.
	/// </summary>
	public static readonly UserData Current = new UserData();

	const string KEY_NAME = "key_name";
	public string Name {
		get {
			return UserDataManager.GetString(KEY_NAME, "Guest");
		}
		set {
			UserDataManager.SetString(KEY_NAME, value);
		}
	}

	const string KEY_ID = "key_id";
	public string ID {
		get {
			// Empty until UserController.Update stores the UserID that the server sends back.
			return UserDataManager.GetString(KEY_ID, string.Empty);
		}
		set {
			UserDataManager.SetString(KEY_ID, value);
		}
	}

	const string KEY_HIGH_SCORE = "key_high_score";
	public int HighScore {
		get {
			// A user who has never set a score reads 0.
			return UserDataManager.GetInt(KEY_HIGH_SCORE, 0);
		}
		set {
			UserDataManager.SetInt(KEY_HIGH_SCORE, value);
		}
	}

	const string KEY_DAILY_HIGH_SCORE = "key_daily_high_score";
	public int DailyHighScore {
		get {
			return UserDataManager.GetInt(KEY_DAILY_HIGH_SCORE, 0);
		}
		set {
			UserDataManager.SetInt(KEY_DAILY_HIGH_SCORE, value);
		}
	}

	const string KEY_LAST_PLAY_DATE = "key_last_play_date";
	public long LastPlayDate {
		get {
			return UserDataManager.GetLong(KEY_LAST_PLAY_DATE, 0);
		}
		set {
			UserDataManager.SetLong(KEY_LAST_PLAY_DATE, value);
		}
	}

	const string KEY_PLAY_COUNT = "key_play_count";
	public int PlayCount {
		get {
			return UserDataManager.GetInt(KEY_PLAY_COUNT, 0);
		}
		set {
			UserDataManager.SetInt(KEY_PLAY_COUNT, value);
		}
	}

	const string KEY_VIDEO_AD_COUNT = "key_video_ad_count";
	public int VideoAdCount {
		get {
			return UserDataManager.GetInt(KEY_VIDEO_AD_COUNT, 0);
		}
		set {
			UserDataManager.SetInt(KEY_VIDEO_AD_COUNT, value);
		}
	}

	const string KEY_VIDEO_AD_SCORE_10_COUNT = "key_video_ad_score_10_count";
	public int VideoAdScore10Count {
		get {
			return UserDataManager.GetInt(KEY_VIDEO_AD_SCORE_10_COUNT, 0);
		}
		set {
			UserDataManager.SetInt(KEY_VIDEO_AD_SCORE_10_COUNT, value);
		}
	}

	const string KEY_SCORE_10_TIME = "key_score_10_time";
	public long Score10Time {
		get {
			return UserDataManager.GetLong(KEY_SCORE_10_TIME, 0);
		}
		set {
			UserDataManager.SetLong(KEY_SCORE_10_TIME, value);
		}
	}

	const string KEY_NO_ADS = "key_no_ads";
	public bool NoAds {
		get {
			return UserDataManager.GetBool(KEY_NO_ADS, false);
		}
		set {
			UserDataManager.SetBool(KEY_NO_ADS, value);
		}
	}

	/// <summary>
	/// One saved flag per tutorial, under AppData.KEY_TUTORIAL and its index.
	/// </summary>
	public class TutorialFlags {
		/// <summary>
		/// Any int is accepted: index 2 reads the key AppData.KEY_TUTORIAL followed by "2", and a
		/// tutorial never set reads false.
		/// </summary>
		public bool this[int index] {
			get {
				return UserDataManager.GetBool(AppData.KEY_TUTORIAL + index, false);
			}
			set {
				UserDataManager.SetBool(AppData.KEY_TUTORIAL + index, value);
			}
		}
	}
	/// <summary>
	/// TutorialFlags has no state, so this single field is enough.
	/// </summary>
	public readonly TutorialFlags Tutorials = new TutorialFlags();
}
