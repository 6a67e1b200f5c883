/*
 * Runs a whole game session with no player. Main builds the core managers and two cars, then takes
 * turns stepping Engine.Frame and sending key presses, mouse messages, collisions and a joint
 * break, printing what each step leaves behind. The core and each car are built inactive and
 * activated only once their fields are filled, since activation is what sends Awake. Box and
 * MovedVertices use the same corner order, so a mesh can be compared index by index against an
 * undeformed box.
 */
using System;
using System.Collections.Generic;
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Hud;
using AwesomeEngine.Gui.Menu;
using AwesomeEngine.Input;
using AwesomeEngine.Props.Vehicles.BaseVehicle;
using AwesomeEngine.Props.Vehicles.BaseVehicle.Components;
using AwesomeEngine.Props.Vehicles.BaseVehicle.Parts;
using AwesomeEngine.Props.Vehicles.Car;
using UnityEngine;

namespace AwesomeEngine.Example
{
	/// <summary>
	/// Plays the engine's part through the UnityEngine stand-in: loads a level as the engine would,
	/// then runs frames and sends what the player and physics would, printing what the game did.
	/// </summary>
	public static class Program
	{
		/// <summary>
		/// Each Frame call gets this 60-per-second step, which Engine.Frame multiplies by the time
		/// scale, so it adds nothing to Time.time while the game is paused.
		/// </summary>
		private const float FrameTime = 1f / 60;
		
		public static void Main()
		{
			MenuManager menuManager = LoadCore();
			Vehicle car = LoadCar("Car");
			// This is the direct child named Body that LoadCar made.
			GameObject body = car.transform.Find("Body").gameObject;
			// Each part is a unit box, so the door spans x 0.5 to 1.5 and the contact point (1.5,
			// 0.5, 0.5) used below is one of its corners.
			GameObject door = AddMeshObject(car.transform, "Door", new Vector3(1, 0, 0));
			GameObject hood = AddMeshObject(car.transform, "Hood", new Vector3(0, 1, 0));
			hood.AddComponent<Rigidbody>();
			// The hood gets two joints to the car, so the one destroyed after the joint break
			// still leaves one in place.
			hood.AddComponent<Joint>().connectedBody = car.rigidbody;
			hood.AddComponent<Joint>().connectedBody = car.rigidbody;
			VehiclePart doorPart = car.VehicleDamage.AddPart(door.transform, 15, false, true);
			VehiclePart hoodPart = car.VehicleDamage.AddPart(hood.transform, true, false);
			Vehicle otherCar = LoadCar("OtherCar");
			// With a null parent the button is a root object, outside any menu.
			Button jump = AddButton(null, "Jump");
			InputManager.Instance.RegisterButton("Jump", jump);
			
			// On this first frame every awoken, enabled behaviour gets Start, which is when each
			// manager's StartManager runs.
			Engine.Frame(FrameTime);
			Console.WriteLine("First frame: active menu " + menuManager.ActiveMenu.name + ", HUD shown " + IsHudShown());
			
			// A pressed key counts only during the next Frame and is cleared at that frame's end,
			// so each press is followed by a frame.
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(FrameTime);
			Console.WriteLine("Escape: menu open " + (menuManager.ActiveMenu != null) + ", HUD shown " + IsHudShown());
			
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(FrameTime);
			PrintPause("Escape: active menu " + menuManager.ActiveMenu.name);
			
			// Click delivers its mouse messages at once, so no frame is needed before reading the
			// result.
			Click(menuManager.GetMenu<PauseMenu>().buttonResume);
			PrintPause("Resume clicked: menu open " + (menuManager.ActiveMenu != null));
			
			jump.SendMessage("OnMouseDown");
			Console.WriteLine("Jump pressed: down " + InputManager.Instance.IsDown("Jump") + ", clicked " + InputManager.Instance.IsClicked("Jump"));
			// A frame passes between press and release, so the two printouts show the button held
			// and then let go.
			Engine.Frame(FrameTime);
			jump.SendMessage("OnMouseUp");
			Console.WriteLine("Jump released a frame later: down " + InputManager.Instance.IsDown("Jump") + ", clicked " + InputManager.Instance.IsClicked("Jump"));
			
			// The handlers are attached before the collisions so that they print while the hits
			// are handled.
			car.VehicleDamage.OnDamaged += delegate(DamageInformation damage)
			{
				Console.WriteLine("  OnDamaged: " + damage.Damage + " by " + damage.Inflicter.name);
			};
			car.VehicleDamage.OnVehicleContact += delegate(DamageInformation damage)
			{
				Console.WriteLine("  OnVehicleContact: " + damage.Inflicter.name);
			};
			car.VehicleDamage.OnPartBroken += delegate(VehiclePart part, Vehicle owner)
			{
				Console.WriteLine("  OnPartBroken: " + part.name + " of " + owner.name);
			};
			Collider otherBody = otherCar.transform.Find("Body").collider;
			Console.WriteLine(otherCar.name + " crashes into the body and the door at 20 units per second:");
			// The velocity (-20, 0, 0) is the 20 units per second announced above.
			Collision bodyHit = new Collision(new Vector3(-20, 0, 0), otherCar.rigidbody,
				new ContactPoint(new Vector3(0.5f, 0.5f, 0.5f), body.GetComponent<Collider>(), otherBody));
			Collision doorHit = new Collision(new Vector3(-20, 0, 0), otherCar.rigidbody,
				new ContactPoint(new Vector3(1.5f, 0.5f, 0.5f), door.GetComponent<Collider>(), otherBody));
			// Each hit goes both to the struck child and to the car root, because SendMessage
			// reaches only the behaviours on the one object it is called on.
			body.SendMessage("OnCollisionEnter", bodyHit);
			car.SendMessage("OnCollisionEnter", bodyHit);
			door.SendMessage("OnCollisionEnter", doorHit);
			car.SendMessage("OnCollisionEnter", doorHit);
			Console.WriteLine("Car health " + car.VehicleDamage.Health + ", body vertices moved " + MovedVertices(body)
				+ ", door vertices moved " + MovedVertices(door) + ", door broken " + doorPart.IsBroken);
			
			// One 5 s frame moves Time.time past any destroy that was delayed by up to 5 s at time
			// scale 1; a destroyed GameObject then compares equal to null.
			Engine.Frame(5);
			Console.WriteLine("5 s later the door is gone: " + (door == null));
			
			// The joint break is reported with a break force of 1000, and the joint is then
			// removed as physics would remove it; GetComponent picks the first of the hood's two
			// joints.
			hood.SendMessage("OnJointBreak", 1000f);
			UnityEngine.Object.Destroy(hood.GetComponent<Joint>());
			Console.WriteLine("A hood joint broke: hood health " + hoodPart.Health);
			
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(FrameTime);
			Click(menuManager.GetMenu<PauseMenu>().buttonQuit);
			Console.WriteLine("Quit clicked: level " + Application.loadedLevelName + " loaded");
		}
		
