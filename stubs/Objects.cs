// Stand-in for the Unity engine's scene: objects with components, kept in one list for the
// lookups (FindWithTag, FindObjectsOfType, Physics). A destroyed object, or a child of one, is
// gone for them.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public enum SendMessageOptions {
		DontRequireReceiver
	}

	public enum Space {
		World,
		Self
	}

	public class Object {
		public string name;
		internal bool destroyed;

		internal virtual bool alive {
			get { return !destroyed; }
		}

		public override string ToString () {
			return name;
		}

		// As in the engine, a destroyed object tests false.
		public static implicit operator bool (Object exists) {
			return exists != null && exists.alive;
		}

		public static void Destroy (Object obj) {
			obj.destroyed = true;
		}

		public static void DestroyImmediate (Object obj, bool allowDestroyingAssets) {
			Destroy(obj);
		}

		// Makes a new object with the original's name and tag; its components are not copied.
		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation) {
			GameObject copy = new GameObject(original.name);
			copy.tag = ((GameObject)original).tag;
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		public static T[] FindObjectsOfType<T> () where T : Object {
			return GameObject.scene.Where(g => g.alive).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
		}
	}

	public class GameObject : Object {
		internal static List<GameObject> scene = new List<GameObject>();
		internal List<Component> components = new List<Component>();
		public string tag = "Untagged";
		public readonly Transform transform;

		public GameObject (string name) {
			this.name = name;
			transform = AddComponent<Transform>();
			scene.Add(this);
		}

		public GameObject gameObject {
			get { return this; }
		}

		internal override bool alive {
			get { return !destroyed && (transform.parent == null || transform.parent.gameObject.alive); }
		}

		public virtual T AddComponent<T> () where T : Component, new() {
			T component = new T();
			component.gameObject = this;
			components.Add(component);
			return component;
		}

		public virtual T GetComponent<T> () where T : Component {
			return components.OfType<T>().FirstOrDefault();
		}

		// Calls the named method on each component that has it, with the value when it takes one.
		public virtual void SendMessage (string methodName, object value, SendMessageOptions options) {
			foreach (Component component in components.ToArray()) {
				var method = component.GetType().GetMethod(methodName);
				if (method != null) {
					method.Invoke(component, method.GetParameters().Length == 0 ? null : new object[] { value });
				}
			}
		}

		public static GameObject FindWithTag (string tag) {
			return FindObjectsOfType<GameObject>().FirstOrDefault(g => g.tag == tag);
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }

		public override string ToString () {
			return gameObject.name;
		}

		internal override bool alive {
			get { return gameObject.alive; }
		}

		public Transform transform {
			get { return gameObject.transform; }
		}

		public string tag {
			get { return gameObject.tag; }
		}

		public Animation animation {
			get { return gameObject.GetComponent<Animation>(); }
		}
	}

	public class MonoBehaviour : Component {
	}

	public class Transform : Component {
		Vector3 local_position;
		public Quaternion rotation = Quaternion.identity;
		// A child keeps its offset from its parent's position.
		public Transform parent;

		public Vector3 position {
			get { return parent == null ? local_position : parent.position + local_position; }
			set { local_position = parent == null ? value : value - parent.position; }
		}

		public Vector3 forward {
			get { return rotation * Vector3.forward; }
			set { rotation = Quaternion.AngleAxis((float)(System.Math.Atan2(value.x, value.z) * 180 / System.Math.PI), Vector3.up); }
		}

		public virtual Vector3 TransformDirection (Vector3 direction) {
			return rotation * direction;
		}

		public virtual void Translate (Vector3 translation, Space relativeTo = Space.Self) {
			position = position + (relativeTo == Space.World ? translation : TransformDirection(translation));
		}

		public virtual void LookAt (Transform target) {
			Vector3 direction = target.position - position;
			if (direction.x != 0 || direction.z != 0) {
				forward = direction;
			}
		}
	}

	// An axis-aligned box of the given size around its transform's position.
	public class Collider : Component {
		public Vector3 size = new Vector3(1, 1, 1);

		internal bool Touches (Vector3 center, float radius) {
			Vector3 p = transform.position;
			Vector3 nearest = new Vector3(Clamp(center.x, p.x, size.x), Clamp(center.y, p.y, size.y), Clamp(center.z, p.z, size.z));
			return Vector3.Distance(nearest, center) <= radius;
		}

		static float Clamp (float v, float middle, float size) {
			return System.Math.Clamp(v, middle - size / 2, middle + size / 2);
		}

		// The distance along the ray to where it enters the box; false when it misses, or when it
		// starts inside the box.
		internal bool Entry (Ray ray, out float distance) {
			float near = float.NegativeInfinity;
			float far = float.PositiveInfinity;
			float[] origin = { ray.origin.x, ray.origin.y, ray.origin.z };
			float[] direction = { ray.direction.x, ray.direction.y, ray.direction.z };
			float[] middle = { transform.position.x, transform.position.y, transform.position.z };
			float[] half = { size.x / 2, size.y / 2, size.z / 2 };
			for (int i = 0; i < 3; i++) {
				float t1 = (middle[i] - half[i] - origin[i]) / direction[i];
				float t2 = (middle[i] + half[i] - origin[i]) / direction[i];
				near = System.Math.Max(near, System.Math.Min(t1, t2));
				far = System.Math.Min(far, System.Math.Max(t1, t2));
			}
			distance = near;
			return near >= 0 && near <= far;
		}
	}

	// Looks straight down: a screen point (x, y) lies x and y world units along +x and +z from it.
	public class Camera : Component {
		public static Camera main {
			get { return GameObject.FindWithTag("MainCamera").GetComponent<Camera>(); }
		}

		public virtual Ray ScreenPointToRay (Vector3 position) {
			return new Ray(transform.position + new Vector3(position.x, 0, position.y), new Vector3(0, -1, 0));
		}
	}

	public class AnimationState {
		internal float length;
		internal bool loop;
		internal bool playing;
		internal float start;

		// A clip that does not loop stops once its length has played.
		public bool enabled {
			get { return playing && (loop || Time.time < start + length); }
		}
	}

	public class Animation : Component {
		Dictionary<string, AnimationState> states = new Dictionary<string, AnimationState>();

		public AnimationState this[string name] {
			get { return states[name]; }
		}

		public virtual void AddClip (string name, float length, bool loop) {
			states[name] = new AnimationState { length = length, loop = loop };
		}

		// The named clip plays, from its start unless it is already playing; the others stop.
		public virtual void CrossFade (string animation) {
			foreach (KeyValuePair<string, AnimationState> state in states) {
				if (state.Key != animation) {
					state.Value.playing = false;
				}
				else if (!state.Value.enabled) {
					state.Value.playing = true;
					state.Value.start = Time.time;
				}
			}
		}
	}

	public class ParticleSystem : Component {
		public bool isPlaying { get; private set; }

		public virtual void Play () {
			isPlaying = true;
		}

		public virtual void Stop () {
			isPlaying = false;
		}
	}
}
