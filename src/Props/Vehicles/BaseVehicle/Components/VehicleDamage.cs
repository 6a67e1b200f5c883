using System;
using System.Collections.Generic;
using AwesomeEngine.Props.Vehicles.BaseVehicle.Parts;
using UnityEngine;

namespace AwesomeEngine.Props.Vehicles.BaseVehicle.Components
{
	/// <summary>
	/// Inspector entry giving one collider its damage multiplier.
	/// </summary>
	[Serializable]
	public class ColliderDamageModifier
	{
		public Collider Collider;
		public float DamageMultiplier;
	}
	
	/// <summary>
	/// Turns vehicle collisions into health loss, tracks breakable parts, and raises events for
	/// contact, damage, breaking and lost parts.
	/// </summary>
	public abstract class VehicleDamage : VehicleComponent
	{
		private float health;

		public delegate void DamagedEventHandler(DamageInformation damageInformation);
		public event DamagedEventHandler OnVehicleContact;
		public event DamagedEventHandler OnDamaged;
		public event DamagedEventHandler OnDamagedByVehicle;
		public event DamagedEventHandler OnBroken;
		
		public delegate void PartBrokenEventhandler(VehiclePart part, Vehicle owner);
		public event PartBrokenEventhandler OnPartBroken;
		
		public delegate void HealthEventHandler(float health);
		public event HealthEventHandler OnHealthChanged;
		
		/// <summary>
		/// The colliders that take damage, with their damage multipliers.
		/// </summary>
		public List<ColliderDamageModifier> Colliders;
		
		/// <summary>
		/// Different parts and their colliders.
		/// </summary>
		protected Dictionary<Collider, VehiclePart> parts
			= new Dictionary<Collider, VehiclePart>();

		/// <summary>
		/// The colliders' damage modifiers.
		/// </summary>
		private Dictionary<Collider, ColliderDamageModifier> colliderDamageModifiers;
		
		/// <summary>
		/// Props layer.
		/// </summary>
		private int propsLayer;
		
		/// <summary>
		/// Vehicle layer.
		/// </summary>
		private int vehicleLayer;
		
		/// <summary>
		/// Layer to ignore for damage calculation
		/// </summary>
		private int ignoreDamageLayer;
		
		/// <summary>
		/// Health is clamped to 0..maxHealth in SetHealth.
		/// </summary>
		[SerializeField]
		private float maxHealth = 100;
		
		/// <summary>
		/// Any health above this amount will be set to this.
		/// This helps regulate pile ups when there's a vehicle
		/// moving at a high speed that hits a bunch of vehicles
		/// at once.
		/// </summary>
		/// <value>The max damage per hit.</value>
		public float MaxDamagePerHit = 25;
		
		/// <summary>
		/// Gets or sets the max health.
		/// </summary>
		/// <value>The max health.</value>
		public float MaxHealth 
		{
			// Setting MaxHealth also refills health, unless invincible.
			get
			{
				return maxHealth;
			}
			set
			{
				maxHealth = value;
				
				// Resetting health sets it to max.
				ResetHealth();
			}
		}
		
		/// <summary>
		/// The damage multiplier posessed by this vehicle
		/// when damaging another vehicle.
		/// </summary>
		public float AttackDamageMultiplier = 1;
		
		/// <summary>
		/// Gets or sets the health of the vehicle.
		/// This also checks for max health to make
		/// sure you can't heal yourself more than the
		/// maximum health.
		/// </summary>
		public float Health
		{
			get
			{
				return health;
			}
			set
			{
				SetHealth (value);
			}
		}
		
		/// <summary>
		/// Zero health counts as broken; health never goes below zero because SetHealth clamps.
		/// </summary>
		public bool IsBroken
		{
			get
			{
				return Health <= 0;
			}
		}
		
		public bool IsInvincible { get; set; }
		