		/// <summary>
		/// The core object, built inactive with its fields filled as the level's inspector would, then
		/// activated. A title screen, a plain Menu, is the starting menu and listed first in MenuPrefabs
		/// so that the lookup by type finds it first.
		/// </summary>
		public static MenuManager LoadCore()
		{
			GameObject core = new GameObject("Core");
			// While the object is inactive, AddComponent sends no Awake, so the managers wake only
			// at SetActive(true) below, with MenuPrefabs and the pause buttons already set.
			core.SetActive(false);
			core.AddComponent<AwesomeCore>();
			core.AddComponent<AudioManager>();
			core.AddComponent<HudManager>();
			core.AddComponent<InputManager>();
			MenuManager menuManager = core.AddComponent<MenuManager>();
			
			// Prefab leaves the menu inactive, so its Menu gets no Awake here.
			Menu titleScreen = Prefab("TitleScreen").AddComponent<Menu>();
			menuManager.MenuPrefabs.Add(titleScreen);
			menuManager.StartingMenu = titleScreen;
			
			PauseMenu pauseMenu = Prefab("PauseMenu").AddComponent<PauseMenu>();
			pauseMenu.buttonResume = AddButton(pauseMenu.transform, "Resume");
			pauseMenu.buttonRestart = AddButton(pauseMenu.transform, "Restart");
			pauseMenu.buttonQuit = AddButton(pauseMenu.transform, "Quit");
			menuManager.PauseMenu = pauseMenu;
			
			// Awake goes to each manager in the order it was added, and that call sets each
			// manager's Instance.
			core.SetActive(true);
			return menuManager;
		}
		
