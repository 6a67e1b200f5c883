namespace AwesomeEngine.Gui.Components
{
	/// <summary>
	/// A button pressed by Unity's mouse and touch messages.
	/// </summary>
	public class Button : GuiComponent
	{
		public event GuiEventHandler OnClicked;
		public event GuiEventHandler OnPressedDown;
		public event GuiEventHandler OnPressedUp;
		
		public bool IsDown { get; private set; }
		
		private void OnMouseDown()
		{
			IsDown = true;
			
			if (OnPressedDown != null)
			{
				OnPressedDown(this);
			}
		}
		
		private void OnMouseUp()
		{
			IsDown = false;
			
			if (OnPressedUp != null)
			{
				OnPressedUp(this);
			}
		}
		
		/// <summary>
		/// Released over the button.
		/// </summary>
		private void OnMouseUpAsButton()
		{
			if (OnClicked != null)
			{
				OnClicked(this);
			}
		}
	}
}
