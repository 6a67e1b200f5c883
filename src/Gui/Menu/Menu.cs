using UnityEngine;

namespace AwesomeEngine.Gui.Menu
{
	/// <summary>
	/// A menu that MenuManager stacks; a menu with no script of its own, such as a title screen, is
	/// a plain Menu.
	/// </summary>
	public class Menu : MonoBehaviour
	{
		/// <summary>
		/// Escape does nothing while this menu is on top.
		/// </summary>
		public bool disableBackButton;
		/// <summary>
		/// The stack is erased before this menu is pushed.
		/// </summary>
		public bool clearMenuStack;
		
		/// <summary>
		/// Called once the menu is active and on top of the stack.
		/// </summary>
		public virtual void OnStacked()
		{
		}
		
		/// <summary>
		/// Called once the menu has left the stack.
		/// </summary>
		public virtual void OnUnstacked()
		{
		}
	}
}
