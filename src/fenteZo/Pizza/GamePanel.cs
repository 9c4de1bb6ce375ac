/*
 * Runs one round of a pizza stick-throwing game on a single panel. Show resets the round and calls
 * ChangeStage, which shuffles a colour sequence from the pizza's slices, sets a goal count and
 * deals the first stick through SpawnStick. OnBtnFire fires the current stick, and Hit judges it:
 * a miss ends the game, while a hit deals the next stick, counts down the goal, and on reaching
 * zero scores and switches to the other pizza. State gates Hit, AddScore and GameOver. GameOver
 * either offers one continue, which leads through a countdown back to Play, or runs the result
 * sequence.
 */
using System;
using System.Collections;
using System.Collections.Generic;

using UnityEngine;
using UnityEngine.UI;

using MovementEffects;
using SoldeFen;

namespace fenteZo.Pizza {

	public class GamePanel : SSingleton<GamePanel>
	{
		const float MOVE_DURATION = 0.2f;
		const float MOVE_THRESHOLD = 10f;
		const float ITEM_DELAY_MAX = 3f;
		const float COUNT_Y = 100f;
		public const int PIZZA_BROWN = 0;
		public const int PIZZA_GREEN = 1;
		public const int PIZZA_RED = 2;
		public const int PIZZA_VIOLET = 3;
		public const int PIZZA_WHITE = 4;
		public const int PIZZA_YELLOW = 5;
		public const int DIFF_SLICES = 0;
		public const int DIFF_STICKS = 1;
		public const int DIFF_COLORS = 2;
		public const int DIFF_SPEED = 3;
		public const int DIFF_SIZE = 4;
		public const int DIFF_COUNT = 5;
		const int STAGE_GOAL_MIN = 3;
		const int STAGE_GOAL_MAX = 12;
		/// <summary>
		/// With these bounds the value is 9, so a stage asks for 3 to 12 hits.
		/// </summary>
		const float STAGE_GOAL_DIFF = STAGE_GOAL_MAX - STAGE_GOAL_MIN;
		/// <summary>
		/// Used three ways: the difficulty added per point, the chance of an item and the chance of
		/// an obstacle after each hit.
		/// </summary>
		const float DIFFICULTY = 0.05f;

		public enum eState {
			Main, Play, Continue, Result
		}

		public GameObject prefabStick;
		public Transform tmSticks;
		FastPool poolStick;

		public Pizza[] pizza;
		/// <summary>
		/// currentPizza % 2 alternates between pizza[0] and pizza[1] on each cleared stage.
		/// </summary>
		public Pizza Pizza { get { return pizza[currentPizza % 2]; } }
		int currentPizza;

		public Sprite[] spriteSticks;
		public Sprite[] spriteSauce;
		public Sprite[] spriteToppings;
		public Sprite[] spriteObstacles;
		public Sprite[] spriteItems;

		public Text txtScore;
		RectTransform rtmScore;
		public Text txtGoal;
		RectTransform rtmGoal;
		static Vector3 vecScore = new Vector3(1.2f, 1.2f, 1f);
		public RectTransform rtmResult;
		public Text txtResultScore;
		public Text txtResultBestScore;
		public GameObject btnMain;

		public GameObject txtNoAds;

		public eState State { get; private set; }

		float difficulty;
		float[] difficulties = new float[DIFF_COUNT];

		int score;
		float scoreTime;
		const float ScoreTime = 0.2f;
		const float ScoreDuration = 5f;

		int playCount;

		Stick current;
		List<Stick> spawnedSticks = new List<Stick>();
		int[] stickSeq;
		int shots;
		int goals;
		float goalTime;

		public Item item;
		bool showItem;
		int oneColor = -1;
		bool small;

		public Image imgObstacle;
		bool showObstacle;

		int continueCount;
		long lastResult;
		/// <summary>
		/// Minimum gap, in TimeManager.CurrentTime units, between two game-over interstitials.
		/// </summary>
		const long ResultInterval = 180;

		public Text txtCount;
		RectTransform rtmCount;

		void Awake()
		{
			// Sets the singleton instance in Awake, so other objects can reach it before Start has
			// run.
			_instance = this;
			rtmScore = txtScore.rectTransform;
			rtmCount = txtCount.rectTransform;
			rtmGoal = txtGoal.rectTransform;
			transform.localPosition = Vector3.zero;
		}

		void Start()
		{
			poolStick = FastPoolManager.GetPool(prefabStick);
			// The pool is fetched before the panel hides itself, and Show depends on it.
			gameObject.SetActive(false);
		}

