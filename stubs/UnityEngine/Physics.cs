// Stand-in for the Unity engine's physics, plainly: axis-aligned boxes, a ray against them, and a
// character controller whose feet are at its transform's position.
using System;

namespace UnityEngine {

	public class Collider : Component {
		public bool isTrigger;
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal Vector3 min => transform.position + center - size * 0.5f;
		internal Vector3 max => transform.position + center + size * 0.5f;
	}

	public class BoxCollider : Collider {
	}

	public class CharacterController : Component {
		public float radius = 0.5f, height = 2f;

		//下に動く時は固い箱の上で止まる
		public void Move(Vector3 motion) {
			Vector3 from = transform.position, to = from + motion;
			// Unity's Move collides in every direction; this stub only stops downward moves.
			if (motion.y < 0) {
				foreach (Collider col in Engine.Active<Collider>()) {
					Vector3 min = col.min, max = col.max;
					if (!col.isTrigger && to.x >= min.x && to.x <= max.x && to.z >= min.z && to.z <= max.z && max.y <= from.y && max.y > to.y) {
						to.y = max.y;
					}
				}
			}
			transform.position = to;
		}

		internal bool Overlaps(Collider col) {
			Vector3 p = transform.position, min = col.min, max = col.max;
			return p.x - radius < max.x && min.x < p.x + radius && p.y < max.y && min.y < p.y + height && p.z - radius < max.z && min.z < p.z + radius;
		}
	}

	public struct Ray {
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction) {
			// Unity's Ray normalizes its direction; here it is kept as given, so hit distances
			// scale with its length.
			this.origin = origin;
			this.direction = direction;
		}
	}

	public struct RaycastHit {
		public Collider collider;
		public float distance;
	}

	public static class Physics {
		//一番近い箱に当たる（始点が箱の面や中なら距離0）
		public static bool Raycast(Ray ray, out RaycastHit hit, float maxDistance) {
			hit = default;
			// Unity skips colliders that contain the ray origin; here they count.
			foreach (Collider col in Engine.Active<Collider>()) {
				float near = 0, far = hit.collider == null ? maxDistance : hit.distance;
				Vector3 o = ray.origin, d = ray.direction, min = col.min, max = col.max;
				if (Slab(o.x, d.x, min.x, max.x, ref near, ref far) && Slab(o.y, d.y, min.y, max.y, ref near, ref far)
						&& Slab(o.z, d.z, min.z, max.z, ref near, ref far) && (hit.collider == null || near < hit.distance)) {
					hit = new RaycastHit { collider = col, distance = near };
				}
			}
			return hit.collider != null;
		}

		static bool Slab(float o, float d, float min, float max, ref float near, ref float far) {
			if (d == 0) {
				return o >= min && o <= max;
			}
			float t1 = (min - o) / d, t2 = (max - o) / d;
			near = Math.Max(near, Math.Min(t1, t2));
			far = Math.Min(far, Math.Max(t1, t2));
			return near <= far;
		}
	}
}
