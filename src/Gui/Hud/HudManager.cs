using AwesomeEngine.Core;
using AwesomeEngine.Core.Managers;

namespace AwesomeEngine.Gui.Hud
{
	/// <summary>
	/// Shows or hides the HUD, the "Hud" child of the Gui transform.
	/// </summary>
	public class HudManager : Manager<HudManager>
	{
		public void SetHudEnabled(bool enabled)
		{
			VerifyTransformChild(CoreTransforms.Gui, "Hud").gameObject.SetActive(enabled);
		}
	}
}
