using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Purchasing;
using fenteZo.Pizza;
using Player;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Each test starts the game as the start does, on fresh saved data, against the game server
/// stand-in on a loopback port; the log is kept for the test to read.
/// </summary>
public abstract class GameTest
{
	protected static readonly string ServerUrl;
	protected readonly StringWriter log = new StringWriter();

	static GameTest()
	{
		int port = FreePort();
		new GameServer(port).Start();
		ServerUrl = string.Format("http://127.0.0.1:{0}/", port);
		Environment.SetEnvironmentVariable("PIZZA_SERVER_URL", ServerUrl);
		PlayerPrefs.path = Path.Combine(Path.GetTempPath(), "pizza-test-prefs.json");
	}

	protected static int FreePort()
	{
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		int port = ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		return port;
	}

	protected GameTest()
	{
		Social.PlayerId = Guid.NewGuid().ToString();
		Console.SetOut(log);
		UserDataManager.Reset();
		UnityEngine.Random.InitState(7);
		AdMob.VideoAvailable = AdMob.VideoWatched = Social.SignInSucceeds = true;
		UnityPurchasing.PaymentsSucceed = false;
		UnityPurchasing.Receipts.Clear();
		Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
		Start();
	}

	/// <summary>
	/// A start of the app on the saved data.
	/// </summary>
	protected static void Start()
	{
		Engine.Reset();
		UserController.req = new pBase();
		UserController.Ranking = new List<pRanking>();
		Game.Build();
		Game.Wait(0.2f);
	}

	protected static GameObject Find(string name) { return Game.Find(name); }
	protected static string Text(string name) { return Find(name).GetComponent<Text>().text; }
	protected static bool Shown(string name) { return Find(name).activeInHierarchy; }
	protected int Count(string text) { return log.ToString().Split(text).Length - 1; }

	protected static float Turn(float from, float to)
	{
		float d = Math.Abs(to - from) % 360f;
		return d > 180f ? 360f - d : d;
	}

	protected static void Tap(params string[] names)
	{
		foreach (string name in names) {
			Assert.True(Game.Tap(name), name);
			Engine.Step(Game.STEP);
		}
	}

	protected static void Play()
	{
		Tap("btnPlay");
		Game.Wait(1.2f);
	}

	protected static Stick CurrentStick { get { return GamePanel.Instance.tmSticks.GetComponentsInChildren<Stick>()[0]; } }

	/// <summary>
	/// Fires the current stick while the pause popup holds the pizza still, turned so that the
	/// slice under the stick has the stick's colour, or another.
	/// </summary>
	protected static void Shoot(bool right)
	{
		Stick stick = CurrentStick;
		Pizza pizza = GamePanel.Instance.Pizza;
		Game.Tap("btnFire");
		Game.Tap("btnPause");
		// The slice is ceil(z / SliceAngle) % Slices for the stick's angle z on the pizza; of the
		// slices that fit, the one farthest from the sticks already there.
		var stuck = pizza.tmSticks.GetComponentsInChildren<Stick>().Select(s => s.transform.localEulerAngles.z).ToList();
		float z = Enumerable.Range(0, pizza.Slices).Where(i => (pizza.Mapping(i % 6) == stick.Index) == right)
			.Select(i => ((i == 0 ? pizza.Slices : i) - 0.5f) * pizza.SliceAngle)
			.OrderByDescending(c => stuck.Select(s => Turn(c, s)).DefaultIfEmpty(360f).Min()).First();
		pizza.transform.eulerAngles = new Vector3(0f, 0f, 360f - z);
		Game.Wait(0.7f);
		Game.Tap("btnResume");
	}

	protected static void ClearStage()
	{
		Pizza pizza = GamePanel.Instance.Pizza;
		for (int i = 0; i < 12 && GamePanel.Instance.Pizza == pizza; i++)
			Shoot(true);
	}

	/// <summary>
	/// A round lost on its first stick, then back to the main screen.
	/// </summary>
	protected static void LostRound()
	{
		Play();
		Shoot(false);
		Game.Wait(1f);
		Tap("btnMain");
		Game.Wait(1.2f);
	}
}
