using UnityEngine;
using UnityEngine.UI;

public static partial class Scenes
{
	/// <summary>
	/// Scene 1 "Init", the splash: InitScreen on the splash canvas (its animator and immersive mode
	/// beside it), PluginLoader and ApplicationController.
	/// </summary>
	public static void Init1()
	{
		Canvas canvas = SceneKit.Make<Canvas>("Init Canvas");
		InitScreen init = canvas.gameObject.AddComponent<InitScreen>();
		init.animator = canvas.gameObject.AddComponent<Animator>();
		init.immersiveMode = canvas.gameObject.AddComponent<ImmersiveModeEnabler>();
		SceneKit.Make<Image>("Splash", canvas.transform);

		SceneKit.Make<PluginLoader>("PluginLoader");
		SceneKit.Make<ApplicationController>("ApplicationController");
	}
}
