// The start: it does Unity's part for the game's scripts and no more. It builds the scene in code
// (objects, components, public fields wired as the inspector would, blank placeholder sprites and
// sound clips), activates it, runs frames at a fixed step, taps buttons by name and prints what
// the screen shows.
using System;
using System.Text;
using UnityEngine;
using UnityEngine.UI;
using EnhancedUI.EnhancedScroller;
using fenteZo.Pizza;
using SoldeFen;

namespace Player
{
	public static class Game
	{
		/// <summary>
		/// One frame of engine time: Wait(1f) runs 30 frames, and Program steps one more frame
		/// after every command.
		/// </summary>
		public const float STEP = 1f / 30f;

		static GameObject Node(string name, Transform parent, float x = 0f, float y = 0f)
		{
			GameObject go = new GameObject(name);
			// Passing false keeps the new object's local pose as given rather than its world pose,
			// so x and y are in the parent's units.
			go.transform.SetParent(parent, false);
			go.transform.localPosition = new Vector3(x, y, 0f);
			return go;
		}

		static T Add<T>(string name, Transform parent, float x = 0f, float y = 0f) where T : Component
		{
			return Node(name, parent, x, y).AddComponent<T>();
		}

		static Text Label(string name, Transform parent, string text = "")
		{
			Text label = Add<Text>(name, parent);
			label.text = text;
			return label;
		}

		static Button Btn(string name, Transform parent, Action onClick)
		{
			Button button = Add<Button>(name, parent);
			button.onClick.AddListener(onClick);
			return button;
		}

		/// <summary>
		/// Sets the tag on the whole object as well as adding the collider, so each object takes
		/// one call.
		/// </summary>
		static Collider2D Collider(GameObject go, float radius, bool trigger, string tag)
		{
			Collider2D collider = go.AddComponent<Collider2D>();
			collider.radius = radius;
			collider.isTrigger = trigger;
			go.tag = tag;
			return collider;
		}

		/// <summary>
		/// Each sprite is named after its index, e.g. Sprites("cloud", 3) gives cloud0, cloud1 and
		/// cloud2; ScreenText prints these names for img objects, which shows which one is on
		/// screen.
		/// </summary>
		static Sprite[] Sprites(string name, int count)
		{
			Sprite[] sprites = new Sprite[count];
			for (int i = 0; i < count; i++)
				sprites[i] = new Sprite { name = name + i };
			return sprites;
		}

		/// <summary>
		/// A prefab: kept out of the scene, inactive, for the pools to clone.
		/// </summary>
		static GameObject Prefab(string name)
		{
			GameObject go = new GameObject(name);
			// A prefab is a root object, and Print returns at any inactive object, so neither it
			// nor anything under it shows in ScreenText.
			go.SetActive(false);
			return go;
		}

