// Stand-in for the Unity engine's vector types: plain vector sums on the ground plane game's
// three axes, and rotations about the up axis only, as the scripts only turn on the ground.
using System;

namespace UnityEngine {
	public struct Vector2 {
		public float x;
		public float y;
		public static readonly Vector2 zero = new Vector2();
	}

	public struct Vector3 {
		public float x;
		public float y;
		public float z;
		public static readonly Vector3 zero = new Vector3(0, 0, 0);
		public static readonly Vector3 forward = new Vector3(0, 0, 1);
		public static readonly Vector3 up = new Vector3(0, 1, 0);

		public Vector3 (float x, float y, float z) {
			this.x = x;
			this.y = y;
			this.z = z;
		}

		public static Vector3 operator + (Vector3 a, Vector3 b) {
			return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z);
		}

		public static Vector3 operator - (Vector3 a, Vector3 b) {
			return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z);
		}

		public static Vector3 operator * (Vector3 a, float d) {
			return new Vector3(a.x * d, a.y * d, a.z * d);
		}

		float magnitude {
			get { return (float)Math.Sqrt(x * x + y * y + z * z); }
		}

		// A zero vector stays zero, as in the engine.
		public Vector3 normalized {
			get { return magnitude > 1e-5f ? this * (1 / magnitude) : zero; }
		}

		public static float Distance (Vector3 a, Vector3 b) {
			return (a - b).magnitude;
		}
	}

	public struct Quaternion {
		// Degrees about the up axis.
		float angle;
		public static readonly Quaternion identity = new Quaternion();

		public static Quaternion AngleAxis (float angle, Vector3 axis) {
			return new Quaternion { angle = angle };
		}

		public Vector3 eulerAngles {
			get { return new Vector3(0, (angle % 360 + 360) % 360, 0); }
		}

		public static Vector3 operator * (Quaternion rotation, Vector3 v) {
			double a = rotation.angle * Math.PI / 180;
			return new Vector3((float)(v.x * Math.Cos(a) + v.z * Math.Sin(a)), v.y, (float)(v.z * Math.Cos(a) - v.x * Math.Sin(a)));
		}
	}

	public struct Ray {
		public Vector3 origin;
		public Vector3 direction;

		public Ray (Vector3 origin, Vector3 direction) {
			this.origin = origin;
			this.direction = direction.normalized;
		}
	}

	public struct RaycastHit {
		public float distance;
		public Vector3 point;
		public Transform transform;
	}
}