		void LateUpdate()
		{
			float dt = Time.deltaTime;
			if (scoreTime > 0) {
				scoreTime -= dt;
				// The sine of scoreTime * 5π runs 0 → 1 → 0 over 0.2 s, so the score pulses up to
				// 1.2× and settles back. At scoreTime 0.1, sin(π/2) = 1 gives the full 1.2 scale.
				rtmScore.localScale = Vector3.Lerp(Vector3.one, vecScore, Mathf.Sin(scoreTime * (1 / ScoreTime) * Mathf.PI));
			}
			if (goalTime > 0) {
				goalTime -= dt;
				rtmGoal.localScale = Vector3.Lerp(Vector3.one, vecScore, Mathf.Sin(goalTime * (1 / ScoreTime) * Mathf.PI));
			}
		}

		public void OnBtnFire()
		{
			// Taps are ignored while the pause popup is open.
			if (PausePopup.Instance.Visible) {
				return;
			}
			current.Fire();
		}

		public void Hit()
		{
			if (!Pizza.Hit(current)) {
				GameOver();
			} else if (State == eState.Play) {
				// The next stick is dealt before the goal check. If the stage then clears,
				// ChangeStage returns it to the pool and deals a fresh one.
				current = SpawnStick();

				if ((--goals) == 0) {
					Pizza.Hide();
					AddScore(1);
					// Moves to the other pizza object, so the stage's Init runs on the alternate
					// pizza.
					++currentPizza;
					ChangeStage();
				} else {
					txtGoal.text = goals.ToString();
					goalTime = ScoreTime;
					// Each hit has a 5% chance to launch an item. An obstacle is tried only when
					// no item was launched, and neither starts while its own flight is running.
					if (!showItem && UnityEngine.Random.value < DIFFICULTY) {
						ShowItem();
					} else if (!showObstacle && UnityEngine.Random.value < DIFFICULTY) {
						ShowObstacle();
					}
				}
			}
		}

		public void NewStick()
		{
			if (State == eState.Play) {
				current = SpawnStick();
			}
		}

		void ChangeStage()
		{
			Pizza.Init();

			stickSeq = new int[Pizza.Slices];
			for (int i = 0; i < Pizza.Slices; ++i) {
				// Slice i gets the stick colour that Pizza.Mapping gives for i % COLORS, so the
				// sequence matches the pizza's slice colours before the shuffle.
				stickSeq[i] = Pizza.Mapping(i % Pizza.COLORS);
			}
			Utils.RandomizeBuiltinArray(stickSeq);

			shots = 0;
			while (spawnedSticks.Count > 0) {
				poolStick.FastDestroy(spawnedSticks[0]);
				spawnedSticks.RemoveAt(0);
			}
			current = SpawnStick();

			// Random.Range(0, d) on floats scales the goal by the sticks difficulty. For d = 0.5
			// and a roll of 0.3: 9 × 0.3 = 2.7, which rounds to 3, plus 3 gives 6. At difficulty 0
			// the goal is always 3.
			goals = Mathf.RoundToInt(STAGE_GOAL_DIFF * UnityEngine.Random.Range(0, GetDifficulty(DIFF_STICKS))) + STAGE_GOAL_MIN;
			txtGoal.text = goals.ToString();
		}

		public void Show(int start = 0)
		{
			State = eState.Play;
			score = start;
			// The second pizza starts hidden because currentPizza is reset to 0 below.
			pizza[1].gameObject.SetActive(false);
			txtScore.text = string.Format("SCORE {0}", start);
			
			continueCount = 0;
			currentPizza = 0;
			showItem = false;
			showObstacle = false;
			small = false;
			oneColor = -1;

			difficulty = 0;
			for (int i = 0; i < DIFF_COUNT; i++) {
				difficulties[i] = 0;
			}
			ChangeStage();

			rtmResult.gameObject.SetActive(false);
			gameObject.SetActive(true);
			txtNoAds.SetActive(false);

			txtCount.text = string.Empty;

			// Preloads the rewarded video and the game-over interstitial so GameOver can offer
			// them.
			if (!AdMob.Instance.IsVideoLoaded) {
				AdMob.Instance.LoadVideo();
			}
			if (!AdMob.Instance.InterstitialIsLoaded((int)eAdMobType.GameOver)) {
				AdMob.Instance.LoadInterstitial((int)eAdMobType.GameOver);
			}
		}

		public void Hide()
		{
			while (spawnedSticks.Count > 0) {
				poolStick.FastDestroy(spawnedSticks[0]);
				spawnedSticks.RemoveAt(0);
			}
			gameObject.SetActive(false);
		}

