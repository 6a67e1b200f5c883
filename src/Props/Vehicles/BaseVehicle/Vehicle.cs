using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;
using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle
{
	/// <summary>
	/// Ties a vehicle's components together: on Awake it hands itself to each of them.
	/// </summary>
	public class Vehicle : MonoBehaviour
	{
		public VehicleDamage VehicleDamage
		{
			get
			{
				return GetComponent<VehicleDamage>();
			}
		}
		
		public VehicleVisuals VehicleVisuals
		{
			get
			{
				return GetComponent<VehicleVisuals>();
			}
		}
		
		private void Awake()
		{
			foreach (VehicleComponent component in GetComponents<VehicleComponent>())
			{
				component.SetVehicle(this);
			}
		}
		
		/// <summary>
		/// Treats a part's collision as one of the vehicle's own.
		/// </summary>
		public void ProcessCollision(Collision collision)
		{
			// VehicleDamage's OnCollisionEnter is protected, so it gets the message as from physics.
			SendMessage("OnCollisionEnter", collision);
		}
	}
}
