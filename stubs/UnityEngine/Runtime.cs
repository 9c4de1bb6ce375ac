// Stand-in for the rest of the Unity engine that the game's scripts call: time, screen, device,
// log, saved preferences (kept in a file), resources (a Resources folder beside the program), web
// requests, assets, sound (logged: the speaker's stand-in), animation events, 2D physics parts
// and JSON (handed on to Newtonsoft.Json).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net.Http;
using System.Text;
using Newtonsoft.Json;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static int frameCount { get; internal set; }
	}

	public static class Screen
	{
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public enum NetworkReachability { NotReachable, ReachableViaCarrierDataNetwork, ReachableViaLocalAreaNetwork }

	public enum SystemLanguage { English, Korean }

	public static class Application
	{
		public static NetworkReachability internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;

		/// <summary>
		/// The device's language, read from the culture it runs in; English where none fits.
		/// </summary>
		public static SystemLanguage systemLanguage = Enum.TryParse(CultureInfo.CurrentUICulture.EnglishName.Split(' ')[0], out SystemLanguage language) ? language : SystemLanguage.English;

		public static void Quit() { Debug.Log("[Application] Quit"); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogFormat(string format, params object[] args) { Log(string.Format(format, args)); }
	}

	public static class PlayerPrefs
	{
		/// <summary>
		/// The file the preferences are kept in, so a second start finds them.
		/// </summary>
		public static string path = Path.Combine(Environment.CurrentDirectory, "PlayerPrefs.json");
		static Dictionary<string, string> values;

		static Dictionary<string, string> Values {
			get {
				if (values == null)
					values = File.Exists(path) ? JsonConvert.DeserializeObject<Dictionary<string, string>>(File.ReadAllText(path)) : new Dictionary<string, string>();
				return values;
			}
		}

		public static string GetString(string key, string defaultValue = "")
		{
			string value;
			return Values.TryGetValue(key, out value) ? value : defaultValue;
		}

		public static int GetInt(string key, int defaultValue = 0) { return int.Parse(GetString(key, defaultValue.ToString())); }
		public static void SetInt(string key, int value) { SetString(key, value.ToString()); }

		public static void SetString(string key, string value)
		{
			Values[key] = value;
			File.WriteAllText(path, JsonConvert.SerializeObject(Values));
		}

		public static void DeleteAll()
		{
			values = new Dictionary<string, string>();
			File.Delete(path);
		}
	}

	public class TextAsset : Object
	{
		public string text { get; private set; }

		public TextAsset(string text) { this.text = text; }
	}

	public class Texture2D : Object
	{
		public int width, height;

		public Texture2D(int width, int height) { this.width = width; this.height = height; }
	}

	public class Sprite : Object
	{
		public Texture2D texture;
		public Rect rect;

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot)
		{
			return new Sprite { texture = texture, rect = rect };
		}
	}

	public class AudioClip : Object { }

	public class AssetBundle : Object
	{
		readonly Object[] assets;

		public AssetBundle(params Object[] assets) { this.assets = assets; }

		public Object[] LoadAllAssets(Type type) { return Array.FindAll(assets, type.IsInstanceOfType); }
	}

	/// <summary>
	/// Loads from the Resources folder beside the program: text files as TextAsset, any other file
	/// as a blank Sprite of its name.
	/// </summary>
	public static class Resources
	{
		static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object
		{
			string dir = Path.GetDirectoryName(Path.Combine(Root, path));
			string file = Directory.Exists(dir) ? Array.Find(Directory.GetFiles(dir), f => Path.GetFileNameWithoutExtension(f) == Path.GetFileName(path)) : null;
			return file == null ? null : Create<T>(file);
		}

		public static T[] LoadAll<T>(string path) where T : Object
		{
			string dir = Path.Combine(Root, path);
			var all = new List<T>();
			if (Directory.Exists(dir))
				foreach (string file in Directory.GetFiles(dir)) {
					T asset = Create<T>(file);
					if (asset != null)
						all.Add(asset);
				}
			return all.ToArray();
		}

		static T Create<T>(string file) where T : Object
		{
			Object asset = null;
			if (typeof(T).IsAssignableFrom(typeof(TextAsset)) && Path.GetExtension(file) == ".txt")
				asset = new TextAsset(File.ReadAllText(file));
			else if (typeof(T).IsAssignableFrom(typeof(Sprite)))
				asset = new Sprite();
			if (asset != null)
				asset.name = Path.GetFileNameWithoutExtension(file);
			return asset as T;
		}
	}

	public class WaitForSeconds
	{
		internal readonly float until;

		public WaitForSeconds(float seconds) { until = Time.time + seconds; }
	}

	/// <summary>
	/// A web request (GET, or POST with a body) that finishes at once.
	/// </summary>
	public class WWW : IDisposable
	{
		static readonly HttpClient client = new HttpClient { Timeout = TimeSpan.FromSeconds(10) };

		public byte[] bytes { get; private set; }
		public string text { get; private set; }
		public string error { get; private set; }

		public WWW(string url) : this(url, null) { }

		public WWW(string url, byte[] postData)
		{
			try {
				HttpResponseMessage response = postData == null ? client.GetAsync(url).Result : client.PostAsync(url, new ByteArrayContent(postData)).Result;
				bytes = response.Content.ReadAsByteArrayAsync().Result;
				if (!response.IsSuccessStatusCode)
					error = string.Format("{0} {1}", (int)response.StatusCode, response.ReasonPhrase);
			} catch (Exception e) {
				bytes = new byte[0];
				error = e.GetBaseException().Message;
			}
			text = Encoding.UTF8.GetString(bytes);
		}

		/// <summary>
		/// The size comes from a PNG header; anything else gives Unity's 8x8 stand-in image.
		/// </summary>
		public Texture2D texture {
			get {
				bool png = bytes.Length >= 24 && bytes[1] == 'P' && bytes[2] == 'N' && bytes[3] == 'G';
				return png ? new Texture2D(BigEndian(16), BigEndian(20)) : new Texture2D(8, 8);
			}
		}

		int BigEndian(int at) { return bytes[at] << 24 | bytes[at + 1] << 16 | bytes[at + 2] << 8 | bytes[at + 3]; }

		public void Dispose() { }
	}

	public static class JsonUtility
	{
		public static string ToJson(object obj) { return JsonConvert.SerializeObject(obj); }
		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json); }
	}

	public class Renderer : Component { }

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite;
	}

	public class AudioSource : Component
	{
		public void PlayOneShot(AudioClip clip) { Debug.Log("[Sound] " + clip.name); }
	}

	/// <summary>
	/// Plays a clip by firing its animation events by name, each after its time.
	/// </summary>
	public class Animator : Component
	{
		readonly Dictionary<string, List<KeyValuePair<float, string>>> clips = new Dictionary<string, List<KeyValuePair<float, string>>>();
		List<KeyValuePair<float, string>> playing;
		float start;
		int next;

		/// <summary>
		/// Registers an event of a clip, as the animation editor does (not a Unity API).
		/// </summary>
		public void AddEvent(string clip, float time, string function)
		{
			if (!clips.ContainsKey(clip))
				clips[clip] = new List<KeyValuePair<float, string>>();
			clips[clip].Add(new KeyValuePair<float, string>(time, function));
		}

		public void Play(string clip)
		{
			clips.TryGetValue(clip, out playing);
			start = Time.time;
			next = 0;
		}

		void Update()
		{
			while (playing != null && next < playing.Count && Time.time - start >= playing[next].Key)
				Engine.SendMessage(gameObject, playing[next++].Value);
		}
	}

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
	}

	/// <summary>
	/// A circle of radius about offset, both in the object's own units.
	/// </summary>
	public class Collider2D : Component
	{
		public bool isTrigger;
		public float radius = 0.5f;
		public Vector2 offset;

		internal bool Overlaps(Collider2D other)
		{
			Vector3 d = transform.TransformPoint(offset) - other.transform.TransformPoint(other.offset);
			float reach = radius * Math.Abs(transform.lossyScale.x) + other.radius * Math.Abs(other.transform.lossyScale.x);
			return d.x * d.x + d.y * d.y < reach * reach;
		}
	}
}
