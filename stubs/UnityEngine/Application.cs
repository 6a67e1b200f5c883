// Stand-in for the Unity engine: the members that the AwesomeEngine scripts call, done plainly.
using System;

namespace UnityEngine
{
	public static class Application
	{
		/// <summary>
		/// False unless the host sets it.
		/// </summary>
		public static bool isEditor { get; set; }

		public static string loadedLevelName { get; private set; }

		/// <summary>
		/// Destroys every object in the scene. There are no scene files, so nothing is loaded.
		/// </summary>
		public static void LoadLevel(string name)
		{
			foreach (GameObject obj in Engine.objects.ToArray())
			{
				Object.Destroy(obj);
			}
			loadedLevelName = name;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }

		public static float deltaTime { get; internal set; }

		public static float timeScale { get; set; } = 1;
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}

	public static class Debug
	{
		public static void LogWarning(object message)
		{
			Console.Error.WriteLine(message);
		}

		public static void LogWarning(object message, Object context)
		{
			Console.Error.WriteLine(message);
		}
	}

	public enum KeyCode
	{
		Escape = 27
	}

	public class Gyroscope
	{
		public bool enabled { get; set; }
	}

	/// <summary>
	/// Reads what the host pressed through Engine.
	/// </summary>
	public static class Input
	{
		private static readonly Gyroscope gyroscope = new Gyroscope();

		public static Gyroscope gyro
		{
			get
			{
				return gyroscope;
			}
		}

		public static bool multiTouchEnabled { get; set; }

		public static bool GetKeyDown(KeyCode key)
		{
			return Engine.keysDown.Contains(key);
		}

		public static bool GetButton(string buttonName)
		{
			return Engine.buttonsHeld.Contains(buttonName);
		}

		public static bool GetButtonDown(string buttonName)
		{
			return Engine.buttonsPressed.Contains(buttonName);
		}
	}

	public class ContextMenu : Attribute
	{
		public ContextMenu(string itemName)
		{
		}
	}

	[AttributeUsage(AttributeTargets.Field)]
	public class SerializeField : Attribute
	{
	}

	public class RequireComponent : Attribute
	{
		public RequireComponent(Type requiredComponent)
		{
		}
	}
}
