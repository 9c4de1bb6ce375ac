using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Text;

/// <summary>
/// The game server's client. Each answer comes back on a later frame.
/// </summary>
public class UserController : SoldeFen.SSingleton<UserController> {

	public static pBase req = new pBase();
	public static List<pRanking> Ranking = new List<pRanking>();
	/// <summary>
	/// The ranking type of the last ranking answer.
	/// </summary>
	public static int CurrentType;

	/// <summary>
	/// Sends the user; the server registers it when it has no ID yet. The ID it gives is kept,
	/// so the next start finds the same user.
	/// </summary>
	public static void Update(pBase req, Action<pBase> callback)
	{
		Send<pBase>("update", req, (pBase res) => {
			UserData.Current.ID = res.User.UserID;
			req.User.UserID = res.User.UserID;
			if (callback != null) {
				callback(res);
			}
		});
	}

	public static void GetRanking(pBase req, Action<pBase> callback = null)
	{
		Send<pBase>("ranking", req, (pBase res) => {
			Ranking = res.Ranking ?? new List<pRanking>();
			CurrentType = res.RankingType;
			if (callback != null) {
				callback(res);
			}
		});
	}

	public static void CheckName(pCheckNickname req, Action<pCheckNickname> callback)
	{
		Send<pCheckNickname>("checkname", req, callback);
	}

	/// <summary>
	/// Puts the new name on the user's own rows of the ranking.
	/// </summary>
	public static void ChangeName()
	{
		foreach (pRanking row in Ranking) {
			if (row.UserID == req.User.UserID) {
				row.Name = req.User.Name;
			}
		}
	}

	static void Send<T>(string url, object body, Action<T> callback)
	{
		Instance.StartCoroutine(AsyncSend(url, body, callback));
	}

	static IEnumerator AsyncSend<T>(string url, object body, Action<T> callback)
	{
		WWW www = new WWW(AppData.ServerURL(url), Encoding.UTF8.GetBytes(JsonUtility.ToJson(body)));
		yield return www;

		if (string.IsNullOrEmpty(www.error)) {
			callback(JsonUtility.FromJson<T>(www.text));
		} else {
			Debug.LogWarning(string.Format("{0}: {1}", url, www.error));
		}
	}
}
