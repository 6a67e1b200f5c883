/*
 * Checks how InputManager, once the core is loaded, turns presses into named inputs. A registered
 * on-screen button sets its name down and clicked on press, the click lasts only until the next
 * frame, and release clears the hold. Unity's own buttons feed the same names only when
 * Application.isEditor is set. Loading the core turns on the gyroscope and multi-touch, and the
 * OnApplicationQuit message turns the gyroscope off again.
 */
using AwesomeEngine.Example;
using AwesomeEngine.Gui.Components;
using AwesomeEngine.Input;
using UnityEngine;
using Xunit;

namespace AwesomeEngine.Tests
{
	public class InputTests : SceneTest
	{
		[Fact]
		public void RegisteredButtonDrivesItsNamedInput()
		{
			Program.LoadCore();
			InputManager input = InputManager.Instance;
			Button jump = Program.AddButton(null, "Jump");
			input.RegisterButton("Jump", jump);
			
			jump.SendMessage("OnMouseDown");
			Assert.True(input.IsDown("Jump"));
			Assert.True(input.IsClicked("Jump"));
			// One frame ends the click but not the hold, which lasts until OnMouseUp.
			Engine.Frame(Step);
			Assert.True(input.IsDown("Jump"));
			Assert.False(input.IsClicked("Jump"));
			jump.SendMessage("OnMouseUp");
			Assert.False(input.IsDown("Jump"));
			
			// A name never registered is not made by SetDown, and Unity's own buttons do not count.
			input.SetDown("Fire1", true);
			Engine.SetButton("Fire1", true);
			Assert.False(input.IsDown("Fire1"));
			Assert.False(input.IsClicked("Fire1"));
			Engine.SetButton("Fire1", false);
		}
		
		[Fact]
		public void InTheEditorUnityButtonsCountAndTheGyroscopeFollowsTheApplication()
		{
			// Both are set false first, so the asserts after LoadCore show that loading the core
			// is what turns them on.
			UnityEngine.Input.gyro.enabled = false;
			UnityEngine.Input.multiTouchEnabled = false;
			Application.isEditor = true;
			Program.LoadCore();
			InputManager input = InputManager.Instance;
			Assert.True(UnityEngine.Input.gyro.enabled);
			Assert.True(UnityEngine.Input.multiTouchEnabled);
			input.RegisterButton("Jump", Program.AddButton(null, "Jump"));
			
			// Outside the editor this same call left Fire1 untouched in the test above; here it
			// drives the registered name.
			Engine.SetButton("Jump", true);
			Assert.True(input.IsDown("Jump"));
			Assert.True(input.IsClicked("Jump"));
			Engine.Frame(Step);
			Assert.False(input.IsClicked("Jump"));
			Engine.SetButton("Jump", false);
			Assert.False(input.IsDown("Jump"));
			
			input.SendMessage("OnApplicationQuit");
			Assert.False(UnityEngine.Input.gyro.enabled);
		}
	}
}
