/*
 * Holds no state of its own; the manager's volume reads and writes AudioListener.volume directly.
 */
using AwesomeEngine.Core.Managers;
using UnityEngine;

namespace AwesomeEngine.Audio
{
	/// <summary>
	/// The game's master volume.
	/// </summary>
	public class AudioManager : Manager<AudioManager>
	{
		public float Volume
		{
			get
			{
				return AudioListener.volume;
			}
			set
			{
				AudioListener.volume = value;
			}
		}
	}
}
