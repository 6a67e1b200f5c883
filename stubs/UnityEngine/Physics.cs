// Stand-in for the Unity engine: the members that the AwesomeEngine scripts call, done plainly.
// There is no physics here: the host sends the collisions and joint breaks.
namespace UnityEngine
{
	public class Mesh : Object
	{
		private Vector3[] vertexArray = new Vector3[0];

		/// <summary>
		/// Get gives a copy, set stores a copy.
		/// </summary>
		public Vector3[] vertices
		{
			get
			{
				return (Vector3[])vertexArray.Clone();
			}
			set
			{
				vertexArray = (Vector3[])value.Clone();
			}
		}

		public void RecalculateNormals()
		{
			// Lighting is the renderer's, and there is none here.
		}
	}

	public class MeshFilter : Component
	{
		private Mesh ownMesh;

		public Mesh sharedMesh { get; set; }

		/// <summary>
		/// The first read gives this filter its own copy of the shared mesh.
		/// </summary>
		public Mesh mesh
		{
			get
			{
				if (sharedMesh != null && sharedMesh != ownMesh)
				{
					ownMesh = new Mesh();
					ownMesh.vertices = sharedMesh.vertices;
					sharedMesh = ownMesh;
				}
				return ownMesh;
			}
		}
	}

	public class MeshRenderer : Component
	{
	}

	public class Collider : Component
	{
	}

	public class WheelCollider : Collider
	{
	}

	public class Rigidbody : Component
	{
	}

	/// <summary>
	/// Where Unity has its joint subclasses, the host adds this plain one.
	/// </summary>
	public class Joint : Component
	{
		public Rigidbody connectedBody { get; set; }
	}

	public class Collision
	{
		public Collision(Vector3 relativeVelocity, Rigidbody rigidbody, params ContactPoint[] contacts)
		{
			this.relativeVelocity = relativeVelocity;
			this.rigidbody = rigidbody;
			this.contacts = contacts;
		}

		public Vector3 relativeVelocity { get; private set; }

		/// <summary>
		/// The other body.
		/// </summary>
		public Rigidbody rigidbody { get; private set; }

		public ContactPoint[] contacts { get; private set; }
	}

	public struct ContactPoint
	{
		public ContactPoint(Vector3 point, Collider thisCollider, Collider otherCollider)
		{
			this.point = point;
			this.thisCollider = thisCollider;
			this.otherCollider = otherCollider;
		}

		public Vector3 point { get; private set; }

		public Collider thisCollider { get; private set; }

		public Collider otherCollider { get; private set; }
	}

	public struct LayerMask
	{
		/// <summary>
		/// Unity's built-in layers and the game's own, which stand for its project settings.
		/// </summary>
		public static int NameToLayer(string layerName)
		{
			switch (layerName)
			{
				case "Default": return 0;
				case "TransparentFX": return 1;
				case "Ignore Raycast": return 2;
				case "Water": return 4;
				case "UI": return 5;
				case "Props": return 8;
				case "Vehicles": return 9;
				case "IgnoreDamage": return 10;
				default: return -1;
			}
		}
	}
}
