// Stand-in for the Unity engine's physics: box colliders, layers and the sphere cast.
namespace UnityEngine {
	// A box with its centre and size in its object's space
	public class Collider : Component {
		public Vector3 center;
		public Vector3 size = Vector3.one;
	}

	public struct RaycastHit {
		public Collider collider { get; internal set; }
		public float distance { get; internal set; }
	}

	public static class LayerMask {
		public static int NameToLayer(string layerName) { return layerName == "Interactable" ? 8 : -1; }
	}

	public static class Physics {
		// Finds the nearest collider on an active object that the sphere meets on its way
		public static bool SphereCast(Vector3 origin, float radius, Vector3 direction, out RaycastHit hitInfo, float maxDistance) {
			hitInfo = new RaycastHit();
			float nearest = maxDistance;
			foreach (Collider c in Object.FindObjectsOfType<Collider>()) {
				// In the box's own space the sphere meets it where its centre enters the box grown by the radius
				Quaternion toBox = Quaternion.Inverse(c.transform.rotation);
				Vector3 o = toBox * (origin - c.transform.position) - c.center;
				Vector3 d = toBox * direction.normalized;
				Vector3 half = c.size * 0.5f + Vector3.one * radius;
				float enter = 0, exit = nearest;
				if (Slab(o.x, d.x, half.x, ref enter, ref exit) && Slab(o.y, d.y, half.y, ref enter, ref exit)
					&& Slab(o.z, d.z, half.z, ref enter, ref exit)) {
					nearest = enter;
					hitInfo = new RaycastHit { collider = c, distance = enter };
				}
			}
			return hitInfo.collider != null;
		}

		static bool Slab(float origin, float direction, float half, ref float enter, ref float exit) {
			if (Mathf.Abs(direction) < 1e-6f) return origin >= -half && origin <= half;
			float a = (-half - origin) / direction, b = (half - origin) / direction;
			enter = System.Math.Max(enter, System.Math.Min(a, b));
			exit = System.Math.Min(exit, System.Math.Max(a, b));
			return enter <= exit;
		}
	}
}
