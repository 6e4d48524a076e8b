/// <summary>
/// Keys into Database's colour table, read through Database.GetColor.
/// </summary>
public enum ColorType
{
	TileEasy,
	TileMedium,
	TileHard,
	ButtonYellow,
	ButtonLightYellow,
	ButtonGray,
	ButtonInactive,
	ButtonGreen,
	ButtonBlue,
	LevelLockedText,
	LevelUnlockedText,
	Pack1,
	Pack2
}
