// A plain stand-in for the Unity engine, which is not rebuilt: 2D physics for round bodies among round and boxed colliders.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode2D { Force, Impulse }

	public class Rigidbody2D : Component
	{
		public Vector2 velocity;
		public float angularVelocity, drag, mass = 1;
		internal bool touching;

		internal float inertia => mass * Mathf.Pow(GetComponent<CircleCollider2D>().radius, 2) / 2;

		// A force acts over one fixed step of 0.02 s.
		public void AddForce(Vector2 force, ForceMode2D mode = ForceMode2D.Force) => velocity += force / mass * (mode == ForceMode2D.Force ? .02f : 1);
		public void AddTorque(float torque) => angularVelocity += torque / inertia * .02f * Physics2D.degrees;
		public bool IsTouchingLayers() => touching;
	}

	public abstract class Collider2D : Component
	{
		// How far a circle at p reaches into this collider, and the way out of it.
		internal abstract float Depth(Vector2 p, float radius, out Vector2 normal);
		// Where along the ray it meets this collider, infinity when it doesn't.
		internal abstract float Cast(Vector2 origin, Vector2 direction);
	}

	public class CircleCollider2D : Collider2D
	{
		public float radius = .5f;

		internal override float Depth(Vector2 p, float radius, out Vector2 normal)
		{
			var d = p - (Vector2)transform.position;
			normal = d.magnitude > 0 ? d / d.magnitude : Vector2.up;
			return radius + this.radius - d.magnitude;
		}

		internal override float Cast(Vector2 origin, Vector2 direction)
		{
			var m = origin - (Vector2)transform.position;
			float b = Vector2.Dot(m, direction), c = Vector2.Dot(m, m) - radius * radius, disc = b * b - c;
			if (c > 0 && (b > 0 || disc < 0))
				return float.PositiveInfinity;
			return MathF.Max(0, -b - MathF.Sqrt(MathF.Max(disc, 0)));
		}
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size = new Vector2(1, 1);

		internal override float Depth(Vector2 p, float radius, out Vector2 normal)
		{
			Vector2 h = size / 2, d = p - (Vector2)transform.position;
			var outside = d - new Vector2(Mathf.Clamp(d.x, -h.x, h.x), Mathf.Clamp(d.y, -h.y, h.y));
			float gap = outside.magnitude, dx = h.x - Mathf.Abs(d.x), dy = h.y - Mathf.Abs(d.y);
			if (gap > 0)
			{
				normal = outside / gap;
				return radius - gap;
			}
			normal = dx < dy ? new Vector2(d.x < 0 ? -1 : 1, 0) : new Vector2(0, d.y < 0 ? -1 : 1);
			return radius + MathF.Min(dx, dy);
		}

		internal override float Cast(Vector2 origin, Vector2 direction)
		{
			Vector2 low = (Vector2)transform.position - size / 2, high = low + size;
			float x1 = (low.x - origin.x) / direction.x, x2 = (high.x - origin.x) / direction.x;
			float y1 = (low.y - origin.y) / direction.y, y2 = (high.y - origin.y) / direction.y;
			float near = MathF.Max(0, MathF.Max(MathF.Min(x1, x2), MathF.Min(y1, y2))), far = MathF.Min(MathF.Max(x1, x2), MathF.Max(y1, y2));
			return far >= near ? near : float.PositiveInfinity;
		}
	}

	public struct ContactPoint2D
	{
		public Vector2 point;
	}

	public class Collision2D
	{
		public readonly GameObject gameObject;
		public readonly ContactPoint2D[] contacts;
		public Transform transform => gameObject.transform;

		internal Collision2D(GameObject other, Vector2 point)
		{
			gameObject = other;
			contacts = new[] { new ContactPoint2D { point = point } };
		}
	}

	public struct RaycastHit2D
	{
		public Transform transform;

		public static implicit operator bool(RaycastHit2D hit) => hit.transform;
	}

	public static class Physics2D
	{
		internal const float degrees = 180 / MathF.PI;
		const float friction = .4f, contactOffset = .01f;
		static Dictionary<(Collider2D, Collider2D), Vector2> touching = new Dictionary<(Collider2D, Collider2D), Vector2>();

		/// <summary>
		/// Only the first Collider2D of each object counts here, while Unity lets an object carry
		/// several colliders that all collide.
		/// </summary>
		static Collider2D[] Colliders() => Engine.scene.Select(o => o.GetComponent<Collider2D>()).Where(c => c is not null).ToArray();

		public static RaycastHit2D Raycast(Vector2 origin, Vector2 direction, float distance)
		{
			var hit = new RaycastHit2D();
			direction /= direction.magnitude;
			foreach (var collider in Colliders())
			{
				var t = collider.Cast(origin, direction);
				if (t <= distance)
				{
					distance = t;
					hit.transform = collider.transform;
				}
			}
			return hit;
		}

		// Gravity, drag and motion, then contacts pushed apart, and the messages of those that begin, stay and end.
		internal static void Step(float dt)
		{
			var colliders = Colliders();
			foreach (var body in colliders.Select(c => c.GetComponent<Rigidbody2D>()).Where(b => b is not null))
			{
				// This runs once per frame with that frame's deltaTime, not in Unity's fixed 0.02
				// s steps. Gravity is a fixed -9.81 with no gravity scale.
				body.velocity = (body.velocity + new Vector2(0, -9.81f * dt)) / (1 + dt * body.drag);
				body.transform.position += (Vector3)(body.velocity * dt);
				body.touching = false;
			}
			var now = new Dictionary<(Collider2D, Collider2D), Vector2>();
			for (var i = 0; i < colliders.Length; i++)
				for (var j = i + 1; j < colliders.Length; j++)
				{
					Collider2D a = colliders[i], b = colliders[j];
					var body = a.GetComponent<Rigidbody2D>();
					if (!body)
						(a, b, body) = (b, a, b.GetComponent<Rigidbody2D>());
					// Only a circle collider on a body is resolved here, so a box on a body meets
					// nothing, whereas Unity would collide it.
					if (body && a is CircleCollider2D ball && Touch(ball, body, b, out var point))
						now[(a, b)] = point;
				}
			foreach (var contact in now)
				Send(contact.Key, contact.Value, touching.ContainsKey(contact.Key) ? "OnCollisionStay2D" : "OnCollisionEnter2D");
			foreach (var contact in touching.Where(c => !now.ContainsKey(c.Key)))
				Send(contact.Key, contact.Value, "OnCollisionExit2D");
			touching = now;
		}

		static void Send((Collider2D a, Collider2D b) pair, Vector2 point, string message)
		{
			pair.a.gameObject.SendMessage(message, new Collision2D(pair.b.gameObject, point));
			pair.b.gameObject.SendMessage(message, new Collision2D(pair.a.gameObject, point));
		}

		// Pushes the ball out of the other collider, takes away the speed into it and, against a fixed one, rubs.
		static bool Touch(CircleCollider2D ball, Rigidbody2D body, Collider2D other, out Vector2 point)
		{
			Vector2 p = ball.transform.position;
			var depth = other.Depth(p, ball.radius, out var n);
			point = p - n * ball.radius;
			if (depth < -contactOffset)
				return false;
			var rb = other.GetComponent<Rigidbody2D>();
			float ia = 1 / body.mass, ib = rb ? 1 / rb.mass : 0, share = ia / (ia + ib);
			var push = n * MathF.Max(depth, 0);
			body.transform.position += (Vector3)(push * share);
			body.touching = true;
			var vn = Vector2.Dot(body.velocity - (rb ? rb.velocity : new Vector2()), n);
			var j = MathF.Max(-vn, 0) / (ia + ib);
			body.velocity += n * (j * ia);
			if (rb)
			{
				rb.transform.position -= (Vector3)(push * (1 - share));
				rb.velocity -= n * (j * ib);
				rb.touching = true;
				return true;
			}
			float r = ball.radius, inertia = body.inertia;
			var tangent = new Vector2(-n.y, n.x);
			var slip = Vector2.Dot(body.velocity, tangent) - body.angularVelocity / degrees * r;
			var jt = Mathf.Clamp(-slip / (ia + r * r / inertia), -friction * j, friction * j);
			body.velocity += tangent * (jt * ia);
			body.angularVelocity -= r * jt / inertia * degrees;
			return true;
		}
	}
}
