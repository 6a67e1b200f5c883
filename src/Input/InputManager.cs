/*
 * Tracks named virtual buttons, fed by on-screen Buttons registered under a name and, in the
 * editor only, also by Unity input buttons of the same name. Press and release events update a
 * held flag per name; a change from released to pressed also records a click. LateUpdate empties
 * the click set, so a click is reported only until the end of that frame. Awake turns on the
 * gyroscope and multitouch, and quitting turns the gyroscope off.
 */
using System.Collections.Generic;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace AwesomeEngine.Input
{
	public class InputManager : Manager<InputManager> 
	{
		private bool useKeys;
		private Dictionary<Button, string> buttons
			= new Dictionary<Button, string>();
		private Dictionary<string, bool> buttonsDown 
			= new Dictionary<string, bool>();
		private HashSet<string> clicked = new HashSet<string>();
		
		protected override void AwakeManager ()
		{
			// Editor builds also read Unity input buttons so names can be tested from the
			// keyboard.
			useKeys = Application.isEditor;

			// Setup the gyroscope.
			Gyroscope gyro = UnityEngine.Input.gyro;
			
			if (!gyro.enabled)
			{
				gyro.enabled = true;
			}
			
			// Enable touch.
			UnityEngine.Input.multiTouchEnabled = true;
		}

		private void LateUpdate()
		{
			if (clicked.Count > 0)
			{
				clicked.Clear ();
			}
		}
		
		/// <summary>
		/// Buttons registered under the same name share one held flag; re-registering a name keeps
		/// its current state.
		/// </summary>
		public void RegisterButton(string name, Button button)
		{
			// Add the button to the list of buttons.
			buttons[button] = name;
			
			if (!buttonsDown.ContainsKey(name))
			{
				buttonsDown[name] = false;
			}
			
			// Hook to events do the mapping.
			button.OnPressedDown += OnButtonStateChanged;
			button.OnPressedUp += OnButtonStateChanged;
			button.onDestroy += OnButtonDestroy;
		}
		
		private void OnButtonStateChanged(GuiComponent sender)
		{
			Button button = (Button)sender;
			string buttonName = buttons[button];
			
			// Check if it's down.
			SetDown(buttonName, button.IsDown);
		}

		private void OnButtonDestroy(GuiComponent sender)
		{
			Button button = (Button)sender;
			buttons.Remove(button);
		}
		
		public bool IsDown(string name)
		{
			if (useKeys)
			{
				if (buttonsDown.ContainsKey(name))
				{
					return UnityEngine.Input.GetButton(name) || buttonsDown[name];
				}
				return UnityEngine.Input.GetButton(name);
			}
			
			return buttonsDown.ContainsKey(name) ? buttonsDown[name] : false;
		}

		public bool IsClicked(string name)
		{
			if (useKeys)
			{
				return UnityEngine.Input.GetButtonDown(name) || clicked.Contains(name);
			}

			return clicked.Contains(name);
		}

		/// <summary>
		/// Names never registered are ignored. Example: false then true adds a click, while true
		/// then true adds nothing.
		/// </summary>
		public void SetDown(string name, bool down)
		{
			if (!buttonsDown.ContainsKey(name))
				return;

			if (!buttonsDown[name] && down)
				clicked.Add(name);

			buttonsDown[name] = down;
		}
		
		protected virtual void OnApplicationQuit ()
		{
			UnityEngine.Input.gyro.enabled = false;
		}
	}
}
