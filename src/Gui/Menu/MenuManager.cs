using System;
using System.Collections.Generic;
using UnityEngine;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Hud;

namespace AwesomeEngine.Gui.Menu
{
	/// <summary>
	/// Owns the menu stack: the top entry is the active menu, an empty stack means the HUD is shown
	/// instead.
	/// </summary>
	public class MenuManager : Manager<MenuManager>
	{
		// Events
		public delegate void MenuEventHandler(Menu menu);
		public event MenuEventHandler OnMenuActivated;
		
		// Menus
		public Menu StartingMenu;
		public Menu PauseMenu;
		/// <summary>
		/// Every menu on the stack is an instance under MenuTransform, never a prefab; lookups go
		/// by component type.
		/// </summary>
		private Stack<Menu> menuStack = new Stack<Menu>();
		
		/// <summary>
		/// All the menu prefabs that should be added as children
		/// of the menus object.
		/// </summary>
		public List<Menu> MenuPrefabs = new List<Menu>();
		
		public bool UseHardwareButtons = true;

		public Menu ActiveMenu
		{
			get
			{
				// Null when the stack is empty, which callers treat as "HUD is showing".
				return (menuStack.Count > 0) ? menuStack.Peek() : null;
			}
		}
		public Transform MenuTransform { get; protected set; }
		/// <summary>
		/// Prefabs are instantiated before StartManager activates the starting menu, because
		/// activation looks menus up by type among MenuTransform's children.
		/// </summary>
		protected override void AwakeManager ()
		{
			// Get the menu transform.
			MenuTransform = VerifyTransformChild(CoreTransforms.Gui, "Menu");
			
			// Menus should always be at 5 on z.
			Vector3 pos = MenuTransform.localPosition;
			// Setting z on the local position keeps menus at that fixed depth under the Gui
			// transform whatever x and y it has.
			pos.z = 5;
			MenuTransform.localPosition = pos;
			
			// Instantiate the menu prefabs.
			foreach (Menu menu in MenuPrefabs)
			{
				InstantiateMenu(menu);
			}

			// Instantiate the pause menu.
			InstantiateMenu(PauseMenu);
			
			// Instantiate the starting menu.
			InstantiateMenu(StartingMenu);
		}
		
		/// <summary>
		/// Instantiate a menu prefab.
		/// Once the menu is instantiated, this object
		/// is responsible for maintaining it, so
		/// destroy the menu at your own risk.
		/// This will also ignore prefabs that are
		/// already instantiated. This may happen when
		/// updating the menu prefabs.
		/// </summary>
		/// <param name="menuPrefab">Menu prefab.</param>
		public Menu InstantiateMenu(Menu menuPrefab)
		{
			// If the menu prefab is null, or a menu of this prototype type exists,
			// then just ignore it.
			if (menuPrefab == null || GetMenu(menuPrefab.GetType()) != null)
			{
				// Only one instance per menu type is kept, so listing a type twice, or listing the
				// pause or starting menu in MenuPrefabs too, yields a single menu.
				return null;
			}
			
			Menu menu = (Menu) Instantiate(menuPrefab);
			
			// Transform.
			menu.transform.parent = MenuTransform;
			// Position and rotation are set after parenting so the menu sits exactly on
			// MenuTransform regardless of the prefab's own placement.
			menu.transform.position = MenuTransform.position;
			menu.transform.rotation = MenuTransform.rotation;
			
			// Make sure it's off.
			menu.gameObject.SetActive(false);
			
			return menu;
		}
		
		protected override void StartManager ()
		{	
			// Start the starting menu.
			if (StartingMenu != null)
			{
				// Activation goes by type so the instance is used, not the StartingMenu prefab
				// itself.
				ActivateMenu(StartingMenu.GetType());
			}
		}
		
		protected override void UpdateManager ()
		{
			// With no menu open, Escape only counts when a HUD exists; DeactivateMenu on an empty
			// stack then opens the pause menu.
			bool isBackButtonEnabled = 
				(ActiveMenu == null) ? 
					// If the active is null, there's no way to go back.
					// Note: the HUD is also considered a menu and if there's
					// no menu, then the HUD will be the one active.
					Manager<HudManager>.Instance != null : 
					!ActiveMenu.disableBackButton;
			
			// Pressing back will deactivate the current menu.
			if (UnityEngine.Input.GetKeyDown(KeyCode.Escape) && 
				isBackButtonEnabled && 
				UseHardwareButtons)
			{
				DeactivateMenu();
			}
		}
		
