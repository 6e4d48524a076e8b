// Stand-in for UnityEngine.SceneManagement: SceneManager, Scene and LoadSceneMode over Player's scene registry.
using System;
using UnityEngine.Events;

namespace UnityEngine.SceneManagement
{
	/// <summary>
	/// Only Single is defined here, while Unity also has Additive.
	/// </summary>
	public enum LoadSceneMode
	{
		Single = 0
	}

	public struct Scene
	{
		internal Scene(int buildIndex, string name) { this.buildIndex = buildIndex; this.name = name; }

		public int buildIndex { get; }
		public string name { get; }
		public override string ToString() => name;
	}

	public static class SceneManager
	{
		public static event UnityAction<Scene, LoadSceneMode> sceneLoaded;

		public static Scene GetActiveScene() => new Scene(Player.CurrentScene, Player.CurrentSceneName);

		/// <summary>Loads the scene at the end of the frame.</summary>
		public static void LoadScene(int sceneBuildIndex) => Player.RequestLoad(sceneBuildIndex, null);

		internal static void RaiseSceneLoaded(Scene scene, LoadSceneMode mode)
		{
			UnityAction<Scene, LoadSceneMode> handlers = sceneLoaded;
			if (handlers == null) return;
			foreach (Delegate d in handlers.GetInvocationList())
			{
				try { ((UnityAction<Scene, LoadSceneMode>)d)(scene, mode); }
				catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}
