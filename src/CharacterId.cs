/// <summary>
/// Names each character; Database finds a character's sprite by it.
/// </summary>
public enum CharacterId
{
	Blob,
	Egg,
	Cat,
	Frog,
	Robot,
	Ghost,
	Pumpkin
}
