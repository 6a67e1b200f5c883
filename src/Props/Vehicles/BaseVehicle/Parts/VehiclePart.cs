using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Parts
{
	/// <summary>
	/// A breakable part of a vehicle: it breaks when its health first reaches zero.
	/// </summary>
	public abstract class VehiclePart : MonoBehaviour
	{
		public delegate void PartBrokeEventHandler(VehiclePart part);
		public event PartBrokeEventHandler OnPartBroke;
		
		public float MaxHealth = 100;
		
		private float health;
		
		/// <summary>
		/// Clamped to 0..MaxHealth.
		/// </summary>
		public float Health
		{
			get
			{
				return health;
			}
			set
			{
				bool wasBroken = IsBroken;
				
				health = Mathf.Clamp(value, 0, MaxHealth);
				
				if (!wasBroken && IsBroken)
				{
					Break();
				}
			}
		}
		
		public bool IsBroken
		{
			get
			{
				return Health <= 0;
			}
		}
		
		public Vehicle Owner { get; private set; }
		
		protected virtual void Awake()
		{
			Health = MaxHealth;
		}
		
		public void SetOwner(Vehicle owner)
		{
			Owner = owner;
		}
		
		/// <summary>
		/// Called by the owner's damage for each contact on this part.
		/// </summary>
		public virtual void OnHit(Collision collision, ContactPoint point)
		{
		}
		
		public virtual void Break()
		{
			if (OnPartBroke != null)
			{
				OnPartBroke(this);
			}
		}
	}
}
