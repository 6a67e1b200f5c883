using AwesomeEngine.Props.Vehicles.BaseVehicle.Parts;
using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// Vehicle component base class.
	/// </summary>
	public abstract class VehicleComponent : MonoBehaviour
	{
		/// <summary>
		/// Gets the vehicle.
		/// </summary>
		protected Vehicle Vehicle { get; private set; }
		
		/// <summary>
		/// Entry point for every component; subclasses do their setup in OnVehicleSet, which runs
		/// after Vehicle is assigned.
		/// </summary>
		public void SetVehicle(Vehicle vehicle)
		{
			Vehicle = vehicle;
			OnVehicleSet();
		}
		
		/// <summary>
		/// Only looks on this same GameObject for the Vehicle.
		/// </summary>
		[ContextMenu("Force attach")]
		public void ForceAttach()
		{
			// Find the vehicle.
			Vehicle vehicle = GetComponent<Vehicle>();
			
			if (vehicle != null)
			{
				SetVehicle(vehicle);
			}
		}
		
		protected virtual void OnVehicleSet()
		{	
		}
	}
}
