using UnityEngine;
using System;
using System.Collections;

public class TimeManager : SoldeFen.SSingleton<TimeManager> {

	public enum TimeFormat {
		MS,
	}

	// The device clock until the first sync, then the server's; the engine clock moves it on.
	static long baseTime = DateTimeOffset.UtcNow.ToUnixTimeSeconds();
	static float baseClock = Time.time;

	public static long CurrentTime {
		get {
			return baseTime + (long)(Time.time - baseClock);
		}
	}

	public static long Today {
		get {
			return CurrentTime / 86400;
		}
	}

	Action<long> timerHandlers;
	float elapsed;

	/// <summary>
	/// The handler is called with CurrentTime once a second.
	/// </summary>
	public void AddTimerHandler(Action<long> handler)
	{
		timerHandlers += handler;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		if (elapsed >= 1f) {
			elapsed -= 1f;
			if (timerHandlers != null) {
				timerHandlers(CurrentTime);
			}
		}
	}

	/// <summary>
	/// Asks the game server for its time. When the server fails the clock stays as it is; the
	/// callback runs either way.
	/// </summary>
	public void SyncTime(Action<long> callback)
	{
		StartCoroutine(AsyncSyncTime(callback));
	}

	IEnumerator AsyncSyncTime(Action<long> callback)
	{
		WWW www = new WWW(AppData.ServerURL("time"));
		yield return www;

		long time;
		if (string.IsNullOrEmpty(www.error) && long.TryParse(www.text, out time)) {
			baseTime = time;
			baseClock = Time.time;
		}
		if (callback != null) {
			callback(CurrentTime);
		}
	}

	public static string ToString(long seconds, TimeFormat format)
	{
		return string.Format("{0}:{1:00}", seconds / 60, seconds % 60);
	}
}
