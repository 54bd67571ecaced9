// Stand-in for the Unity engine's physics, camera, renderers, light and sound components.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	/// <summary>A box, turned with its object.</summary>
	public class Collider : Component
	{
		public Vector3 center, size = Vector3.one;
		public bool isTrigger;

		internal Vector3 Middle => transform.position + transform.rotation * center;

		internal Vector3 HalfExtents {
			get {
				var q = transform.rotation;
				Vector3 a = q * new Vector3(size.x / 2, 0, 0), b = q * new Vector3(0, size.y / 2, 0), c = q * new Vector3(0, 0, size.z / 2);
				return new Vector3(Math.Abs(a.x) + Math.Abs(b.x) + Math.Abs(c.x), Math.Abs(a.y) + Math.Abs(b.y) + Math.Abs(c.y), Math.Abs(a.z) + Math.Abs(b.z) + Math.Abs(c.z));
			}
		}
	}

	public class Collision
	{
		public GameObject gameObject;
	}

	public class Rigidbody : Component
	{
		public bool freezeRotation;
	}

	public static class Physics
	{
		internal static HashSet<(Collider, Collider)> touching = new HashSet<(Collider, Collider)>();

		static List<Collider> Colliders() => Engine.Live().SelectMany(g => g.components.OfType<Collider>()).OrderBy(c => c.id).ToList();

		/// <summary>
		/// Measures the distance to the axis-aligned box around each turned collider, so a rotated
		/// box can count as within the radius when its own shape is not; Unity tests the collider's
		/// exact shape.
		/// </summary>
		public static Collider[] OverlapSphere(Vector3 position, float radius) => Colliders().Where(c => {
			Vector3 m = c.Middle, e = c.HalfExtents;
			var nearest = new Vector3(Mathf.Clamp(position.x, m.x - e.x, m.x + e.x), Mathf.Clamp(position.y, m.y - e.y, m.y + e.y), Mathf.Clamp(position.z, m.z - e.z, m.z + e.z));
			return Vector3.Distance(position, nearest) <= radius;
		}).ToArray();

		static bool Overlap(Collider a, Collider b)
		{
			Vector3 d = a.Middle - b.Middle, e = a.HalfExtents + b.HalfExtents;
			return Math.Abs(d.x) < e.x && Math.Abs(d.y) < e.y && Math.Abs(d.z) < e.z;
		}

		/// <summary>One physics step: pairs in different hierarchies that start to overlap get their enter messages.</summary>
		internal static void Step()
		{
			var colliders = Colliders();
			var now = new HashSet<(Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++) {
				for (int j = i + 1; j < colliders.Count; j++) {
					Collider a = colliders[i], b = colliders[j];
					if (!a.transform.IsChildOf(b.transform) && !b.transform.IsChildOf(a.transform) && Overlap(a, b)) {
						now.Add((a, b));
					}
				}
			}
			var entered = now.Where(p => !touching.Contains(p)).ToList();
			touching = now;
			foreach (var (a, b) in entered) {
				Enter(a, b);
				Enter(b, a);
			}
		}

		static void Enter(Collider self, Collider other)
		{
			if (!self.gameObject.activeInHierarchy || !other.gameObject.activeInHierarchy) {
				return;
			}
			if (self.isTrigger || other.isTrigger) {
				Engine.Send(self.gameObject, "OnTriggerEnter", other);
			} else {
				Engine.Send(self.gameObject, "OnCollisionEnter", new Collision { gameObject = other.gameObject });
			}
		}
	}

	public class Camera : Behaviour
	{
		public float farClipPlane = 1000;
	}

	public class Material
	{
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color>();
		public void SetColor(string name, Color color) => colors[name] = color;
		public Color GetColor(string name) => colors[name];
	}

	/// <summary>Visible while in front of the MainCamera and within its farClipPlane.</summary>
	public class Renderer : Component
	{
		Material own;
		bool visible;

		public Material material => own ?? (own = new Material());

		internal static void CheckVisibility()
		{
			var cam = GameObject.FindGameObjectWithTag("MainCamera")?.GetComponent<Camera>();
			foreach (var r in Engine.all.Where(g => !g.asset).SelectMany(g => g.components.OfType<Renderer>()).ToList()) {
				bool was = r.visible;
				r.visible = false;
				if (r.gameObject.activeInHierarchy && cam) {
					float ahead = Vector3.Dot(r.transform.position - cam.transform.position, cam.transform.forward);
					r.visible = ahead > 0 && ahead <= cam.farClipPlane;
					if (was && !r.visible) {
						Engine.Send(r.gameObject, "OnBecameInvisible", null);
					}
				}
			}
		}
	}

	public enum LightShadows { None, Hard, Soft }

	public class Light : Behaviour
	{
		public LightShadows shadows;
	}

	public class AudioClip : Object
	{
		public AudioClip(string name) { this.name = name; }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		/// <summary>
		/// Nothing here reads playOnAwake, so no sound starts on awake; in Unity an enabled source
		/// with a clip plays when its object becomes active.
		/// </summary>
		public bool playOnAwake = true;
		/// <summary>
		/// Only prints the clip's name; Unity plays the clip through the audio system.
		/// </summary>
		public void Play() => Console.WriteLine("sound: " + clip?.name);
	}

	public static class AudioListener
	{
		public static bool pause;
	}
}
