// Stand-in for the Unity engine (UnityEngine): objects, game objects, components and behaviours.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		static int count;
		internal readonly int id = ++count;
		internal bool destroyed;

		public virtual string name { get; set; }

		internal virtual bool Gone => destroyed;

		public static implicit operator bool(Object o) => !(o is null) && !o.Gone;
		public static bool operator ==(Object a, Object b) => a ? (object)a == b : !b;
		public static bool operator !=(Object a, Object b) => !(a == b);
		public override bool Equals(object o) => base.Equals(o);
		public override int GetHashCode() => id;

		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) => Engine.Instantiate(original, position, rotation);
		public static T FindObjectOfType<T>() where T : Object => (T)FindObjectOfType(typeof(T));
		public static Object FindObjectOfType(Type type) => Engine.Live().SelectMany(g => g.components).FirstOrDefault(type.IsInstanceOfType);
		/// <summary>
		/// The cast to GameObject means a Component argument throws InvalidCastException in this
		/// stub, unlike Unity, where DestroyImmediate on a component removes just that component.
		/// </summary>
		public static void DestroyImmediate(Object obj) => Engine.Destroy((GameObject)obj);
		/// <summary>
		/// A Component argument throws InvalidCastException in this stub, unlike Unity, which
		/// accepts a component and keeps its whole GameObject across scene loads.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) => ((GameObject)target).kept = true;
	}

	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		internal readonly List<Component> components = new List<Component>();
		internal bool active = true, kept, asset;

		public GameObject(string name = "GameObject")
		{
			this.name = name;
			transform = new Transform { gameObject = this };
			components.Add(transform);
			Engine.all.Add(this);
		}

		public Transform transform { get; }
		public bool activeSelf => active;
		public bool activeInHierarchy => active && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public bool CompareTag(string t) => tag == t;
		public T GetComponent<T>() where T : Component => (T)components.FirstOrDefault(c => c is T);

		public T AddComponent<T>() where T : Component, new()
		{
			var c = new T { gameObject = this };
			components.Add(c);
			if (!Engine.building && !asset && activeInHierarchy) {
				Engine.Wake(this, false);
			}
			return c;
		}

		public void SetActive(bool value)
		{
			if (value == active) {
				return;
			}
			bool live = !asset && !Engine.building && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
			if (!value && live) {
				Engine.Deactivate(this);
			}
			active = value;
			if (value && live) {
				Engine.Wake(this, true);
			}
		}

		public static GameObject FindGameObjectWithTag(string tag) => Engine.Live().FirstOrDefault(g => g.tag == tag);

		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			Require(Engine.Send(this, methodName, value), methodName, options);
		}

		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver)
		{
			bool received = false;
			for (var t = transform; t != null; t = t.parent) {
				received |= Engine.Send(t.gameObject, methodName, value);
			}
			Require(received, methodName, options);
		}

		public void SendMessageUpwards(string methodName, SendMessageOptions options) => SendMessageUpwards(methodName, null, options);

		static void Require(bool received, string methodName, SendMessageOptions options)
		{
			if (!received && options == SendMessageOptions.RequireReceiver) {
				Debug.LogError("SendMessage " + methodName + " has no receiver!");
			}
		}
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public override string name { get => gameObject.name; set => gameObject.name = value; }
		internal override bool Gone => destroyed || gameObject is null || gameObject.destroyed;

		public T GetComponent<T>() where T : Component => gameObject.GetComponent<T>();
		public bool CompareTag(string t) => gameObject.CompareTag(t);
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessage(methodName, value, options);
		public void SendMessageUpwards(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) => gameObject.SendMessageUpwards(methodName, value, options);
		public void SendMessageUpwards(string methodName, SendMessageOptions options) => gameObject.SendMessageUpwards(methodName, options);
	}

	public class Transform : Component, IEnumerable
	{
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;
		public Vector3 localScale = Vector3.one;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Only SetParent can change the parent in this stub, while Unity's Transform.parent also
		/// has a public setter.
		/// </summary>
		public Transform parent { get; private set; }

		public Vector3 position {
			// World position here ignores every parent's localScale, unlike Unity, where parent
			// scale multiplies the local offset.
			get => parent == null ? localPosition : parent.position + parent.rotation * localPosition;
			set => localPosition = parent == null ? value : Quaternion.Inverse(parent.rotation) * (value - parent.position);
		}

		public Quaternion rotation {
			get => parent == null ? localRotation : parent.rotation * localRotation;
			set => localRotation = parent == null ? value : Quaternion.Inverse(parent.rotation) * value;
		}

		public Vector3 eulerAngles => rotation.eulerAngles;
		public Vector3 right => rotation * Vector3.right;
		public Vector3 forward => rotation * Vector3.forward;

		public void SetParent(Transform newParent, bool worldPositionStays = true)
		{
			var pos = position;
			var rot = rotation;
			parent?.children.Remove(this);
			parent = newParent;
			newParent?.children.Add(this);
			// Only position and rotation are kept, while Unity with worldPositionStays also
			// adjusts localScale to keep the world scale.
			if (worldPositionStays) {
				position = pos;
				rotation = rot;
			}
		}

		internal bool IsChildOf(Transform other) => this == other || (parent != null && parent.IsChildOf(other));

		public void Rotate(Vector3 eulers) => localRotation = localRotation * Quaternion.Euler(eulers);

		public void RotateAround(Vector3 point, Vector3 axis, float angle)
		{
			var q = Quaternion.AngleAxis(angle, axis);
			position = point + q * (position - point);
			rotation = q * rotation;
		}

		public void RotateAround(Vector3 axis, float angle) => RotateAround(position, axis, angle);

		public IEnumerator GetEnumerator() => children.ToList().GetEnumerator();
	}

	public class Behaviour : Component
	{
		[SerializeField] bool enabledSelf = true;
		internal bool awakened, started;

		public bool enabled {
			get => enabledSelf;
			set {
				if (value == enabledSelf) {
					return;
				}
				enabledSelf = value;
				if (awakened && gameObject.activeInHierarchy) {
					Engine.Call(this, value ? "OnEnable" : "OnDisable");
				}
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		public void Invoke(string methodName, float time) => Engine.invokes.Add(new Engine.Pending { owner = this, method = methodName, at = Time.time + time });
		public void CancelInvoke(string methodName) => Engine.invokes.RemoveAll(p => p.owner == this && p.method == methodName);

		public void StartCoroutine(string methodName, object value = null)
		{
			var m = Engine.Find(GetType(), methodName, value == null ? 0 : 1);
			StartCoroutine((IEnumerator)m.Invoke(this, value == null ? null : new[] { value }));
		}

		/// <summary>
		/// Returns nothing, unlike Unity's StartCoroutine, which returns a Coroutine.
		/// </summary>
		public void StartCoroutine(IEnumerator routine) => Engine.Step(new Engine.Pending { owner = this, routine = routine });
	}

	public class WaitForSeconds
	{
		internal readonly float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute { }

	[AttributeUsage(AttributeTargets.Field)]
	public class HideInInspector : Attribute { }

	[AttributeUsage(AttributeTargets.Field, AllowMultiple = true)]
	public class SpaceAttribute : Attribute
	{
		public SpaceAttribute(float height) { }
	}
}