		public Stick SpawnStick()
		{
			Stick stick = poolStick.FastInstantiate<Stick>(tmSticks);
			if (oneColor != -1) {
				// The one-colour override is used once and does not advance shots, so the sequence
				// position is kept.
				stick.Init(oneColor);
				oneColor = -1;
			} else {
				stick.Init(stickSeq[shots++ % Pizza.Slices]);
			}
			spawnedSticks.Add(stick);
			// Reshuffles after each full pass. With 8 slices, the eighth stick uses index 7, shots
			// becomes 8, and the order is reshuffled.
			if (shots % Pizza.Slices == 0) {
				Utils.RandomizeBuiltinArray(stickSeq);
			}
			if (small) {
				stick.transform.localScale = Vector3.one * 0.5f;
				small = false;
			} else {
				stick.transform.localScale = Vector3.one;
			}
			return stick;
		}

		public void DespawnStick(Stick stick)
		{
			// The Contains check keeps a stick from going back to the pool twice.
			if (spawnedSticks.Contains(stick)) {
				spawnedSticks.Remove(stick);
				poolStick.FastDestroy(stick);
			}
		}

		public void OnBtnMain()
		{
			// State leaves Play at once, so Hit, AddScore and GameOver stop working while the
			// cloud transition runs.
			State = eState.Main;
			CloudPanel.Instance.Show(() => {
				Hide();
				MainPanel.Instance.Show();
			}, () => {
			});
		}

		public void AddScore(int v = 1)
		{
			if (State != eState.Play) {
				return;
			}

			score += v;
			// Each point adds 0.05 to the difficulty budget, and CalcDiff then re-splits it.
			difficulty += DIFFICULTY;
			CalcDiff();

			if (score > UserData.Current.HighScore) {
				// Walks every score newly passed above the old best. Multiples of 5 up to 30 send
				// retention events, and 10 and 30 also send first-time events. Multiples of 10
				// below 100 follow, then 100. From a best of 8 to a score of 11, only i = 10 sends
				// events.
				for (int i = UserData.Current.HighScore + 1; i <= score; i++) {
					if (i % 5 == 0 && i <= 30) {
						if (i == 10) {
							IgaworksManager.FirstTimeExperience(string.Format("Score{0}", i));
						} else if (i == 30) {
							IgaworksManager.FirstTimeExperience(string.Format("Score{0}over", i));
						}
						IgaworksManager.Retention(string.Format("Score{0}", i));
					} else if (i % 10 == 0 && i < 100) {
						IgaworksManager.Retention(string.Format("Score{0}", i));
					} else if (i == 100) {
						IgaworksManager.Retention(string.Format("Score{0}over", i));
					}
				}
				UserData.Current.HighScore = score;
			}

			txtScore.text = string.Format("SCORE {0}", score);
			scoreTime = ScoreTime;
		}

		public void SmallItem()
		{
			// A one-shot flag: only the next spawned stick is drawn at half scale.
			small = true;
		}

		public void DeleteAllItem()
		{
			// Returns every tracked stick to the pool, including current, and spawns no
			// replacement.
			while (spawnedSticks.Count > 0) {
				poolStick.FastDestroy(spawnedSticks[0]);
				spawnedSticks.RemoveAt(0);
			}
		}

		public void OneColorItem()
		{
			// A random slice's colour (slice i maps colour i % 6, as in ChangeStage), and the next
			// spawned stick takes that colour.
			oneColor = Pizza.Mapping(UnityEngine.Random.Range(0, Pizza.Slices) % Pizza.COLORS);
			Pizza.OneColorItem(oneColor);
		}

		void ShowItem()
		{
			if (showItem) {
				return;
			}

			showItem = true;
			item.Init();
			Timing.RunCoroutine(AnimShowItem(item.transform as RectTransform));
		}

		void ShowObstacle()
		{
			if (showObstacle) {
				return;
			}
			showObstacle = true;
			imgObstacle.overrideSprite = spriteObstacles[UnityEngine.Random.Range(0, spriteObstacles.Length)];
			Timing.RunCoroutine(AnimShowItem(imgObstacle.rectTransform));
		}