		/// <summary>
		/// Builds the scene inactive, wires it, then activates it: Awake runs on wired objects and
		/// Start comes before the first Update.
		/// </summary>
		public static void Build()
		{
			GameObject scene = new GameObject("Scene");
			scene.SetActive(false);
			Transform root = scene.transform;

			BackgroundManager background = Add<SpriteRenderer>("Background", root).gameObject.AddComponent<BackgroundManager>();
			background.backgrounds = Sprites("background", 3);
			background.backgroundsTrip = Sprites("trip", 2);
			GPGSManager gpgs = Add<GPGSManager>("GPGSManager", root);
			Add<InAppPurchaseManager>("InAppPurchaseManager", root);
			// SoundManager.Play finds its AudioSource with GetComponent on its own object, so the
			// two must share this object.
			SoundManager sound = Add<AudioSource>("SoundManager", root).gameObject.AddComponent<SoundManager>();
			// Play looks clips up by name and plays nothing when no name matches, so every name
			// the game plays must be in this list.
			string[] clips = { "button", "egg_fail", "egg_get_0", "egg_get_1", "egg_get_2", "nest_changed" };
			sound.clips = Array.ConvertAll(clips, c => new AudioClip { name = c });
			Add<GoogleDocsLocalization>("GoogleDocsLocalization", root);

			// The canvas: 100 canvas units to a world unit, in which the bodies move.
			Transform canvas = Node("Canvas", root).transform;
			canvas.localScale = Vector3.one * 0.01f;
			Add<BackgroundPanel>("BackgroundPanel", canvas).spriteClouds = Sprites("cloud", 3);
			MainPanel main = Add<MainPanel>("MainPanel", canvas);
			GamePanel game = Add<GamePanel>("GamePanel", canvas);
			TutorialPanel tutorial = Add<TutorialPanel>("TutorialPanel", canvas);
			PausePopup pause = Add<PausePopup>("PausePopup", canvas);
			ContinuePopup continuePopup = Add<ContinuePopup>("ContinuePopup", canvas);
			ChangeNamePopup changeName = Add<ChangeNamePopup>("ChangeNamePopup", canvas);
			CloudPanel cloud = Add<CloudPanel>("CloudPanel", canvas);

			Transform t = main.transform;
			main.txtHighScore = Label("txtHighScore", t);
			main.txtNetwork = Label("txtNetwork", t, "NO NETWORK CONNECTION").gameObject;
			main.scroller = Add<EnhancedScroller>("scroller", t);
			// The three labels are children of the prefab, so each clone the scroller makes
			// carries its own set for UIRankingItem.Init to fill.
			UIRankingItem row = Prefab("UIRankingItem").AddComponent<UIRankingItem>();
			row.txtRank = Label("txtRank", row.transform);
			row.txtName = Label("txtName", row.transform);
			row.txtScore = Label("txtScore", row.transform);
			main.prefab = row;
			ToggleGroup tabs = Add<ToggleGroup>("tabs", t);
			main.tabs = new Toggle[2];
			// The tab is declared inside the loop, so each listener captures its own toggle
			// instead of the last one.
			for (int i = 0; i < 2; i++) {
				Toggle tab = main.tabs[i] = Add<Toggle>("tab" + i, tabs.transform);
				tab.group = tabs;
				tab.isOn = i == 0;
				// The listener ignores the new value, so OnBtnTab hears from a tab that is turning
				// off as well as from one that is turning on.
				tab.onValueChanged.AddListener(on => main.OnBtnTab(tab));
			}
			main.btnGPGS = Btn("btnGPGS", t, main.OnBtnGPGS).gameObject;
			main.imgGPGSX = Add<Image>("imgGPGSX", main.btnGPGS.transform).gameObject;
			main.btnSound = Add<Toggle>("btnSound", t);
			// On means muted: the toggle's state is written straight through to SoundManager.Mute.
			main.btnSound.onValueChanged.AddListener(on => sound.Mute = on);
			main.btnScore10 = Btn("btnScore10", t, main.OnBtnPlay10);
			main.txtTimer = Label("txtTimer", main.btnScore10.transform);
			main.btnNoAds = Btn("btnNoAds", t, main.OnBtnNoAds);
			main.imgGoogle = new[] { Btn("btnAchievements", t, gpgs.ShowAchievements).gameObject, Btn("btnLeaderboard", t, gpgs.ShowLeaderBoard).gameObject };
			// These listeners are empty, so Tap on either reports success and changes nothing.
			main.imgApple = new[] { Btn("btnGameCenterAchievements", t, () => { }).gameObject, Btn("btnGameCenterLeaderboard", t, () => { }).gameObject };
			Btn("btnPlay", t, main.OnBtnPlay);
			Btn("btnShare", t, main.OnBtnShare);
			Btn("btnChangeName", t, changeName.Show);
			Btn("btnTest", t, main.OnBtnTest);
			main.imgCover = Add<Image>("imgCover", t).gameObject;

			t = game.transform;
			game.spriteSticks = Sprites("stick", 7);
			game.spriteSauce = Sprites("sauce", 6);
			game.spriteToppings = Sprites("topping", 12);
			game.spriteObstacles = Sprites("obstacle", 3);
			game.spriteItems = Sprites("item", 4);
			game.txtScore = Label("txtScore", t);
			game.txtGoal = Label("txtGoal", t);
			game.txtCount = Label("txtCount", t);
			Topping topping = Prefab("Topping").AddComponent<Topping>();
			topping.gameObject.AddComponent<Image>();
			game.pizza = new Pizza[2];
			for (int i = 0; i < 2; i++) {
				// At 150 canvas units up, which is 1.5 world units under the canvas scale.
				Pizza pizza = game.pizza[i] = Add<Pizza>("pizza" + i, t, 0f, 150f);
				Collider(pizza.gameObject, 200f, true, "Pizza");
				pizza.tmSauce = Node("tmSauce", pizza.transform).transform;
				// One Sauce per slice; each needs its pizza, because Sauce.Show asks it for the
				// colour mapping, slice size and slice angle.
				for (int j = 0; j < Pizza.SLICES; j++) {
					Sauce sauce = Add<Image>("sauce" + j, pizza.tmSauce).gameObject.AddComponent<Sauce>();
					sauce.pizza = pizza;
				}
				pizza.tmToppings = Node("tmToppings", pizza.transform).transform;
				pizza.tmSticks = Node("tmSticks", pizza.transform).transform;
				// Both pizzas share this one prefab.
				pizza.prefabTopping = topping;
			}
			game.tmSticks = Node("tmSticks", t).transform;
			GameObject stick = Prefab("Stick");
			stick.AddComponent<Image>();
			Collider(stick, 20f, false, "Stick");
			stick.AddComponent<Rigidbody2D>();
			stick.AddComponent<Stick>();
			game.prefabStick = stick;
			// Item.Init sets the Image on its own object, so the Image and the Item must share one
			// object; the item starts hidden until the game shows it.
			game.item = Add<Image>("imgItem", t).gameObject.AddComponent<Item>();
			Collider(game.item.gameObject, 40f, true, "Item");
			game.item.gameObject.SetActive(false);
			game.imgObstacle = Add<Image>("imgObstacle", t);
			game.imgObstacle.gameObject.SetActive(false);
			Btn("btnFire", t, game.OnBtnFire);
			Btn("btnPause", t, pause.Show);
			game.txtNoAds = Label("txtNoAds", t, "NO VIDEO AVAILABLE NOW").gameObject;
			game.rtmResult = Node("Result", t).transform as RectTransform;
			game.txtResultScore = Label("txtResultScore", game.rtmResult);
			game.txtResultBestScore = Label("txtResultBestScore", game.rtmResult);
			game.btnMain = Btn("btnMain", game.rtmResult, game.OnBtnMain).gameObject;

			t = tutorial.transform;
			tutorial.tutorials = Sprites("tutorial", 3);
			tutorial.img = Add<Image>("imgTutorial", t);
			// Set before activation, so the first screen already shows imgTutorial: tutorial0.
			tutorial.img.overrideSprite = tutorial.tutorials[0];
			Btn("btnPrev", t, tutorial.OnBtnPrev);
			Btn("btnNext", t, tutorial.OnBtnNext);

			Label("txtPause", pause.transform, "PAUSE");
			Btn("btnResume", pause.transform, pause.OnBtnOK);
			Btn("btnQuit", pause.transform, pause.OnBtnCancel);

			Label("txtContinue", continuePopup.transform, "WATCH A VIDEO AND CONTINUE?");
			continuePopup.btnOk = Btn("btnContinue", continuePopup.transform, continuePopup.OnBtnOK);
			Btn("btnGiveUp", continuePopup.transform, continuePopup.OnBtnCancel);

			t = changeName.transform;
			changeName.txtName = Add<InputField>("txtName", t);
			// Type assigns field.text, and it is through this listener that the popup sees the new
			// name.
			changeName.txtName.onValueChanged.AddListener(changeName.OnValueChanged);
			changeName.txtCount = Label("txtCount", t);
			changeName.txtNickname = Label("txtNickname", t, "THIS NAME IS TAKEN").gameObject;
			changeName.txtNickname.AddComponent<TweenScale>();
			Btn("btnNameOK", t, changeName.OnBtnOK);
			Btn("btnNameCancel", t, changeName.OnBtnCancel);

			cloud.animator = cloud.gameObject.AddComponent<Animator>();
			// At STEP, the 0.5 s event falls 15 frames into the Show clip and the 1 s event 30
			// frames in.
			cloud.animator.AddEvent("Show", 0.5f, "ShowEnd");
			cloud.animator.AddEvent("Show", 1f, "HideEnd");
			Add<Image>("imgCloud", cloud.transform);

			scene.SetActive(true);
		}

