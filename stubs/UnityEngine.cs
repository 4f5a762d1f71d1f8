// Stand-in for the Unity engine's objects, components and frame loop: only what the mod, the
// example and the tests call. Not the engine; nothing is drawn or played.
using System;
using System.Buffers.Binary;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		internal static readonly List<Object> live = new List<Object>();
		bool destroyed;
		string objectName;

		public Object() {
			live.Add(this);
		}

		public virtual string name { get { return objectName; } set { objectName = value; } }

		/// <summary>
		/// Destroys at once, so the object reads as null for the rest of the current frame, unlike
		/// Unity, which marks it and removes it only after the current update loop ends.
		/// </summary>
		public static void Destroy(Object obj) {
			if (obj is null || obj.destroyed) return;
			obj.destroyed = true;
			live.Remove(obj);
			obj.OnDestroyed();
		}

		internal virtual void OnDestroyed() { }

		public static GameObject Instantiate(GameObject original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(original.name + "(Clone)");
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			copy.transform.localScale = original.transform.localScale;
			// Only the root's own components are copied, unlike Unity, which also copies each
			// child object in the hierarchy; the clone gets no children.
			foreach (Component component in original.components.Where(c => !(c is Transform))) {
				Component clone = (Component)component.MemberwiseClone();
				live.Add(clone);
				if (clone is MonoBehaviour behaviour) behaviour.started = false;
				copy.Attach(clone);
			}
			return copy;
		}

		public static T[] FindObjectsOfType<T>() where T : Object {
			return live.OfType<T>().ToArray();
		}

		// A destroyed object compares equal to null and tests false, as in the engine.
		public static bool operator ==(Object a, Object b) {
			bool aGone = a is null || a.destroyed, bGone = b is null || b.destroyed;
			return aGone || bGone ? aGone && bGone : ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b) {
			return !(a == b);
		}

		public static implicit operator bool(Object obj) {
			return !(obj is null) && !obj.destroyed;
		}

		/// <summary>
		/// Compares references only, unlike Unity, whose Equals treats a destroyed object as equal
		/// to null just as == does, so LINQ calls such as Distinct keep two destroyed objects apart
		/// here.
		/// </summary>
		public override bool Equals(object other) {
			return ReferenceEquals(this, other);
		}

		public override int GetHashCode() {
			return base.GetHashCode();
		}
	}

	public enum PrimitiveType { Capsule }

	public class GameObject : Object {
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name = "New Game Object") {
			this.name = name;
			transform = AddComponent<Transform>();
		}

		public Transform transform { get; }

		public static GameObject CreatePrimitive(PrimitiveType type) {
			GameObject primitive = new GameObject(type.ToString());
			primitive.AddComponent<MeshRenderer>();
			primitive.AddComponent<Collider>();
			return primitive;
		}

		public T AddComponent<T>() where T : Component, new() {
			return (T)Attach(new T());
		}

		internal Component Attach(Component component) {
			component.gameObject = this;
			components.Add(component);
			(component as MonoBehaviour)?.Call("Awake");
			return component;
		}

		public T GetComponent<T>() {
			return components.OfType<T>().FirstOrDefault();
		}

		public T[] GetComponents<T>() {
			return components.OfType<T>().ToArray();
		}

		public T GetComponentInChildren<T>() {
			return GetComponentsInChildren<T>().FirstOrDefault();
		}

		public T[] GetComponentsInChildren<T>() {
			return components.OfType<T>().Concat(transform.children.SelectMany(child => child.gameObject.GetComponentsInChildren<T>())).ToArray();
		}

		internal override void OnDestroyed() {
			foreach (Transform child in transform.children.ToArray()) Destroy(child.gameObject);
			foreach (Component component in components.ToArray()) Destroy(component);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		public Transform transform { get { return gameObject.transform; } }
		public override string name { get { return gameObject.name; } set { gameObject.name = value; } }

		public T GetComponent<T>() {
			return gameObject.GetComponent<T>();
		}

		public T GetComponentInChildren<T>() {
			return gameObject.GetComponentInChildren<T>();
		}

		public T[] GetComponentsInChildren<T>() {
			return gameObject.GetComponentsInChildren<T>();
		}

		internal override void OnDestroyed() {
			gameObject.components.Remove(this);
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal readonly List<Transform> children = new List<Transform>();

		/// <summary>
		/// Each transform keeps its own position, so moving a parent leaves its children where they
		/// are, unlike Unity, where a child's world position follows its parent.
		/// </summary>
		public Vector3 position { get; set; }
		public Quaternion rotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Transform parent {
			get { return parentTransform; }
			set {
				parentTransform?.children.Remove(this);
				parentTransform = value;
				value?.children.Add(this);
			}
		}

		internal override void OnDestroyed() {
			parent = null;
			base.OnDestroyed();
		}
	}

	public class MonoBehaviour : Component {
		internal bool started;

		public Coroutine StartCoroutine(IEnumerator routine) {
			Coroutine coroutine = new Coroutine(this, routine);
			Coroutine.running.Add(coroutine);
			coroutine.Advance();
			return coroutine;
		}

		internal void Call(string method) {
			MethodInfo message = GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, Type.EmptyTypes);
			if (message != null) Frame.Run(() => message.Invoke(this, null));
		}
	}

	public enum ForceMode { VelocityChange }

	public class Rigidbody : Component {
		public Vector3 velocity { get; set; }
		public Vector3 angularVelocity { get; set; }
		public float drag { get; set; }
		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force, ForceMode mode) {
			velocity += force;
		}
	}

	public class Collider : Component { }

	public class Renderer : Component {
		Material ownMaterial;

		// Each renderer has its own material, made the first time it is asked for.
		public Material material { get { return ownMaterial ?? (ownMaterial = new Material()); } set { ownMaterial = value; } }
	}

	public class MeshRenderer : Renderer { }

	public class SpriteRenderer : Renderer {
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
	}

	public class Material : Object {
		readonly Dictionary<string, Color> colors = new Dictionary<string, Color> { { "_Color", Color.white }, { "_EmissionColor", Color.black } };
		readonly HashSet<string> keywords = new HashSet<string>();

		public Color color { get { return colors["_Color"]; } set { colors["_Color"] = value; } }

		public bool HasProperty(string name) {
			return colors.ContainsKey(name);
		}

		public Color GetColor(string name) {
			return colors[name];
		}

		public void SetColor(string name, Color value) {
			colors[name] = value;
		}

		public void EnableKeyword(string keyword) {
			keywords.Add(keyword);
		}

		public bool IsKeywordEnabled(string keyword) {
			return keywords.Contains(keyword);
		}
	}

	public class Texture2D : Object {
		public Texture2D(int width, int height) {
			this.width = width;
			this.height = height;
		}

		public int width { get; private set; }
		public int height { get; private set; }

		// Reads the size from a PNG header; the pixels are not decoded, as nothing here draws them.
		public bool LoadImage(byte[] data) {
			// Any data that does not carry the PNG signature gives false, so JPG data fails here,
			// which Unity would load.
			if (data.Length < 24 || data[1] != 'P' || data[2] != 'N' || data[3] != 'G') return false;
			width = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
			height = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
			return true;
		}
	}

	public class Sprite : Object {
		public Texture2D texture { get; private set; }

		/// <summary>
		/// The rect, pivot and pixelsPerUnit are ignored, and the sprite keeps only its texture,
		/// whereas Unity builds the sprite from all of them.
		/// </summary>
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
			return new Sprite { texture = texture };
		}
	}

	public class AudioClip : Object {
		float[] data;

		public int samples { get; private set; }
		public int channels { get; private set; }
		public int frequency { get; private set; }

		public static AudioClip Create(string name, int lengthSamples, int channels, int frequency, bool stream) {
			return new AudioClip { name = name, samples = lengthSamples, channels = channels, frequency = frequency, data = new float[lengthSamples * channels] };
		}

		public bool SetData(float[] data, int offsetSamples) {
			int start = offsetSamples * channels;
			Array.Copy(data, 0, this.data, start, Math.Min(data.Length, this.data.Length - start));
			return true;
		}
	}

	public static class Resources {
		public static T[] FindObjectsOfTypeAll<T>() where T : Object {
			return Object.FindObjectsOfType<T>();
		}
	}

	public static class Time {
		public static float deltaTime { get; internal set; }
		public static float time { get; internal set; }
		public static float unscaledTime { get; internal set; }
	}

	public class WaitForSeconds {
		internal readonly float seconds;

		public WaitForSeconds(float seconds) {
			this.seconds = seconds;
		}
	}

	public class WaitForEndOfFrame { }

	public sealed class Coroutine {
		internal static readonly List<Coroutine> running = new List<Coroutine>();
		readonly MonoBehaviour owner;
		readonly IEnumerator routine;
		float resumeAt;

		internal Coroutine(MonoBehaviour owner, IEnumerator routine) {
			this.owner = owner;
			this.routine = routine;
		}

		internal bool Due { get { return Time.time >= resumeAt; } }

		internal void Advance() {
			bool more = false;
			Frame.Run(() => more = owner && routine.MoveNext());
			if (!more) running.Remove(this);
			else resumeAt = routine.Current is WaitForSeconds wait ? Time.time + wait.seconds : 0f;
		}
	}

	/// <summary>
	/// Not the engine's API: one frame of the engine's loop, for the example and the tests. Time
	/// moves on, new behaviours get Start, live ones Update, coroutines whose wait is over go on
	/// (null and WaitForEndOfFrame wait one frame), and rigidbodies move by their velocity,
	/// slowed by their drag.
	/// </summary>
	public static class Frame {
		public static void Step(float deltaTime = 1f / 60f) {
			Time.deltaTime = deltaTime;
			Time.time += deltaTime;
			Time.unscaledTime += deltaTime;
			MonoBehaviour[] behaviours = Object.FindObjectsOfType<MonoBehaviour>();
			Coroutine[] waiting = Coroutine.running.ToArray();
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b && !b.started)) {
				behaviour.started = true;
				behaviour.Call("Start");
			}
			foreach (MonoBehaviour behaviour in behaviours.Where(b => b)) behaviour.Call("Update");
			foreach (Coroutine coroutine in waiting.Where(c => c.Due)) coroutine.Advance();
			foreach (Rigidbody body in Object.FindObjectsOfType<Rigidbody>()) {
				body.velocity *= Math.Max(0f, 1f - body.drag * deltaTime);
				body.position += body.velocity * deltaTime;
			}
		}

		// An exception in a message or a coroutine is printed and ends only that call, as in the engine.
		internal static void Run(Action action) {
			try {
				action();
			} catch (Exception e) {
				e = e is TargetInvocationException ? e.InnerException : e;
				Console.WriteLine("[Exception] " + e.GetType().Name + ": " + e.Message + e.StackTrace.Split('\n')[0]);
			}
		}
	}
}
