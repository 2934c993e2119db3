// Stand-in for the Unity 4 engine (namespace UnityEngine): plain physics (velocity, gravity, impulses,
// axis-aligned box colliders, triggers, raycasts), the orthographic camera ray and layer names. Only the
// members the game's scripts call.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum ForceMode { Impulse }

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;
		public bool useGravity = true;

		/// <summary>An impulse changes the velocity at once; the mass is 1.</summary>
		public void AddForce(Vector3 force, ForceMode mode) { velocity = velocity + force; }
	}

	public abstract class Collider : Component
	{
		public bool enabled = true;
		public bool isTrigger;

		internal abstract void Bounds(out Vector3 min, out Vector3 max);
	}

	/// <summary>A box that keeps to the world axes whatever the object's rotation.</summary>
	public class BoxCollider : Collider
	{
		public Vector3 center;
		public Vector3 size = new Vector3(1f, 1f, 1f);

		internal override void Bounds(out Vector3 min, out Vector3 max)
		{
			Vector3 scale = transform.lossyScale, middle = transform.position + Vector3.Scale(scale, center), half = Vector3.Scale(scale, size) * 0.5f;
			min = middle - half;
			max = middle + half;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		internal float distance;
	}

	public static class Physics
	{
		static readonly HashSet<(Collider, Collider)> inside = new HashSet<(Collider, Collider)>();

		static Collider[] Colliders => Engine.objects.Where(o => o.activeInHierarchy).SelectMany(o => o.components).OfType<Collider>().Where(c => c.enabled).ToArray();

		/// <summary>Hits the nearest enabled collider's box along the ray.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit { distance = float.PositiveInfinity };
			foreach (Collider c in Colliders)
			{
				c.Bounds(out Vector3 min, out Vector3 max);
				float near = 0f, far = float.PositiveInfinity;
				for (int i = 0; i < 3; i++)
				{
					if (direction[i] == 0f)
					{
						if (origin[i] < min[i] || origin[i] > max[i]) far = -1f;
						continue;
					}
					float a = (min[i] - origin[i]) / direction[i], b = (max[i] - origin[i]) / direction[i];
					near = Math.Max(near, Math.Min(a, b));
					far = Math.Min(far, Math.Max(a, b));
				}
				if (near <= far && near < hitInfo.distance) hitInfo = new RaycastHit { collider = c, distance = near };
			}
			return hitInfo.collider != null;
		}

		internal static void Reset() { inside.Clear(); }

		/// <summary>Moves the bodies that aren't kinematic, then sends OnTriggerEnter once for each body's collider entering a trigger.</summary>
		internal static void Step()
		{
			GameObject[] live = Engine.objects.Where(o => o.activeInHierarchy).ToArray();
			foreach (Rigidbody body in live.Select(o => o.rigidbody).Where(b => b != null && !b.isKinematic))
			{
				if (body.useGravity) body.velocity = body.velocity + new Vector3(0f, -9.81f * Time.deltaTime, 0f);
				body.transform.position = body.transform.position + body.velocity * Time.deltaTime;
			}
			Collider[] bodies = live.Where(o => o.rigidbody != null && o.collider != null && o.collider.enabled).Select(o => o.collider).ToArray();
			foreach (Collider trigger in Colliders.Where(c => c.isTrigger))
				foreach (Collider body in bodies.Where(b => b != trigger))
				{
					if (!Overlap(trigger, body)) inside.Remove((trigger, body));
					else if (inside.Add((trigger, body)))
						foreach (Component c in trigger.gameObject.components.ToArray()) Engine.Call(c, "OnTriggerEnter", body);
				}
		}

		static bool Overlap(Collider a, Collider b)
		{
			a.Bounds(out Vector3 aMin, out Vector3 aMax);
			b.Bounds(out Vector3 bMin, out Vector3 bMax);
			for (int i = 0; i < 3; i++)
				if (aMax[i] < bMin[i] || bMax[i] < aMin[i]) return false;
			return true;
		}
	}

	/// <summary>An orthographic camera that looks along its forward axis.</summary>
	public class Camera : Behaviour
	{
		public float orthographicSize = 5f;

		public Ray ScreenPointToRay(Vector3 position)
		{
			float height = orthographicSize, width = height * Screen.width / Screen.height;
			var offset = new Vector3((position.x / Screen.width * 2f - 1f) * width, (position.y / Screen.height * 2f - 1f) * height, 0f);
			return new Ray(transform.position + transform.rotation * offset, transform.rotation * new Vector3(0f, 0f, 1f));
		}
	}

	public static class LayerMask
	{
		public static int NameToLayer(string layerName) => Array.IndexOf(Engine.layers, layerName);
	}
}
