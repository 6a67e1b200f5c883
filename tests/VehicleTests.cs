/*
 * Tests vehicle damage on two cars, Car and Other, that each test loads fresh. Hit and Crash forge
 * the OnCollisionEnter message physics would send, with Other's rigidbody and body collider as the
 * far side. Listen records each VehicleDamage event by name, so the asserts can check both which
 * events fire and their order. The tests cover health loss and its per-hit cap, hits the rules
 * exclude, breakable and jointed parts, the mesh deformers the car visuals set up, and inputs that
 * are ignored.
 */
using System.Collections.Generic;
using AwesomeEngine.Example;
using AwesomeEngine.Props;
using AwesomeEngine.Props.Vehicles.BaseVehicle;
using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;
using AwesomeEngine.Props.Vehicles.BaseVehicle.Parts;
using AwesomeEngine.Props.Vehicles.Car;
using UnityEngine;
using Xunit;

namespace AwesomeEngine.Tests
{
	public class VehicleTests : SceneTest
	{
		/// <summary>
		/// xUnit builds a new instance for each test, so the cars and the events list never carry
		/// over between tests.
		/// </summary>
		private readonly Vehicle car;
		private readonly Vehicle other;
		private readonly List<string> events = new List<string>();
		
		public VehicleTests()
		{
			car = Program.LoadCar("Car");
			other = Program.LoadCar("Other");
		}
		
		private Collider Body(Vehicle vehicle)
		{
			return vehicle.transform.Find("Body").collider;
		}
		
		/// <summary>
		/// What physics sends for a hit at the given speed on one collider of the car.
		/// </summary>
		private static Collision Hit(float speed, Rigidbody otherBody, Collider thisCollider, Collider otherCollider)
		{
			// The contact sits half a unit from the collider's position on each axis; the deform
			// test relies on this to touch only the box's last corner.
			return new Collision(new Vector3(speed, 0, 0), otherBody,
				new ContactPoint(thisCollider.transform.position + new Vector3(0.5f, 0.5f, 0.5f), thisCollider, otherCollider));
		}
		
		private void Crash(GameObject target, float speed, Collider thisCollider)
		{
			target.SendMessage("OnCollisionEnter", Hit(speed, other.rigidbody, thisCollider, Body(other)));
		}
		
		private void Listen(VehicleDamage damage)
		{
			// The delegates drop the event arguments and keep only the event name and order; a
			// part break adds the part's name.
			damage.OnHealthChanged += delegate { events.Add("health"); };
			damage.OnDamaged += delegate { events.Add("damaged"); };
			damage.OnDamagedByVehicle += delegate { events.Add("by vehicle"); };
			damage.OnVehicleContact += delegate { events.Add("contact"); };
			damage.OnBroken += delegate { events.Add("broken"); };
			damage.OnPartBroken += delegate(VehiclePart part, Vehicle owner) { events.Add("part " + part.name); };
		}
		
		[Fact]
		public void CollisionsDamageTheVehicle()
		{
			VehicleDamage damage = car.VehicleDamage;
			Listen(damage);
			other.VehicleDamage.AttackDamageMultiplier = 0.5f;
			
			// (10 × 0.1)² × 3, halved by the attacker's multiplier.
			Crash(car.gameObject, 10, Body(car));
			Assert.Equal(98.5f, damage.Health, 3);
			// Health changes first, then the damaged, by-vehicle and contact events follow.
			Assert.Equal(new string[] { "health", "damaged", "by vehicle", "contact" }, events);
			
			// (40 × 0.1)² × 3 = 48 is over MaxDamagePerHit, so it is cut to 25.
			other.VehicleDamage.AttackDamageMultiplier = 1;
			Crash(car.gameObject, 40, Body(car));
			Assert.Equal(73.5f, damage.Health, 3);
			
			// With 5 left, a hit of (20 × 0.1)² × 3 = 12 empties health, and broken fires between
			// the health change and the damaged event.
			damage.Health = 5;
			events.Clear();
			Crash(car.gameObject, 20, Body(car));
			Assert.Equal(0, damage.Health);
			Assert.Equal(new string[] { "health", "broken", "damaged", "by vehicle", "contact" }, events);
			
			// Restoring refills health to 100, and the test hit then takes 25, the size of the
			// capped hit above, leaving 75.
			damage.TestRestoreHealth();
			damage.TestInflictDamage();
			Assert.Equal(75, damage.Health);
			damage.TestBreak();
			Assert.True(damage.IsBroken);
			Assert.Equal("broken", events[events.Count - 1]);
		}
		
