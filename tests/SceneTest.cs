using UnityEngine;
using Xunit;

// The stand-in engine is static state: one test at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace AwesomeEngine.Tests
{
	/// <summary>
	/// Each test starts from an empty scene, running, with sound, outside the editor.
	/// </summary>
	public abstract class SceneTest
	{
		protected const float Step = 1f / 60;
		
		protected SceneTest()
		{
			Application.LoadLevel("Test");
			Time.timeScale = 1;
			AudioListener.volume = 1;
			Application.isEditor = false;
		}
	}
}