		/// <summary>
		/// Activates the menu, optionally
		/// hiding the existing menu in the process.
		/// </summary>
		/// <param name="hideCurrentMenu">If <c>true</c>, 
		/// the current menu will be hidden and added 
		/// to the menu stack. If <c>false</c>, the 
		/// current menu will still be completely visible 
		/// (could be useful when displaying dialog boxes).</param>
		public T ActivateMenu<T>(bool hideCurrentMenu = true) where T : Menu
		{
			// Get the menu of the given type.
			return ActivateMenu(typeof(T), hideCurrentMenu) as T;
		}
		/// <summary>
		/// Resolves the type to its instance; logs and returns null when no such menu was
		/// instantiated.
		/// </summary>
		public Menu ActivateMenu(Type type, bool hideCurrentMenu = true)
		{
			// Get the menu of the given type.
			Menu menu = GetMenu(type);
			
			// Check for nulls.
			if (menu != null)
			{
				return ActivateMenu(menu, hideCurrentMenu);
			}
			else
			{
				Debug.LogWarning("Unable to activate menu \"" + 
					type.Name + "\" because it couldn't be found.");
				return null;
			}
		}
		/// <summary>
		/// A menu with clearMenuStack drops everything below it before being pushed. Activating the
		/// already active menu returns early and fires no event.
		/// </summary>
		public virtual Menu ActivateMenu(Menu menu, 
			bool hideCurrentMenu = true)
		{			
			if (menu == null)
			{
				Debug.LogWarning("Unable to activate menu because it is null.");
				return null;
			}

			// If we are already on this menu, say so.
			if (ActiveMenu != null && menu == ActiveMenu)
			{
				// Returning here avoids pushing the same menu twice and rerunning OnStacked.
				return ActiveMenu;
			}
			
			// Erase all existing menus.
			if (menu.clearMenuStack)
			{
				EraseStack();
			}
			
			// Turn the hud off.
			SetHudEnabled(false);
			
			// Check if we should hide the current menu.
			if (hideCurrentMenu)
			{
				// If something menu item is active, then turn it off.
				if (ActiveMenu != null)
				{
					ActiveMenu.gameObject.SetActive(false);
				}
			}
			
			// We are new at the top of the stack.
			menuStack.Push(menu);
			
            // Activate the menu.
			menu.gameObject.SetActive(true);
            
            // We are now at the top of the menu stack.
            menu.OnStacked();
			
			// Fired only after the menu is active and stacked, so handlers see it as ActiveMenu.
			FireOnChangedEvent(menu);
			
			return menu;
		}
		protected virtual void FireOnChangedEvent(Menu menu)
		{			
			// Fire the event.
			if (OnMenuActivated != null)
			{
				OnMenuActivated(menu);
			}
		}
		
		public void ActivatePauseMenu()
		{
			// The type is used rather than the PauseMenu field, which holds the prefab and not the
			// instance. With no pause menu assigned there is nothing to open.
			if (PauseMenu != null)
			{
				ActivateMenu (PauseMenu.GetType(), true);
			}
		}
		
		/// <summary>
		/// Deactivates the current menu.
		/// 
		/// Returns the deactivated menu.
		/// </summary>
		public Menu DeactivateMenu()
		{
			// No menus, activate pause.
			if (menuStack.Count == 0)
			{
				// Back with nothing open means pause, so the back key both opens and closes the
				// pause menu.
				ActivatePauseMenu();
				return null;
			}

			// Grab the top menu off the stack.
			Menu poppedMenu = menuStack.Pop();
			
			// Deactivate it.
			poppedMenu.gameObject.SetActive(false);
            // OnUnstacked runs after SetActive(false); PauseMenu uses it to restore volume and
            // unpause.
            poppedMenu.OnUnstacked();
			
			if (ActiveMenu != null)
			{
				// Activate any menus remaining on the stack.
				ActiveMenu.gameObject.SetActive(true);
				
				if (OnMenuActivated != null)
				{
					// The menu underneath is reactivated but not OnStacked again; only listeners
					// are notified.
					OnMenuActivated(ActiveMenu);
				}
			}
			
			// If there are no more menus, activate the Hud.
			if (menuStack.Count == 0)
			{					
				// The HUD comes back and the game resumes only once the whole stack is empty.
				SetHudEnabled(true);
				
				// Unpause the game.
				AwesomeCore.Instance.SetPaused(false);
			}
			
			return poppedMenu;
		}
		public Menu GetMenu(Type type)
		{	
			// Inactive children are included because every menu not on top is disabled.
			Component[] menuComponents = MenuTransform.GetComponentsInChildren(type, true);

			// If there's any in the list, return the first one.
			if (menuComponents.Length > 0)
			{
				return menuComponents[0] as Menu;
			}

			return null; // not found
		}
		public T GetMenu<T>() where T : Menu
		{
			return GetMenu (typeof(T)) as T;
		}
		public bool HasMenu<T>() where T : Menu
		{
			return GetMenu<T>() != null;
		}
		public bool HasMenu(Menu menuPrefab)
		{
			return GetMenu(menuPrefab.GetType ()) != null;
		}
		public void SetHudEnabled(bool enabled)
		{
			HudManager hudMgr = Manager<HudManager>.Instance;
			
			if (hudMgr != null)
			{
				hudMgr.SetHudEnabled(enabled);
			}
		}
		
		/// <summary>
		/// The top menu goes through DeactivateMenu, which shows the one below it again; the remaining
		/// menus are then hidden and get OnUnstacked. An empty stack is left as it is.
		/// </summary>
		public void EraseStack()
		{
			// Turn off the active menu.
			if (menuStack.Count > 0)
			{
				DeactivateMenu();
			}
			
			foreach (Menu menu in menuStack)
			{
				menu.gameObject.SetActive(false);
				menu.OnUnstacked();
			}
			
			// Empty the stack.
			menuStack.Clear();
		}
	}
}