		protected override void OnVehicleSet ()
		{
			base.OnVehicleSet();
			
			// Cache the layer.
			propsLayer = LayerMask.NameToLayer ("Props");
			vehicleLayer = LayerMask.NameToLayer ("Vehicles");
			ignoreDamageLayer = LayerMask.NameToLayer ("IgnoreDamage");
			
			// Setup the collider modifiers list.
			colliderDamageModifiers = new Dictionary<Collider, ColliderDamageModifier>();

			// Colliders must be filled before SetVehicle; a null list throws here. A collider
			// listed twice keeps the later modifier.
			for (int i = 0; i < Colliders.Count; i++)
			{
				ColliderDamageModifier modifier = Colliders[i];
				colliderDamageModifiers[modifier.Collider] = modifier;
			}
			
			// Reset the health.
			Health = MaxHealth;
		}
		
		protected virtual void OnCollisionEnter(Collision collision)
		{
			// Process part collisions.
			ProcessPartCollisions(collision);
			// Part hits run before vehicle damage, so parts broken by this collision are already
			// removed from the parts table.
			ProcessDamage(collision);
		}
		
		protected virtual void ProcessDamage(Collision collision)
		{
			// Process damage to vehicle.
			DamageInformation damageToApply = GetDamageInformation(collision);
			
			// Damage of zero still reaches the contact event below, so vehicle bumps are reported
			// even without damage.
			if (damageToApply.Damage > 0)
			{
				float appliedDamage = damageToApply.Damage;
				
				// Check for a single hit large damage.
				// This will happen sometimes in multiple vehicle collision, and
				// can cause too much damage.
				if (appliedDamage > MaxDamagePerHit)
				{
					// Set both applied damage, and damage apply to
					// max damage per hit.
					// The applied damage is for logic checking, and the 
					// damage to apply is the event.
					appliedDamage = MaxDamagePerHit;
					damageToApply.Damage = appliedDamage;
				}

				// OnBroken fires once, on the hit that takes health to zero; later hits still
				// raise OnDamaged.
				if (!IsBroken)
				{
					// Calculate the vehicles health.
					Health = Mathf.Clamp(Health - appliedDamage, 0, float.MaxValue);
					
					// See if we've broken yet.
					if (IsBroken && OnBroken != null)
					{
						OnBroken(damageToApply);
					}
				}
				
				// Broadcast the on damaged message.
				if (OnDamaged != null)
				{
					OnDamaged(damageToApply);
				}

				// Broadcast on damaged by vehicle, for vehicle related
				// messages (vehicle kill = extra points or something.)
				if (damageToApply.Inflicter != null && OnDamagedByVehicle != null)
				{
					OnDamagedByVehicle(damageToApply);
				}
			}
			
			if (damageToApply.Inflicter != null && OnVehicleContact != null)
			{
				OnVehicleContact(damageToApply);
			}
		}
		
