/*
 * Runs each main job of the game from end to end through the GameTest harness. Every test begins
 * on fresh saved data with the game already built. It drives the game by tapping named objects and
 * moving game time on with Game.Wait, then checks UI text, visibility, saved UserData and AppData,
 * and lines written to the captured log. Calling Start() again inside a test rebuilds the game
 * over the data saved so far, which is how the tests check that data persists. The static switches
 * on AdMob, Social, UnityPurchasing and Application steer outcomes such as video availability,
 * payment success and network reachability.
 */
using System;
using System.Linq;
using System.Net;
using System.Threading.Tasks;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using fenteZo.Pizza;
using SoldeFen;
using Player;
using Xunit;

/// <summary>
/// One test a job of the game, each from the start as a player goes through it.
/// </summary>
public class JobTests : GameTest
{
	/// <summary>
	/// Each shown ranking row must match one fetched ranking entry. The second Start, with no video
	/// ready, checks that the server-assigned ID survives a restart and is the ID sent in later
	/// requests.
	/// </summary>
	[Fact]
	public void StartShowsMainScreenAndKeepsTheServerId()
	{
		Assert.False(Shown("imgCover"));
		Assert.False(Shown("imgGPGSX"));
		Assert.Equal("0", Text("txtHighScore"));
		string id = UserData.Current.ID;
		Assert.NotEqual("", id);
		Assert.NotEmpty(UserController.Ranking);
		Assert.Equal(UserController.Ranking.Count, Engine.Objects.Count(go => go.activeInHierarchy && go.GetComponent<UIRankingItem>() != null));
		Game.Wait(1f);
		Assert.Contains("WATCH A SHORT VIDEO", Text("txtTimer"));

		AdMob.VideoAvailable = false;
		Start();
		Game.Wait(1f);
		Assert.Equal(id, UserData.Current.ID);
		Assert.Equal(id, UserController.req.User.UserID);
		Assert.Contains("NO VIDEO AVAILABLE", Text("txtTimer"));
	}

	/// <summary>
	/// btnPrev on the first slide stays on tutorial0. Two nexts from tutorial1 hide the panel, and
	/// a restart keeps it hidden because the done state is saved.
	/// </summary>
	[Fact]
	public void TutorialSlidesAndStaysDone()
	{
		Image img = Find("imgTutorial").GetComponent<Image>();
		Tap("btnPrev");
		Assert.Equal("tutorial0", img.overrideSprite.name);
		Tap("btnNext", "btnNext", "btnPrev");
		Assert.Equal("tutorial1", img.overrideSprite.name);
		Tap("btnNext", "btnNext");
		Assert.False(Shown("TutorialPanel"));
		Start();
		Assert.False(Shown("TutorialPanel"));
	}

	[Fact]
	public void RoundScoresAStageThenEndsOnAWrongColour()
	{
		Play();
		Assert.False(Shown("MainPanel"));
		Assert.Equal("SCORE 0", Text("txtScore"));
		Pizza first = GamePanel.Instance.Pizza;
		// txtGoal holds the hits still needed to clear the stage, so one right-colour shot must
		// lower it by exactly one.
		int goals = int.Parse(Text("txtGoal"));
		Shoot(true);
		Assert.Equal((goals - 1).ToString(), Text("txtGoal"));
		Assert.InRange(first.tmToppings.childCount, 4, 5);
		ClearStage();
		Assert.NotEqual(first, GamePanel.Instance.Pizza);
		Assert.Equal("SCORE 1", Text("txtScore"));

		// A wrong colour ends the run at score 1. That score becomes the saved best, is reported
		// once to the leaderboard, and is stored as this player's score in the server ranking.
		Shoot(false);
		Game.Wait(1f);
		Assert.Equal("1", Text("txtResultScore"));
		Assert.Equal("1", Text("txtResultBestScore"));
		Assert.Equal(1, UserData.Current.HighScore);
		Assert.Equal(1, Count("ReportScore " + GPGSIds.leaderboard_high_score + " 1: kept"));
		Assert.Equal(1, UserController.Ranking.Single(r => r.UserID == UserData.Current.ID).Score);
		Tap("btnMain");
		Game.Wait(1.2f);
		Assert.False(Shown("GamePanel"));
		Assert.Equal("1", Text("txtHighScore"));
	}

