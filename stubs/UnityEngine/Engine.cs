// Stand-in for the Unity engine: the engine's own part, which Unity does out of sight. The host
// (a test or the example) builds the scene, steps frames, and sends input and physics messages.
using System;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		internal static readonly HashSet<string> buttonsHeld = new HashSet<string>();
		internal static readonly HashSet<string> buttonsPressed = new HashSet<string>();
		private static readonly List<KeyValuePair<Object, float>> delayedDestroys = new List<KeyValuePair<Object, float>>();

		/// <summary>
		/// Runs one frame: due Starts, Update, LateUpdate and due delayed Destroys; this frame's key
		/// and button presses clear at its end.
		/// </summary>
		public static void Frame(float deltaTime)
		{
			Time.deltaTime = deltaTime * Time.timeScale;
			Time.time += Time.deltaTime;

			List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
			foreach (GameObject obj in objects)
			{
				foreach (Component component in obj.components)
				{
					if (component is MonoBehaviour)
					{
						behaviours.Add((MonoBehaviour)component);
					}
				}
			}

			foreach (MonoBehaviour behaviour in behaviours)
			{
				if (IsRunning(behaviour) && !behaviour.started)
				{
					behaviour.started = true;
					Send(behaviour, "Start", null);
				}
			}
			foreach (string message in new string[] { "Update", "LateUpdate" })
			{
				foreach (MonoBehaviour behaviour in behaviours)
				{
					if (IsRunning(behaviour) && behaviour.started)
					{
						Send(behaviour, message, null);
					}
				}
			}

			foreach (KeyValuePair<Object, float> due in delayedDestroys.FindAll(pending => pending.Value <= Time.time))
			{
				delayedDestroys.Remove(due);
				Destroy(due.Key, 0);
			}
			keysDown.Clear();
			buttonsPressed.Clear();
		}

		/// <summary>
		/// Makes GetKeyDown true during the next frame.
		/// </summary>
		public static void PressKey(KeyCode key)
		{
			keysDown.Add(key);
		}

		/// <summary>
		/// Holds or releases one of Unity's named input buttons; a press makes GetButtonDown true
		/// during the next frame.
		/// </summary>
		public static void SetButton(string name, bool down)
		{
			if (down && buttonsHeld.Add(name))
			{
				buttonsPressed.Add(name);
			}
			else if (!down)
			{
				buttonsHeld.Remove(name);
			}
		}

		private static bool IsRunning(MonoBehaviour behaviour)
		{
			return behaviour && behaviour.enabled && behaviour.awoken && behaviour.gameObject.activeInHierarchy;
		}

		/// <summary>
		/// Sends Awake, once, to every behaviour of the object and its children that is active in
		/// its hierarchy.
		/// </summary>
		internal static void Wake(GameObject obj)
		{
			foreach (Component component in obj.components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour && !behaviour.awoken && obj.activeInHierarchy)
				{
					behaviour.awoken = true;
					Send(behaviour, "Awake", null);
				}
			}
			if (obj.activeInHierarchy)
			{
				foreach (Transform child in obj.transform.children.ToArray())
				{
					Wake(child.gameObject);
				}
			}
		}

		/// <summary>
		/// Calls the named method, public or not, declared in the behaviour's class or a base class,
		/// with the value when the method takes one.
		/// </summary>
		internal static void Send(MonoBehaviour target, string methodName, object value)
		{
			for (Type type = target.GetType(); type != typeof(MonoBehaviour); type = type.BaseType)
			{
				foreach (MethodInfo method in type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					int parameterCount = method.GetParameters().Length;
					if (method.Name == methodName && parameterCount <= 1)
					{
						object[] arguments = (parameterCount == 0) ? null : new object[] { value };
						method.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
						return;
					}
				}
			}
		}

		internal static void Destroy(Object target, float t)
		{
			if (!target)
			{
				return;
			}
			if (t > 0)
			{
				delayedDestroys.Add(new KeyValuePair<Object, float>(target, Time.time + t));
				return;
			}

			GameObject obj = target as GameObject;
			if (obj)
			{
				foreach (Transform child in obj.transform.children.ToArray())
				{
					Destroy(child.gameObject, 0);
				}
				foreach (Component component in obj.components.ToArray())
				{
					Destroy(component, 0);
				}
				if (obj.transform.parent != null)
				{
					obj.transform.parent.children.Remove(obj.transform);
				}
				objects.Remove(obj);
			}

			MonoBehaviour behaviour = target as MonoBehaviour;
			if (behaviour && behaviour.awoken)
			{
				Send(behaviour, "OnDestroy", null);
			}
			Component destroyedComponent = target as Component;
			if ((object)destroyedComponent != null)
			{
				destroyedComponent.gameObject.components.Remove(destroyedComponent);
			}
			target.destroyed = true;
		}

		/// <summary>
		/// Copies the original's whole object hierarchy: new objects and fresh components, with
		/// public and [SerializeField] fields copied and references into the hierarchy pointed at
		/// the copy. Returns the copy of what it was given.
		/// </summary>
		internal static Object Instantiate(Object original)
		{
			Component originalComponent = original as Component;
			GameObject root = ((object)originalComponent != null) ? originalComponent.gameObject : (GameObject)original;
			Dictionary<Object, Object> copies = new Dictionary<Object, Object>();
			GameObject rootCopy = Copy(root, null, copies);
			rootCopy.name = root.name + "(Clone)";

			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				CopyFields(pair.Key, pair.Value, copies);
			}
			// Copies are built inactive so that nothing wakes before its fields are set.
			foreach (KeyValuePair<Object, Object> pair in copies)
			{
				if (pair.Key is GameObject)
				{
					((GameObject)pair.Value).activeSelf = ((GameObject)pair.Key).activeSelf;
				}
			}
			Wake(rootCopy);
			return copies[original];
		}

		private static GameObject Copy(GameObject original, Transform parent, Dictionary<Object, Object> copies)
		{
			GameObject copy = new GameObject(original.name);
			copy.activeSelf = false;
			copy.layer = original.layer;
			copy.transform.parent = parent;
			copy.transform.localPosition = original.transform.localPosition;
			copy.transform.localRotation = original.transform.localRotation;
			copy.transform.localScale = original.transform.localScale;
			copies[original] = copy;
			copies[original.transform] = copy.transform;

			foreach (Component component in original.components)
			{
				if (!(component is Transform))
				{
					copies[component] = copy.AddComponent(component.GetType());
				}
			}
			foreach (Transform child in original.transform.children)
			{
				Copy(child.gameObject, copy.transform, copies);
			}
			return copy;
		}

		private static void CopyFields(Object original, Object copy, Dictionary<Object, Object> copies)
		{
			for (Type type = original.GetType(); type != typeof(Object); type = type.BaseType)
			{
				foreach (FieldInfo field in type.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (field.IsPublic || field.IsDefined(typeof(SerializeField), false))
					{
						object value = field.GetValue(original);
						Object mapped;
						if (value is Object && copies.TryGetValue((Object)value, out mapped))
						{
							value = mapped;
						}
						field.SetValue(copy, value);
					}
				}
			}
		}
	}
}
