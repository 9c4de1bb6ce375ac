// Stand-in for the engine's player loop (not a Unity API): the start and the tests drive frames
// through it. Each frame runs Start, plain 2D physics with trigger messages, Update, coroutines and
// LateUpdate on the active objects, finding the messages by reflection as Unity does.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public int frame;
		}

		public static readonly List<GameObject> Objects = new List<GameObject>();
		static readonly List<Routine> routines = new List<Routine>();
		static HashSet<KeyValuePair<Collider2D, Collider2D>> touching = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
		static readonly Dictionary<KeyValuePair<Type, string>, MethodInfo> methods = new Dictionary<KeyValuePair<Type, string>, MethodInfo>();

		/// <summary>
		/// Destroys every object, as when the app starts anew; the sign-in is not kept.
		/// </summary>
		public static void Reset()
		{
			foreach (GameObject go in Objects) {
				go.destroyed = true;
				foreach (Component c in go.components)
					c.destroyed = true;
			}
			Objects.Clear();
			routines.Clear();
			touching.Clear();
			Social.SignOut();
		}

		public static void Step(float deltaTime)
		{
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.frameCount++;
			foreach (Component c in Live())
				if (!c.started && Alive(c)) {
					c.started = true;
					Send(c, "Start");
				}
			Physics(deltaTime);
			foreach (Component c in Live())
				if (Alive(c))
					Send(c, "Update");
			foreach (Routine r in routines.ToArray()) {
				if (!Alive(r.owner)) {
					routines.Remove(r);
					continue;
				}
				// A yielded nested IEnumerator is never run here, and the outer coroutine goes on
				// next frame; Unity runs the nested one and waits for it to end.
				WaitForSeconds wait = r.body.Current as WaitForSeconds;
				if (r.frame == Time.frameCount || (wait != null && Time.time < wait.until))
					continue;
				if (!r.body.MoveNext())
					routines.Remove(r);
			}
			foreach (Component c in Live())
				if (Alive(c))
					Send(c, "LateUpdate");
		}

		static List<Component> Live()
		{
			var live = new List<Component>();
			foreach (GameObject go in Objects.ToArray())
				if (go.activeInHierarchy)
					live.AddRange(go.components);
			return live;
		}

		static bool Alive(Component c) { return c != null && c.awoken && c.gameObject.activeInHierarchy; }

		internal static void Awaken(GameObject go)
		{
			if (!go.activeInHierarchy)
				return;
			foreach (Component c in go.components.ToArray()) {
				if (c.awoken)
					continue;
				c.awoken = true;
				Send(c, "Awake");
				if (!go.activeInHierarchy)
					return;
			}
			foreach (Transform child in go.transform.children.ToArray())
				Awaken(child.gameObject);
		}

		internal static void StartCoroutine(MonoBehaviour owner, IEnumerator body)
		{
			if (body.MoveNext())
				routines.Add(new Routine { owner = owner, body = body, frame = Time.frameCount });
		}

		internal static void SendMessage(GameObject go, string message, params object[] args)
		{
			if (go.activeInHierarchy)
				foreach (Component c in go.components.ToArray())
					Send(c, message, args);
		}

		static void Send(Component c, string message, params object[] args)
		{
			var key = new KeyValuePair<Type, string>(c.GetType(), message);
			MethodInfo m;
			if (!methods.TryGetValue(key, out m)) {
				for (Type t = key.Key; m == null && t != typeof(Component); t = t.BaseType)
					m = Array.Find(t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
						x => x.Name == message && x.GetParameters().Length == args.Length);
				methods[key] = m;
			}
			// An exception thrown by a message leaves Step at once and skips the rest of the
			// frame, whereas Unity logs it and goes on with the other scripts.
			if (m != null)
				m.Invoke(c, BindingFlags.DoNotWrapExceptions, null, args, null);
		}

		/// <summary>
		/// Bodies move by their velocity; a pair of colliders that starts to overlap, one of them a
		/// trigger and one with a body, gets OnTriggerEnter2D on both objects.
		/// </summary>
		static void Physics(float deltaTime)
		{
			var colliders = new List<Collider2D>();
			foreach (Component c in Live()) {
				Rigidbody2D body = c as Rigidbody2D;
				if (body != null)
					body.transform.position = body.transform.position + (Vector3)(body.velocity * deltaTime);
				if (c is Collider2D)
					colliders.Add((Collider2D)c);
			}
			var now = new HashSet<KeyValuePair<Collider2D, Collider2D>>();
			var enter = new List<KeyValuePair<Collider2D, Collider2D>>();
			for (int i = 0; i < colliders.Count; i++)
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider2D a = colliders[i], b = colliders[j];
					if (!(a.isTrigger || b.isTrigger) || (a.GetComponent<Rigidbody2D>() == null && b.GetComponent<Rigidbody2D>() == null) || !a.Overlaps(b))
						continue;
					var pair = new KeyValuePair<Collider2D, Collider2D>(a, b);
					now.Add(pair);
					if (!touching.Contains(pair))
						enter.Add(pair);
				}
			touching = now;
			// Only the start of an overlap is reported; Unity also sends OnTriggerStay2D and
			// OnTriggerExit2D, which this loop never does.
			foreach (var pair in enter) {
				SendMessage(pair.Key.gameObject, "OnTriggerEnter2D", pair.Value);
				SendMessage(pair.Value.gameObject, "OnTriggerEnter2D", pair.Key);
			}
		}
	}
}