		[Fact]
		public void HitsThatTheRulesExcludeDoNoDamage()
		{
			VehicleDamage damage = car.VehicleDamage;
			WheelCollider wheel = new GameObject("Wheel").AddComponent<WheelCollider>();
			ColliderDamageModifier wheelModifier = new ColliderDamageModifier();
			wheelModifier.Collider = wheel;
			wheelModifier.DamageMultiplier = 3;
			damage.Colliders.Add(wheelModifier);
			damage.ForceAttach();
			Listen(damage);
			Collider prop = new GameObject("Prop").AddComponent<Collider>();
			prop.gameObject.layer = LayerMask.NameToLayer("Props");
			Collider ignored = new GameObject("Ignored").AddComponent<Collider>();
			ignored.gameObject.layer = LayerMask.NameToLayer("IgnoreDamage");
			Collider unlisted = Program.AddMeshObject(car.transform, "Bumper", new Vector3()).GetComponent<Collider>();
			GameObject truck = new GameObject("Truck");
			truck.layer = LayerMask.NameToLayer("Vehicles");
			
			// A WheelCollider hit does no damage even with a multiplier of 3, and neither does the
			// bumper, whose collider the damage list does not hold; both still raise the contact
			// event.
			Crash(car.gameObject, 50, wheel);
			Crash(car.gameObject, 50, unlisted);
			// Hits on the Props and IgnoreDamage layers with no rigidbody on the far side raise no
			// event at all.
			car.SendMessage("OnCollisionEnter", Hit(50, null, Body(car), prop));
			car.SendMessage("OnCollisionEnter", Hit(50, null, Body(car), ignored));
			Assert.Equal(new string[] { "contact", "contact" }, events);
			// A rigidbody on the Vehicles layer whose object carries no Vehicle raises nothing
			// either.
			car.SendMessage("OnCollisionEnter", Hit(50, truck.AddComponent<Rigidbody>(), Body(car), Body(other)));
			Assert.Equal(2, events.Count);
			
			// Invincibility blocks both the crash and TestBreak, so health stays at 100.
			damage.IsInvincible = true;
			Crash(car.gameObject, 50, Body(car));
			damage.TestBreak();
			Assert.Equal(100, damage.Health);
			
			damage.IsInvincible = false;
			damage.TestInflictDamage();
			// Raising MaxHealth also sets Health to it, even after the damage just inflicted.
			damage.MaxHealth = 200;
			Assert.Equal(200, damage.Health);
		}
		
