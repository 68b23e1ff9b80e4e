// Stand-in for the Unity engine's physics: gravity, rigidbodies, box-shaped colliders and a
// downward raycast. Contacts are reported by the host (Engine.Contact).
using System.Linq;

namespace UnityEngine
{
	public static class Physics
	{
		public static Vector3 gravity = new Vector3(0, -9.81f, 0);

		/// <summary>Casts straight down: the nearest solid collider whose top lies below origin.</summary>
		public static bool Raycast(Vector3 origin, Vector3 direction, out RaycastHit hitInfo)
		{
			hitInfo = new RaycastHit();
			// Unlike Unity, which casts along direction, this stub ignores direction and length
			// and treats each collider as a box the size of its scale, hit from straight above.
			foreach (Collider c in Engine.scene.Where(go => !go.destroyed && go.activeInHierarchy).SelectMany(go => go.components.OfType<Collider>()))
			{
				Vector3 p = c.transform.position;
				Vector3 half = c.transform.localScale * 0.5f;
				float distance = origin.y - (p.y + half.y);
				if (!c.isTrigger && distance >= 0 && System.Math.Abs(origin.x - p.x) <= half.x && System.Math.Abs(origin.z - p.z) <= half.z
					&& (hitInfo.collider == null || distance < hitInfo.distance))
				{
					hitInfo.collider = c;
					hitInfo.distance = distance;
				}
			}
			return hitInfo.collider != null;
		}
	}

	public struct RaycastHit
	{
		public Collider collider;
		public float distance;
	}

	public class Rigidbody : Component
	{
		public Vector3 velocity;
		public bool isKinematic;

		public Vector3 position { get => transform.position; set => transform.position = value; }

		public Quaternion rotation { get => transform.rotation; set => transform.rotation = value; }

		public void AddForce(Vector3 force)
		{
			// Unlike Unity, mass is ignored here.
			velocity = velocity + force * Time.deltaTime;
		}

		public void MovePosition(Vector3 target)
		{
			position = target;
		}
	}

	public class Collider : Component
	{
		public bool isTrigger;
		public PhysicMaterial material;
	}

	public class SphereCollider : Collider
	{
	}

	public class PhysicMaterial
	{
		public float dynamicFriction;
		public float staticFriction;
		public PhysicMaterialCombine frictionCombine;
	}

	public enum PhysicMaterialCombine
	{
		Minimum
	}

	public class Collision
	{
		public Collider collider { get; }

		internal Collision(Collider other)
		{
			collider = other;
		}

		public GameObject gameObject => collider.gameObject;

		public Transform transform => collider.transform;
	}
}
