using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Parts
{
	/// <summary>
	/// A part fixed to the vehicle with no joints; it wears down from hits and can fly off once
	/// broken.
	/// </summary>
	public class StaticVehiclePart : VehiclePart
	{
		/// <summary>
		/// Gets or sets a value indicating whether to 
		/// attach a rigidbody on break.
		/// </summary>
		/// <value><c>true</c> if attach rigidbody on break ; otherwise, <c>false</c>.</value>
		public bool AttachRigidbodyOnBreak = true;
		
		public override void OnHit (Collision collision, ContactPoint point)
		{
			if (IsBroken)
			{
				return;
			}
			
			// Calculate damage based on the magnitude.
			float rawDamage = collision.relativeVelocity.magnitude;
			
			// Damage is the plain relative speed, so a 12 unit per second hit removes 12 health.
			Health -= rawDamage;
		}
		
		public override void Break ()
		{
			base.Break ();
			
			if (AttachRigidbodyOnBreak)
			{
				// Attach a rigidbody to let this piece fly off.
				gameObject.AddComponent<Rigidbody>();
			}
		}
	}
}
