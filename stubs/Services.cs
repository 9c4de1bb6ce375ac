// Stand-ins for the services and plug-ins around the game, which are not rebuilt here: AdMob ads,
// Igaworks analytics, Fabric Answers, NativeShare, Facebook, Google Play Games (its sign-in goes
// to the Social stand-in) and the protocol base of the maker's other code. Each logs what the real
// one would do.
using System;
using UnityEngine;

public enum eAdMobType { Resume, GameOver }

public class AdMob : MonoBehaviour
{
	/// <summary>
	/// Whether the ad network has a video to load; a test may turn it off.
	/// </summary>
	public static bool VideoAvailable = true;

	/// <summary>
	/// Whether the player watches a video to its end; a test may turn it off.
	/// </summary>
	public static bool VideoWatched = true;

	static AdMob instance;

	public static AdMob Instance {
		get {
			if (instance == null)
				instance = new GameObject("AdMob").AddComponent<AdMob>();
			return instance;
		}
	}

	public bool DontShow;
	bool video = VideoAvailable;
	readonly bool[] interstitials = new bool[2];

	public bool IsVideoLoaded { get { return video; } }

	public void LoadVideo() { video = VideoAvailable; }

	public void ShowVideo(Action<bool> callback)
	{
		bool watched = video && VideoWatched;
		video = false;
		Debug.Log("[AdMob] Video " + (watched ? "watched" : "not watched"));
		callback(watched);
	}

	public void HideBanner() { Debug.Log("[AdMob] Banner hidden"); }

	public bool InterstitialIsLoaded(int type) { return interstitials[type]; }

	public void LoadInterstitial(int type) { interstitials[type] = true; }

	public void ShowInterstitial(int type)
	{
		interstitials[type] = false;
		Debug.Log("[AdMob] Interstitial " + (eAdMobType)type);
	}
}

public static class IgaworksManager
{
	public static void FirstTimeExperience(string name, string param = "") { Debug.Log("[Igaworks] FirstTimeExperience " + name); }
	public static void Retention(string name, string param = "") { Debug.Log("[Igaworks] Retention " + name); }
	public static void Promotion(string name) { Debug.Log("[Igaworks] Promotion " + name); }
	public static void Buy(string name) { Debug.Log("[Igaworks] Buy " + name); }
}

public class NativeShare
{
	public static readonly NativeShare Instance = new NativeShare();

	public void Share(string subject, string text, string title) { Debug.Log(string.Format("[Share] {0}: {1}", subject, text)); }
}

namespace Fabric.Answers
{
	public static class Answers
	{
		public static void LogPurchase(decimal price, string currency, bool success, string itemName, string itemType, string itemId)
		{
			Debug.Log(string.Format("[Answers] Purchase {0} {1} {2}", itemId, price, currency));
		}
	}
}

namespace Facebook.Unity
{
	public static class FB
	{
		public static bool IsInitialized { get; private set; }

		public static void Init(Action onInitComplete)
		{
			IsInitialized = true;
			onInitComplete();
		}

		public static void ActivateApp() { Debug.Log("[FB] ActivateApp"); }
	}
}

namespace GooglePlayGames.BasicApi
{
	public class PlayGamesClientConfiguration
	{
		public class Builder
		{
			public PlayGamesClientConfiguration Build() { return new PlayGamesClientConfiguration(); }
		}
	}
}

namespace GooglePlayGames.OurUtils
{
	/// <summary>
	/// Nothing of this namespace is called; it is here so the using lines resolve.
	/// </summary>
	public static class Logger { }
}

namespace GooglePlayGames
{
	using GooglePlayGames.BasicApi;

	public class PlayGamesPlatform
	{
		public static bool DebugLogEnabled;
		public static PlayGamesPlatform Instance { get; private set; }

		public static void InitializeInstance(PlayGamesClientConfiguration configuration) { Instance = new PlayGamesPlatform(); }

		public static void Activate() { }

		public void SignOut() { Social.SignOut(); }

		public void ShowLeaderboardUI(string board) { Social.ShowLeaderboard(board); }
	}
}

namespace descent.poker.protocol
{
	/// <summary>
	/// The base of the maker's protocol classes; nothing here calls into it.
	/// </summary>
	[Serializable]
	public class BaseProtocol { }
}
