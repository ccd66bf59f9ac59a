// Stand-in for the Unity engine's physics: box colliders as axis-aligned boxes (position, center, size and
// scale; rotation is not used), trigger enter and exit when one of a pair is a trigger, and raycasts that
// skip the "Ignore Raycast" layer (2) and the collider that the ray starts inside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		/// <summary>
		/// A collider without an override has no box, so it joins no trigger pair and no raycast
		/// hit.
		/// </summary>
		internal virtual bool Box(out Vector3 min, out Vector3 max)
		{
			min = max = Vector3.zero;
			return false;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = Vector3.one;

		internal override bool Box(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = transform.lossyScale;
			Vector3 middle = transform.position + Vector3.Scale(center, scale);
			Vector3 half = Vector3.Scale(size, scale) / 2f;
			half = new Vector3(Math.Abs(half.x), Math.Abs(half.y), Math.Abs(half.z));
			min = middle - half;
			max = middle + half;
			return true;
		}
	}

	public static class Physics
	{
		const int IgnoreRaycastLayer = 2;
		static Dictionary<(int, int), (Collider, Collider)> touching = new Dictionary<(int, int), (Collider, Collider)>();

		internal static void Reset()
		{
			touching.Clear();
		}

		static List<Collider> Colliders()
		{
			List<Collider> found = new List<Collider>();
			foreach (GameObject go in Engine.Objects())
			{
				if (go.activeInHierarchy)
				{
					foreach (Component component in go.components)
					{
						if (component is Collider collider && collider.enabled)
						{
							found.Add(collider);
						}
					}
				}
			}
			return found;
		}

		static bool Live(Collider collider)
		{
			return !collider.destroyed && collider.enabled && collider.gameObject.activeInHierarchy;
		}

		// Finds the pairs that began or stopped overlapping since the last step and tells the scripts on both.
		internal static void Step()
		{
			List<Collider> colliders = Colliders();
			Dictionary<(int, int), (Collider, Collider)> now = new Dictionary<(int, int), (Collider, Collider)>();
			List<(string, Collider, Collider)> events = new List<(string, Collider, Collider)>();
			for (int i = 0; i < colliders.Count; i++)
			{
				Collider a = colliders[i];
				if (!a.Box(out Vector3 aMin, out Vector3 aMax))
				{
					continue;
				}
				for (int j = i + 1; j < colliders.Count; j++)
				{
					Collider b = colliders[j];
					// Unlike Unity, no Rigidbody is required on either collider for trigger
					// messages.
					if ((a.isTrigger || b.isTrigger) && b.Box(out Vector3 bMin, out Vector3 bMax)
						&& aMin.x < bMax.x && aMax.x > bMin.x && aMin.y < bMax.y && aMax.y > bMin.y && aMin.z < bMax.z && aMax.z > bMin.z)
					{
						(int, int) key = a.id < b.id ? (a.id, b.id) : (b.id, a.id);
						now[key] = (a, b);
						if (!touching.ContainsKey(key))
						{
							events.Add(("OnTriggerEnter", a, b));
						}
					}
				}
			}
			foreach (KeyValuePair<(int, int), (Collider, Collider)> pair in touching)
			{
				if (!now.ContainsKey(pair.Key) && Live(pair.Value.Item1) && Live(pair.Value.Item2))
				{
					events.Add(("OnTriggerExit", pair.Value.Item1, pair.Value.Item2));
				}
			}
			touching = now;
			foreach ((string message, Collider a, Collider b) in events)
			{
				Send(a.gameObject, message, b);
				Send(b.gameObject, message, a);
			}
		}

		static void Send(GameObject go, string message, Collider other)
		{
			foreach (Component component in go.components.ToArray())
			{
				if (component is MonoBehaviour behaviour && !behaviour.destroyed)
				{
					Engine.Call(behaviour, message, other);
				}
			}
		}

		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance)
		{
			return Raycast(ray.origin, ray.direction, out hitInfo, maxDistance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, float maxDistance)
		{
			return Raycast(origin, direction, out RaycastHit ignored, maxDistance);
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance)
		{
			hitInfo = new RaycastHit();
			direction = direction.normalized;
			float nearest = maxDistance;
			bool hit = false;
			foreach (Collider collider in Colliders())
			{
				if (collider.gameObject.layer == IgnoreRaycastLayer || !collider.Box(out Vector3 min, out Vector3 max))
				{
					continue;
				}
				float enter = Entry(origin, direction, min, max);
				if (enter > 0f && enter <= nearest)
				{
					nearest = enter;
					hit = true;
					// Only collider is filled; Unity's RaycastHit also carries point, normal and
					// distance.
					hitInfo = new RaycastHit { collider = collider };
				}
			}
			return hit;
		}

		// Distance along the ray to where it enters the box; not positive when it starts inside or misses.
		static float Entry(Vector3 origin, Vector3 direction, Vector3 min, Vector3 max)
		{
			float enter = float.NegativeInfinity;
			float exit = float.PositiveInfinity;
			float[] o = { origin.x, origin.y, origin.z };
			float[] d = { direction.x, direction.y, direction.z };
			float[] lo = { min.x, min.y, min.z };
			float[] hi = { max.x, max.y, max.z };
			for (int axis = 0; axis < 3; axis++)
			{
				if (Math.Abs(d[axis]) < 1e-8f)
				{
					if (o[axis] < lo[axis] || o[axis] > hi[axis])
					{
						return -1f;
					}
					continue;
				}
				float t1 = (lo[axis] - o[axis]) / d[axis];
				float t2 = (hi[axis] - o[axis]) / d[axis];
				enter = Math.Max(enter, Math.Min(t1, t2));
				exit = Math.Min(exit, Math.Max(t1, t2));
			}
			return enter <= exit ? enter : -1f;
		}
	}
}