	[Fact]
	public void ItemsChangeTheNextSticksAndThePizza()
	{
		Play();
		Shoot(true);
		Item item = GamePanel.Instance.item;
		Pizza pizza = GamePanel.Instance.Pizza;
		for (int type = 0; type < 4; type++) {
			// Init picks an item type at random, so it is re-rolled until its sprite matches the
			// wanted type.
			do {
				item.Init();
			} while (item.GetComponent<Image>().overrideSprite != GamePanel.Instance.spriteItems[type]);
			item.gameObject.SetActive(true);
			((RectTransform)item.transform).anchoredPosition = new Vector2(0f, -250f);
			// The pizza's turn over one STEP is measured before firing, so that the slowing item
			// (type 3) can be checked against it afterwards.
			float before = pizza.transform.eulerAngles.z;
			Game.Wait(Game.STEP);
			float turn = Turn(before, pizza.transform.eulerAngles.z);
			Tap("btnFire");
			Game.Wait(0.5f);
			Assert.False(item.gameObject.activeSelf);
			Stick next = CurrentStick;
			// Expected effects by type: 0 halves the next stick's x scale, 1 clears the pizza's
			// sticks, 2 paints every shown sauce in the next stick's colour, and 3 halves the turn
			// per step, compared to two decimals.
			if (type == 0)
				Assert.Equal(0.5f, next.transform.localScale.x);
			if (type == 1)
				Assert.Equal(0, pizza.tmSticks.childCount);
			if (type == 2)
				Assert.All(pizza.tmSauce.GetComponentsInChildren<Image>().Where(s => s.gameObject.activeSelf), s => Assert.Equal(GamePanel.Instance.spriteSauce[next.Index], s.overrideSprite));
			if (type == 3) {
				before = pizza.transform.eulerAngles.z;
				Game.Wait(Game.STEP);
				Assert.Equal(turn / 2f, Turn(before, pizza.transform.eulerAngles.z), 2);
			}
		}
	}

	/// <summary>
	/// Four lost rounds make the next play the fifth, whose first failure offers the continue
	/// popup. Continuing counts down from 3 to START before play resumes, and a second failure in
	/// the same run ends it without the popup.
	/// </summary>
	[Fact]
	public void ContinueOnTheFirstFailureOfEveryFifthPlay()
	{
		for (int i = 0; i < 4; i++)
			LostRound();
		Play();
		Shoot(false);
		Assert.True(Shown("ContinuePopup"));
		Tap("btnContinue");
		Game.Wait(0.1f);
		Assert.Equal("3", Text("txtCount"));
		Game.Wait(3.4f);
		Assert.Equal("START", Text("txtCount"));
		Assert.Equal(GamePanel.eState.Play, GamePanel.Instance.State);
		Shoot(false);
		Assert.False(Shown("ContinuePopup"));
		Game.Wait(1f);
		Assert.True(Shown("btnMain"));

		Tap("btnMain");
		Game.Wait(1.2f);
		// The continued run's second failure counted as a play too: this is the tenth.
		for (int i = 0; i < 3; i++)
			LostRound();
		// Tap asserts that btnGiveUp could be tapped, so this also proves the popup came up on
		// this play. Giving up goes straight to the result.
		Play();
		Shoot(false);
		Tap("btnGiveUp");
		Game.Wait(1f);
		Assert.False(Shown("ContinuePopup"));
		Assert.True(Shown("btnMain"));
	}

	/// <summary>
	/// btnScore10 starts a round at score 10 and begins a five-minute cooldown shown as M:SS, with
	/// the button disabled. The regex allows one second to have passed.
	/// </summary>
	[Fact]
	public void PremiumPlayStartsAtTenThenCoolsDown()
	{
		Tap("btnScore10");
		Game.Wait(1.2f);
		Assert.Equal("SCORE 10", Text("txtScore"));
		Assert.Matches(@"^PREMIUM PLAY\n(5:00|4:59)$", Text("txtTimer"));
		Assert.False(Find("btnScore10").GetComponent<Button>().interactable);
		ClearStage();
		Shoot(false);
		Game.Wait(1f);
		Assert.Equal(1, Count("ReportProgress " + GPGSIds.achievement_score_10 + " 100"));
		Tap("btnMain");

		// Once the 300 seconds are waited out the button is usable again. Because the video is not
		// watched to its end, the tap leaves the main screen up and no round starts.
		Game.Wait(300f);
		AdMob.VideoWatched = false;
		Tap("btnScore10");
		Assert.True(Find("btnScore10").GetComponent<Button>().interactable);
		Assert.True(Shown("MainPanel"));
	}

