using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;
using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Parts
{
	/// <summary>
	/// Its health follows how many of its joints remain, not how hard it was hit.
	/// </summary>
	[RequireComponent(typeof(Rigidbody))]
	public class JointVehiclePart : VehiclePart
	{
		private int jointsLeft;
		private int totalJoints;
		
		protected override void Awake ()
		{
			base.Awake ();

			Joint[] joints = GetComponents<Joint>();

			totalJoints = joints.Length;
			jointsLeft = totalJoints;
			
			// A part with no joints keeps the full health that base.Awake gave it.
			if (totalJoints > 0)
			{
				UpdateHealth();
			}
		}
		
		private void OnJointBreak(float force)
		{
			// Unity removes a joint when it breaks, so each break lowers the count by one.
			jointsLeft--;
			
			UpdateHealth();
		}
		
		private void OnCollisionEnter(Collision collision)
		{
			if (IsBroken || Owner == null)
			{
				// Ignore - already broken or no owner.
				return;
			}

			// Fire events so the damage component can handle it.
			VehicleDamage ownerDamage = Owner.VehicleDamage;
			
			// Ignore anything that the owner hit.
			if (collision.rigidbody != Owner.rigidbody)
			{
				// Collisions with the owner's own body are ignored so the part and car do not
				// damage each other.
				ownerDamage.OnPartCollision(this, collision);
			}
		}
		
		private void UpdateHealth()
		{
			// Example: 1 of 4 joints left with MaxHealth 100 gives health 25.
			Health = (float)jointsLeft / totalJoints * MaxHealth;
		}
	}
}
