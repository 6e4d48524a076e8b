using UnityEngine;

/// <summary>
/// The build settings: every scene the game loads, by build index and name. Each builder lives in
/// its own Scene*.cs file.
/// </summary>
public static partial class Scenes
{
	public static void RegisterAll()
	{
		Player.RegisterScene(0, "Start", Start0);
		Player.RegisterScene(1, "Init", Init1);
		Player.RegisterScene(2, "Menu", Menu2);
		Player.RegisterScene(4, "Game", Game4);
		Player.RegisterScene(5, "TerrainEditor", Editor5);
		Player.RegisterScene(6, "TerrainEditorLoad", Editor6);
		Player.RegisterScene(7, "DailyChallenge", Daily7);
	}
}