	/// <summary>
	/// While paused, a fire tap neither moves the stick nor turns the pizza. Game.Tap is used here
	/// without Tap's assert and step. Tap("btnResume") then steps once, so the angle must already
	/// have changed.
	/// </summary>
	[Fact]
	public void PauseStopsThePizzaAndFiring()
	{
		Play();
		Tap("btnPause");
		Transform pizza = GamePanel.Instance.Pizza.transform;
		float angle = pizza.eulerAngles.z;
		Vector3 stick = CurrentStick.transform.position;
		Game.Tap("btnFire");
		Game.Wait(0.5f);
		Assert.Equal(angle, pizza.eulerAngles.z);
		Assert.Equal(stick, CurrentStick.transform.position);
		Tap("btnResume");
		Assert.NotEqual(angle, pizza.eulerAngles.z);
		Tap("btnPause", "btnQuit");
		Game.Wait(1.2f);
		Assert.True(Shown("MainPanel"));
		Assert.False(Shown("GamePanel"));
	}

	/// <summary>
	/// Switching tabs sets the request's RankingType at once, while CurrentType and the list follow
	/// only after the server answers. Without a network the switch is refused, a notice is shown,
	/// and tab 1 stays current.
	/// </summary>
	[Fact]
	public void RankingTabsFetchTheirTypeAndNeedTheNetwork()
	{
		Tap("tab1");
		Assert.Equal(1, UserController.req.RankingType);
		Game.Wait(0.1f);
		Assert.Equal(1, UserController.CurrentType);
		Assert.NotEmpty(UserController.Ranking);

		Application.internetReachability = NetworkReachability.NotReachable;
		Tap("tab0");
		Assert.True(Shown("txtNetwork"));
		Assert.Equal(1, MainPanel.Instance.CurrentTab);
	}

	/// <summary>
	/// Typed names are trimmed and cut to ten characters, and txtCount shows length/10. A blank
	/// name keeps the popup open, and resubmitting the current name shows txtNickname.
	/// </summary>
	[Fact]
	public void ChangeNameTrimsChecksAndSaves()
	{
		Tap("btnChangeName");
		InputField field = Find("txtName").GetComponent<InputField>();
		Assert.Equal(UserData.Current.Name, field.text);
		Game.Type("txtName", "  Bob ");
		Assert.Equal("Bob", field.text);
		Assert.Equal("3/10", Text("txtCount"));
		Game.Type("txtName", "ABCDEFGHIJKL");
		Assert.Equal("ABCDEFGHIJ", field.text);
		Assert.Equal("10/10", Text("txtCount"));

		Game.Type("txtName", " ");
		Tap("btnNameOK");
		Assert.True(Shown("ChangeNamePopup"));
		Game.Type("txtName", UserData.Current.Name);
		Tap("btnNameOK");
		Game.Wait(0.1f);
		Assert.True(Shown("txtNickname"));

		// Ten hex characters from a Guid fit the limit and differ on each run, so the new name is
		// saved both locally and in the server ranking.
		string name = Guid.NewGuid().ToString("N").Substring(0, 10);
		Game.Type("txtName", name);
		Tap("btnNameOK");
		Game.Wait(0.2f);
		Assert.False(Shown("ChangeNamePopup"));
		Assert.Equal(name, UserData.Current.Name);
		Assert.Equal(name, UserController.Ranking.Single(r => r.UserID == UserData.Current.ID).Name);
	}

	/// <summary>
	/// One share writes one share line to the log, raises AppData.Share to 1, and logs the
	/// first-time Share1 event.
	/// </summary>
	[Fact]
	public void ShareSendsTheTextAndCounts()
	{
		Tap("btnShare");
		Assert.Equal(1, Count("[Share] SHOOT! PIZZA TOPPING"));
		Assert.Equal(1, AppData.Share);
		Assert.Equal(1, Count("FirstTimeExperience Share1"));
	}