		/// <summary>
		/// Return a new DamageInformation object with the damage
		/// information stated within it, calculated from the
		/// collision event.
		/// </summary>
		/// <param name="collision">Collision.</param>
		public DamageInformation GetDamageInformation(Collision collision)
		{
			// Calculate total force.
			Vector3 contactForce = collision.relativeVelocity * 0.1f;

			// Set up the damage information for this collision.
			DamageInformation damageInformation = new DamageInformation
			{
				Collision = collision,
				ContactForce = contactForce,
				Receiver = Vehicle
			};

			// Process each collision force.
			for (int i = 0; i < collision.contacts.Length; i++)
			{
				// Only the strongest contact is kept; damage is not summed across contacts.
				ContactPoint contact = collision.contacts[i];
				int layer = contact.otherCollider.gameObject.layer;
				
				// Ignore physics, props, and any objects set to ignore damage
				if (contact.thisCollider is WheelCollider ||
					layer == propsLayer || layer == ignoreDamageLayer)
				{
					continue;
				}
				
				// Get the collider modifier.
				ColliderDamageModifier damageModifier;
				
				// Colliders not listed in Colliders take no damage.
				if (!colliderDamageModifiers.TryGetValue(contact.thisCollider, 
					out damageModifier))
				{
					continue;
				}
				
				// Calculate raw damage from magnitude.
				float rawDamage = contactForce.sqrMagnitude;
				
				// Calculate damage to be applied.
				float damage = Mathf.Clamp (
					rawDamage * damageModifier.DamageMultiplier, 0, float.MaxValue);
				
				// Check against the max collision.
				if (damage > damageInformation.Damage)
				{
					damageInformation.ContactPoint = contact;
					damageInformation.RawDamage = rawDamage;
					damageInformation.Damage = damage;
					damageInformation.ColliderDamageModifier = damageModifier;
				}
			}
			
			// Ignore vehicle damage here, but determine the vehicle that hit us.
			Vehicle inflicterVehicle = null;
			Rigidbody body = collision.rigidbody;
			
			// Make sure we hit a vehicle.
			if (body && body.gameObject.layer == vehicleLayer)
			{
				// Get the vehicle.
				inflicterVehicle = body.GetComponent<Vehicle>();
				
				// Account for vehicle attack multiplier, and add inflicter
				// if it's valid.
				if (inflicterVehicle != null && 
					inflicterVehicle.VehicleDamage != null)
				{
					// The attacker's multiplier comes after the per-collider max, so it scales the
					// chosen damage only.
					damageInformation.Damage *= 
						inflicterVehicle.VehicleDamage.AttackDamageMultiplier;
					damageInformation.Inflicter = inflicterVehicle;
				}
				else
				{
					// Invalid, don't add a vehicle, and make sure
					// the damage is 0.
					damageInformation.Damage = 0;
					// Hitting something on the vehicle layer that has no vehicle damage component
					// causes no damage.
					damageInformation.RawDamage = 0;
				}
			}

			return damageInformation;
		}
		
		public void ResetHealth()
		{
			Health = MaxHealth;
		}
		
		/// <summary>
		/// Sets the health of the vehicle.
		/// If invincible, this does nothing,
		/// otherwise it just validates it and
		/// broadcasts if it's valid.
		/// </summary>
		/// <param name="health">Health.</param>
		public virtual void SetHealth(float health)
		{
			// While invincible every health change is dropped, including resets and the Break
			// test.
			if (IsInvincible)
			{
				return;
			}
			
			// Clamped to 0..maxHealth; OnHealthChanged fires even when the value did not change.
			this.health = Mathf.Clamp(health, 0, maxHealth);
			
			// Broadcast 
			if (OnHealthChanged != null)
			{
				OnHealthChanged(this.health);
			}
		}
		
		public VehiclePart AddPart(Transform target, bool hasJoints, bool useMeshDeformation)
		{
			// -1 means "keep the part's own health".
			return AddPart (target, -1f, hasJoints, useMeshDeformation);	
		}
		
		/// <summary>
		/// Adds a vehicle part, that does not have a collider or rigidbody.
		/// All child colliders are added to the part.
		/// </summary>
		public VehiclePart AddPart(Transform target, float health, bool hasJoints, bool useMeshDeformation)
		{
			if (target == null)
			{
				Debug.LogWarning("Trying to add a null part. Ignoring.");
				return null;
			}
			
			// Part requires a collider.
			if (target.collider == null)
			{
				Debug.LogWarning ("Trying to add part \"" + target.name + 
					"\" without a collider. Ignoring.");
				return null;
			}
			
			if (!hasJoints)
			{
				// Remove any joints.
				Joint[] joints = target.GetComponents<Joint>();
				
				// Joints are unhooked from their bodies before removal; the rigidbody goes too,
				// since a part without joints stays fixed on the vehicle until broken.
				for (int i = joints.Length - 1; i >= 0; i--)
				{
					Joint joint = joints[i];
					joint.connectedBody = null;
					Destroy (joints[i]);
				}
				
				if (target.rigidbody != null)
				{
					Destroy(target.rigidbody);
				}
			}
			
			// Get the game object.
			GameObject partObject = target.gameObject;
			
			// Based off the config, add the part.
			VehiclePart part;
			
			if (hasJoints)
			{
				part = partObject.AddComponent<JointVehiclePart>();
			}
			else
			{
				part = partObject.AddComponent<StaticVehiclePart>();
			}
			
			// Vehicle and its visuals must be set before parts are added.
			VehicleVisuals visuals = Vehicle.VehicleVisuals;
			
			if (useMeshDeformation && visuals.DeformMeshes)
			{
				MeshDeformer deform = part.gameObject.AddComponent<MeshDeformer>();
				deform.DeformNoise = visuals.DeformNoise;
				deform.DeformRadius = visuals.DeformRadius;
				deform.MaxDeform = visuals.MaxDeform;
			}
			
			// An exact -1 is reserved to leave health untouched, so a real health of -1 cannot be
			// set.
			if (health != -1)
			{
				part.Health = health;
			}
			
			part.SetOwner(Vehicle);
			
			// Add to parts array.
			parts[part.collider] = part;
			
			part.OnPartBroke += OnPartBroke;
			
			return part;
		}
		
