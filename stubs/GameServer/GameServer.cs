// Stand-in for the game's server, which is not rebuilt here: HTTP on a loopback port, its data in
// memory. update registers or updates a user and sends it back, ranking lists the users by best
// score with the asked ranking type, checkname tells whether a nickname is taken, time gives the
// server's clock in seconds.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;

public class GameServer
{
	class User
	{
		public string UserID, Name, GoogleID;
		public long Score;
	}

	readonly List<User> users = new List<User>();
	readonly HttpListener listener = new HttpListener();

	public GameServer(int port)
	{
		listener.Prefixes.Add(string.Format("http://127.0.0.1:{0}/", port));
	}

	public void Start()
	{
		listener.Start();
		new Thread(Serve) { IsBackground = true }.Start();
	}

	void Serve()
	{
		while (true) {
			HttpListenerContext context = listener.GetContext();
			string body = new StreamReader(context.Request.InputStream).ReadToEnd();
			string answer;
			lock (users)
				answer = Answer(context.Request.Url.AbsolutePath.Trim('/'), body.Length > 0 ? JObject.Parse(body) : new JObject());
			byte[] bytes = Encoding.UTF8.GetBytes(answer ?? "not found");
			context.Response.StatusCode = answer == null ? 404 : 200;
			context.Response.OutputStream.Write(bytes, 0, bytes.Length);
			context.Response.Close();
		}
	}

	string Answer(string path, JObject req)
	{
		switch (path) {
		case "update":
			return JsonConvert.SerializeObject(new { User = Update(req["User"]) });
		case "ranking":
			var rows = users.OrderByDescending(u => u.Score).Take(100).Select((u, i) => new { Rank = i + 1, u.UserID, u.Name, u.Score });
			return JsonConvert.SerializeObject(new { Ranking = rows, RankingType = (int?)req["RankingType"] ?? 0 });
		case "checkname":
			string name = (string)req["Nickname"];
			return JsonConvert.SerializeObject(new { Nickname = name, Exists = users.Any(u => u.Name == name) });
		case "time":
			return DateTimeOffset.UtcNow.ToUnixTimeSeconds().ToString();
		}
		return null;
	}

	/// <summary>
	/// A user without a known UserID is found by GoogleID when that is given (keeping its name),
	/// else registered. The best score is kept.
	/// </summary>
	User Update(JToken u)
	{
		string id = (string)u["UserID"] ?? "", googleId = (string)u["GoogleID"] ?? "", name = (string)u["Name"] ?? "Guest";
		User user = users.Find(x => id.Length > 0 && x.UserID == id);
		if (user != null) {
			user.Name = name;
		} else if ((user = users.Find(x => googleId.Length > 0 && x.GoogleID == googleId)) == null) {
			user = new User { UserID = (users.Count + 1).ToString(), Name = name };
			users.Add(user);
		}
		if (googleId.Length > 0)
			user.GoogleID = googleId;
		user.Score = Math.Max(user.Score, (long?)u["Score"] ?? 0);
		return user;
	}
}
