using UnityEngine;

namespace AwesomeEngine.Core
{
	/// <summary>
	/// The root transforms that the managers put their objects under.
	/// </summary>
	public static class CoreTransforms
	{
		private static Transform gui;
		
		/// <summary>
		/// The root "Gui" object's transform, made again when a level load destroyed it.
		/// </summary>
		public static Transform Gui
		{
			get
			{
				if (gui == null)
				{
					gui = new GameObject("Gui").transform;
				}
				
				return gui;
			}
		}
	}
}
