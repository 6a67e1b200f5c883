/*
 * Raises onDestroy, with the component as sender, when the component is destroyed; subclasses that
 * override OnDestroy must call the base to keep it.
 */
using UnityEngine;

namespace AwesomeEngine.Gui.Components
{
	/// <summary>
	/// Base of the GUI pieces.
	/// </summary>
	public abstract class GuiComponent : MonoBehaviour
	{
		public delegate void GuiEventHandler(GuiComponent sender);
		public event GuiEventHandler onDestroy;
		
		protected virtual void OnDestroy()
		{
			if (onDestroy != null)
			{
				onDestroy(this);
			}
		}
	}
}
