// Stand-in for the Unity engine's object model (Object, GameObject, Component, MonoBehaviour,
// Transform, RectTransform): just what the game's scripts use, so they run without the engine.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		internal bool destroyed;
		string objectName = "";

		public virtual string name { get { return objectName; } set { objectName = value; } }

		// A destroyed object compares equal to null, as in Unity.
		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }
		public static bool operator ==(Object a, Object b) { return IsNull(a) ? IsNull(b) : ReferenceEquals(a, b); }
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		/// <summary>
		/// Compares references only, so a destroyed object's Equals(null) gives false in this stub,
		/// whereas Unity's Equals treats a destroyed object as null, as the == operator does.
		/// </summary>
		public override bool Equals(object o) { return ReferenceEquals(this, o); }
		public override int GetHashCode() { return base.GetHashCode(); }

		public static T FindObjectOfType<T>() where T : Object
		{
			foreach (GameObject go in Engine.Objects) {
				T found = go.activeInHierarchy ? go.GetComponent<T>() : null;
				if (found != null)
					return found;
			}
			return null;
		}

		/// <summary>
		/// Clones the object's whole GameObject tree under parent. Fields that point inside the
		/// original tree point at the cloned parts, as with a prefab.
		/// </summary>
		public static T Instantiate<T>(T original, Transform parent) where T : Object
		{
			Component part = original as Component;
			GameObject source = part != null ? part.gameObject : original as GameObject;
			var map = new Dictionary<Object, Object>();
			// The root copy keeps the original's name in this stub, while Unity appends "(Clone)"
			// to the name of the instantiated root.
			GameObject copy = source.Clone(map);
			foreach (var pair in map)
				if (pair.Key is Component && !(pair.Key is Transform))
					CopyFields(pair.Key, pair.Value, map);
			copy.transform.SetParent(parent, false);
			return (T)map[original];
		}

		/// <summary>
		/// Copies every instance field, private and non-serialized ones too, and shares any
		/// reference that is neither an Object nor an Object array, whereas Unity copies only
		/// serialized fields and deep-copies serializable classes and lists.
		/// </summary>
		static void CopyFields(Object from, Object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != typeof(Component); t = t.BaseType) {
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					object value = f.GetValue(from);
					Object[] array = value as Object[];
					if (array != null) {
						array = (Object[])array.Clone();
						for (int i = 0; i < array.Length; i++)
							array[i] = Remap(array[i], map);
						value = array;
					}
					f.SetValue(to, value is Object ? Remap((Object)value, map) : value);
				}
			}
		}

		static Object Remap(Object o, Dictionary<Object, Object> map)
		{
			Object copy;
			return o != null && map.TryGetValue(o, out copy) ? copy : o;
		}
	}

	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true;
		public string tag = "Untagged";

		public Transform transform { get; private set; }

		public GameObject(string name = "New Game Object")
		{
			this.name = name;
			// Every object gets a RectTransform in this stub, whereas a new GameObject in Unity
			// gets a plain Transform.
			transform = new RectTransform();
			transform.gameObject = this;
			components.Add(transform);
			Engine.Objects.Add(this);
		}

		public bool activeSelf { get { return active; } }

		public bool activeInHierarchy {
			get { return active && !destroyed && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); }
		}

		public void SetActive(bool value)
		{
			active = value;
			Engine.Awaken(this);
		}

		public bool CompareTag(string tag) { return this.tag == tag; }

		public T GetComponent<T>()
		{
			foreach (Component c in components)
				if (c is T)
					return (T)(object)c;
			return default(T);
		}

		public T AddComponent<T>() where T : Component
		{
			T c = Activator.CreateInstance<T>();
			c.gameObject = this;
			components.Add(c);
			Engine.Awaken(this);
			return c;
		}

		internal GameObject Clone(Dictionary<Object, Object> map)
		{
			GameObject copy = new GameObject(name);
			copy.active = false;
			copy.tag = tag;
			map[this] = copy;
			map[transform] = copy.transform;
			copy.transform.CopyPose(transform);
			foreach (Component c in components) {
				if (c is Transform)
					continue;
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				map[c] = n;
			}
			foreach (Transform child in transform.children)
				child.gameObject.Clone(map).transform.SetParent(copy.transform, false);
			copy.active = active;
			return copy;
		}
	}

	public class Component : Object
	{
		internal bool awoken, started;

		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public bool CompareTag(string tag) { return gameObject.CompareTag(tag); }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }

		/// <summary>
		/// Takes at most one component per object and includes inactive children, unlike Unity,
		/// which returns every matching component and by default skips inactive objects.
		/// </summary>
		public T[] GetComponentsInChildren<T>()
		{
			var found = new List<T>();
			T own = GetComponent<T>();
			if (own != null)
				found.Add(own);
			foreach (Transform child in transform.children)
				found.AddRange(child.GetComponentsInChildren<T>());
			return found.ToArray();
		}
	}

	public class MonoBehaviour : Component
	{
		public void StartCoroutine(IEnumerator routine)
		{
			Engine.StartCoroutine(this, routine);
		}
	}

	/// <summary>
	/// Position, scale and a rotation about z. The world pose follows the parents' position,
	/// z rotation and scale; euler angles read back in 0..360 as in Unity.
	/// </summary>
	public class Transform : Component
	{
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Vector3 localScale = Vector3.one;
		float rotation;

		public Transform parent { get { return parentTransform; } }
		public int childCount { get { return children.Count; } }
		public Transform GetChild(int index) { return children[index]; }

		public void SetParent(Transform parent) { SetParent(parent, true); }

		public void SetParent(Transform parent, bool worldPositionStays)
		{
			Vector3 pos = position, scale = lossyScale;
			float rot = WorldRotation;
			if (parentTransform != null)
				parentTransform.children.Remove(this);
			parentTransform = parent;
			if (parent != null)
				parent.children.Add(this);
			if (worldPositionStays) {
				position = pos;
				rotation = rot - (parent == null ? 0f : parent.WorldRotation);
				Vector3 ps = parent == null ? Vector3.one : parent.lossyScale;
				localScale = new Vector3(scale.x / ps.x, scale.y / ps.y, scale.z / ps.z);
			}
			Engine.Awaken(gameObject);
		}

		float WorldRotation { get { return parentTransform == null ? rotation : parentTransform.WorldRotation + rotation; } }

		internal Vector3 lossyScale {
			get {
				Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				return new Vector3(ps.x * localScale.x, ps.y * localScale.y, ps.z * localScale.z);
			}
		}

		static Vector3 Rotate(Vector3 v, float degrees)
		{
			double r = degrees * Math.PI / 180.0, cos = Math.Cos(r), sin = Math.Sin(r);
			return new Vector3((float)(v.x * cos - v.y * sin), (float)(v.x * sin + v.y * cos), v.z);
		}

		static float Angle(float degrees) { return ((degrees % 360f) + 360f) % 360f; }

		public Vector3 TransformPoint(Vector3 point)
		{
			Vector3 s = lossyScale;
			return position + Rotate(new Vector3(point.x * s.x, point.y * s.y, point.z * s.z), WorldRotation);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 d = Rotate(point - position, -WorldRotation), s = lossyScale;
			return new Vector3(d.x / s.x, d.y / s.y, d.z / s.z);
		}

		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}

		public Vector3 eulerAngles {
			get { return new Vector3(0f, 0f, Angle(WorldRotation)); }
			set { rotation = value.z - (parentTransform == null ? 0f : parentTransform.WorldRotation); }
		}

		public Vector3 localEulerAngles {
			get { return new Vector3(0f, 0f, Angle(rotation)); }
			set { rotation = value.z; }
		}

		internal void CopyPose(Transform from)
		{
			localPosition = from.localPosition;
			localScale = from.localScale;
			rotation = from.rotation;
		}
	}

	public class RectTransform : Transform
	{
		/// <summary>
		/// Equal to localPosition in this stub, whereas Unity measures it from the anchors, so in
		/// Unity the two match only for some anchor setups.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return localPosition; }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
	}
}