		public static void Wait(float seconds)
		{
			// Rounds to whole frames: 0.5 s gives 15 frames, 0.01 s gives 0.3, which rounds to 0
			// and runs none, and a negative time runs none.
			for (int i = Mathf.RoundToInt(seconds / STEP); i > 0; i--)
				Engine.Step(STEP);
		}

		/// <summary>
		/// The object of that name, an active one before an inactive one.
		/// </summary>
		public static GameObject Find(string name)
		{
			// Names repeat, e.g. txtCount is both the game panel's label and the name popup's, and
			// txtScore both a game label and a ranking cell's, so the one showing wins; among
			// several of the same standing, the first in Engine.Objects wins.
			return Engine.Objects.Find(go => go.name == name && go.activeInHierarchy) ?? Engine.Objects.Find(go => go.name == name);
		}

		/// <summary>
		/// Taps the button or toggle of that name; an inactive or non-interactable one does nothing.
		/// </summary>
		public static bool Tap(string name)
		{
			GameObject go = Find(name);
			// Find returns an inactive object only when no active one has the name, and such an
			// object cannot be tapped.
			if (go == null || !go.activeInHierarchy)
				return false;
			Button button = go.GetComponent<Button>();
			Toggle toggle = go.GetComponent<Toggle>();
			// A button is tried before a toggle, so an object with both acts as a button.
			if (button != null && button.interactable)
				button.onClick.Invoke();
			else if (toggle != null && toggle.interactable)
				toggle.isOn = toggle.group != null || !toggle.isOn;
			else
				return false;
			return true;
		}