		/// <summary>
		/// A car on layer Vehicles, built inactive, then activated: Rigidbody, CarDamage listing its
		/// body collider, CarVisuals that dent the body, Vehicle, and the body child with a renderer.
		/// </summary>
		public static Vehicle LoadCar(string name)
		{
			GameObject car = new GameObject(name);
			car.SetActive(false);
			// The car's own layer is set to Vehicles; children made by AddMeshObject keep their
			// own default layer.
			car.layer = LayerMask.NameToLayer("Vehicles");
			car.AddComponent<Rigidbody>();
			GameObject body = AddMeshObject(car.transform, "Body", new Vector3());
			body.AddComponent<MeshRenderer>();
			
			CarDamage damage = car.AddComponent<CarDamage>();
			ColliderDamageModifier bodyModifier = new ColliderDamageModifier();
			bodyModifier.Collider = body.GetComponent<Collider>();
			bodyModifier.DamageMultiplier = 3;
			damage.Colliders = new List<ColliderDamageModifier> { bodyModifier };
			
			CarVisuals visuals = car.AddComponent<CarVisuals>();
			visuals.BodyMeshes = new MeshFilter[] { body.GetComponent<MeshFilter>() };
			visuals.DeformMeshes = true;
			
			// Vehicle is added last, so on activation its Awake follows that of CarDamage and
			// CarVisuals and hands itself to both.
			Vehicle vehicle = car.AddComponent<Vehicle>();
			car.SetActive(true);
			return vehicle;
		}
		
		/// <summary>
		/// A child with a Collider and a MeshFilter holding a unit box.
		/// </summary>
		public static GameObject AddMeshObject(Transform parent, string name, Vector3 localPosition)
		{
			GameObject obj = new GameObject(name);
			// The parent is set before the position, so localPosition is taken relative to the
			// car.
			obj.transform.parent = parent;
			obj.transform.localPosition = localPosition;
			obj.AddComponent<Collider>();
			MeshFilter filter = obj.AddComponent<MeshFilter>();
			filter.sharedMesh = new Mesh();
			filter.sharedMesh.vertices = Box();
			return obj;
		}
		
		/// <summary>
		/// The corners of a unit box around the origin.
		/// </summary>
		public static Vector3[] Box()
		{
			Vector3[] corners = new Vector3[8];
			for (int i = 0; i < corners.Length; i++)
			{
				// Bits 0, 1 and 2 of i choose x, y and z; for example i = 5 (binary 101) gives
				// (0.5, -0.5, 0.5).
				corners[i] = new Vector3((i & 1) - 0.5f, (i >> 1 & 1) - 0.5f, (i >> 2 & 1) - 0.5f);
			}
			return corners;
		}
		
		public static Button AddButton(Transform parent, string name)
		{
			GameObject button = new GameObject(name);
			button.transform.parent = parent;
			return button.AddComponent<Button>();
		}
		
		/// <summary>
		/// A press released over the button, as Unity's mouse messages send it.
		/// </summary>
		public static void Click(Button button)
		{
			button.SendMessage("OnMouseDown");
			button.SendMessage("OnMouseUp");
			// The order matters: OnMouseUp clears IsDown, and only OnMouseUpAsButton raises
			// OnClicked.
			button.SendMessage("OnMouseUpAsButton");
		}
		
		public static bool IsHudShown()
		{
			// This expects a Hud child under Gui; Transform.Find returns null when there is none.
			return CoreTransforms.Gui.Find("Hud").gameObject.activeSelf;
		}
		
		/// <summary>
		/// An inactive object, so that only its instances wake, as a prefab.
		/// </summary>
		private static GameObject Prefab(string name)
		{
			GameObject prefab = new GameObject(name);
			prefab.SetActive(false);
			return prefab;
		}
		
		private static void PrintPause(string step)
		{
			// Paused is read from a time scale of 0.
			Console.WriteLine(step + ", paused " + AwesomeCore.Instance.IsPaused + ", volume " + AudioManager.Instance.Volume);
		}
		
		private static int MovedVertices(GameObject obj)
		{
			Vector3[] vertices = obj.GetComponent<MeshFilter>().mesh.vertices;
			Vector3[] box = Box();
			int moved = 0;
			for (int i = 0; i < vertices.Length; i++)
			{
				// Any nonzero offset counts as moved. The mesh must keep Box's eight vertices in
				// the same order, since box[i] is indexed by the mesh's count.
				if ((vertices[i] - box[i]).sqrMagnitude > 0)
				{
					moved++;
				}
			}
			return moved;
		}
	}
}
