// Stands in for Unity's physics: colliders as world-space axis-aligned boxes, raycasts, overlap
// queries, trigger enter/exit, CharacterController and Rigidbody (2D too) moving and landing.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		bool _enabled = true;
		public bool enabled { get => _enabled; set => _enabled = value; }
		public bool isTrigger;
		internal override bool EngineEnabled => _enabled;
		internal virtual Vector3 LocalCenter => Vector3.zero;
		internal virtual Vector3 LocalSize => Vector3.one;
		public Bounds bounds => Physics.Box(transform, LocalCenter, LocalSize);
		public Rigidbody attachedRigidbody => Physics.Above<Rigidbody>(transform);
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = Vector3.one;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize => size;
	}

	public class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize => Vector3.one * (2 * radius);
	}

	// a unit box
	public class MeshCollider : Collider { }

	public class CharacterController : Collider
	{
		public Vector3 center;
		public float radius = 0.5f, height = 2f;
		public bool isGrounded { get; private set; }
		float fall;
		internal override Vector3 LocalCenter => center;
		internal override Vector3 LocalSize => new Vector3(2 * radius, Math.Max(height, 2 * radius), 2 * radius);

		// moves freely except downward, where it stops on top of the first collider below
		public void Move(Vector3 motion)
		{
			if (!enabled) return;
			float dy = Physics.Land(this, bounds, motion, false, out bool grounded);
			isGrounded = grounded;
			transform.position += new Vector3(motion.x, dy, motion.z);
		}

		// speed in units per second (y ignored) plus falling under gravity
		public bool SimpleMove(Vector3 speed)
		{
			if (isGrounded) fall = 0;
			fall += -Physics.gravity.y * Time.deltaTime;
			Move(new Vector3(speed.x * Time.deltaTime, -fall * Time.deltaTime, speed.z * Time.deltaTime));
			return isGrounded;
		}
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public bool useGravity = true, isKinematic;

		// Unity's default force mode: a push over one fixed step
		public void AddForce(Vector3 force) => velocity += force * Time.fixedDeltaTime / mass;

		// moves by its velocity; the first non-trigger collider in its way (not its own, nor one it starts
		// inside) stops it just short, at rest
		internal override void EngineFixedStep(float dt)
		{
			if (isKinematic) return;
			if (useGravity) velocity += Physics.gravity * dt;
			var col = GetComponent<Collider>();
			var box = col != null && col.enabled ? col.bounds : new Bounds(transform.position, Vector3.zero);
			var dir = velocity.normalized;
			float go = velocity.magnitude * dt;
			foreach (var c in Physics.Colliders())
			{
				var b = c.bounds;
				b.extents += box.extents;
				if (!c.isTrigger && !c.transform.IsChildOf(transform) && Physics.Slab(box.center, dir, b, out float t, out _) && t - 0.001f < go)
				{ go = Math.Max(0, t - 0.001f); velocity = Vector3.zero; }
			}
			transform.position += dir * go;
		}
	}

	public class Collider2D : Behaviour
	{
		public bool isTrigger;
		public Vector2 offset;
		internal virtual Vector3 LocalSize => Vector3.one;
		public Bounds bounds => Physics.Box(transform, offset, LocalSize);
		public Rigidbody2D attachedRigidbody => Physics.Above<Rigidbody2D>(transform);
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = Vector2.one;
		internal override Vector3 LocalSize => new Vector3(size.x, size.y, 1);
	}

	// moved by its velocity each step (no gravity: the 2D scenes here have no ground)
	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public bool isKinematic;

		internal override void EngineFixedStep(float dt)
		{
			if (isKinematic) return;
			var col = GetComponent<Collider2D>();
			var box = col != null && col.enabled ? col.bounds : new Bounds(transform.position, Vector3.zero);
			Vector3 motion = velocity * dt;
			float dy = Physics.Land(this, box, motion, true, out bool grounded);
			if (grounded) velocity.y = 0;
			transform.position += new Vector3(motion.x, dy, 0);
		}
	}

	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);
		internal static HashSet<(Component, Component)> overlaps = new HashSet<(Component, Component)>();

		// the first T on the transform or above it
		internal static T Above<T>(Transform t) where T : Component
		{
			for (; t != null; t = t.parent) { var r = t.gameObject.GetComponent<T>(); if (r != null) return r; }
			return null;
		}

		internal static Bounds Box(Transform t, Vector3 center, Vector3 size)
		{
			var s = Vector3.Scale(size, t.lossyScale);
			return new Bounds(t.TransformPoint(center), new Vector3(Math.Abs(s.x), Math.Abs(s.y), Math.Abs(s.z)));
		}

		internal static Collider[] Colliders() => Host.SceneComponents.OfType<Collider>().Where(c => c.enabled).ToArray();
		static Collider2D[] Colliders2D() => Host.SceneComponents.OfType<Collider2D>().Where(c => c.enabled).ToArray();

		// how far a box moving by motion may go down: it stops on top of the first non-trigger collider
		// below (one whose top is under the box's middle: a box sunk into the ground climbs out on top)
		internal static float Land(Component self, Bounds box, Vector3 motion, bool flat, out bool grounded)
		{
			grounded = false;
			if (motion.y >= 0) return motion.y;
			float feet = box.min.y, best = feet + motion.y;
			var lo = box.min + motion; var hi = box.max + motion;
			var boxes = flat ? Colliders2D().Where(c => !c.isTrigger).Select(c => (c.transform, c.bounds))
				: Colliders().Where(c => !c.isTrigger).Select(c => (c.transform, c.bounds));
			foreach (var (t, b) in boxes)
			{
				if (t.IsChildOf(self.transform)) continue;
				if (!(lo.x < b.max.x && hi.x > b.min.x) || (!flat && !(lo.z < b.max.z && hi.z > b.min.z))) continue;
				if (b.max.y <= box.center.y && b.max.y >= best) { best = b.max.y; grounded = true; }
			}
			return best - feet;
		}

		static bool Overlap(Bounds a, Bounds b, bool flat) =>
			a.min.x < b.max.x && a.max.x > b.min.x && a.min.y < b.max.y && a.max.y > b.min.y && (flat || (a.min.z < b.max.z && a.max.z > b.min.z));

		// trigger enter/exit after each physics step
		internal static void StepTriggers()
		{
			var current = new HashSet<(Component, Component)>();
			Pairs(Colliders().Select(c => ((Component)c, c.bounds, c.isTrigger, (Component)c.attachedRigidbody)).ToArray(), false, current);
			Pairs(Colliders2D().Select(c => ((Component)c, c.bounds, c.isTrigger, (Component)c.attachedRigidbody)).ToArray(), true, current);
			foreach (var p in current.Where(p => !overlaps.Contains(p)).ToArray()) Notify(p, "Enter");
			foreach (var p in overlaps.Where(p => !current.Contains(p)).ToArray())
				if (Alive(p.Item1) && Alive(p.Item2)) Notify(p, "Exit");
			overlaps = current;
		}

		static bool Alive(Component c) => !c.destroyed && c.EngineEnabled && c.gameObject.activeInHierarchy;

		static void Pairs((Component c, Bounds b, bool trigger, Component rb)[] cs, bool flat, HashSet<(Component, Component)> into)
		{
			for (int i = 0; i < cs.Length; i++)
				for (int j = i + 1; j < cs.Length; j++)
				{
					var a = cs[i]; var b = cs[j];
					if (!(a.trigger || b.trigger) || a.c.gameObject == b.c.gameObject || (a.rb != null && a.rb == b.rb)) continue;
					if (Overlap(a.b, b.b, flat)) into.Add((a.c, b.c));
				}
		}

		static void Notify((Component a, Component b) p, string what)
		{
			string msg = "OnTrigger" + what + (p.a is Collider2D ? "2D" : "");
			Tell(p.a, p.b, msg);
			Tell(p.b, p.a, msg);
		}

		static void Tell(Component self, Component other, string msg)
		{
			Host.Send(self.gameObject, msg, other);
			Component rb = self is Collider c ? c.attachedRigidbody : (Component)((Collider2D)self).attachedRigidbody;
			if (rb != null && rb.gameObject != self.gameObject) Host.Send(rb.gameObject, msg, other);
		}

		// distance along dir (unit) to the box, and the face normal; false when missed or behind
		internal static bool Slab(Vector3 o, Vector3 d, Bounds b, out float t, out Vector3 normal)
		{
			float tmin = float.NegativeInfinity, tmax = float.PositiveInfinity;
			int axis = 0;
			t = 0; normal = Vector3.zero;
			for (int i = 0; i < 3; i++)
			{
				if (Math.Abs(d[i]) < 1e-9f) { if (o[i] < b.min[i] || o[i] > b.max[i]) return false; continue; }
				float t1 = (b.min[i] - o[i]) / d[i], t2 = (b.max[i] - o[i]) / d[i];
				if (Math.Min(t1, t2) > tmin) { tmin = Math.Min(t1, t2); axis = i; }
				tmax = Math.Min(tmax, Math.Max(t1, t2));
			}
			if (tmax < tmin || tmin < 0) return false;
			t = tmin;
			normal[axis] = d[axis] > 0 ? -1 : 1;
			return true;
		}

		static bool Inside(Bounds b, Vector3 p) => p.x > b.min.x && p.x < b.max.x && p.y > b.min.y && p.y < b.max.y && p.z > b.min.z && p.z < b.max.z;

		// the nearest enabled non-trigger collider of an active object; a ray starting inside a box does not hit it
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity)
		{
			hitInfo = default(RaycastHit);
			var dir = direction.normalized;
			if (dir == Vector3.zero) return false;
			bool found = false;
			float best = maxDistance;
			foreach (var c in Colliders())
			{
				if (c.isTrigger) continue;
				var b = c.bounds;
				if (Inside(b, origin) || !Slab(origin, dir, b, out float t, out Vector3 n) || t > best) continue;
				best = t; found = true;
				hitInfo = new RaycastHit { point = origin + dir * t, normal = n, distance = t, _collider = c };
			}
			return found;
		}
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance = Mathf.Infinity) => Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);

		// colliders (triggers included) whose box meets the query box (its rotated box's bounds)
		public static Collider[] OverlapBox(Vector3 center, Vector3 halfExtents, Quaternion orientation)
		{
			Vector3 ax = orientation * new Vector3(halfExtents.x, 0, 0), ay = orientation * new Vector3(0, halfExtents.y, 0), az = orientation * new Vector3(0, 0, halfExtents.z);
			var e = new Vector3(Math.Abs(ax.x) + Math.Abs(ay.x) + Math.Abs(az.x), Math.Abs(ax.y) + Math.Abs(ay.y) + Math.Abs(az.y), Math.Abs(ax.z) + Math.Abs(ay.z) + Math.Abs(az.z));
			var q = new Bounds(center, e * 2);
			return Colliders().Where(c => c.bounds.Intersects(q)).ToArray();
		}
	}
}
