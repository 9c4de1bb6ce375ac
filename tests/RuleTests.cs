/*
 * Checks the rules beneath the game's jobs directly on GamePanel, Pizza and UserData rather than
 * through full play. These cover slice colour under rotation, stage swapping between two pizzas,
 * difficulty shares, when continuing is allowed, cooldown display and the daily best reset. Each
 * test starts from the GameTest setup and sets state such as the pizza angle or saved times by
 * hand.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using fenteZo.Pizza;
using Player;
using Xunit;

/// <summary>
/// The rules the jobs rest on.
/// </summary>
public class RuleTests : GameTest
{
	[Fact]
	public void HitTakesTheColourOfTheSliceUnderTheStickOnATurnedPizza()
	{
		Play();
		Tap("btnPause");
		Pizza pizza = GamePanel.Instance.Pizza;
		// With, say, six slices of 60 degrees, a turn of 10 gives ceil(350 / 60) = 6, then 6 % 6 =
		// 0, so Mapping(0) is the hit colour. The next colour round the six must miss.
		foreach (float turn in new[] { 10f, 170f, 350f }) {
			pizza.transform.eulerAngles = new Vector3(0f, 0f, turn);
			// An upright stick stands at -turn on the pizza, read as 360 - turn.
			int colour = pizza.Mapping(Mathf.CeilToInt((360f - turn) / pizza.SliceAngle) % pizza.Slices % 6);
			Stick stick = GamePanel.Instance.SpawnStick();
			stick.Init((colour + 1) % 6);
			Assert.False(pizza.Hit(stick));
			stick.Init(colour);
			Assert.True(pizza.Hit(stick));
		}
	}

	/// <summary>
	/// Clearing a stage swaps to the other pizza, empties the first pizza's sticks and leaves one
	/// stick ready. A second clear brings the first pizza back with no toppings.
	/// </summary>
	[Fact]
	public void ClearedStageBringsTheOtherPizzaAndTheNextOneComesBackBare()
	{
		Play();
		Pizza first = GamePanel.Instance.Pizza;
		ClearStage();
		Assert.Equal("SCORE 1", Text("txtScore"));
		Assert.Equal(0, first.tmSticks.childCount);
		Assert.Equal(1, GamePanel.Instance.tmSticks.childCount);
		Assert.InRange(int.Parse(Text("txtGoal")), 3, 12);
		ClearStage();
		Assert.Equal("SCORE 2", Text("txtScore"));
		Assert.Same(first, GamePanel.Instance.Pizza);
		Assert.Equal(0, first.tmToppings.childCount);
	}

	/// <summary>
	/// After 4 points the difficulty shares sum to 0.2. After 64 points each share lies in 0..1 and
	/// the sum is at most 3.21. Once GameOver runs, AddScore no longer counts, so the score stays
	/// 64.
	/// </summary>
	[Fact]
	public void DifficultyIsSharedOutCappedAndStopsAfterTheRun()
	{
		Play();
		GamePanel game = GamePanel.Instance;
		for (int i = 0; i < 4; i++)
			game.AddScore();
		float[] shares = Enumerable.Range(0, GamePanel.DIFF_COUNT).Select(game.GetDifficulty).ToArray();
		Assert.Equal(0.2f, shares.Sum(), 4);
		for (int i = 0; i < 60; i++)
			game.AddScore();
		shares = Enumerable.Range(0, GamePanel.DIFF_COUNT).Select(game.GetDifficulty).ToArray();
		Assert.All(shares, share => Assert.InRange(share, 0f, 1f));
		Assert.InRange(shares.Sum(), 1f, 3.21f);

		game.GameOver();
		game.AddScore();
		Assert.Equal("SCORE 64", Text("txtScore"));
	}

	/// <summary>
	/// Start keeps the saved play count, so the next four losses make the tenth play, which again
	/// offers a continue. With no video ready, the popup is skipped and txtNoAds is shown.
	/// </summary>
	[Fact]
	public void ContinueNeedsAReadyVideoWatchedToTheEnd()
	{
		AdMob.VideoWatched = false;
		for (int i = 0; i < 4; i++)
			LostRound();
		Play();
		Shoot(false);
		Tap("btnContinue");
		Assert.True(Shown("ContinuePopup"));
		Assert.True(Find("btnContinue").GetComponent<Button>().interactable);
		Tap("btnGiveUp");

		AdMob.VideoAvailable = false;
		Start();
		for (int i = 0; i < 4; i++)
			LostRound();
		Play();
		Shoot(false);
		Assert.False(Shown("ContinuePopup"));
		Assert.True(Shown("txtNoAds"));
	}

	/// <summary>
	/// A Score10Time 120 seconds in the past leaves 3:00 of the five minutes, and 300 seconds in
	/// the past ends the cooldown.
	/// </summary>
	[Fact]
	public void PremiumCooldownCountsDownInMinutesAndSeconds()
	{
		Button button = Find("btnScore10").GetComponent<Button>();
		UserData.Current.Score10Time = TimeManager.CurrentTime - 120;
		Game.Wait(1f);
		Assert.Matches(@"^PREMIUM PLAY\n(3:00|2:59)$", Text("txtTimer"));
		Assert.False(button.interactable);
		Assert.Equal("1:05", TimeManager.ToString(65, TimeManager.TimeFormat.MS));

		UserData.Current.Score10Time = TimeManager.CurrentTime - 300;
		Game.Wait(1f);
		Assert.Contains("WATCH A SHORT VIDEO", Text("txtTimer"));
		Assert.True(button.interactable);
	}

	/// <summary>
	/// With today's date, a lost round at 0 keeps the daily best of 5. With yesterday's date, it
	/// resets the best to 0 and stamps today.
	/// </summary>
	[Fact]
	public void DailyBestStartsAgainOnANewDay()
	{
		UserData.Current.LastPlayDate = TimeManager.Today;
		UserData.Current.DailyHighScore = 5;
		LostRound();
		Assert.Equal(5, UserData.Current.DailyHighScore);

		UserData.Current.LastPlayDate = TimeManager.Today - 1;
		LostRound();
		Assert.Equal(0, UserData.Current.DailyHighScore);
		Assert.Equal(TimeManager.Today, UserData.Current.LastPlayDate);
	}
}
