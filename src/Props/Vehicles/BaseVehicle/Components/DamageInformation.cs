using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// What one collision did to a vehicle.
	/// </summary>
	public class DamageInformation
	{
		public Collision Collision;
		public Vector3 ContactForce;
		public Vehicle Receiver;
		/// <summary>
		/// The vehicle that hit the receiver, if any.
		/// </summary>
		public Vehicle Inflicter;
		/// <summary>
		/// The strongest contact.
		/// </summary>
		public ContactPoint ContactPoint;
		public float RawDamage;
		public float Damage;
		public ColliderDamageModifier ColliderDamageModifier;
	}
}