		IEnumerator<float> AnimShowItem(RectTransform rtm)
		{
			rtm.gameObject.SetActive(false);
			// A random delay of 0 to 3 s. If play has ended meanwhile, the matching flag is
			// cleared so a later round can show it again.
			yield return Timing.WaitForSeconds(UnityEngine.Random.Range(0f, ITEM_DELAY_MAX));

			if (State != eState.Play) {
				if (rtm == item.transform) {
					showItem = false;
				} else if (rtm == imgObstacle.rectTransform) {
					showObstacle = false;
				}
				yield break;
			}

			rtm.gameObject.SetActive(true);

			float time = 0f;
			float duration = UnityEngine.Random.Range(2f, 4f);
			Vector2 start = Vector2.zero;
			Vector2 end = Vector2.zero;
			Vector3 origin = Vector3.one * 0.1f;

			int type = UnityEngine.Random.Range(0, 4);
			switch (type) {
				// Cases 0 and 1 rise diagonally from a lower corner, while cases 2 and 3 cross
				// horizontally at y = 0.
				case 0: start = new Vector2(-360f, -480f); end = new Vector2(360f, 120f); break;
				case 1: start = new Vector2(360f, -480f); end = new Vector2(-360f, 120f); break;
				case 2: start = new Vector2(-360f, 0f); end = new Vector2(360f, 0f); break;
				case 3: start = new Vector2(360f, 0f); end = new Vector2(-360f, 0f); break;
			}

			Vector3 pos = rtm.anchoredPosition = start;
			rtm.localScale = origin;
			while (time < duration) {
				yield return Timing.WaitForOneFrame;
				time += Timing.DeltaTime;

				// t runs from 0 to π. Scale follows sin(t), growing from 0.1 to full at mid-flight
				// and shrinking back. y follows sin(t/2), easing out, while x moves linearly.
				float t = (time / duration) * Mathf.PI;
				rtm.localScale = Vector3.Lerp(origin, Vector3.one, Mathf.Sin(t));
				pos.y = Mathf.Lerp(start.y, end.y, Mathf.Sin(t * 0.5f));
				pos.x = Mathf.Lerp(start.x, end.x, time / duration);
				rtm.anchoredPosition = pos;
			}
			// Clearing the flag at the end lets Hit launch another item or obstacle.
			rtm.gameObject.SetActive(false);
			if (rtm == item.transform) {
				showItem = false;
			} else if (rtm == imgObstacle.rectTransform) {
				showObstacle = false;
			}
		}

		public void GameOver()
		{
			if (State != eState.Play) {
				return;
			}

			State = eState.Continue;
			SoundManager.Instance.Play("egg_fail");

			if (!AdMob.Instance.InterstitialIsLoaded((int)eAdMobType.GameOver)) {
				AdMob.Instance.LoadInterstitial((int)eAdMobType.GameOver);
			}

			playCount++;
			// continueCount++ > 0 allows a continue only once per game. It also needs a loaded
			// video and a playCount that is a multiple of 5, so it is offered on every fifth game
			// over at most.
			if (continueCount++ > 0) {
				Timing.RunCoroutine(AnimGameOver());
			} else if (AdMob.Instance.IsVideoLoaded && (playCount % 5 == 0)) {
				ContinuePopup.Instance.Show(() => {
					Timing.RunCoroutine(AnimCountDown());
				} , () => {
					Timing.RunCoroutine(AnimGameOver());
				});
			} else {
				Timing.RunCoroutine(AnimGameOver());
				// The no-ads label shows when no video could be offered.
				txtNoAds.SetActive(!AdMob.Instance.IsVideoLoaded);
			}
		}

		IEnumerator<float> AnimGameOver()
		{
			// The daily best restarts on a new day, and on the same day it is raised only.
			if (UserData.Current.LastPlayDate != TimeManager.Today) {
				UserData.Current.LastPlayDate = TimeManager.Today;
				UserData.Current.DailyHighScore = score;
			} else if (UserData.Current.DailyHighScore < score) {
				UserData.Current.DailyHighScore = score;
			}

			UserController.req.User.Score = score;
			UserController.req.User.GoogleID = Social.localUser.authenticated ? Social.localUser.id : string.Empty;
			UserController.Update(UserController.req, (pBase res) => {
				UserController.GetRanking(UserController.req, (pBase r) => {
					MainPanel.Instance.scroller.ReloadData();
				});
			});

			// lastResult starts at 0, so the first game over can show the interstitial, and later
			// ones only after ResultInterval has passed.
			if (TimeManager.CurrentTime - lastResult > ResultInterval) {
				lastResult = TimeManager.CurrentTime;
				AdMob.Instance.ShowInterstitial((int)eAdMobType.GameOver);
			}

			int played = ++UserData.Current.PlayCount;
			if (played < 10) {
				// 플레이 이벤트(1 ~ 9)
				IgaworksManager.FirstTimeExperience(string.Format("Play{0}", played));
				IgaworksManager.Retention(string.Format("Play{0}", played));
			} else if (played == 10) {
				// 플레이 이벤트(10)
				IgaworksManager.FirstTimeExperience("Play10over");
				IgaworksManager.Retention(string.Format("Play{0}", played));
			} else if (played < 20) {
				// 플레이 이벤트(11 ~ 19)
				IgaworksManager.Retention(string.Format("Play{0}", played));
			} else if (played == 20) {
				// 플레이 이벤트(20)
				IgaworksManager.Retention("Play20over");
			}

			// The result panel starts 700 units to the left, and the main button stays hidden
			// until the slide ends.
			State = eState.Result;
			Vector2 pos = new Vector2(-700, 0);
			rtmResult.anchoredPosition = pos;
			btnMain.SetActive(false);
			rtmResult.gameObject.SetActive(true);

			txtResultScore.text = score.ToString("N0");
			txtResultBestScore.text = UserData.Current.HighScore.ToString("N0");

			GPGSManager.Instance.PostScore(UserData.Current.HighScore);
			GPGSManager.Instance.CheckAchievementScore(UserData.Current.HighScore);

			float time = 0f;
			float duration = 0.5f;
			while (time < duration) {
				yield return Timing.WaitForOneFrame;
				time += Timing.DeltaTime;
				// Lerping from the current x toward 0 with a growing t makes an eased slide that
				// reaches 0 at t = 1.
				pos.x = Mathf.Lerp(pos.x, 0, time / duration);
				rtmResult.anchoredPosition = pos;
			}
			btnMain.SetActive(true);
		}

