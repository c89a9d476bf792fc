// Stand-in for the Unity engine's services: physics queries over the scene's colliders, the
// keys held in a frame, the frame's time, random numbers and the log.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine {
	public static class Physics {
		public static Collider[] OverlapSphere (Vector3 position, float radius) {
			return Object.FindObjectsOfType<Collider>().Where(c => c.Touches(position, radius)).ToArray();
		}

		public static bool Raycast (Vector3 origin, Vector3 direction, out RaycastHit hitInfo) {
			return Raycast(new Ray(origin, direction), out hitInfo, float.PositiveInfinity);
		}

		// The nearest collider hit; one that the ray starts inside is passed over.
		public static bool Raycast (Ray ray, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit { distance = maxDistance };
			bool found = false;
			foreach (Collider collider in Object.FindObjectsOfType<Collider>()) {
				float distance;
				if (collider.Entry(ray, out distance) && distance <= hitInfo.distance) {
					hitInfo = new RaycastHit { distance = distance, point = ray.origin + ray.direction * distance, transform = collider.transform };
					found = true;
				}
			}
			return found;
		}
	}

	public static class Input {
		static HashSet<string> held = new HashSet<string>();
		static HashSet<string> before = new HashSet<string>();
		public static Vector3 mousePosition;

		// The keys and buttons held in the frame that begins.
		public static void SetKeys (IEnumerable<string> keys) {
			before = held;
			held = new HashSet<string>(keys);
		}

		public static bool GetKey (string name) {
			return held.Contains(name);
		}

		// True only in the frame in which the key goes down.
		public static bool GetKeyDown (string name) {
			return held.Contains(name) && !before.Contains(name);
		}

		public static bool GetButtonDown (string buttonName) {
			return GetKeyDown(buttonName);
		}

		public static bool anyKey {
			get { return held.Count > 0; }
		}
	}

	public static class Time {
		public static float time;
		public static float deltaTime;
	}

	public static class Random {
		static System.Random generator = new System.Random();

		// The upper bound is excluded.
		public static int Range (int min, int max) {
			return generator.Next(min, max);
		}
	}

	public static class Debug {
		public static void Log (object message) {
			Console.WriteLine(message);
		}
	}
}
