using AwesomeEngine.Core.Managers;
using UnityEngine;

namespace AwesomeEngine.Core
{
	/// <summary>
	/// Pauses the game and loads levels.
	/// </summary>
	public class AwesomeCore : Manager<AwesomeCore>
	{
		/// <summary>
		/// The same state as SetPaused; a paused game runs at time scale 0.
		/// </summary>
		public bool IsPaused
		{
			get
			{
				return Time.timeScale == 0;
			}
			set
			{
				SetPaused(value);
			}
		}
		
		public void SetPaused(bool paused)
		{
			Time.timeScale = paused ? 0 : 1;
		}
		
		public void LoadLevel(string levelName)
		{
			Application.LoadLevel(levelName);
		}
	}
}
