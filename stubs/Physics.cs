// Stand-in for Unity's physics: sphere colliders, queries, rigidbodies moved by their velocity, bounces, collision and trigger messages.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool isTrigger;
	}

	public sealed class SphereCollider : Collider
	{
		public float radius = 0.5f;
	}

	public sealed class Rigidbody : Component
	{
		public Vector3 velocity, angularVelocity;
	}

	public sealed class Collision
	{
		public GameObject gameObject { get; internal set; }
	}

	public struct RaycastHit
	{
		public Collider collider;
		public Vector3 point;
		public float distance;
	}

	public enum QueryTriggerInteraction { UseGlobal, Ignore, Collide }

	public static class Physics
	{
		static HashSet<(SphereCollider, SphereCollider)> touching = new HashSet<(SphereCollider, SphereCollider)>();
		static HashSet<(SphereCollider, SphereCollider)> overlapping = new HashSet<(SphereCollider, SphereCollider)>();

		static IEnumerable<SphereCollider> All(int layerMask) =>
			Engine.objects.Where(g => g.Live && (layerMask >> g.layer & 1) != 0).SelectMany(g => g.components.OfType<SphereCollider>()).ToList();

		public static Collider[] OverlapSphere(Vector3 position, float radius, int layerMask) =>
			All(layerMask).Where(c => (c.transform.position - position).magnitude <= radius + c.radius).ToArray();

		/// <summary>Unsorted, as Unity's; a ray that starts inside a collider doesn't hit it.</summary>
		public static RaycastHit[] RaycastAll(Vector3 origin, Vector3 direction, float maxDistance, int layerMask, QueryTriggerInteraction queryTriggerInteraction)
		{
			var hits = new List<RaycastHit>();
			Vector3 d = direction.normalized;
			foreach (SphereCollider c in All(layerMask).Where(c => !c.isTrigger || queryTriggerInteraction != QueryTriggerInteraction.Ignore))
			{
				Vector3 o = origin - c.transform.position;
				float b = Vector3.Dot(o, d), disc = b * b - o.sqrMagnitude + c.radius * c.radius, t = -b - MathF.Sqrt(disc);
				if (disc >= 0f && t >= 0f && t <= maxDistance) hits.Add(new RaycastHit { collider = c, point = origin + d * t, distance = t });
			}
			return hits.ToArray();
		}

		internal static void Clear()
		{
			touching.Clear();
			overlapping.Clear();
		}

		internal static void Step()
		{
			// Bodies move by velocity alone. Unity adds gravity by default and turns bodies by
			// angularVelocity; this stub applies neither.
			foreach (Rigidbody r in Engine.objects.Where(g => g.Live).SelectMany(g => g.components.OfType<Rigidbody>()).ToList())
				r.transform.position += r.velocity * Time.fixedDeltaTime;
			SphereCollider[] all = All(-1).ToArray();
			var nowTouching = new HashSet<(SphereCollider, SphereCollider)>();
			var nowOverlapping = new HashSet<(SphereCollider, SphereCollider)>();
			for (int i = 0; i < all.Length; i++)
				for (int j = i + 1; j < all.Length; j++)
				{
					SphereCollider a = all[i], b = all[j];
					if (a.gameObject == b.gameObject || (a.transform.position - b.transform.position).magnitude > a.radius + b.radius) continue;
					var pair = a.id < b.id ? (a, b) : (b, a);
					// Trigger pairs count here even when neither side has a Rigidbody, but Unity
					// sends trigger messages only when one side has one. Collision Stay and Exit
					// and trigger Stay are never sent here, though Unity sends them.
					if (a.isTrigger || b.isTrigger) nowOverlapping.Add(pair);
					else if (a.GetComponent<Rigidbody>() || b.GetComponent<Rigidbody>()) nowTouching.Add(pair);
				}
			foreach (var (a, b) in nowTouching.Except(touching).ToList())
			{
				Bounce(a, b);
				Bounce(b, a);
				Engine.Send(a.gameObject, "OnCollisionEnter", new Collision { gameObject = b.gameObject });
				Engine.Send(b.gameObject, "OnCollisionEnter", new Collision { gameObject = a.gameObject });
			}
			Trigger(nowOverlapping.Except(overlapping), "OnTriggerEnter");
			Trigger(overlapping.Except(nowOverlapping), "OnTriggerExit");
			touching = nowTouching;
			overlapping = nowOverlapping;
		}

		static void Trigger(IEnumerable<(SphereCollider, SphereCollider)> pairs, string message)
		{
			// A destroyed collider gets no message and is named in none, as in Unity.
			foreach (var (a, b) in pairs.Where(p => !p.Item1.destroyed && !p.Item2.destroyed).ToList())
			{
				Engine.Send(a.gameObject, message, b);
				Engine.Send(b.gameObject, message, a);
			}
		}

		static void Bounce(Collider self, Collider other)
		{
			Rigidbody r = self.GetComponent<Rigidbody>();
			Vector3 n = (self.transform.position - other.transform.position).normalized;
			if (r && Vector3.Dot(r.velocity, n) < 0f) r.velocity = r.velocity - n * (2f * Vector3.Dot(r.velocity, n));
		}
	}
}