		[Fact]
		public void PartsBreakOffAndJointedPartsPassTheirHitsOn()
		{
			VehicleDamage damage = car.VehicleDamage;
			Listen(damage);
			GameObject door = Program.AddMeshObject(car.transform, "Door", new Vector3(1, 0, 0));
			door.AddComponent<Rigidbody>();
			door.AddComponent<Joint>();
			// Adding this part strips the door's Joint and Rigidbody and gives it a MeshDeformer.
			VehiclePart doorPart = damage.AddPart(door.transform, 30, false, true);
			Assert.IsType<StaticVehiclePart>(doorPart);
			Assert.Null(door.GetComponent<Joint>());
			Assert.Null(door.GetComponent<Rigidbody>());
			Assert.NotNull(door.GetComponent<MeshDeformer>());
			
			// Two equal hits on the door's own collider take its 30 health to 10 and then break
			// it; breaking gives it a Rigidbody again.
			Crash(car.gameObject, 20, door.GetComponent<Collider>());
			Assert.Equal(10, doorPart.Health);
			Crash(car.gameObject, 20, door.GetComponent<Collider>());
			Assert.True(doorPart.IsBroken);
			Assert.NotNull(door.GetComponent<Rigidbody>());
			Assert.Contains("part Door", events);
			// The broken door is destroyed between 4.9 and 5.1 seconds later, and the == checks
			// pick this up through Unity's rule that destroyed objects equal null.
			Engine.Frame(4.9f);
			Assert.True(door != null);
			Engine.Frame(0.2f);
			Assert.True(door == null);
			
			GameObject hood = Program.AddMeshObject(car.transform, "Hood", new Vector3(0, 1, 0));
			hood.AddComponent<Rigidbody>();
			hood.AddComponent<Joint>();
			hood.AddComponent<Joint>();
			VehiclePart hoodPart = damage.AddPart(hood.transform, true, false);
			Assert.IsType<JointVehiclePart>(hoodPart);
			// The test removes the broken joint by hand; with the second joint still holding, the
			// part keeps its health of 50.
			hood.SendMessage("OnJointBreak", 1000f);
			Object.Destroy(hood.GetComponent<Joint>());
			Assert.Equal(50, hoodPart.Health);
			
			events.Clear();
			// A hit on the jointed hood from the other car raises only the contact event, and a
			// hit from its own car's body raises nothing.
			Crash(hood, 10, hood.GetComponent<Collider>());
			Assert.Equal(new string[] { "contact" }, events);
			hood.SendMessage("OnCollisionEnter", Hit(10, car.rigidbody, hood.GetComponent<Collider>(), Body(car)));
			Assert.Single(events);
			
			// BreakAllParts also breaks a part that has taken no damage and reports it last.
			damage.BreakAllParts();
			Assert.True(hoodPart.IsBroken);
			Assert.Equal("part Hood", events[events.Count - 1]);
		}
		
		[Fact]
		public void VisualsGiveTheBodyMeshesDeformersAndForceAttachHandsOverTheVehicle()
		{
			CarVisuals visuals = car.GetComponent<CarVisuals>();
			MeshDeformer deformer = car.transform.Find("Body").GetComponent<MeshDeformer>();
			// The visuals pass their deform settings on to the body's deformer.
			Assert.Equal(visuals.DeformRadius, deformer.DeformRadius);
			Assert.Equal(visuals.DeformNoise, deformer.DeformNoise);
			Assert.Equal(visuals.MaxDeform, deformer.MaxDeform);
			Assert.Single(visuals.MeshRenderers);
			
			// A CarVisuals added after loading has no renderers until ForceAttach gathers them.
			CarVisuals late = car.gameObject.AddComponent<CarVisuals>();
			Assert.Null(late.MeshRenderers);
			late.ForceAttach();
			Assert.Single(late.MeshRenderers);
		}
		
		[Fact]
		public void CollisionsDentTheMeshWithinLimitsAndRepairRestoresIt()
		{
			GameObject body = car.transform.Find("Body").gameObject;
			MeshDeformer deformer = body.GetComponent<MeshDeformer>();
			// With noise off the dent is exact: the corner moves by exactly MaxDeform and the far
			// corner does not move.
			deformer.DeformNoise = 0;
			Vector3[] box = Program.Box();
			
			// The contact is at the last corner: it alone is within DeformRadius.
			Crash(body, 20, Body(car));
			Vector3[] vertices = body.GetComponent<MeshFilter>().mesh.vertices;
			Assert.Equal(deformer.MaxDeform, (vertices[7] - box[7]).magnitude, 4);
			Assert.Equal(box[0], vertices[0]);
			
			// Repair puts every vertex back to the original box.
			deformer.Repair();
			Assert.Equal(box, body.GetComponent<MeshFilter>().mesh.vertices);
		}
		
		[Fact]
		public void SlowHitsEmptyMeshesAndPartsWithoutCollidersAreIgnored()
		{
			GameObject body = car.transform.Find("Body").gameObject;
			// A hit at speed 4 leaves the mesh as the plain box, so hits this slow do not deform
			// it.
			Crash(body, 4, Body(car));
			Assert.Equal(Program.Box(), body.GetComponent<MeshFilter>().mesh.vertices);
			
			GameObject empty = new GameObject("Empty");
			empty.AddComponent<MeshFilter>();
			// A deformer whose MeshFilter holds no mesh turns itself off when added.
			Assert.False(empty.AddComponent<MeshDeformer>().enabled);
			
			// A transform with no collider gives no part, so AddPart returns null.
			Assert.Null(car.VehicleDamage.AddPart(new GameObject("Bare").transform, false, false));
		}
	}
}