		void Continue()
		{
			// Returning to Play re-enables Hit, AddScore and GameOver. Score and stage are kept.
			State = eState.Play;
			current = SpawnStick();
		}

		IEnumerator<float> AnimCountDown()
		{
			yield return Timing.WaitForOneFrame;
			// Counts 3, 2, 1, playing sounds egg_get_2 down to egg_get_0, and waits the full
			// second of each AnimCount.
			for (int i = 3; i > 0; --i) {
				SoundManager.Instance.Play(string.Format("egg_get_{0}", (i - 1)));
				yield return Timing.WaitUntilDone(Timing.RunCoroutine(AnimCount(i)));
			}

			SoundManager.Instance.Play("nest_changed");
			Timing.RunCoroutine(AnimCountStart());
			// START animates alongside play, because Continue runs without waiting for it.
			Continue();
		}

		IEnumerator<float> AnimCount(int count)
		{
			var pos = Vector2.zero;
			var color = txtCount.color;

			txtCount.text = count.ToString();
			color.a = 1f;
			txtCount.color = color;
			rtmCount.anchoredPosition = pos;

			float time = 0f;
			float duration = 1f;
			while (time < duration) {
				yield return Timing.WaitForOneFrame;
				time += Timing.DeltaTime;

				var t = (time / duration);
				// Lerping from the current y toward COUNT_Y with a growing t makes the number rise
				// faster near the end as it fades.
				pos.y = Mathf.Lerp(pos.y, COUNT_Y, t);
				rtmCount.anchoredPosition = pos;
				color.a = Mathf.Lerp(1f, 0f, t);
				txtCount.color = color;
			}
		}

		IEnumerator<float> AnimCountStart()
		{
			var scale = Vector3.one;
			var color = txtCount.color;

			txtCount.text = "START";
			color.a = 1f;
			txtCount.color = color;
			rtmCount.anchoredPosition = Vector3.zero;

			float time = 0f;
			float duration = 1f;
			while (time < duration) {
				yield return Timing.WaitForOneFrame;
				time += Timing.DeltaTime;

				var t = (time / duration);
				// Scale grows from 1 toward 2 with the same compounding lerp, and it is reset to 1
				// afterwards for the next countdown.
				scale = Vector3.Lerp(scale, Vector3.one * 2, t);
				rtmCount.localScale = scale;
				color.a = Mathf.Lerp(1f, 0f, t);
				txtCount.color = color;
			}
			rtmCount.localScale = Vector3.one;
		}

		public float GetDifficulty(int index)
		{
			return difficulties[index];
		}

		void CalcDiff()
		{
			float sum = difficulty;
			for (int i = DIFF_SLICES; i < DIFF_SIZE; i++) {
				// Random.Range(0, sum) hands each of the first four difficulties a random share of
				// what is left, clamped to 0..1, and DIFF_SIZE gets the remainder. For a budget of
				// 0.15, slices may take 0.1, leaving 0.05 for the rest. The parts never add up to
				// more than the budget.
				float v = Mathf.Clamp01(UnityEngine.Random.Range(0, sum));
				difficulties[i] = v;
				sum -= v;
			}
			difficulties[DIFF_SIZE] = Mathf.Clamp01(sum);
		}
	}
}