		public static bool Type(string name, string text)
		{
			GameObject go = Find(name);
			InputField field = go == null ? null : go.GetComponent<InputField>();
			// Only an InputField can take text; an empty text is accepted, and Program passes one
			// when no third word follows the name.
			if (field == null || !go.activeInHierarchy || !field.interactable)
				return false;
			field.text = text;
			return true;
		}

		/// <summary>
		/// The active texts, input fields, buttons (off when not interactable), toggles and
		/// pictures named img, top down.
		/// </summary>
		public static string ScreenText()
		{
			StringBuilder screen = new StringBuilder();
			// Root objects in Engine.Objects order, each printed depth first; pooled objects given
			// back sit at the root inactive and are skipped.
			foreach (GameObject go in Engine.Objects)
				if (go.transform.parent == null)
					Print(go.transform, screen);
			return screen.ToString();
		}

		static void Print(Transform t, StringBuilder screen)
		{
			// activeSelf is enough here because the walk never goes below an inactive parent.
			if (!t.gameObject.activeSelf)
				return;
			Text text = t.GetComponent<Text>();
			InputField field = t.GetComponent<InputField>();
			Button button = t.GetComponent<Button>();
			Toggle toggle = t.GetComponent<Toggle>();
			Image image = t.GetComponent<Image>();
			if (text != null)
				screen.AppendLine(t.name + ": " + text.text.Replace("\n", " | "));
			if (field != null)
				screen.AppendLine(t.name + ": [" + field.text + "]");
			if (button != null)
				screen.AppendLine("[" + t.name + (button.interactable ? "]" : " off]"));
			if (toggle != null)
				screen.AppendLine("<" + t.name + (toggle.isOn ? " on>" : " off>"));
			// Only images named img… print their sprite, so sauce slices, toppings and sticks do
			// not flood the screen.
			if (image != null && image.overrideSprite != null && t.name.StartsWith("img"))
				screen.AppendLine(t.name + ": " + image.overrideSprite.name);
			for (int i = 0; i < t.childCount; i++)
				Print(t.GetChild(i), screen);
		}
	}
}
