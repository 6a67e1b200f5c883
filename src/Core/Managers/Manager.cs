using UnityEngine;

namespace AwesomeEngine.Core.Managers
{
	/// <summary>
	/// Base of the game's managers: one instance of each, reached through Instance, which is set on
	/// Awake and compares equal to null once its object is destroyed.
	/// </summary>
	public abstract class Manager<T> : MonoBehaviour where T : Manager<T>
	{
		public static T Instance { get; private set; }
		
		private void Awake()
		{
			Instance = (T)this;
			AwakeManager();
		}
		
		private void Start()
		{
			StartManager();
		}
		
		private void Update()
		{
			UpdateManager();
		}
		
		protected virtual void AwakeManager()
		{
		}
		
		protected virtual void StartManager()
		{
		}
		
		protected virtual void UpdateManager()
		{
		}
		
		/// <summary>
		/// Gets the named child of parent, making it when it is missing.
		/// </summary>
		protected Transform VerifyTransformChild(Transform parent, string name)
		{
			Transform child = parent.Find(name);
			
			if (child == null)
			{
				child = new GameObject(name).transform;
				child.parent = parent;
			}
			
			return child;
		}
	}
}
