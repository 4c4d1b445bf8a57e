// Stand-in for the game engine (UnityEngine): plain physics. Every collider is a world axis-aligned
// box; a CharacterController stops at solid colliders; movers get OnTriggerEnter once on entry.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	internal struct Box
	{
		public Vector3 min, max;

		public static Box Around(Transform t, Vector3 center, Vector3 size)
		{
			Box box = new Box { min = new Vector3(float.MaxValue, float.MaxValue, float.MaxValue), max = new Vector3(float.MinValue, float.MinValue, float.MinValue) };
			for (int i = 0; i < 8; i++)
			{
				Vector3 corner = center + new Vector3((i & 1) == 0 ? -size.x : size.x, (i & 2) == 0 ? -size.y : size.y, (i & 4) == 0 ? -size.z : size.z) * 0.5f;
				Vector3 p = t.TransformPoint(corner);
				for (int a = 0; a < 3; a++)
				{
					box.min[a] = Math.Min(box.min[a], p[a]);
					box.max[a] = Math.Max(box.max[a], p[a]);
				}
			}
			return box;
		}

		public bool Overlaps(Box other)
		{
			const float eps = 1e-4f;
			for (int a = 0; a < 3; a++)
			{
				if (min[a] >= other.max[a] - eps || max[a] <= other.min[a] + eps) return false;
			}
			return true;
		}
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
		internal virtual Box Bounds { get { return Box.Around(transform, Vector3.zero, Vector3.one); } }
		internal bool Live { get { return this && enabled && gameObject.activeInHierarchy; } }
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;
		internal override Box Bounds { get { return Box.Around(transform, center, size); } }
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Box Bounds { get { return Box.Around(transform, center, Vector3.one * radius * 2f); } }
	}

	public class CapsuleCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		public float height = 2f;
		internal override Box Bounds { get { return Box.Around(transform, center, new Vector3(radius * 2f, Math.Max(height, radius * 2f), radius * 2f)); } }
	}

	public class ControllerColliderHit
	{
		public Collider collider { get; internal set; }
		public GameObject gameObject { get { return collider.gameObject; } }
		public Vector3 normal { get; internal set; }
		public Vector3 moveDirection { get; internal set; }
	}

	public class Collision
	{
	}

	public class CharacterController : CapsuleCollider
	{
		public bool isGrounded { get; private set; }

		/// <summary>Moves axis by axis (up and down first); each axis stops at the nearest solid collider it would enter.</summary>
		public void Move(Vector3 motion)
		{
			// Unlike Unity's Move, which returns CollisionFlags and slides the capsule along
			// surfaces, climbing steps and slopes, this returns nothing and stops each axis short
			// of the first box it would enter, with no step offset, slope limit or skin width.
			List<ControllerColliderHit> hits = new List<ControllerColliderHit>();
			List<Collider> solids = Physics.Colliders().Where(c => !c.isTrigger && c.gameObject != gameObject).ToList();
			bool grounded = false;
			foreach (int axis in new[] { 1, 0, 2 })
			{
				float delta = motion[axis];
				if (delta == 0) continue;
				Box before = Bounds;
				Vector3 position = transform.position;
				float start = position[axis];
				position[axis] = start + delta;
				transform.position = position;
				Box after = Bounds;
				float allowed = delta;
				Collider blocker = null;
				foreach (Collider c in solids)
				{
					Box other = c.Bounds;
					if (!after.Overlaps(other) || before.Overlaps(other)) continue;
					float limit = delta > 0 ? Math.Max(0, other.min[axis] - before.max[axis]) : Math.Min(0, other.max[axis] - before.min[axis]);
					if (Math.Abs(limit) < Math.Abs(allowed) || blocker == null) { allowed = limit; blocker = c; }
				}
				if (blocker == null) continue;
				position[axis] = start + allowed;
				transform.position = position;
				Vector3 normal = Vector3.zero;
				normal[axis] = delta > 0 ? -1 : 1;
				if (axis == 1 && delta < 0) grounded = true;
				hits.Add(new ControllerColliderHit { collider = blocker, normal = normal, moveDirection = motion.normalized });
			}
			isGrounded = grounded;
			foreach (ControllerColliderHit hit in hits)
			{
				foreach (MonoBehaviour b in gameObject.m_components.OfType<MonoBehaviour>().ToList()) Host.Call(b, "OnControllerColliderHit", hit);
			}
		}
	}

	/// <summary>
	/// Unity moves a body under gravity (on by default), drag and contacts; here Step only adds
	/// velocity times fixedDeltaTime to the position, so the body passes through solid colliders.
	/// </summary>
	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;

		public Vector3 position { get { return transform.position; } set { transform.position = value; } }

		public void AddForce(Vector3 force) { velocity += force / mass * Time.fixedDeltaTime; }
	}

	internal static class Physics
	{
		static readonly HashSet<KeyValuePair<Collider, Collider>> s_inside = new HashSet<KeyValuePair<Collider, Collider>>();

		internal static IEnumerable<Collider> Colliders()
		{
			return Host.LiveObjects().Where(g => g.activeInHierarchy).SelectMany(g => g.m_components.OfType<Collider>()).Where(c => c.Live);
		}

		/// <summary>Moves rigidbodies by their velocity, then sends OnTriggerEnter for each new overlap of a mover and a trigger.</summary>
		internal static void Step()
		{
			// Only OnTriggerEnter is sent here, tested on world boxes; Unity also sends
			// OnTriggerStay and OnTriggerExit and tests the real collider shapes.
			List<GameObject> movers = Host.LiveObjects().Where(g => g.activeInHierarchy && (g.GetComponent<Rigidbody>() || g.GetComponent<CharacterController>())).ToList();
			foreach (GameObject g in movers)
			{
				Rigidbody body = g.GetComponent<Rigidbody>();
				if (body) g.transform.position += body.velocity * Time.fixedDeltaTime;
			}
			List<Collider> triggers = Colliders().Where(c => c.isTrigger).ToList();
			HashSet<KeyValuePair<Collider, Collider>> now = new HashSet<KeyValuePair<Collider, Collider>>();
			foreach (GameObject g in movers)
			{
				foreach (Collider mine in g.m_components.OfType<Collider>().Where(c => c.Live).ToList())
				{
					foreach (Collider trigger in triggers)
					{
						if (trigger.gameObject == g || !trigger.Live || !mine.Live || !mine.Bounds.Overlaps(trigger.Bounds)) continue;
						KeyValuePair<Collider, Collider> pair = new KeyValuePair<Collider, Collider>(mine, trigger);
						now.Add(pair);
						if (s_inside.Contains(pair)) continue;
						s_inside.Add(pair);
						foreach (MonoBehaviour b in trigger.gameObject.m_components.OfType<MonoBehaviour>().ToList()) Host.Call(b, "OnTriggerEnter", mine);
						foreach (MonoBehaviour b in g.m_components.OfType<MonoBehaviour>().ToList()) Host.Call(b, "OnTriggerEnter", trigger);
					}
				}
			}
			s_inside.IntersectWith(now);
		}

		internal static void Reset() { s_inside.Clear(); }
	}
}
