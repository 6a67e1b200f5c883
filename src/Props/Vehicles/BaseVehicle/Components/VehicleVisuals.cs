using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// Holds render settings for the vehicle and, when DeformMeshes is on, adds a MeshDeformer to
	/// each body mesh.
	/// </summary>
	public abstract class VehicleVisuals : VehicleComponent
	{
		/// <summary>
		/// The body meshes to deform.
		/// </summary>
		public MeshFilter[] BodyMeshes;

		/// <summary>
		/// Gets the mesh renderers.
		/// </summary>
		/// <value>The mesh renderers.</value>
		public MeshRenderer[] MeshRenderers { get; protected set; }
		
		public bool DeformMeshes = false;
		
		// Deformable mesh properties.
		public float DeformRadius = 0.4f;
		public float DeformNoise = 0.005f;
		public float MaxDeform = 0.2f;
		
		protected MeshDeformer[] meshDeformers;
		
		protected override void OnVehicleSet ()
		{
			base.OnVehicleSet ();
			
			// Find and cache the mesh renderers.
			MeshRenderers = GetComponentsInChildren<MeshRenderer>();
			
			// Add mesh deformations to body meshes if they will be deformed.
			if (DeformMeshes)
			{
				if (BodyMeshes.Length == 0)
				{
					Debug.LogWarning ("Meshes not set in car visuals for car " + name + ".");
				}
				else
				{
					// Slots for null body meshes stay null in meshDeformers.
					meshDeformers = new MeshDeformer[BodyMeshes.Length];

					for (int i = 0; i < BodyMeshes.Length; i++)
					{
						MeshFilter mesh = BodyMeshes[i];

						if (mesh == null)
						{
							Debug.LogWarning("Missing body mesh reference for car " + name + ". ", this);
						}
						else
						{
							// Add a mesh deformer to it.
							MeshDeformer def = mesh.gameObject.AddComponent<MeshDeformer>();

							def.DeformNoise = DeformNoise;
							def.DeformRadius = DeformRadius;
							def.MaxDeform = MaxDeform;

							meshDeformers[i] = def;
						}
					}
				}
			}
		}
	}
}