	/// <summary>
	/// A score of 7 is first stored on the server. Signing out then makes a guest with a new ID,
	/// the name Guest and no high score. Signing in again restores the earlier ID and name, and the
	/// server's 7 shows as the high score.
	/// </summary>
	[Fact]
	public void SignOutMakesANewGuestAndSignInFindsTheAccount()
	{
		long best = 0;
		UserController.req.User.Score = 7;
		UserController.Update(UserController.req, res => best = res.User.Score);
		Game.Wait(0.1f);
		string id = UserData.Current.ID, name = UserData.Current.Name;

		Tap("btnGPGS");
		Game.Wait(0.1f);
		Assert.True(Shown("imgGPGSX"));
		Assert.NotEqual(id, UserData.Current.ID);
		Assert.Equal("Guest", UserData.Current.Name);
		Assert.Equal(0, UserData.Current.HighScore);

		Tap("btnGPGS");
		Game.Wait(0.1f);
		Assert.False(Shown("imgGPGSX"));
		Assert.Equal(id, UserData.Current.ID);
		Assert.Equal(name, UserData.Current.Name);
		Assert.Equal(7, best);
		Assert.Equal("7", Text("txtHighScore"));
	}

	/// <summary>
	/// The achievements list is read from the log after its marker and must include the achievement
	/// reported just before. The leaderboard is logged once.
	/// </summary>
	[Fact]
	public void AchievementsAndLeaderboardShowTheReportedLists()
	{
		Social.ReportProgress(GPGSIds.achievement_score_20, 100f, null);
		Tap("btnAchievements", "btnLeaderboard");
		Assert.Contains(GPGSIds.achievement_score_20, log.ToString().Split("[Social] Achievements:")[1]);
		Assert.Equal(1, Count("[Social] Leaderboard " + GPGSIds.leaderboard_high_score));
	}

	/// <summary>
	/// A failed payment changes nothing. A paid one sets NoAds and hides both the button and the
	/// banner. After saved data is reset, a restart and then Restore alone must each bring NoAds
	/// back.
	/// </summary>
	[Fact]
	public void NoAdsIsSavedOnlyWhenPaid()
	{
		Tap("btnNoAds");
		Assert.False(UserData.Current.NoAds);
		Assert.True(Shown("btnNoAds"));

		UnityPurchasing.PaymentsSucceed = true;
		Tap("btnNoAds");
		Assert.True(UserData.Current.NoAds);
		Assert.False(Shown("btnNoAds"));
		Assert.Equal(1, Count("[AdMob] Banner hidden"));

		UserDataManager.Reset();
		Start();
		Assert.True(UserData.Current.NoAds);
		Assert.False(Shown("btnNoAds"));
		UserDataManager.Reset();
		InAppPurchaseManager.Instance.Restore();
		Assert.True(UserData.Current.NoAds);
	}

	/// <summary>
	/// The tab tap plays the button sound once. After the btnSound toggle, neither that tap nor the
	/// next tab tap adds another sound, and the toggle's on state is kept across a restart.
	/// </summary>
	[Fact]
	public void SoundToggleMutesAndIsSaved()
	{
		Tap("tab1");
		Assert.Equal(1, Count("[Sound] button"));
		Tap("btnSound", "tab0");
		Assert.Equal(1, Count("[Sound] button"));
		Start();
		Assert.True(Find("btnSound").GetComponent<Toggle>().isOn);
	}

	/// <summary>
	/// The language follows Application.systemLanguage each time UpdateData runs. A key missing
	/// from the table is used as the format string itself.
	/// </summary>
	[Fact]
	public void LocalizationGivesTheDeviceLanguage()
	{
		Application.systemLanguage = SystemLanguage.Korean;
		GoogleDocsLocalization.Instance.UpdateData();
		Assert.Equal("플레이", GoogleDocsLocalization.Instance.Get("play"));
		Assert.True(GoogleDocsLocalization.Instance.IsKorean);
		Application.systemLanguage = SystemLanguage.English;
		GoogleDocsLocalization.Instance.UpdateData();
		Assert.Equal("PLAY", GoogleDocsLocalization.Instance.Get("play"));
		Assert.Equal("no key 3", GoogleDocsLocalization.Instance.Format("no key {0}", 3));
	}

