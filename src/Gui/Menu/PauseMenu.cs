/*
 * Hooks the resume, restart and quit buttons to their handlers, skipping any button left
 * unassigned. When the menu manager stacks this menu it sets audio volume to 0 and pauses the
 * game; unstacking sets volume to 1 and unpauses. Resume unpauses and has the menu manager pop its
 * top menu. Restart and quit each load a level by name.
 */
using AwesomeEngine.Audio;
using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;
using AwesomeEngine.Gui.Components;
using UnityEngine;

namespace AwesomeEngine.Gui.Menu
{
	public class PauseMenu : Menu
	{
		// Component references.
		public Button buttonResume;
		public Button buttonRestart;
		public Button buttonQuit;
		
		private void Awake ()
		{
			if (buttonResume)
			{
				buttonResume.OnClicked += OnResumeClicked;
			}
			
			if (buttonRestart)
			{
				buttonRestart.OnClicked += OnRestartClicked;
			}
			
			if (buttonQuit)
			{
				buttonQuit.OnClicked += OnQuitClicked;
			}
		}
		
		private void OnResumeClicked(GuiComponent sender)
		{
			// Unpause and return (hide this menu).
			AwesomeCore.Instance.IsPaused = false;
			
			MenuManager menuManager = Manager<MenuManager>.Instance;
			menuManager.DeactivateMenu();
		}
		private void OnRestartClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.LoadLevel("LoadingTheCity");
		}
		private void OnQuitClicked(GuiComponent sender)
		{
			AwesomeCore.Instance.LoadLevel("LoadingMainMenu");
		}

		public override void OnStacked()
		{
			// Turn down the volume.
			AudioManager audioManager = Manager<AudioManager>.Instance;
			// Unstacking sets the volume to a fixed 1, not to whatever it was before the pause.
			audioManager.Volume = 0;
			
			// Pause the game.
			AwesomeCore.Instance.IsPaused = true;
		}

		public override void OnUnstacked()
		{
			// Turn up the volume.
			AudioManager audioManager = Manager<AudioManager>.Instance;
			audioManager.Volume = 1;
			
			// Unpause the game.
			AwesomeCore.Instance.IsPaused = false;
		}
	}
}
