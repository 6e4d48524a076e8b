/// <summary>
/// Three-way choice for automatic cloud sync: Undecided, On or Off.
/// </summary>
public enum CloudSaveAutoSync
{
	Undecided,
	On,
	Off
}
