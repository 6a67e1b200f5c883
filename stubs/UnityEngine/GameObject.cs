// Stand-in for the Unity engine: the members that the AwesomeEngine scripts call, done plainly.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// An object in the scene: a Transform and the components added to it.
	/// </summary>
	public class GameObject : Object
	{
		internal readonly List<Component> components = new List<Component>();

		public GameObject(string name)
		{
			this.name = name;
			activeSelf = true;
			transform = new Transform();
			Attach(transform);
			Engine.objects.Add(this);
		}

		public Transform transform { get; private set; }

		public int layer { get; set; }

		public bool activeSelf { get; internal set; }

		internal bool activeInHierarchy
		{
			get
			{
				Transform parent = transform.parent;
				return activeSelf && (parent == null || parent.gameObject.activeInHierarchy);
			}
		}

		public void SetActive(bool value)
		{
			activeSelf = value;
			// This only wakes the object; it never sends OnEnable or OnDisable, which Unity sends
			// on activation changes.
			Engine.Wake(this);
		}

		public T AddComponent<T>() where T : Component
		{
			return (T)AddComponent(typeof(T));
		}

		internal Component AddComponent(Type type)
		{
			Component component = (Component)Activator.CreateInstance(type, true);
			Attach(component);
			Engine.Wake(this);
			return component;
		}

		private void Attach(Component component)
		{
			component.owner = this;
			components.Add(component);
		}

		public T GetComponent<T>() where T : Component
		{
			T[] found = GetComponents<T>();
			return (found.Length > 0) ? found[0] : null;
		}

		public T[] GetComponents<T>() where T : Component
		{
			List<T> found = new List<T>();
			foreach (Component component in components)
			{
				if (component is T)
				{
					found.Add((T)component);
				}
			}
			return found.ToArray();
		}

		internal void CollectInChildren(Type type, bool includeInactive, List<Component> found)
		{
			if (!includeInactive && !activeInHierarchy)
			{
				return;
			}
			found.AddRange(components.FindAll(type.IsInstanceOfType));
			foreach (Transform child in transform.children)
			{
				child.gameObject.CollectInChildren(type, includeInactive, found);
			}
		}

		/// <summary>
		/// Calls the named method on every MonoBehaviour of this object.
		/// </summary>
		public void SendMessage(string methodName, object value = null)
		{
			// A message that no behaviour handles is silently ignored here, whereas Unity's
			// default RequireReceiver option logs an error.
			foreach (Component component in components.ToArray())
			{
				MonoBehaviour behaviour = component as MonoBehaviour;
				if (behaviour)
				{
					Engine.Send(behaviour, methodName, value);
				}
			}
		}
	}

	/// <summary>
	/// Position, rotation and scale relative to the parent.
	/// </summary>
	public class Transform : Component
	{
		internal readonly List<Transform> children = new List<Transform>();
		private Transform parentTransform;
		internal Quaternion localRotation = Quaternion.identity;

		public Vector3 localPosition { get; set; }

		public Vector3 localScale { get; set; } = new Vector3(1, 1, 1);

		/// <summary>
		/// Setting the parent keeps the world position and rotation.
		/// </summary>
		public Transform parent
		{
			get
			{
				return parentTransform;
			}
			set
			{
				Vector3 worldPosition = position;
				Quaternion worldRotation = rotation;
				if (parentTransform != null)
				{
					parentTransform.children.Remove(this);
				}
				parentTransform = value;
				if (value != null)
				{
					value.children.Add(this);
				}
				position = worldPosition;
				rotation = worldRotation;
				Engine.Wake(gameObject);
			}
		}

		public Vector3 position
		{
			get
			{
				return (parentTransform == null) ? localPosition : parentTransform.TransformPoint(localPosition);
			}
			set
			{
				localPosition = (parentTransform == null) ? value : parentTransform.InverseTransformPoint(value);
			}
		}

		public Quaternion rotation
		{
			get
			{
				return (parentTransform == null) ? localRotation : parentTransform.rotation * localRotation;
			}
			set
			{
				localRotation = (parentTransform == null) ? value : Quaternion.Inverse(parentTransform.rotation) * value;
			}
		}

		private Vector3 TransformPoint(Vector3 point)
		{
			Vector3 scaled = new Vector3(point.x * localScale.x, point.y * localScale.y, point.z * localScale.z);
			Vector3 inParent = localPosition + localRotation * scaled;
			return (parentTransform == null) ? inParent : parentTransform.TransformPoint(inParent);
		}

		public Vector3 InverseTransformPoint(Vector3 point)
		{
			Vector3 inParent = (parentTransform == null) ? point : parentTransform.InverseTransformPoint(point);
			Vector3 local = Quaternion.Inverse(localRotation) * (inParent - localPosition);
			return new Vector3(local.x / localScale.x, local.y / localScale.y, local.z / localScale.z);
		}

		/// <summary>
		/// Rotation only: scale does not change a direction.
		/// </summary>
		public Vector3 InverseTransformDirection(Vector3 direction)
		{
			return Quaternion.Inverse(rotation) * direction;
		}

		/// <summary>
		/// A direct child by name.
		/// </summary>
		public Transform Find(string name)
		{
			// Only direct children are matched by exact name; Unity's Find also accepts
			// slash-separated paths.
			return children.Find(child => child.name == name);
		}
	}
}
