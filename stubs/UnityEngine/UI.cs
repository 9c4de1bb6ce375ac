// Stand-in for Unity's UI (UnityEngine.UI) and its events: the controls keep their state and raise
// their events; nothing is drawn.
using System;
using System.Collections.Generic;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();

		public void AddListener(Action call) { listeners.Add(call); }

		public void Invoke()
		{
			foreach (Action call in listeners.ToArray())
				call();
		}
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();

		public void AddListener(Action<T> call) { listeners.Add(call); }

		public void Invoke(T value)
		{
			foreach (Action<T> call in listeners.ToArray())
				call(value);
		}
	}
}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : MonoBehaviour
	{
		public Color color = new Color(1f, 1f, 1f, 1f);

		public RectTransform rectTransform { get { return transform as RectTransform; } }
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic
	{
		public Sprite overrideSprite;
		public float fillAmount = 1f;

		/// <summary>
		/// Nothing is drawn here, so there is no size to match.
		/// </summary>
		public void SetNativeSize() { }
	}

	public class Selectable : MonoBehaviour
	{
		public bool interactable = true;
	}

	public class Button : Selectable
	{
		public UnityEvent onClick = new UnityEvent();
	}

	public class ToggleGroup : MonoBehaviour { }

	/// <summary>
	/// A toggle of a group turns the others of its group (its group's children) off when it turns on.
	/// </summary>
	public class Toggle : Selectable
	{
		public ToggleGroup group;
		public UnityEvent<bool> onValueChanged = new UnityEvent<bool>();
		bool on;

		public bool isOn {
			get { return on; }
			set {
				if (on == value)
					return;
				on = value;
				if (on && group != null)
					foreach (Toggle other in group.GetComponentsInChildren<Toggle>())
						if (other != this && other.group == group)
							other.isOn = false;
				onValueChanged.Invoke(on);
			}
		}
	}

	/// <summary>
	/// Raises onValueChanged whenever its text changes, also when code sets it.
	/// </summary>
	public class InputField : Selectable
	{
		public UnityEvent<string> onValueChanged = new UnityEvent<string>();
		string value = "";

		public string text {
			get { return value; }
			set {
				if (this.value == value)
					return;
				this.value = value;
				onValueChanged.Invoke(value);
			}
		}
	}
}
