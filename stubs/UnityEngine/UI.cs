// Stand-in for the Unity engine's UI (UnityEngine.UI, UnityEngine.Events, UnityEngine.EventSystems).
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine.Events
{
	public class UnityEvent
	{
		readonly List<Action> listeners = new List<Action>();
		public void AddListener(Action call) => listeners.Add(call);
		public void Invoke() => listeners.ToList().ForEach(l => l());
	}

	public class UnityEvent<T>
	{
		readonly List<Action<T>> listeners = new List<Action<T>>();
		public void AddListener(Action<T> call) => listeners.Add(call);
		public void Invoke(T value) => listeners.ToList().ForEach(l => l(value));
	}
}

namespace UnityEngine.EventSystems
{
	/// <summary>Pointer-down and pointer-up listeners, as on the pedals and steering buttons.</summary>
	public class EventTrigger : Behaviour
	{
		/// <summary>
		/// Unity's EventTrigger has no such fields; it holds a triggers list of entries keyed by
		/// EventTriggerType.
		/// </summary>
		public Events.UnityEvent pointerDown = new Events.UnityEvent(), pointerUp = new Events.UnityEvent();
	}
}

namespace UnityEngine.UI
{
	public class Graphic : Behaviour
	{
		public Color color = Color.white;
	}

	public class Text : Graphic
	{
		public string text = "";
	}

	public class Image : Graphic { }

	public class Button : Behaviour
	{
		public bool interactable = true;
		public Events.UnityEvent onClick = new Events.UnityEvent();
	}

	public class Toggle : Behaviour
	{
		bool on = true;
		public Events.UnityEvent<bool> onValueChanged = new Events.UnityEvent<bool>();

		public bool isOn {
			get => on;
			set {
				if (on != value) {
					on = value;
					onValueChanged.Invoke(value);
				}
			}
		}
	}
}
