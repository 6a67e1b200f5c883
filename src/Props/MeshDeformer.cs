using UnityEngine;
using System;

namespace AwesomeEngine.Props
{
	/// <summary>
	/// Dents the mesh at the first contact of each collision, keeping every vertex within MaxDeform
	/// of where it started.
	/// </summary>
	public class MeshDeformer : MonoBehaviour
	{
		// Note: needs to be "fine-tuned" for different cars
		// but currently just setting to static values.
		private const float impactMultiplier = 0.12f;
		
		// Copy of the original mesh for checking the max deform.
		private Vector3[] originalMeshVertices;
		
		private MeshFilter meshFilter;
		
		public float DeformRadius = 0.35f; // the radius in which to deform.
		public float DeformNoise = 0.005f; // random displacement of the deform (to create realism.
		public float MaxDeform = 0.12f; // the maximum amount a vertex can be from it's original position.
		
		private void Awake()
		{
			meshFilter = GetComponent<MeshFilter>();
			
			// Make sure we have a mesh.
			if (meshFilter.sharedMesh == null)
			{
				Debug.LogWarning("Disabling MeshDeformer because the " + 
					"associated MeshFilter has no mesh.");
				enabled = false;
				return;
			}
			
			// Reading meshFilter.mesh gives this object its own mesh instance, so dents do not
			// spread to other users of the shared mesh.
			originalMeshVertices = meshFilter.mesh.vertices;
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			// Deform the mesh.
			DeformMesh(collision);
		}
		
		public void DeformMesh(Collision collision)
		{
			// caclulate the scaled contact force.
			Vector3 contactForce = collision.relativeVelocity 
				* impactMultiplier * 0.2f;

			// Only the first contact point is used.
			foreach(ContactPoint cPoint in collision.contacts)
			{
				// The whole force goes to the first contact only, so many contacts in one hit do
				// not dent several times.
				DeformMesh(cPoint, contactForce);
				
				break;
			}
		}
		
		public void DeformMesh(ContactPoint cPoint, Vector3 contactForce)
		{
			DeformMesh(cPoint.point, contactForce);
		}
		
		private void DeformMesh(Vector3 contactPoint, Vector3 contactForce)
		{
			// Check if we have anything to do.
			if (contactForce.magnitude < 0.1f)
			{
				// Tiny impacts are skipped. With the 0.12 and 0.2 factors, relative speed must
				// reach about 4.2 units per second before anything deforms.
				return;
			}
			
			Transform objTransform = meshFilter.transform;
			
			// Get the mesh and a copy of its vertices.
			Mesh mesh = meshFilter.mesh;
			
			// vertices returns a copy; changes only take effect when assigned back below.
			Vector3[] vertices = mesh.vertices;
			
			// Calculate radius, and max deformation radius squared.
			float sqrDeformRadius = DeformRadius * DeformRadius;
			float sqrMaxDeform = MaxDeform * MaxDeform;
			
			// Calculate the contactpoint and local force in local space.
			Vector3 localContactPoint
				= objTransform.InverseTransformPoint (contactPoint);
			// Vertices are in local space, so point and force are converted to match; direction
			// conversion ignores scale.
			Vector3 localContactForce
				= objTransform.InverseTransformDirection (contactForce);
			
			// Loop through each vertex.
			for (int i = 0; i < vertices.Length; i++)
			{
				// Get the squared magnitude between the vertex and the contact point.
				float sqrMagnitude = (localContactPoint - vertices[i]).sqrMagnitude;
				
				// See if it's within the deform radius.
				if (sqrMagnitude < sqrDeformRadius)
				{
					// Calculate magnitude of the deform on this vertex.
					// Note: the contact force is always in the opposite direction of the deform, so it might not seem correct,
					// but we can't negate it because it's not indicitive of force in a particular direction.
					Vector3 vertexDisplacement = 
						localContactForce * 
						(DeformRadius - Mathf.Sqrt(sqrMagnitude)) /
						DeformRadius + 
						UnityEngine.Random.onUnitSphere * DeformNoise;
					
					// Flip the sign of the scale if the object has been mirrored on the z-axis.
					vertexDisplacement *= Mathf.Sign (objTransform.localScale.z);
					
					// Modify the actual vertex.
					vertices[i] += vertexDisplacement;
					
					// Check the vertex against the original mesh positions.
					// We don't want it to deform too much.
					Vector3 delta = vertices[i] - originalMeshVertices[i];

					// Limits the distance from the original vertex, not the per-hit step. For
					// example with MaxDeform 0.12, a vertex pushed 0.2 away is pulled back to 0.12
					// along the same direction.
					if (delta.sqrMagnitude > sqrMaxDeform)
					{
						vertices[i] = originalMeshVertices[i] + delta.normalized * MaxDeform;
					}
				}
			}
			
			// Set the modified copy back on the mesh at once, then recalculate the normals.
			mesh.vertices = vertices;
			// Normals are recomputed so lighting follows the dents.
			mesh.RecalculateNormals();
		}
		
		/// <summary>
		/// Repair the mesh to it's original locations.
		/// </summary>
		[ContextMenu("Repair")]
		public void Repair()
		{
			// Grab the mesh first.
			Mesh mesh = meshFilter.mesh;
			
			// Set the original vertices.
			mesh.vertices = originalMeshVertices;
			
			// Recalculate the normals.
			mesh.RecalculateNormals();
		}
	}
}
