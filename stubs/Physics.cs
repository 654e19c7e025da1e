// Stand-in for the Unity engine's physics module (UnityEngine): queries computed from the colliders' shapes at their Transform's position.
using System.Collections.Generic;
using System.Linq;
using Headless;

namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin, direction;

		public Ray(Vector3 origin, Vector3 direction)
		{
			this.origin = origin;
			this.direction = direction.normalized;
		}

		public Vector3 GetPoint(float distance) => origin + direction * distance;
	}

	public struct RaycastHit
	{
		public Vector3 point;
		public float distance;
		public Collider collider;
	}

	public struct LayerMask
	{
		// The engine's built-in layers; the project's own are named by Host.NameLayer.
		internal static readonly string[] names = "Default,TransparentFX,Ignore Raycast,,Water,UI".Split(',').Concat(new string[26]).ToArray();

		public int value { get; set; }

		public static implicit operator int(LayerMask mask) => mask.value;
		public static implicit operator LayerMask(int value) => new LayerMask { value = value };

		public static int NameToLayer(string layerName) => string.IsNullOrEmpty(layerName) ? -1 : System.Array.IndexOf(names, layerName);

		public static int GetMask(params string[] layerNames) => layerNames.Select(NameToLayer).Where(l => l >= 0).Aggregate(0, (mask, l) => mask | 1 << l);
	}

	public abstract class Collider : Component
	{
		/// <summary>
		/// Signed distance from the point to the surface, negative inside.
		/// </summary>
		internal abstract float Distance(Vector3 point);

		/// <summary>
		/// Marches along the ray by the distance to the surface; a ray that starts inside hits nothing.
		/// </summary>
		internal bool Raycast(Ray ray, float maxDistance, out float t)
		{
			t = 0;
			if (Distance(ray.origin) <= 0)
				return false;
			for (int i = 0; i < 500 && t <= maxDistance; i++)
			{
				float d = Distance(ray.GetPoint(t));
				if (d < 1e-4f)
					return true;
				t += d;
			}
			return false;
		}
	}

	/// <summary>
	/// Upright along y: two half spheres joined by a cylinder, height counted over both ends.
	/// </summary>
	public class CapsuleCollider : Collider
	{
		public float radius = 0.5f, height = 2;
		public Vector3 center;

		internal override float Distance(Vector3 point)
		{
			Vector3 c = transform.position + center;
			float half = Mathf.Max(height / 2 - radius, 0);
			c.y += Mathf.Clamp(point.y - c.y, -half, half);
			return Vector3.Distance(point, c) - radius;
		}
	}

	public class BoxCollider : Collider
	{
		public Vector3 center, size = new Vector3(1, 1, 1);

		internal override float Distance(Vector3 point)
		{
			Vector3 d = point - transform.position - center;
			float qx = System.MathF.Abs(d.x) - size.x / 2, qy = System.MathF.Abs(d.y) - size.y / 2, qz = System.MathF.Abs(d.z) - size.z / 2;
			float outside = new Vector3(Mathf.Max(qx, 0), Mathf.Max(qy, 0), Mathf.Max(qz, 0)).magnitude;
			return outside + Mathf.Min(Mathf.Max(qx, Mathf.Max(qy, qz)), 0);
		}
	}

	public static class Physics
	{
		/// <summary>
		/// The nearest active collider of the mask along the ray within maxDistance.
		/// </summary>
		public static bool Raycast(Ray ray, out RaycastHit hitInfo, float maxDistance, int layerMask)
		{
			hitInfo = default;
			float nearest = float.MaxValue;
			foreach (Collider c in Colliders(layerMask))
				if (c.Raycast(ray, maxDistance, out float t) && t <= maxDistance && t < nearest)
				{
					nearest = t;
					hitInfo = new RaycastHit { point = ray.GetPoint(t), distance = t, collider = c };
				}
			return hitInfo.collider is not null;
		}

		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo, float maxDistance, int layerMask) =>
			Raycast(new Ray(origin, direction), out hitInfo, maxDistance, layerMask);

		/// <summary>
		/// Fills results with every active collider of the mask that the sphere touches, up to its length.
		/// </summary>
		public static int OverlapSphereNonAlloc(Vector3 position, float radius, Collider[] results, int layerMask)
		{
			int count = 0;
			foreach (Collider c in Colliders(layerMask))
				if (count < results.Length && c.Distance(position) <= radius)
					results[count++] = c;
			return count;
		}

		private static IEnumerable<Collider> Colliders(int layerMask) =>
			Host.FindAll<Collider>().Where(c => c.gameObject.activeInHierarchy && c.gameObject.layer >= 0 && (layerMask & 1 << c.gameObject.layer) != 0).ToList();
	}
}
