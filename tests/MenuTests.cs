/*
 * Drives MenuManager as the core loads it, with the level's two menus under the GUI's Menu
 * transform. The manager keeps a stack of menus: the top one is shown, leaving the last one falls
 * back to the HUD, and Escape, read over the next Engine.Frame, acts as a back key. The tests
 * check the OnMenuActivated order, menus that clear the stack, menus the level lacks, and the
 * pause menu's link to pause, sound and level loading.
 */
using System.Collections.Generic;
using System.IO;
using AwesomeEngine.Core;
using AwesomeEngine.Example;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Gui.Menu;
using UnityEngine;
using Xunit;

namespace AwesomeEngine.Tests
{
	public class MenuTests : SceneTest
	{
		/// <summary>
		/// A menu type that the level does not list.
		/// </summary>
		public class DialogMenu : Menu
		{
		}
		
		[Fact]
		public void MenuStackShowsTheTopMenuAndFallsBackToTheHud()
		{
			MenuManager menus = Program.LoadCore();
			Transform menuTransform = CoreTransforms.Gui.Find("Menu");
			Assert.Equal(5, menuTransform.localPosition.z);
			// includeInactive must be true, since both menus start hidden; instances[0] is the one
			// the first frame brings up.
			Component[] instances = menuTransform.GetComponentsInChildren(typeof(Menu), true);
			Assert.Equal(2, instances.Length);
			Assert.All(instances, menu => Assert.False(menu.gameObject.activeSelf));
			
			// The first frame shows the first menu and hides the HUD; before it, no menu is
			// active.
			Engine.Frame(Step);
			Menu title = menus.ActiveMenu;
			Assert.Same(instances[0], title);
			Assert.True(title.gameObject.activeSelf);
			Assert.False(Program.IsHudShown());
			
			List<Menu> activated = new List<Menu>();
			menus.OnMenuActivated += activated.Add;
			// Passing false leaves the title shown under the pause menu. DeactivateMenu then
			// raises OnMenuActivated for the title it returns to, and activating pause again with
			// the default hides the title, giving pause, title, pause.
			PauseMenu pause = menus.ActivateMenu<PauseMenu>(false);
			Assert.True(title.gameObject.activeSelf);
			menus.DeactivateMenu();
			menus.ActivateMenu(pause);
			Assert.False(title.gameObject.activeSelf);
			Assert.Equal(new Menu[] { pause, title, pause }, activated);
			
			// Escape pops the pause menu, so the title is on top and shown again.
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(Step);
			Assert.Same(title, menus.ActiveMenu);
			Assert.True(title.gameObject.activeSelf);
			Assert.False(pause.gameObject.activeSelf);
			
			// With only the title left, Escape empties the stack: the HUD returns and the pause
			// set just before is cleared.
			AwesomeCore.Instance.SetPaused(true);
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(Step);
			Assert.Null(menus.ActiveMenu);
			Assert.True(Program.IsHudShown());
			Assert.False(AwesomeCore.Instance.IsPaused);
			
			// With no menu shown, Escape opens the pause menu, the same instance as before.
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(Step);
			Assert.Same(pause, menus.ActiveMenu);
		}
		
		[Fact]
		public void MenuThatClearsTheStackHidesTheMenusBelow()
		{
			MenuManager menus = Program.LoadCore();
			List<Menu> activated = new List<Menu>();
			menus.OnMenuActivated += activated.Add;
			Menu title = menus.GetMenu<Menu>();
			// The flag is set before the first frame, so the title's own activation is the only
			// event recorded.
			title.clearMenuStack = true;
			Engine.Frame(Step);
			Assert.Equal(new Menu[] { title }, activated);
			PauseMenu pause = menus.ActivateMenu<PauseMenu>();
			// The level does not list DialogMenu, so it must go through InstantiateMenu before it
			// can be activated, as the next test shows.
			Menu dialog = menus.InstantiateMenu(new GameObject("Dialog").AddComponent<DialogMenu>());
			dialog.clearMenuStack = true;
			
			menus.ActivateMenu(dialog);
			Assert.False(title.gameObject.activeSelf);
			Assert.False(pause.gameObject.activeSelf);
			Assert.False(AwesomeCore.Instance.IsPaused);
			
			// The cleared stack holds nothing below the dialog, so leaving it falls straight back
			// to the HUD.
			menus.DeactivateMenu();
			Assert.Null(menus.ActiveMenu);
			Assert.True(Program.IsHudShown());
		}
		
		[Fact]
		public void MissingMenusAndDisabledBackButtonsAreIgnored()
		{
			MenuManager menus = Program.LoadCore();
			Engine.Frame(Step);
			Menu title = menus.ActiveMenu;
			// Console.Error is swapped for a StringWriter to catch the message naming the missing
			// menu, then put back.
			TextWriter error = System.Console.Error;
			StringWriter log = new StringWriter();
			System.Console.SetError(log);
			Assert.Null(menus.ActivateMenu<DialogMenu>());
			System.Console.SetError(error);
			Assert.Contains("DialogMenu", log.ToString());
			
			// With the back button disabled, Escape leaves the top menu in place.
			title.disableBackButton = true;
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(Step);
			Assert.Same(title, menus.ActiveMenu);
		}
		
		[Fact]
		public void PauseMenuPausesAndMutesUntilResumedOrLeftWithEscape()
		{
			MenuManager menus = Program.LoadCore();
			Engine.Frame(Step);
			Menu title = menus.ActiveMenu;
			menus.ActivatePauseMenu();
			PauseMenu pause = menus.GetMenu<PauseMenu>();
			Assert.True(AwesomeCore.Instance.IsPaused);
			// Pausing also mutes. Both ways out, the resume button and Escape, bring the volume
			// back to 1 with the title on top.
			Assert.Equal(0, AudioListener.volume);
			
			Program.Click(pause.buttonResume);
			Assert.False(AwesomeCore.Instance.IsPaused);
			Assert.Equal(1, AudioListener.volume);
			Assert.Same(title, menus.ActiveMenu);
			
			menus.ActivatePauseMenu();
			Engine.PressKey(KeyCode.Escape);
			Engine.Frame(Step);
			Assert.False(AwesomeCore.Instance.IsPaused);
			Assert.Equal(1, AudioListener.volume);
			Assert.Same(title, menus.ActiveMenu);
		}
		
		[Theory]
		[InlineData("Restart", "LoadingTheCity")]
		[InlineData("Quit", "LoadingMainMenu")]
		public void PauseMenuButtonsLoadTheirLevel(string button, string level)
		{
			MenuManager menus = Program.LoadCore();
			Engine.Frame(Step);
			menus.ActivatePauseMenu();
			PauseMenu pause = menus.GetMenu<PauseMenu>();
			
			Program.Click(pause.transform.Find(button).GetComponent<Button>());
			Assert.Equal(level, Application.loadedLevelName);
			// The level load destroys the menu, and a destroyed Object only equals null through
			// the == operator, so Assert.Null would not see it.
			Assert.True(pause == null);
		}
	}
}
