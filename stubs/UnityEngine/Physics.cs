// Stand-in for the engine's physics, kept plain: spheres only. Each fixed step moves every
// rigidbody, then tests its sphere against the colliders that have no rigidbody.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public sealed class Rigidbody : Component
	{
		public Vector3 velocity;
		public float mass = 1f;
		public float drag;
		public bool freezeRotation;
		internal Vector3 force_;

		/// <summary>Force mode only: applied at the next fixed step.</summary>
		public void AddForce(Vector3 force) { force_ += force; }
	}

	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;
	}

	public sealed class SphereCollider : Collider
	{
		public Vector3 center;
		public float radius = 0.5f;

		internal Vector3 WorldCenter { get { return transform.TransformPoint(center); } }

		internal float WorldRadius
		{
			get
			{
				Vector3 s = transform.lossyScale;
				return radius * Math.Max(Math.Abs(s.x), Math.Max(Math.Abs(s.y), Math.Abs(s.z)));
			}
		}
	}

	public sealed class Collision
	{
		internal Collider collider;
		public GameObject gameObject { get { return collider.gameObject; } }
	}

	public struct RaycastHit
	{
		public Vector3 point;
	}

	public static class Physics
	{
		const float CONTACT_SLOP = 0.01f;
		internal static readonly List<Rigidbody> bodies_ = new List<Rigidbody>();
		internal static readonly List<Collider> colliders_ = new List<Collider>();
		internal static readonly HashSet<int> ignored_ = new HashSet<int>();
		internal static readonly HashSet<(Rigidbody, Collider)> contacts_ = new HashSet<(Rigidbody, Collider)>();

		public static void IgnoreLayerCollision(int layer1, int layer2, bool ignore)
		{
			int a = Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2);
			if (ignore)
				ignored_.Add(a);
			else
				ignored_.Remove(a);
		}

		static bool Ignored(int layer1, int layer2)
		{
			return ignored_.Contains(Math.Min(layer1, layer2) * 32 + Math.Max(layer1, layer2));
		}

		static bool Takes(Collider c)
		{
			return c.enabled && !c.destroyed && c.gameObject.activeInHierarchy && c.gameObject.InScene;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = new RaycastHit();
			Vector3 d = direction.normalized;
			float best = maxDistance;
			bool found = false;
			foreach (Collider c in colliders_)
			{
				SphereCollider s = c as SphereCollider;
				// Trigger spheres are skipped here, while Unity's rays hit triggers by default;
				// colliders of any other shape are never hit.
				if (s == null || s.isTrigger || !Takes(s) || (layerMask & (1 << s.gameObject.layer)) == 0)
					continue;
				Vector3 oc = origin - s.WorldCenter;
				float r = s.WorldRadius;
				float b = Vector3.Dot(oc, d);
				float cc = oc.sqrMagnitude - r * r;
				if (cc <= 0f)
					continue;
				float disc = b * b - cc;
				if (disc < 0f)
					continue;
				float t = -b - (float)Math.Sqrt(disc);
				if (t >= 0f && t <= best)
				{
					best = t;
					found = true;
					hitInfo = new RaycastHit { point = origin + d * t };
				}
			}
			return found;
		}

		/// <summary>
		/// No gravity acts in this stub, unlike Unity, where a rigidbody falls by default; only
		/// added force and drag change the velocity.
		/// </summary>
		internal static void Step(float dt)
		{
			foreach (Rigidbody rb in bodies_.ToArray())
			{
				if (rb.destroyed || !rb.gameObject.activeInHierarchy || !rb.gameObject.InScene)
					continue;
				rb.velocity += rb.force_ / rb.mass * dt;
				rb.force_ = Vector3.zero;
				rb.velocity *= Math.Max(0f, 1f - rb.drag * dt);
				rb.transform.position += rb.velocity * dt;
				SphereCollider own = rb.GetComponent<SphereCollider>();
				if (own != null && Takes(own))
					Collide(rb, own);
			}
		}

		static void Collide(Rigidbody rb, SphereCollider own)
		{
			Transform root = rb.transform;
			foreach (Collider c in colliders_.ToArray())
			{
				SphereCollider other = c as SphereCollider;
				if (other == null || other == own)
					continue;
				var pair = (rb, (Collider)other);
				bool usable = Takes(other) && other.GetComponent<Rigidbody>() == null && !Within(other.transform, root)
					&& !Ignored(rb.gameObject.layer, other.gameObject.layer) && Takes(own) && !rb.destroyed;
				Vector3 centre = own.WorldCenter;
				Vector3 between = centre - other.WorldCenter;
				float reach = own.WorldRadius + other.WorldRadius;
				float dist = between.magnitude;
				bool touching = usable && dist < reach + (other.isTrigger ? 0f : CONTACT_SLOP);
				bool was = contacts_.Contains(pair);
				if (touching && !other.isTrigger)
				{
					Vector3 n = dist > 1e-5f ? between / dist : Vector3.up;
					if (dist < reach)
						rb.transform.position += n * (reach - dist);
					float into = Vector3.Dot(rb.velocity, n);
					if (into < 0f)
						rb.velocity -= n * into;
				}
				if (touching && !was)
				{
					contacts_.Add(pair);
					if (other.isTrigger)
					{
						Host.SendToObject(rb.gameObject, "OnTriggerEnter", other);
						Host.SendToObject(other.gameObject, "OnTriggerEnter", own);
					}
					else
					{
						Host.SendToObject(rb.gameObject, "OnCollisionEnter", new Collision { collider = other });
						Host.SendToObject(other.gameObject, "OnCollisionEnter", new Collision { collider = own });
					}
				}
				else if (touching && !other.isTrigger)
				{
					// Triggers get no stay message here, unlike Unity, which sends OnTriggerStay
					// on each physics step.
					Host.SendToObject(rb.gameObject, "OnCollisionStay", new Collision { collider = other });
					Host.SendToObject(other.gameObject, "OnCollisionStay", new Collision { collider = own });
				}
				else if (!touching && was)
				{
					contacts_.Remove(pair);
					// Leaving a trigger sends nothing here, while Unity sends OnTriggerExit.
					if (!other.isTrigger)
					{
						Host.SendToObject(rb.gameObject, "OnCollisionExit", new Collision { collider = other });
						Host.SendToObject(other.gameObject, "OnCollisionExit", new Collision { collider = own });
					}
				}
			}
		}

		static bool Within(Transform t, Transform root)
		{
			for (; t != null; t = t.parent)
				if (t == root)
					return true;
			return false;
		}
	}
}
