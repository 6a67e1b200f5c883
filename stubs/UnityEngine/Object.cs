// Stand-in for the Unity engine: the members that the AwesomeEngine scripts call, done plainly.
using System;
using System.Collections.Generic;

#pragma warning disable 660, 661

namespace UnityEngine
{
	/// <summary>
	/// Base of everything the engine owns; a destroyed object compares equal to null.
	/// </summary>
	public class Object
	{
		internal bool destroyed;

		public virtual string name { get; set; }

		public static implicit operator bool(Object obj)
		{
			return (object)obj != null && !obj.destroyed;
		}

		public static bool operator ==(Object a, Object b)
		{
			if (!a || !b)
			{
				return !a && !b;
			}
			return ReferenceEquals(a, b);
		}

		public static bool operator !=(Object a, Object b)
		{
			return !(a == b);
		}

		public static Object Instantiate(Object original)
		{
			return Engine.Instantiate(original);
		}

		public static void Destroy(Object obj)
		{
			Engine.Destroy(obj, 0);
		}

		public static void Destroy(Object obj, float t)
		{
			Engine.Destroy(obj, t);
		}
	}

	/// <summary>
	/// Anything attached to a GameObject.
	/// </summary>
	public class Component : Object
	{
		internal GameObject owner;

		public GameObject gameObject
		{
			get
			{
				return owner;
			}
		}

		public Transform transform
		{
			get
			{
				return owner.transform;
			}
		}

		public Collider collider
		{
			get
			{
				return GetComponent<Collider>();
			}
		}

		public Rigidbody rigidbody
		{
			get
			{
				return GetComponent<Rigidbody>();
			}
		}

		public override string name
		{
			get
			{
				return owner.name;
			}
			set
			{
				owner.name = value;
			}
		}

		public T GetComponent<T>() where T : Component
		{
			return owner.GetComponent<T>();
		}

		public T[] GetComponents<T>() where T : Component
		{
			return owner.GetComponents<T>();
		}

		public T[] GetComponentsInChildren<T>() where T : Component
		{
			return Array.ConvertAll(GetComponentsInChildren(typeof(T), false), component => (T)component);
		}

		/// <summary>
		/// The object itself first, then its descendants, depth first.
		/// </summary>
		public Component[] GetComponentsInChildren(Type type, bool includeInactive)
		{
			List<Component> found = new List<Component>();
			owner.CollectInChildren(type, includeInactive, found);
			return found.ToArray();
		}

		public void SendMessage(string methodName, object value = null)
		{
			owner.SendMessage(methodName, value);
		}
	}

	public class Behaviour : Component
	{
		public bool enabled { get; set; } = true;
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awoken;
		internal bool started;
	}
}