	/// <summary>
	/// Change picks a background different from the first. ChangeTrip swaps in one from the trip
	/// set, and Restore returns the one shown before the trip.
	/// </summary>
	[Fact]
	public void BackgroundsChangeAndRestore()
	{
		BackgroundManager manager = BackgroundManager.Instance;
		SpriteRenderer renderer = manager.GetComponent<SpriteRenderer>();
		Sprite first = renderer.sprite;
		Assert.Contains(first, manager.backgrounds);
		manager.Change();
		Assert.NotEqual(first, renderer.sprite);
		Sprite second = renderer.sprite;
		manager.ChangeTrip();
		Assert.Contains(renderer.sprite, manager.backgroundsTrip);
		manager.Restore();
		Assert.Equal(second, renderer.sprite);
		Assert.Contains(BackgroundPanel.Instance.GetRandomCloud(), BackgroundPanel.Instance.spriteClouds);
	}

	/// <summary>
	/// Load accepts a folder and a name as well as one full path. A set bundle serves a sprite by
	/// the last segment of its path.
	/// </summary>
	[Fact]
	public void ResourceCacheLoadsDownloadsAndTakesBundles()
	{
		Assert.StartsWith("Key\tKorean", ResourceCache.Load<TextAsset>("Localization").text);
		Assert.Equal("Localization", ResourceCache.Load<TextAsset>("", "Localization").name);

		Sprite girl = new Sprite { name = "Girl_1" };
		ResourceCache.SetBundle(new AssetBundle(girl, new Sprite { name = "Other" }));
		Assert.Same(girl, ResourceCache.Load<Sprite>("Sprites/Girls/Girl1/Girl_1"));

		string url = string.Format("http://127.0.0.1:{0}/photo.png", FreePort());
		HttpListener photos = new HttpListener();
		photos.Prefixes.Add(url.Replace("photo.png", ""));
		photos.Start();
		// The listener answers a single request on a background task, so the download can finish
		// inside Game.Wait. The second DownloadSprite runs after the listener has stopped; if its
		// callback runs, it must get the same sprite object.
		Task.Run(() => {
			HttpListenerContext context = photos.GetContext();
			byte[] png = { 137, 80, 78, 71, 13, 10, 26, 10, 0, 0, 0, 13, 73, 72, 68, 82, 0, 0, 0, 64, 0, 0, 0, 32 };
			context.Response.OutputStream.Write(png, 0, png.Length);
			context.Response.Close();
		});
		Sprite photo = null;
		ResourceCache.DownloadSprite(url, s => photo = s);
		Game.Wait(0.1f);
		photos.Stop();
		Assert.Equal(64, photo.texture.width);
		ResourceCache.DownloadSprite(url, s => Assert.Same(photo, s));
	}

	/// <summary>
	/// Settings written to AppData must survive a restart. ServerURL appends the path to the
	/// PIZZA_SERVER_URL that GameTest sets.
	/// </summary>
	[Fact]
	public void AppDataKeepsSettingsAndBuildsAddresses()
	{
		Assert.Equal(AppData.GENDER_ALL, AppData.Gender);
		AppData.Gender = AppData.GENDER_FEMALE;
		AppData.AccessToken = "token";
		AppData.Water = 12;
		AppData.Premium = true;
		AppData.LastSaved = 1234567890123L;
		Start();
		Assert.Equal(AppData.GENDER_FEMALE, AppData.Gender);
		Assert.Equal("token", AppData.AccessToken);
		Assert.Equal(12, AppData.Water);
		Assert.True(AppData.Premium);
		Assert.Equal(1234567890123L, AppData.LastSaved);
		Assert.Equal(ServerUrl + "ranking", AppData.ServerURL("ranking"));
		Assert.Equal("market://details?id=com.ibongcreative.rabbit", AppData.MarketURI);
		Assert.StartsWith("https://play.google.com/", AppData.MarketURL);
	}

	/// <summary>
	/// The first lost round shows a game-over interstitial, and the second, within three minutes,
	/// shows none. After 181 seconds one shows again, and btnTest forces one even inside the three
	/// minutes.
	/// </summary>
	[Fact]
	public void InterstitialsShowAtMostOnceEveryThreeMinutes()
	{
		LostRound();
		LostRound();
		Assert.Equal(1, Count("[AdMob] Interstitial GameOver"));
		Game.Wait(181f);
		LostRound();
		Assert.Equal(2, Count("[AdMob] Interstitial GameOver"));
		Tap("btnTest");
		Assert.Equal(3, Count("[AdMob] Interstitial GameOver"));
	}
}
