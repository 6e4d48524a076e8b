/// <summary>
/// Music handed to GameController.SelectMusic by MusicSelectGui: three in-game tracks and Menu.
/// </summary>
public enum MusicType
{
	Ingame001,
	Ingame002,
	Ingame003,
	Menu
}