		[ContextMenu("Break all parts")]
		public void BreakAllParts()
		{
			// Copied first because breaking a part fires OnPartBroke, which removes it from parts
			// during the loop.
			List<VehiclePart> allParts = new List<VehiclePart>(parts.Values);

			foreach (VehiclePart p in allParts)
			{
				p.Health = 0;
			}
		}
		
		private void ProcessPartCollisions(Collision collision)
		{
			if (parts.Count == 0)
			{
				// Nothing we can do.
				return;
			}
			
			for (int i = 0; i < collision.contacts.Length; i++)
			{
				ContactPoint point = collision.contacts[i];
				
				// Make sure it's one of our parts.
				if (!parts.ContainsKey(point.thisCollider))
				{
					continue;
				}
				
				// Get the part.
				VehiclePart part = parts[point.thisCollider];
				
				// Broadcast that the part was hit.
				part.OnHit(collision, point);
				
				// Check if it's broken.
				// There's potential for breaking more than one part in this
				// collision so we can't return once we break this part.
				// Also we can't  worry about allocating a new list because
				// the only way to clear parts when we get a collision,
				// is when it's broken. Gr!
				if (part.IsBroken)
				{
					// Removal is safe in this loop since it walks the contacts, not the parts
					// table.
					parts.Remove(part.collider);
				}
			}
		}
		
		/// <summary>
		/// Forwards a part's own collision to the vehicle; JointVehiclePart filters hits against
		/// its owner first.
		/// </summary>
		public virtual void OnPartCollision(VehiclePart part, Collision collision)
		{
			// Send the collision to the vehicle.
			Vehicle.ProcessCollision(collision);
		}
		
		public virtual void OnPartBroke(VehiclePart part)
		{
			OnPartBroke(part, true);
		}

		public virtual void OnPartBroke(VehiclePart part, bool autoDestroy)
		{
			parts.Remove (part.collider);
			
			if (autoDestroy)
			{
				// Broken parts are destroyed 5 seconds later so they stay visible flying off.
				Destroy (part.gameObject, 5);
			}
			
			// Broadcast that a part broke.
			if (OnPartBroken != null)
			{
				OnPartBroken(part, Vehicle);
			}
		}
		
		#region Tests

		[ContextMenu("Test inflict damage")]
		public void TestInflictDamage()
		{
			// Takes a quarter of max health; raises no damage or break events.
			Health -= MaxHealth * 0.25f;
		}
		
		[ContextMenu("Restore health")]
		public void TestRestoreHealth()
		{
			Health = MaxHealth;
		}
		
		[ContextMenu("Break")]
		public void TestBreak()
		{
			Health = 0;
			
			// OnBroken fires even if health did not change, such as when invincible.
			if (OnBroken != null)
			{
				OnBroken(new DamageInformation{
					Receiver = Vehicle
				});
			}
		}
		
		#endregion
	}
}
